/*
 * Binds a UIButton's onClick to exactly one handler, given either as an Action or as a target
 * MonoBehaviour and method name.
 */
using System;
using UnityEngine;

namespace Common
{
    public static class UIButtonExtension
    {
        #region onClick
        public static void SetOnClickMethod(this UIButton button, Action action)
        {
			button.SetOnClickMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        public static void SetOnClickMethod(this UIButton button, MonoBehaviour target, string methodName)
        {
            // Clearing first means a new call replaces the old handler.
            button.onClick.Clear();
            button.onClick.Add(new EventDelegate(target, methodName));
        }

        #endregion
    }
}
