/*
 * Shows a loading popup under the first Canvas found once a delay passes, through a DOTween
 * sequence with a fixed id. Show calls Hide first, which cancels a pending popup and destroys a
 * shown one, so only the latest survives; if no Canvas exists at that moment, nothing shows.
 */
using UnityEngine;
using DG.Tweening;

// 等待提示（如内购时），延迟显示，Hide取消或移除
public class TipsLoading : MonoBehaviour
{
	public static GameObject popupObj = null;
	private const string SEQ_ID = "TipsLoading.Show";

	public static void Show(float delay)
	{
		Hide();
		DOTween.Sequence().SetId(SEQ_ID).AppendInterval(delay).AppendCallback(() => {
			Canvas canvas = FindObjectOfType<Canvas>();
			if (canvas != null) {
				popupObj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/TipsLoading"), canvas.transform);
				popupObj.SetActive(true);
			}
		});
	}

	public static void Hide()
	{
		DOTween.Kill(SEQ_ID);
		if (popupObj != null) {
			Destroy(popupObj);
		}
		popupObj = null;
	}
}
