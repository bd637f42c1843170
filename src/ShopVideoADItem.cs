/*
 * A shop animation item whose title text callers set through SetTitle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopVideoADItem : BaseShopAnimItem {
    public Text txtTitle;

    public void SetTitle(string title) {
        txtTitle.text = title;
    }
}
