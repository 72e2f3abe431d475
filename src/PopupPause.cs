/*
 * Runs the pause menu popup. Show opens it through Popup.Show and keeps the returned object and
 * the callback in static fields. Start wires each named child button of that object. The home,
 * resume and delete buttons restore Time.timeScale to 1 and set YUtil.isHeroCanResponse. The hero,
 * pictures and option buttons open another popup and then remove this one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupPause : Popup
{
	public static System.Action<bool> callback = null;
	public static GameObject popupObj = null;

    public static new void Show(System.Action<bool> cb = null)
	{
		popupObj = Popup.Show("PopupPause", true);
		callback = cb;
	}

	public override void RemovePopup()
	{
		base.RemovePopup();
		// Clearing both statics after destroying the object lets the next Show start fresh.
		Destroy(popupObj);
		popupObj = null;
		callback = null;
	}

	// Use this for initialization
	void Start()
	{
		// Skips wiring when no popup object is stored, for example after RemovePopup has cleared
		// it.
		if(popupObj == null)
			return;

		var backHome = popupObj.transform.Find("Button_home");
		YUtil.setClickCallback(backHome, delegate {
			AudioCtrl.Ins.PlayBtnClick();
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();

			
			YUtil.isHeroCanResponse = true;
			SceneManager.LoadScene("MainScene");
		});

		var backResume = popupObj.transform.Find("Button_resume");
		YUtil.setClickCallback(backResume, delegate {
			YUtil.isHeroCanResponse = true;
			Time.timeScale = 1;
			AudioCtrl.Ins.AudioStateChange();
			RemovePopup();
			AudioCtrl.Ins.PlayBtnClick();

			
		});
		var viewHero = popupObj.transform.Find("Button_hero");
		YUtil.setClickCallback(viewHero, delegate {
			AudioCtrl.Ins.PlayBtnClick();
			// The next popup is opened before this one is removed.
			PopupHero.Show();
            RemovePopup();
			
		});
		
		var pictures = popupObj.transform.Find("Button_pictures");
		YUtil.setClickCallback(pictures, delegate {
			AudioCtrl.Ins.PlayBtnClick();
			PopupPicture.Show();
            RemovePopup();
			
		});
		var option = popupObj.transform.Find("Button_option");
		YUtil.setClickCallback(option, delegate {
			AudioCtrl.Ins.PlayBtnClick();
			PopupOption.Show();
            RemovePopup();
			
		});
		var deleteData = popupObj.transform.Find("Button_delete");
		// The delete button stays hidden and gets no handler unless YUtil.isGameTest is set.
		deleteData.gameObject.SetActive(false);
		if(YUtil.isGameTest)
		{
			deleteData.gameObject.SetActive(true);
			YUtil.setClickCallback(deleteData, delegate {
				UserInfo.getIns().DeletData();
				AudioCtrl.Ins.PlayBtnClick();
				Time.timeScale = 1;
				AudioCtrl.Ins.AudioStateChange();
				
				YUtil.isHeroCanResponse = true;
				SceneManager.LoadScene("MainScene");
			});
		}
	}

	// Update is called once per frame
	void Update()
	{

	}
}
