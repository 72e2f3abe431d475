/*
 * Fades a SpriteRenderer's color linearly from a start to an end color: ChangeColorTo sets the
 * endpoints and time, then Update steps toward the end each frame.
 */
using UnityEngine;

public class ColorTo : MonoBehaviour
{
	private SpriteRenderer m_sprite;
	private float duration;
	private Color beginColor, endColor;
	private float progress;

	void Start()
	{
		if (m_sprite == null) {
			m_sprite = GetComponent(typeof(SpriteRenderer)) as SpriteRenderer;
		}
	}
	
	void Update()
	{
		if (m_sprite && m_sprite.color != endColor) {
			if (duration <= 0) {
				m_sprite.color = endColor;
			} else if (progress < 1) {
				// Progress grows by deltaTime/duration, e.g. duration 2 and 0.5 s frames give 0.25
				// per frame, reaching the end color in four frames.
				progress += Time.deltaTime * 1 / duration;
				m_sprite.color = Color.Lerp(beginColor, endColor, progress);
			}
		}
	}
	
	public void ChangeColorTo(Color beginColor, Color endColor, float duration)
	{
		if (!m_sprite) {
			return;
		}
		
		m_sprite.color = beginColor;
		this.beginColor = beginColor;
		this.endColor = endColor;
		this.progress = 0;
		this.duration = duration;
	}
}
