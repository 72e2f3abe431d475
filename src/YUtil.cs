/*
 * Shared static state and helpers: language name constants and global flags for input, feature
 * toggles and test mode. It also has shortcuts for button alpha, click wiring, editor detection,
 * localized text through LanguageService and sprite loading from Resources.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Language;

public class YUtil
{
	public const string LANGUAGE_ENGLISH = "English";
	public const string LANGUAGE_CHINESE = "Chinese";
	public const string LANGUAGE_JAPANESE = "Japanese";
	public const string LANGUAGE_FRENCH = "French";
	public const string LANGUAGE_GERMAN = "German";
	public const string LANGUAGE_ITALY = "Italy";
	public const string LANGUAGE_KOREA = "Korea";
	public const string LANGUAGE_RUSSIA = "Russi";
	public const string LANGUAGE_SPANISH = "Spanish";
	
	public static bool isJumpKeyDown = false;
	
	public static bool isHeroCanResponse = true;
	
	public static int teleportRoomId = 0;
	
	// 用于加载屏幕输入
	public static bool isLeftClicked = false;
	public static bool isRightClicked = false;
	public static bool isJumpClicked = false;
	public static bool isMapClicked = false;
	
	public static bool isVideoAdsON = false;
	public static bool isIAPON = false;
	public static bool isDebugON = false;

	/// <summary>
	/// While true, purchases and rewarded videos only show a not-available message.
	/// </summary>
	public static bool isGameTest = true;
	
	/// <summary>
	/// Set after a successful purchase callback in CrossIAPManager.
	/// </summary>
	public static bool isFromIAPSuccess = false;
	
	public YUtil ()
	{
		// empty
	}
	
	public static void setButtonAlpha(GameObject btn, float imgA, float textA)
	{
		// An Image on the button is required; the child named "Text" is optional and skipped when
		// absent.
		Image btnImg = btn.GetComponent<Image>();
		
		Transform textObj = btn.transform.Find("Text");
		if (textObj != null) {
			Text btnText = textObj.gameObject.GetComponent<Text>();
			btnText.color = new Color(btnText.color.r, btnText.color.g, btnText.color.b, textA);
		}
		
		btnImg.color = new Color(btnImg.color.r, btnImg.color.g, btnImg.color.b, imgA);
	}
	
	public static void setButtonAlpha(GameObject btn, float a)
	{
		setButtonAlpha(btn, a, a);
	}
	
	public static void setButtonAlpha(Transform btn, float imgA, float textA)
	{
		setButtonAlpha(btn.gameObject, imgA, textA);
	}
	
	public static void setButtonAlpha(Transform btn, float a)
	{
		setButtonAlpha(btn.gameObject, a);
	}
	
	public static bool isEditorRuntime()
	{
		// Only the Windows and macOS editors count; other editor platforms and all players return
		// false.
		RuntimePlatform p = Application.platform;
		if (p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXEditor) {
			return true;
		}
		return false;
	}
	
	public static GameObject setClickCallback(Transform trans, UnityEngine.Events.UnityAction onClickCallback)
	{
		// Returns the button's GameObject for chaining, or null without adding a listener when
		// trans is null.
		if (trans != null) {
			GameObject btn = trans.gameObject;
			Button b = btn.GetComponent<Button>();
			b.onClick.AddListener(onClickCallback);
			return btn;
		}
		return null;
	}
	
	public static string GetStringByKey(string key, string defaultValue = "")
	{
		return LanguageService.Instance.GetStringByKey(key, defaultValue);
	}
	
	public static void UpdateText(Transform textTrans, string key, params System.Object[] args)
	{
		// A null transform is logged and ignored rather than passed on.
		if (textTrans == null) {
			Debug.LogError("YUtil.UpdateText textTrans is null");
			return;
		}
		
		LanguageService.Instance.UpdateText(textTrans, key, args);
	}
	
	public static void SetLanguage(string language)
	{
		LanguageService.Instance.Language = new LanguageInfo(language);
	}

	// 设置图片的sprite
	public static bool SetImageSprite(Image img, string filepath)
	{
		// This Sprite only supplies the type for Resources.Load and is replaced by the loaded
		// asset.
		Sprite sp = new Sprite();
		UnityEngine.Object obj = Resources.Load(filepath, sp.GetType());
		// Returns false when the asset is missing or img is null, leaving img unchanged.
		if (obj != null && img != null)
		{
			sp = obj as Sprite;
			img.sprite = sp;
			return true;
		}
		else
		{
			return false;
		}
	}
}
