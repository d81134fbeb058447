/*
 * Pop-in tween preset: scale grows from 0.85 to 1 in x and y over 0.1 seconds, with z held at 1.
 */
namespace Common
{
    using UnityEngine;

    /// <summary>
    /// <see cref="TweenScale"/>を参考に、設定を決めたものです.
    /// </summary>
    public class CommonTweenScale : TweenScale
    {
        #region Unityイベント

        private void Awake()
        {
            _Init();
        }

        private void Reset()
        {
            _Init();
        }

        #endregion

        /// <summary>
        /// 値を初期化します.
        /// </summary>
        private void _Init()
        {
            from = new Vector3(0.85f, 0.85f, 1);
            to = Vector3.one;
            duration = 0.1f;
            // A tangent of 2 at the start and 0 at the end make the scale move fast at first and
            // settle gently at full size.
            animationCurve = new AnimationCurve(
                new Keyframe(0, 0, 2, 2),
                new Keyframe(1, 1, 0, 0));
        }
    }
}
