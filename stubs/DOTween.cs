// Stand-in for DOTween, not the package itself: every tween ends at once in its end state
// (a shake leaves the position as it was).
using UnityEngine;

namespace DG.Tweening
{
    public class Tween { }

    public class Sequence : Tween
    {
        public Sequence Append(Tween tween) => this;
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut) => new Tween();

        public static Tween DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut) => new Tween();

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            target.localPosition = endValue;
            return new Tween();
        }

        public static Tween DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            Color color = target.color;
            color.a = endValue;
            target.color = color;
            return new Tween();
        }
    }
}
