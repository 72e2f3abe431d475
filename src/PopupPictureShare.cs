/*
 * Popup that reveals the current room's wall picture with an animation, then allows close, share
 * and rate. Clicks are ignored until a DOTween sequence tied to this object waits out the
 * animator's current state length, and OnDestroy kills that sequence by its id. The picture number
 * comes from the current room's position in PopupMap.pictureRoomId and is kept in the static
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupPictureShare : Popup
{
    public static GameObject popupObj = null;
    public static System.Action<bool> callback;
    /// <summary>
    /// Stays false until the opening animation has finished; every button handler checks it first.
    /// </summary>
    private bool isCanClicked;

    public static int index;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupPictureShare");

        PopupPictureShare.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupPictureShare.popupObj);
        PopupPictureShare.popupObj = null;
        PopupPictureShare.callback = null;
    }

	void Start()
	{
        if (PopupPictureShare.popupObj == null)
        {
            return;
        }

        Animator anim = popupObj.transform.Find("image").GetComponent<Animator>();
        // Length of the state playing at Start, used as the delay before clicks are accepted.
        float aniLen = anim.GetCurrentAnimatorStateInfo(0).length;
        Debug.Log("PopupPictureShare ani length:" + aniLen);

        Sequence mySequence = DOTween.Sequence();
        // Using the GameObject as the id lets OnDestroy kill this sequence if the popup closes
        // early.
        mySequence.id = this.gameObject;
        mySequence.AppendInterval(aniLen)
        .AppendCallback(()=>{
            isCanClicked = true;
        });


        // Hides all pictures and then shows only the current room's, e.g. room 25 is index 2 and
        // shows "bihua3".
        for(int i = 0; i < PopupMap.pictureRoomId.Length; i++)
        {
            Transform obj = this.transform.Find("image/bihua" + (i + 1));
            obj.gameObject.SetActive(false);
        }

        int currentRoomId = UserInfo.getIns().GetCurrentRoomId();
        index = System.Array.IndexOf(PopupMap.pictureRoomId, currentRoomId);
        if(index != -1)
        {
            Transform obj = this.transform.Find("image/bihua" + (index + 1));
            obj.gameObject.SetActive(true);
        }

        Text infoText = popupObj.transform.Find("image/Text_info").GetComponent<Text>();
        // When the current room is not a picture room, index is -1 and the key becomes
        // "Picture.0".
        infoText.text = YUtil.GetStringByKey("Picture." + (index + 1));
        
        Transform closeBtn = PopupPictureShare.popupObj.transform.Find("image/closeBtn");
        YUtil.setClickCallback(closeBtn, () => {
            if (!isCanClicked)
            {
                return;
            }
            YUtil.isHeroCanResponse = true;
            Debug.Log("index:" + (index + 1));
            
            // Test builds only, after the fifth picture: shows a long toast two seconds later and
            // removes it 24 seconds after that. This sequence has no id, so it keeps running after
            // the popup is destroyed.
            if (YUtil.isGameTest && index + 1 == 5)
            {
                Sequence s = DOTween.Sequence();
                s.AppendInterval(2).AppendCallback(()=>{
                    ToastLong.Show("Msg.ThanksTest");
                }).AppendInterval(24).AppendCallback(()=>{
                    ToastLong.Remove();
                });
            }

            RemovePopup();
            AudioCtrl.Ins.PlayBtnClick();
        });

        string appid = YUtil.GetStringByKey("Info.AppID.Appstore");
        Transform shareBtn = PopupPictureShare.popupObj.transform.Find("image/Button_share");
        EventTriggerListener.Get(shareBtn.gameObject).onClick = delegate(GameObject go) {
            if (!isCanClicked)
            {
                return;
            }
            AudioCtrl.Ins.PlayBtnClick();

            if (YUtil.isGameTest)
            {
                Application.OpenURL("https://www.taptap.com/app/YOUR_TAPTAP_APP_ID");
            }
            else
            {
                string text = YUtil.GetStringByKey("Share.Text");
                string url = string.Format(YUtil.GetStringByKey("Share.Url.IOS"), appid);
                SDK.Share(text, url);
            }
        };
        
        Transform rateBtn = PopupPictureShare.popupObj.transform.Find("image/Button_rate");
        EventTriggerListener.Get(rateBtn.gameObject).onClick = delegate(GameObject go) {
            if (!isCanClicked)
            {
                return;
            }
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

    }
    
	void Update ()
    {
    }

    /// <summary>
    /// Kills the sequences tagged with this object, so no callback runs after the popup is
    /// destroyed.
    /// </summary>
    void OnDestroy()
    {
        DOTween.Kill(this.gameObject);
    }
}
