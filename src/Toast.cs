/*
 * Pops up a prefab message under the first Canvas, with its text looked up by key through YUtil,
 * and destroys it after the length of its animator's current state. A delay above 0 defers the
 * whole showing through a DOTween sequence, so the canvas is sought only when the delay ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 短提示，动画播完自动消失
public class Toast : MonoBehaviour
{
	// 延迟delay秒后弹出key对应的提示
	public static void ShowMsgByKey(string key, float delay = 0f)
	{
		if (delay > 0) {
			DOTween.Sequence().AppendInterval(delay).AppendCallback(() => {
				ShowMsg(key);
			});
		} else {
			ShowMsg(key);
		}
	}

	private static void ShowMsg(string key)
	{
		Canvas canvas = FindObjectOfType<Canvas>();
		// 场景切换中没有画布时不显示
		if (canvas == null) {
			return;
		}
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Toast"), canvas.transform);
		obj.SetActive(true);

		Text msgText = obj.transform.Find("text").GetComponent<Text>();
		msgText.text = YUtil.GetStringByKey(key);

		float time = obj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
		DOTween.Sequence().SetId(obj).AppendInterval(time).AppendCallback(() => {
			Destroy(obj);
		});
	}
}
