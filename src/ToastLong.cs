/*
 * Keeps at most one long toast popup alive. Show replaces any current popup with a fresh prefab
 * instance holding localized text, and Remove plays the exit animation before destroying it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;


public class ToastLong : MonoBehaviour
{
	public static GameObject popupObj = null;// 实例化弹窗对象
	
	// 提醒弹窗，传入提示文本
	public static void Show(string msgKey) {
		if (popupObj != null) {
			// Removal sequences use popupObj as their id, so this Kill cancels a pending Remove
			// that would otherwise destroy the new popup.
			DOTween.Kill(popupObj);
			Destroy(popupObj);
		}
		
		UnityEngine.Object obj = Resources.Load("Prefabs/UI/Toast_long");
		popupObj = (GameObject)Instantiate(obj, UnityEngine.Object.FindObjectOfType<Canvas>().transform);
		popupObj.SetActive(true);
		
		Text msgText = popupObj.transform.Find("text").GetComponent<Text>();
		msgText.text = YUtil.GetStringByKey(msgKey);
	}
	
	// 消失弹窗
	public static void Remove() {
		if (popupObj != null) {
			Animator popupAnimator = popupObj.GetComponent<Animator>();
			popupAnimator.Play("popMsg_long2");
			// Play 后状态要等下一次动画更新才切换，先立即更新一次，取到的才是消失动画的时长
			popupAnimator.Update(0f);
			float time = popupAnimator.GetCurrentAnimatorStateInfo(0).length;
			
			Sequence seq = DOTween.Sequence().SetId(popupObj).AppendInterval(time).AppendCallback(
				() => {
					Destroy(popupObj);
					popupObj = null;
				}
			);
		}
	}
	
	void Start () {

	}
	
	void Update () {

	}
}
