/*
 * Shop popup that sells torches, lives and scrolls, each by in-app purchase or by a rewarded
 * video. Show keeps the popup object and callback in static fields that Start and the click
 * handlers read. A completed purchase adds 10 of the item and a completed video adds 1; either
 * then refreshes the matching count under "di1". Closing restores the time scale and hero input
 * before the popup is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupHero : Popup
{
    public static System.Action<bool> callback;
    public static GameObject popupObj = null;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupHero");

        PopupHero.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupHero.popupObj);
        PopupHero.popupObj = null;
        PopupHero.callback = null;
    }

	void Start()
	{
        if (PopupHero.popupObj == null)
        {
            return;
        }
        Transform closeBtn = PopupHero.popupObj.transform.Find("closeBtn");
        YUtil.setClickCallback(closeBtn, () => {
            YUtil.isHeroCanResponse = true;
            // Sets game speed back to normal, since the game may be paused while this popup is
            // open.
            Time.timeScale = 1;
            AudioCtrl.Ins.AudioStateChange();
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });


        Transform torchBuy = PopupHero.popupObj.transform.Find("di2/Props.Torch");
        YUtil.setClickCallback(torchBuy, () => {
            // The analytics event is sent on click, before the purchase result is known, so it
            // counts attempts rather than completed sales.
            Umeng.Analytics.Event("Shop_BuyTorch");
            CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Torch, (bool complete)=>{
                if (complete)
                {
                    Toast.ShowMsgByKey("Msg.BuySuccess");
                    UserInfo.getIns().TorchNumChange(10);
                    UpdateText("Props.Torch");
                }
            });
        });

        Transform torchVideo = PopupHero.popupObj.transform.Find("di2/Props.Torch_Video");
        YUtil.setClickCallback(torchVideo, () => {

            // The item is granted only when the ad callback reports completion; a skipped or
            // failed ad adds nothing.
            VideoAds.ShowRewardedAd((bool complete)=>{
                if(complete)
                {
                    UserInfo.getIns().TorchNumChange(1);
                    UpdateText("Props.Torch");
                }
            });

            // Logged right after the ad is requested, whether or not it is watched to the end.
            Umeng.Analytics.Event("Video_ShopTorch");
        });

        Transform lifeBuy = PopupHero.popupObj.transform.Find("di2/Props.Life");
        YUtil.setClickCallback(lifeBuy, () => {
            Umeng.Analytics.Event("Shop_BuyLife");
            CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Life, (bool complete)=>{
                if (complete)
                {
                    Toast.ShowMsgByKey("Msg.BuySuccess");
                    UserInfo.getIns().LifeNumChange(10);
                    UpdateText("Props.Life");
                }
            });
        });

        Transform lifeVideo = PopupHero.popupObj.transform.Find("di2/Props.Life_Video");
        YUtil.setClickCallback(lifeVideo, () => {

            VideoAds.ShowRewardedAd((bool complete)=>{
                if(complete)
                {
                    UserInfo.getIns().LifeNumChange(1);
                    UpdateText("Props.Life");
                }
            });

            Umeng.Analytics.Event("Video_ShopLife");
        });

        Transform reelBuy = PopupHero.popupObj.transform.Find("di2/Props.Reel");
        YUtil.setClickCallback(reelBuy, () => {
            Umeng.Analytics.Event("Shop_BuyReel");
            CrossIAPManager.Ins.OnPurchaseClicked(CrossIAPManager.ProductID_Reel, (bool complete)=>{
                if (complete)
                {
                    Toast.ShowMsgByKey("Msg.BuySuccess");
                    UserInfo.getIns().ReelNumChange(10);
                    UpdateText("Props.Reel");
                }
            });
        });

        Transform reelVideo = PopupHero.popupObj.transform.Find("di2/Props.Reel_Video");
        YUtil.setClickCallback(reelVideo, () => {
            VideoAds.ShowRewardedAd((bool complete)=>{
                if(complete)
                {
                    UserInfo.getIns().ReelNumChange(1);
                    UpdateText("Props.Reel");
                }
            });

            Umeng.Analytics.Event("Video_ShopReel");
        });
    }

    /// <summary>
    /// Finds the display row "di1/" + itemName, e.g. "di1/Props.Torch", and asks its ShowPropItem
    /// to redraw its count; a missing row is only logged, and a row without that component is
    /// skipped silently.
    /// </summary>
    private void UpdateText(string itemName)
    {
        string path = "di1/" + itemName;
        Transform item = PopupHero.popupObj.transform.Find(path);
        if(item != null)
        {
            ShowPropItem propItem = item.GetComponent<ShowPropItem>();
            if(propItem != null)
            {
                propItem.UpdateText();
            }
        }
        else
        {
            Debug.Log("PopupHero.UpdateText --- Path error: " + path);
        }
        
    }
    
	void Update ()
    {
    }
}
