/*
 * Shows a rewarded video through Heyzap and grants the reward via cb. Test mode blocks the video,
 * and with ads off or in the editor cb succeeds at once.
 */
using System;
using Heyzap;
using UnityEngine.UI;

public class VideoAds
{
	public VideoAds ()
	{
	}
	
	// 展示视频广告
	public static void ShowRewardedAd (Action<bool> cb) {
		if (YUtil.isGameTest) {
			Toast.ShowMsgByKey("Msg.NotAvailable");
			return;
		}
		
		if (!YUtil.isVideoAdsON || YUtil.isEditorRuntime()) {
			if (cb != null) {
				cb(true);
			}
			return;
		}
		
		if (HZIncentivizedAd.IsAvailable()) {
			HZIncentivizedAd.Show();
		} else {
			HZIncentivizedAd.Fetch();
			Toast.ShowMsgByKey("Msg.VideoNotAvailable");
		}
		
        // Game time is paused while the ad shows and restored on hide, when the next ad is also
        // fetched; cb runs only on a complete view.
        HZIncentivizedAd.AdDisplayListener incentListener = delegate (string adState, string adTag) {
            if (adState.Equals("show")) {
				UnityEngine.Time.timeScale = 0f;
				AudioCtrl.Ins.AudioStateChange();
			}
			
			if (adState.Equals("hide")) {
				UnityEngine.Time.timeScale = 1f;
				AudioCtrl.Ins.AudioStateChange();
				HZIncentivizedAd.Fetch();
            }

            if (adState.Equals("incentivized_result_complete")) {
				if (cb != null) {
					cb(true);
				}
			}

			if (adState.Equals("incentivized_result_incomplete")) {
				Toast.ShowMsgByKey("Msg.VideoIncomplete");
			}
        };
        
        HZIncentivizedAd.SetDisplayListener(incentListener);
	}
}
