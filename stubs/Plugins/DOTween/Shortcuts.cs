// DOTween stand-in: the shortcut tweens, which really write their targets (transform, colours, fill, camera, audio, material).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.localPosition.y, y =>
            {
                var position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, snapping);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, NoOptions>(target, () => target.rotation, q => target.rotation = q, endValue, duration,
                (start, end, t) => Rotate(start, end, t, mode));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new TweenerCore<Quaternion, Vector3, NoOptions>(target, () => target.localRotation, q => target.localRotation = q, endValue, duration,
                (start, end, t) => Rotate(start, end, t, mode));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Swings the scale toward start + punch and back, the swings shrinking to nothing, so it ends exactly at
        /// the start. Vibrato is the number of half swings; elasticity (0..1) scales the swings past the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var halfSwings = Math.Max(1, vibrato);
            var back = Mathf.Clamp01(elasticity);
            return new TweenerCore<Vector3, Vector3, NoOptions>(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (start, amount, t) =>
                {
                    if (t <= 0f || t >= 1f) return start;
                    // The swing is a sine whose size falls linearly with time; the library instead
                    // moves through vibrato-many precomputed offsets, so the shape in between
                    // differs even though both end at the start.
                    var swing = (float)Math.Sin(t * Math.PI * halfSwings) * (1f - t);
                    if (swing < 0f) swing *= back;
                    return start + amount * swing;
                });
        }

        /// <summary>
        /// Moves the position from where it is through the waypoints at an even speed; CatmullRom rounds the corners.
        /// The path mode only orients the target along the path in the library, so it is not used here.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // resolution and gizmoColor are ignored here; the library uses resolution to sample
            // curved paths for an even speed and the colour only to draw the path in the editor.
            var waypoints = path ?? new Vector3[0];
            return new TweenerCore<Vector3, Vector3[], NoOptions>(target, () => target.position, v => target.position = v, waypoints, duration,
                (start, points, t) => PointOnPath(start, points, t, pathType == PathType.CatmullRom));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            // The end value is not clamped here; the library clamps it to 0..1 first.
            return DOTween.Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            // The material is not checked for the property; the library logs a warning and returns
            // null when the material lacks it.
            return DOTween.Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        private static Tweener Vector3Tween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(target, getter, setter, endValue, duration, (a, b, t) =>
            {
                var v = DOTween.Lerp(a, b, t);
                return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            });
        }

        private static Quaternion Rotate(Quaternion start, Vector3 end, float t, RotateMode mode)
        {
            switch (mode)
            {
                case RotateMode.FastBeyond360:
                    return Quaternion.Euler(DOTween.Lerp(start.eulerAngles, end, t));
                case RotateMode.WorldAxisAdd:
                    return Quaternion.Euler(end * t) * start;
                case RotateMode.LocalAxisAdd:
                    return start * Quaternion.Euler(end * t);
                default:
                    var from = start.eulerAngles;
                    var to = new Vector3(from.x + DeltaAngle(from.x, end.x), from.y + DeltaAngle(from.y, end.y), from.z + DeltaAngle(from.z, end.z));
                    return Quaternion.Euler(DOTween.Lerp(from, to, t));
            }
        }

        private static float DeltaAngle(float from, float to)
        {
            var delta = (to - from) % 360f;
            if (delta > 180f) delta -= 360f;
            else if (delta <= -180f) delta += 360f;
            return delta;
        }

        private static Vector3 PointOnPath(Vector3 start, Vector3[] waypoints, float t, bool curved)
        {
            if (waypoints.Length == 0) return start;
            var points = new Vector3[waypoints.Length + 1];
            points[0] = start;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            t = Mathf.Clamp01(t);
            var total = 0f;
            for (var i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
            if (total <= 0f) return points[points.Length - 1];
            var distance = t * total;
            for (var i = 1; i < points.Length; i++)
            {
                var length = Vector3.Distance(points[i - 1], points[i]);
                if (distance > length && i < points.Length - 1)
                {
                    distance -= length;
                    continue;
                }
                var u = length > 0f ? Mathf.Clamp01(distance / length) : 1f;
                if (!curved) return DOTween.Lerp(points[i - 1], points[i], u);
                var p0 = points[Math.Max(i - 2, 0)];
                var p1 = points[i - 1];
                var p2 = points[i];
                var p3 = points[Math.Min(i + 1, points.Length - 1)];
                return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
            }
            return points[points.Length - 1];
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t) =>
                {
                    var v = DOTween.Lerp(a, b, t);
                    return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
                });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.anchoredPosition.x, x =>
            {
                var position = target.anchoredPosition;
                position.x = x;
                target.anchoredPosition = position;
            }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Float(target, () => target.anchoredPosition.y, y =>
            {
                var position = target.anchoredPosition;
                position.y = y;
                target.anchoredPosition = position;
            }, endValue, duration, snapping);
        }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
