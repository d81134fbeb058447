/*
 * Lets a tween's finish callback be given as an Action or as a target and method name. Both build
 * an EventDelegate and pass it to UITweener's own SetOnFinished.
 */
using System;
using UnityEngine;

namespace Common
{
    public static class UITweenerExtension
    {
        #region SetOnFinished
        public static void SetOnFinished(this UITweener tweener, Action action)
        {
            tweener.SetOnFinished(new EventDelegate(action.Invoke));
        }

        public static void SetOnFinished(this UITweener tweener, MonoBehaviour target, string methodName)
        {
            tweener.SetOnFinished(new EventDelegate(target, methodName));
        }
        #endregion
    }
}
