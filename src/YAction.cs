/*
 * Static fade and blink helpers built on DOTween for Image, SpriteRenderer and Text. Each one
 * first kills tweens tied to the target, activates it, forces the starting alpha, then runs a
 * Sequence whose id is the target. A later call on the same target therefore cancels the earlier
 * animation before its callback fires.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 统一管理游戏动作，如淡出等
public class YAction
{
	public YAction ()
	{
	}
	
	// 淡出
	public static void FadeTo1(Image target, float duration, TweenCallback callback = null)
	{
		// Killing by target stops any previous fade or blink sequence, which shares this id, so
		// overlapping calls do not fight over the alpha.
		DOTween.Kill(target);

		// 目标置为淡出态
		Color c = target.color;
		target.gameObject.SetActive(true);
		target.color = new Color(c.r, c.g, c.b, 0);

		Tweener tween = target.DOFade(1, duration);

		Sequence s = DOTween.Sequence().SetId(target).Append(tween);

		if (callback != null)
		{
			// The callback is appended after the fade, so it runs once alpha reaches 1; if the
			// sequence is killed first, it does not run.
			s.AppendCallback(callback);
		}
	}

	public static void FadeTo1(SpriteRenderer target, float duration, TweenCallback callback = null)
	{
		DOTween.Kill(target);

		target.gameObject.SetActive(true);

		// 目标置为淡出态
		Color c = target.color;
		target.color = new Color(c.r, c.g, c.b, 0);

		Tweener tween = target.DOFade(1, duration);

		Sequence s = DOTween.Sequence().SetId(target).Append(tween);

		if (callback != null)
		{
			s.AppendCallback(callback);
		}
	}

	// 淡出
	public static void FadeTo1(Text target, float duration, TweenCallback callback = null)
	{
		DOTween.Kill(target);

		target.gameObject.SetActive(true);

		// 目标置为淡出态
		Color c = target.color;
		target.color = new Color(c.r, c.g, c.b, 0);

		Tweener tween = target.DOFade(1, duration);

		Sequence s = DOTween.Sequence().SetId(target).Append(tween);

		if (callback != null)
		{
			s.AppendCallback(callback);
		}
	}

	// 淡入
	public static void FadeTo0(Image target, float duration, TweenCallback callback = null)
	{
		DOTween.Kill(target);
		target.gameObject.SetActive(true);
		
		// 目标置为淡入态
		Color c = target.color;
		// Alpha is forced to 1 whatever its current value, so the fade starts fully visible.
		target.color = new Color(c.r, c.g, c.b, 1);
		
		Tweener tween = target.DOFade(0, duration);
		
		Sequence s = DOTween.Sequence().SetId(target).Append(tween);
		
		if (callback != null)
		{
			s.AppendCallback(callback);
		}
	}

	public static void FadeTo0(SpriteRenderer target, float duration, TweenCallback callback = null)
	{
		DOTween.Kill(target);
		target.gameObject.SetActive(true);

		// 目标置为淡入态
		Color c = target.color;
		target.color = new Color(c.r, c.g, c.b, 1);

		Tweener tween = target.DOFade(0, duration);

		Sequence s = DOTween.Sequence().SetId(target).Append(tween);

		if (callback != null)
		{
			s.AppendCallback(callback);
		}
	}

	// 淡入
	public static void FadeTo0(Text target, float duration, TweenCallback callback = null)
	{
		DOTween.Kill(target);
		target.gameObject.SetActive(true);
		
		// 目标置为淡入态
		Color c = target.color;
		target.color = new Color(c.r, c.g, c.b, 1);
		
		Tweener tween = target.DOFade(0, duration);
		
		Sequence s = DOTween.Sequence().SetId(target).Append(tween);
		
		if (callback != null)
		{
			s.AppendCallback(callback);
		}
	}

    // 闪烁
    public static void Blink(Text target, float duration, int blinkTimesPreSecond)
    {
		DOTween.Kill(target);
		target.gameObject.SetActive(true);

		// Seconds per blink cycle, e.g. 4 blinks per second gives 0.25.
		float intervalOneBlink = 1f / blinkTimesPreSecond;

		// 目标置为淡入态
		Color c = target.color;
		target.color = new Color(c.r, c.g, c.b, 0);

		Tweener tweenFadeIn = target.DOFade(0, Time.fixedDeltaTime);
		Tweener tweenFadeOut = target.DOFade(1, Time.fixedDeltaTime);
		
		// One loop hides the text over one fixed step, waits half a cycle, shows it over another
		// fixed step, then waits the other half.
		Sequence s = DOTween.Sequence().SetId(target).Append(tweenFadeIn).AppendInterval(0.5f * intervalOneBlink).Append(tweenFadeOut).AppendInterval(0.5f * intervalOneBlink);

        // -1 loops forever. A positive duration runs ceil(duration*rate) loops, e.g. 1.1 s at 4
        // gives 5, then leaves the text opaque. Any other value plays a single loop.
        if (duration == -1f) { // 循环闪烁
            s.SetLoops(-1);
        } else if (duration > 0) { // 停留一小段时间
            s.SetLoops(Mathf.CeilToInt(duration * blinkTimesPreSecond)).OnComplete(
                () => {
                    target.color = new Color(c.r, c.g, c.b, 1);
                });
        }
    }
}
