/*
 * Fade tween preset like the full fade-in, except alpha stops at 0.5, leaving the target half
 * transparent after 0.1 seconds.
 */
namespace Common
{
    using UnityEngine;

    /// <summary>
    /// <see cref="TweenAlpha"/>を参考に、設定を決めたものです.
    /// </summary>
    public class CommonTweenAlphaFade : TweenAlpha
    {
        #region Unityイベント

        private void Awake()
        {
            _Init();
        }

        private void Reset()
        {
            // Awake reapplies the same values at runtime, so inspector edits to from, to or
            // duration do not survive into play.
            _Init();
        }

        #endregion

        /// <summary>
        /// 値を初期化します.
        /// </summary>
        private void _Init()
        {
            from = 0;
            to = 0.5f;
            duration = 0.1f;
            animationCurve = new AnimationCurve(
                new Keyframe(0, 0, 0, 1),
                new Keyframe(1, 1, 1, 0));
        }
    }
}
