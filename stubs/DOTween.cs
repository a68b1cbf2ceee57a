// Stand-in for DOTween (DG.Tweening), which NuGet does not serve: the few tweens the game calls. Each
// takes its start value on its first frame and reaches its end value over its duration as Engine.Frame runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InBack, OutElastic }
    public enum ScrambleMode { None }

    public class Tween
    {
        public static readonly List<Tween> active = new List<Tween>();
        readonly Func<Tween, Action<float>> begin;
        Action<float> apply;
        readonly float duration;
        float elapsed;
        Ease ease;
        internal bool relative;

        internal Tween(float duration, Func<Tween, Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            active.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetRelative() { relative = true; return this; }
        /// <summary>Nothing rewinds a tween here, so keeping it after it ends changes nothing.</summary>
        public Tween SetAutoKill(bool autoKill) => this;

        internal static void Step(float dt)
        {
            foreach (var t in active.ToList())
            {
                t.apply ??= t.begin(t);
                t.elapsed += dt;
                float k = Math.Min(1, t.elapsed / t.duration);
                t.apply(t.ease switch
                {
                    Ease.InBack => k * k * (2.70158f * k - 1.70158f),
                    Ease.OutElastic => k >= 1 ? 1 : (float)(Math.Pow(2, -10 * k) * Math.Sin((k * 10 - 0.75) * 2 * Math.PI / 3) + 1),
                    _ => k
                });
                if (k >= 1) active.Remove(t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float k) => a + (b - a) * k;

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => new Tween(duration, _ =>
        {
            var a = target.localScale;
            return k => target.localScale = new Vector3(Lerp(a.x, endValue.x, k), Lerp(a.y, endValue.y, k), Lerp(a.z, endValue.z, k));
        });

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) => new Tween(duration, _ =>
        {
            var a = target.localPosition;
            return k =>
            {
                float x = Lerp(a.x, endValue, k);
                target.localPosition = new Vector3(snapping ? MathF.Round(x) : x, a.y, a.z);
            };
        });

        /// <summary>Types endValue in; relative, it is typed after the text already there.</summary>
        public static Tween DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null) => new Tween(duration, t =>
        {
            var a = t.relative ? target.text : "";
            return k => target.text = a + endValue.Substring(0, (int)Math.Round(endValue.Length * k));
        });
    }
}
