/*
 * Drives the in-game HUD. On Start it registers itself as the static instance, finds the
 * "UICanvas/game" panel under "CanvasNode", wires the pause and map buttons to their popups, and
 * shows the current torch count. Each frame it compares the cached count with UserInfo and
 * rewrites the label only when the number changed. When the application is paused it may open the
 * pause popup, and on destroy it stops the background and room audio.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class GameUI : MonoBehaviour 
{
    /// <summary>
    /// Set only in Start, so GetIns returns null until this component has started.
    /// </summary>
    private static GameUI gameUIInstance = null;
    
    private Transform gameUI;
    /// <summary>
    /// Last torch count written to the label; Update compares it with UserInfo so the text is only
    /// rewritten on a change.
    /// </summary>
    private int oldTorchNum;
    
    private void Start()
    {
        gameUIInstance = this;
        oldTorchNum = UserInfo.getIns().GetTorchNum();

        GameObject canvas = GameObject.Find("CanvasNode");
        gameUI = canvas.transform.Find("UICanvas/game");
        gameUI.gameObject.SetActive(true);

        initGameUI();
    }

    public void SetGameUIActive(bool isActive)
    {
        gameUI.gameObject.SetActive(isActive);
    }
    
    public void FadeIn()
    {
        GameObject canvas = GameObject.Find("CanvasNode");
        Image img = canvas.transform.Find("UICanvas/image").GetComponent<Image>();
        // 淡入期间遮罩挡住点击，结束后放开
        img.raycastTarget = true;
        YAction.FadeTo0(img, 1f, () => {
            img.raycastTarget = false;
        });
    }
    
    public static GameUI GetIns()
    {
        return gameUIInstance;
    }

    private void initGameUI()
    {
        Transform stopBtn = gameUI.Find("Button_stop");
        YUtil.setClickCallback(
            stopBtn,
            new UnityAction(()=>{
                AudioCtrl.Ins.PlayBtnClick();
                PopupPause.Show();
            })
        );
        
        Transform mapBtn = gameUI.Find("Button_map");
        YUtil.setClickCallback(
            mapBtn, 
            new UnityAction(()=>{
                AudioCtrl.Ins.PlayBtnClick();
                PopupMap.Show();
                YUtil.isMapClicked = true;
            })
        );
        
        SetTorchNum(oldTorchNum);
    }

    public void SetTorchNum(int num)
    {
        Text textNum = gameUI.Find("fire/Text").GetComponent<Text>();
        textNum.text = num.ToString();
    }

    private void Update() 
    {
        if (oldTorchNum != UserInfo.getIns().GetTorchNum()) {
            oldTorchNum = UserInfo.getIns().GetTorchNum();
            SetTorchNum(oldTorchNum);
        }
    }

    private void PauseGame()
    {
        // The pause popup opens only while the hero accepts input, and Popup.Show clears that
        // flag, so an already open popup prevents a second one; it is also skipped when the pause
        // follows a purchase.
        if (YUtil.isHeroCanResponse && !YUtil.isFromIAPSuccess) {
            Debug.Log("GameUI.PauseGame.....");
            PopupPause.Show();
        }
        // The purchase flag is one-shot: it suppresses exactly one pause and is then cleared.
        if (YUtil.isFromIAPSuccess) {
            YUtil.isFromIAPSuccess = false;
        }
    }
    
    private void OnApplicationPause(bool isPaused)
    {
        Debug.Log("GameUI.OnApplicationPause isPaused:" + isPaused);
        if (isPaused) {
            PauseGame();
        } else {  
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        Debug.Log("GameUI.OnApplicationFocus hasFocus:" + hasFocus);
    }

   private void OnDestroy()
   {
        AudioCtrl.Ins.StopBGM();
        AudioCtrl.Ins.StopRoomBgAudio();
   }
}
