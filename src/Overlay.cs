/*
 * Eases an overlay sprite toward a target color each frame, and SetOverlayColor jumps to a start
 * color and sets a new target.
 */
using UnityEngine;

// 用于实现场景进入和死亡时画面的逐渐清晰
public class Overlay : MonoBehaviour {
	[SerializeField] private SpriteRenderer overlay;	// 全黑遮罩
	[SerializeField] private float fadeSpeed = 2f;		// 变化速度，值越大变化越快
	[SerializeField] private Color targetColor = new Color(0f, 0f, 0f, 0f);
	
	void Update ()
	{
		if (overlay.color != targetColor)
		{	// 这种方式为渐变，类似于速度降低的匀速直线运动
			// Each frame closes deltaTime*fadeSpeed of the remaining gap, e.g. 4% at 0.02 s frames
			// and speed 2.
			overlay.color = Color.Lerp(overlay.color, targetColor, Time.deltaTime * fadeSpeed);
		}
	}
	
	public void SetOverlayColor(Color beginColor, Color endColor)
	{
		overlay.color = beginColor;
		targetColor = endColor;
	}
}
