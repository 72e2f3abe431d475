// Stand-in for DOTween (tween library, not served by any registry): chaining settings and the DO* shortcuts the game uses.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween { t.onComplete = cb; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float end, float d) =>
            new Tweener(target, d, () =>
            {
                float a0 = get().a;
                return p => { var c = get(); set(new Color(c.r, c.g, c.b, a0 + (end - a0) * p)); };
            });

        public static Tweener DOFade(this Image t, float end, float d) => Fade(t, () => t.color, c => t.color = c, end, d);
        public static Tweener DOFade(this SpriteRenderer t, float end, float d) => Fade(t, () => t.color, c => t.color = c, end, d);
        public static Tweener DOFade(this Text t, float end, float d) => Fade(t, () => t.color, c => t.color = c, end, d);

        public static Tweener DOScale(this Transform t, Vector3 end, float d) =>
            new Tweener(t, d, () =>
            {
                var s = t.localScale;
                return p => t.localScale = new Vector3(s.x + (end.x - s.x) * p, s.y + (end.y - s.y) * p, s.z + (end.z - s.z) * p);
            });

        /// <summary>
        /// There is no snapping argument here; DOTween's DOLocalMoveY takes an optional last bool
        /// for snapping to whole values.
        /// </summary>
        public static Tweener DOLocalMoveY(this Transform t, float end, float d) =>
            new Tweener(t, d, () =>
            {
                float y0 = t.localPosition.y;
                return p => { var v = t.localPosition; t.localPosition = new Vector3(v.x, y0 + (end - y0) * p, v.z); };
            });
    }
}
