/*
 * Offers the "Props.Torch" or "Props.Reel" item for purchase or for a rewarded video. Show stores
 * the item id and the caller's callback in static fields and opens the prefab; Start then wires
 * the cancel, buy and video buttons, which read those fields at click time. Each path that closes
 * the popup invokes the callback first, because RemovePopup destroys the popup and clears the
 * callback.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;

public class PopupBuyProp : Popup
{
    /// <summary>
    /// Static, so only one pending popup is tracked; a second Show overwrites the first one's
    /// callback and object.
    /// </summary>
    public static Action<Boolean> callback = null;
    public static GameObject popupObj = null;

    private static string propID = null;

    public static void Show(string propID, Action<Boolean> cb = null)
    {
        PopupBuyProp.propID = propID;

        // Called without pausing, so time keeps running; Popup.Show also clears isHeroCanResponse,
        // which stays false until a callback such as Torch.BuyPropCallback sets it back.
        popupObj = Popup.Show("PopupBuyProp");
        callback = cb;

        // Any other id keeps the prefab's default image and text, and its buy button does nothing.
        if (propID == "Props.Torch" || propID == "Props.Reel") {
            Image image = popupObj.transform.Find("popup/image").GetComponent<Image>();
            YUtil.SetImageSprite(image, "Sprites/UI/" + propID);
            Image icon = popupObj.transform.Find("popup/Button_Buy/icon").GetComponent<Image>();
            YUtil.SetImageSprite(icon, "Sprites/UI/" + propID);
            Text textInfo = popupObj.transform.Find("popup/Text_info").GetComponent<Text>();
            textInfo.text = YUtil.GetStringByKey("BuyTorch." + propID);
        }
    }

    public override void RemovePopup()
    {
        base.RemovePopup();

        Destroy(popupObj);
        popupObj = null;
        callback = null;
    }

    private void Start()
    {
        // Start runs after Instantiate returns; if RemovePopup has already cleared popupObj, no
        // buttons are wired.
        if (popupObj == null) {
            return;
        }

        Transform cancelBtn = popupObj.transform.Find("popup/Button_cancel");
        YUtil.setClickCallback(cancelBtn, new UnityAction(()=>
        {
            if (callback != null) {
                callback(false);
            }
            RemovePopup();
        }));

        Transform buyBtn = popupObj.transform.Find("popup/Button_Buy");
        YUtil.setClickCallback(buyBtn, new UnityAction(()=>
        {
            if (propID == "Props.Torch") {
                Umeng.Analytics.Event("IAP_HeroBuyTorch");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Torch, IAPCallback);
            }
            else if (propID == "Props.Reel") {
                Umeng.Analytics.Event("IAP_HeroBuyReel");
                CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Reel, IAPCallback);
            }
        }));
            
        Transform videoBtn = popupObj.transform.Find("popup/Button_video");
        YUtil.setClickCallback(videoBtn, new UnityAction(()=>
        {
            VideoAds.ShowRewardedAd(VideoEndsCallback);
            if (propID == "Props.Torch") {
                Umeng.Analytics.Event("Video_HeroBuyTorch");
            }
            else if (propID == "Props.Reel") {
                Umeng.Analytics.Event("Video_HeroBuyReel");
            }
        }));
    }

    /// <summary>
    /// A failed purchase does nothing, so the popup stays open for another try. On success 9 items
    /// are added and written to PlayerPrefs at once, e.g. 0 torches become 9.
    /// </summary>
    private void IAPCallback(Boolean complete)
    {
        if (complete) {
            if (propID == "Props.Torch") {
                Toast.ShowMsgByKey("Msg.BuyTorchSuccess");
                UserInfo.getIns().TorchNumChange(9, true);
                Toast.ShowMsgByKey("Msg.GameSave", 2f);
            }
            else if (propID == "Props.Reel") {
                Toast.ShowMsgByKey("Msg.BuySuccess");
                UserInfo.getIns().ReelNumChange(9, true);
            }
            if (callback != null) {
                callback(true);
            }
            RemovePopup();
        }
    }

    /// <summary>
    /// Unlike a purchase, a finished video adds no items; the caller's callback does the rest, e.g.
    /// Torch then lights itself without spending a torch.
    /// </summary>
    private void VideoEndsCallback(Boolean complete)
    {
        if (complete) {
            if (callback != null) {
                callback(true);
            }
            if (propID == "Props.Torch") {
                Toast.ShowMsgByKey("Msg.GameSave");
            }
            else if (propID == "Props.Reel") {
                
            }
            RemovePopup();
        }
    }

    private void Update()
    {
    }
}
