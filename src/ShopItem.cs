/*
 * A shop row bound to one IAP product. BindProduct fills in the title, optional description,
 * localized price and title color. EnableTagImage shows a tag sprite with localized tag text.
 * OnBuyClick sends the bound product id to IAPManager, and HasProduct lets callers find the row
 * for a product id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ShopItem : BaseShopAnimItem
{
    public Image image;
    public Text title;
    public Text desc;
    public Text price;
    public Image imageTag;
    public Text txtTag;
    public Color titleColor;
    public Color titleHighlightColor;

    IAPConfig.IAPItem iAPItem;

    public void OnBuyClick()
    {
        // With no product bound, the click does nothing.
        if(iAPItem != null)
        {
            IAPManager.instance.PurchaseButtonClick(iAPItem.id, IAPPage.Shop, iAPFrom);
        }
    }

    public void SetImageSprite(Sprite sprite)
    {
        this.image.sprite = sprite;
    }

    public void BindProduct(IAPConfig.IAPItem item)
    {
        this.iAPItem = item;
        this.title.text = item.GetTitle();
        // The empty check looks at the raw desc field, while the text shown comes from GetDesc.
        if(string.IsNullOrEmpty(item.desc))
        {
            desc.gameObject.SetActive(false);
        }
        else {
            desc.gameObject.SetActive(true);
            this.desc.text = item.GetDesc();
        }
        this.price.text = IAPConfig.GetLocalizedPrice(item.id);
        // The title takes the highlight color for products that IAPConfig marks; otherwise it
        // takes the normal color.
        if (IAPConfig.ShouldHighlight(item.id))
        {
            title.color = this.titleHighlightColor;
        }
        else {
            title.color = this.titleColor;
        }
    }

    public void EnableTagImage(Sprite sprite)
    {
        if(sprite != null)
        {
            this.imageTag.enabled = true;
            this.imageTag.sprite = sprite;
            
            // The text key is chosen by the sprite asset's name, and a MultiText is added if
            // missing. Any other name keeps whatever key the text already had.
            if (sprite.name == "shop_item_hot")
            {
                txtTag.transform.GetOrAddComponent<MultiText>().SetKey("str_Hot");
            }
            else if (sprite.name == "shop_item_best")
            {
                txtTag.transform.GetOrAddComponent<MultiText>().SetKey("str_Best");
            }
            

            this.txtTag.gameObject.SetActive(true);
        }
        else
        {
            // A null sprite hides both the tag image and its text.
            this.imageTag.enabled = false;
            this.txtTag.gameObject.SetActive(false);
        }
    }

    public bool HasProduct(string productId)
    {
        // False while no product is bound. Otherwise the ids are compared as plain, case-sensitive
        // strings.
        return iAPItem != null && string.Equals(productId, iAPItem.id);
    }

    public Vector3 GetProductImagePosition()
    {
        return image.transform.position;
    }
}
