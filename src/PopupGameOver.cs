/*
 * Shows the game-over popup and wires its two buttons once the instance starts. Show keeps the
 * created object and callback in static fields, which Start then reads. The load button reports
 * true to the callback and closes the popup, while the home button loads the main scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupGameOver : Popup
{
    public static System.Action<bool> callback;
    public static GameObject popupObj = null;

    public static void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupGameOver");

        PopupGameOver.callback = cb;
	}

    public override void RemovePopup()
    {
        base.RemovePopup();
        GameObject.Destroy(PopupGameOver.popupObj);
        PopupGameOver.popupObj = null;
        PopupGameOver.callback = null;
    }

	void Start()
	{
        // Start does nothing unless Show ran first and set the static object.
        if (PopupGameOver.popupObj == null)
        {
            return;
        }
        Transform loadBtn = PopupGameOver.popupObj.transform.Find("popup/Button_loadData");
        YUtil.setClickCallback(loadBtn, () => {
            AudioCtrl.Ins.PlayBtnClick();
            if (callback != null)
            {
                callback(true);
            }
            RemovePopup();
        });

        Transform homeBtn = PopupGameOver.popupObj.transform.Find("popup/Button_home");
        YUtil.setClickCallback(homeBtn, () => {
            AudioCtrl.Ins.PlayBtnClick();
            // Set before the scene load so the hero accepts input in the next scene.
            YUtil.isHeroCanResponse = true;
            SceneManager.LoadScene("MainScene");
        });
    }
    
	void Update ()
    {
    }

}
