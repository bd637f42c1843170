/*
 * A one-time promotion popup. show() hides the ad banner, sets the picture and link, activates
 * itself, stamps the time and posts a show event. A click on the image or the close button posts
 * its own event, and both end in close(), which restores the banner, raises OnHide and destroys
 * the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class PromotionDialog : MonoBehaviour
{
    public Image image;

    private string gameUrl;

    public System.Action OnShow;
    public System.Action OnHide;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void show(string url, Sprite sprite)
    {
        
        AdsManager.Instance.setBannerVisibility(false);

        image.sprite = sprite;
        gameUrl = url;

        gameObject.SetActive(true);

        if (OnShow != null)
        {
            OnShow();
        }

        // Milliseconds since the Unix epoch as a decimal string, stored before the show event is
        // posted; e.g. 1.5 s after 1970-01-01 UTC gives "1500".
        PromotionUtil.instance.timeStamp = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();

        PromotionPost.postPromotionLogData(PromotionPost.EVENT_TYPE_SHOW);

    }

    public void onClick()
    {
        PromotionPost.postPromotionLogData(PromotionPost.EVENT_TYPE_CLICK);

        Application.OpenURL(gameUrl);
        // Logging comes before OpenURL and close(), so the click is posted before the dialog is
        // destroyed.
        close();

    }
    public void onCloseClick()
    {
        PromotionPost.postPromotionLogData(PromotionPost.EVENT_TYPE_CLOSE);
        close();

    }

    public void close()
    {
        AdsManager.Instance.setBannerVisibility(true);

        if (OnHide != null)
        {
            OnHide();

        }

        Destroy(this.gameObject);

    }
}
