/*
 * Sets up the title screen: starts analytics and, outside the editor with video ads enabled, the
 * ad SDK with a first rewarded-ad fetch, then reveals the start button after a delay and loads the
 * game scene when it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainUI : MonoBehaviour
{
    private void Start()
    {
        // 广告
		string androidGameId = "YOUR_UMENG_APP_KEY";
		Umeng.Analytics.StartWithAppKeyAndChannelId(androidGameId,"TapTap");
        if (YUtil.isVideoAdsON && !YUtil.isEditorRuntime()) {
            Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
            Heyzap.HZIncentivizedAd.Fetch();
        }

        YUtil.isHeroCanResponse = true;

        CrossIAPManager iapManager = CrossIAPManager.Ins;

        GameObject canvas = GameObject.Find("CanvasNode");
        Transform btn = canvas.transform.Find("UICanvas/Button_start");

        btn.gameObject.SetActive(false);
        // The button stays hidden for 1.5 seconds, then is shown and YAction.FadeTo1 runs on its
        // text for 1 second.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1.5f).AppendCallback(()=>{
            btn.gameObject.SetActive(true);
            
            Text text = btn.transform.Find("Text").GetComponent<Text>();
            YAction.FadeTo1(text, 1f);
        });
        
        YUtil.setClickCallback(
            btn,
            new UnityAction(()=>{
                // Hiding the button first stops a second click from starting another transition.
                btn.gameObject.SetActive(false);

                // 淡入
                Image img = canvas.transform.Find("UICanvas/image").GetComponent<Image>();
                // The scene load waits for the completion callback, so startSource is already set
                // when GameScene starts.
                YAction.FadeTo1(img, 1f, ()=>{
                    Game.startSource = StartSource.MainScene;
                    SceneManager.LoadScene("GameScene");
                    Umeng.Analytics.Event("Main_Btn_Start");
                });
            })
        );
    }
    
    private void Update()
    {

    }

}
