/*
 * Options popup with a sound toggle, share and rate buttons, and links to two social pages. Show
 * stores the popup and callback in static fields, and Start wires each button on that object. Mute
 * state lives in the saved user info: a tap flips it, then the toggle, label and audio controller
 * are all updated from the new value. Share and rate open a fixed page in test builds and
 * otherwise build a store URL from the app id in the string table.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupOption : Popup
{
    public static System.Action<bool> callback;
    public static GameObject popupObj = null;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupOption");

        PopupOption.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupOption.popupObj);
        PopupOption.popupObj = null;
        PopupOption.callback = null;
    }

	void Start()
	{
        if (PopupOption.popupObj == null)
        {
            return;
        }
        Transform closeBtn = PopupOption.popupObj.transform.Find("closeBtn");
        YUtil.setClickCallback(closeBtn, () => {
            YUtil.isHeroCanResponse = true;
            Time.timeScale = 1;
            AudioCtrl.Ins.AudioStateChange();
            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        Transform soundBtn = PopupOption.popupObj.transform.Find("di1/Button_sound");
        // Sets the toggle from the saved state before any tap.
        SetSoundState(soundBtn.gameObject, UserInfo.getIns().IsMuteAudio());
        EventTriggerListener.Get(soundBtn.gameObject).onClick = delegate(GameObject go) {
            AudioCtrl.Ins.PlayBtnClick();
            // Flips the state first and then reads it back, so the label and the audio mute match
            // what was saved.
            UserInfo.getIns().MuteAudioStateReverse();
            SetSoundState(go, UserInfo.getIns().IsMuteAudio());
            AudioCtrl.Ins.MuteAduio(UserInfo.getIns().IsMuteAudio());
        };

        // Read once here and captured by both the share and the rate handlers.
        string appid = YUtil.GetStringByKey("Info.AppID.Appstore");
        Transform shareBtn = PopupOption.popupObj.transform.Find("di1/Button_share");
        EventTriggerListener.Get(shareBtn.gameObject).onClick = delegate(GameObject go) {
            AudioCtrl.Ins.PlayBtnClick();

            if (YUtil.isGameTest)
            {
                Application.OpenURL("https://www.taptap.com/app/YOUR_TAPTAP_APP_ID");
            }
            else
            {
                string text = YUtil.GetStringByKey("Share.Text");
                // The localized URL pattern is a format string whose {0} receives the app id.
                string url = string.Format(YUtil.GetStringByKey("Share.Url.IOS"), appid);
                SDK.Share(text, url);
            }
        };

        Transform rateBtn = PopupOption.popupObj.transform.Find("di1/Button_rate");
        EventTriggerListener.Get(rateBtn.gameObject).onClick = delegate(GameObject go) {
            AudioCtrl.Ins.PlayBtnClick();
            if (YUtil.isGameTest)
            {
                Application.OpenURL("https://www.taptap.com/app/YOUR_TAPTAP_APP_ID/review");
            }
            else
            {
                string rateUrl = string.Format(YUtil.GetStringByKey("Rate.Url.Appstore"), appid);
                Application.OpenURL(rateUrl);
            }
        };

        Transform weiboBtn = PopupOption.popupObj.transform.Find("right/Button_weibo");
        EventTriggerListener.Get(weiboBtn.gameObject).onClick = delegate(GameObject go) {
            AudioCtrl.Ins.PlayBtnClick();
            Application.OpenURL(YUtil.GetStringByKey("Info.Weibo"));
        };

        Transform fbBtn = PopupOption.popupObj.transform.Find("right/Button_fb");
        EventTriggerListener.Get(fbBtn.gameObject).onClick = delegate(GameObject go) {
            AudioCtrl.Ins.PlayBtnClick();
            Application.OpenURL(YUtil.GetStringByKey("Info.Facebook"));
        };
    }

    /// <summary>
    /// Uses the first Toggle and the first Text under the button; a muted state turns the toggle on
    /// and shows the sound-off label.
    /// </summary>
    private void SetSoundState(GameObject go, bool isMute)
    {
        Toggle toggle = go.GetComponentInChildren<Toggle>();
        Text text = go.GetComponentInChildren<Text>();
        toggle.isOn = isMute;
        text.text = isMute ? YUtil.GetStringByKey("Optione.SoundOff"):YUtil.GetStringByKey("Optione.SoundOn");
        
    }

    void Update ()
    {
        
    }
}
