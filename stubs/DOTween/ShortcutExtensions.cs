// Part of the small replacement of DOTween for this project: the shortcut tweens, each targeting the component it was called on.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => target.color = WithAlpha(target.color, Lerp(from, endValue, p));
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p => target.color = WithAlpha(target.color, Lerp(from, endValue, p));
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(Lerp(from.r, endValue.r, p), Lerp(from.g, endValue.g, p),
                    Lerp(from.b, endValue.b, p), Lerp(from.a, endValue.a, p));
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.x;
                return p => { Vector3 v = target.position; v.x = Lerp(from, endValue, p); target.position = v; };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return p => { Vector3 v = target.position; v.y = Lerp(from, endValue, p); target.position = v; };
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.x;
                return p => { Vector3 v = target.localPosition; v.x = Lerp(from, endValue, p); target.localPosition = v; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => { Vector3 v = target.localPosition; v.y = Lerp(from, endValue, p); target.localPosition = v; };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Lerp(from, endValue, p);
            });
        }

        // Turns each angle the short way round; the end angles are set exactly as given.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 now = target.rotation.eulerAngles;
                Vector3 from = new Vector3(Near(now.x, endValue.x), Near(now.y, endValue.y), Near(now.z, endValue.z));
                return p => target.rotation = Quaternion.Euler(Lerp(from, endValue, p));
            });
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.orthographicSize;
                return p => target.orthographicSize = Lerp(from, endValue, p);
            });
        }

        // Completes the tweens whose target is this component.
        public static void DOComplete(this Component target)
        {
            DOTween.Complete(target);
        }

        static float Lerp(float from, float to, float p)
        {
            return p == 1 ? to : p == 0 ? from : from + (to - from) * p;
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));
        }

        static Color WithAlpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        // The angle equal to angle (mod 360) that is nearest to to.
        static float Near(float angle, float to)
        {
            float d = (angle - to) % 360;
            d = d > 180 ? d - 360 : d < -180 ? d + 360 : d;
            return to + d;
        }
    }
}
