/*
 * Binds each UIEventTrigger event list to exactly one handler. Every event has two overloads. One
 * takes a target MonoBehaviour and a method name, clears the list and adds an EventDelegate built
 * from them. The other takes an Action and forwards its Target and Method.Name to the first, so
 * both end in the same name-based binding.
 */
using System;
using UnityEngine;

namespace Common
{
    public static class UIEventTriggerExtension
    {
        #region onHoverOver
        /// <summary>
        /// The Action's target must be a MonoBehaviour; any other target, or a static method,
        /// becomes a null target through the as cast.
        /// </summary>
        public static void SetOnHoverOverMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnHoverOverMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Clearing first means a second call replaces the earlier hover-over handler instead of
        /// adding a second one.
        /// </summary>
        public static void SetOnHoverOverMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onHoverOver.Clear();
            trigger.onHoverOver.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onHoverOut
        /// <summary>
        /// A null action throws when its Target is read, before any list is touched.
        /// </summary>
        public static void SetOnHoverOutMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnHoverOutMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Hover-out has its own list, so setting it leaves the hover-over handler in place.
        /// </summary>
        public static void SetOnHoverOutMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onHoverOut.Clear();
            trigger.onHoverOut.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onPress
        /// <summary>
        /// The handler is found by name on the target, so the method must keep that name on that
        /// MonoBehaviour.
        /// </summary>
        public static void SetOnPressMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnPressMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Press and release are separate lists, and this clears only onPress.
        /// </summary>
        public static void SetOnPressMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onPress.Clear();
            trigger.onPress.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onRelease
        public static void SetOnReleaseMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnReleaseMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        public static void SetOnReleaseMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onRelease.Clear();
            trigger.onRelease.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onSelect
        public static void SetOnSelectMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnSelectMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Select and deselect are set independently; any earlier select handler is discarded by
        /// the Clear.
        /// </summary>
        public static void SetOnSelectMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onSelect.Clear();
            trigger.onSelect.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDeselect
        public static void SetOnDeselectMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDeselectMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        public static void SetOnDeselectMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDeselect.Clear();
            trigger.onDeselect.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onClick
        public static void SetOnClickMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnClickMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// This is the trigger's own onClick list, apart from the UIButton onClick bound by
        /// UIButtonExtension.
        /// </summary>
        public static void SetOnClickMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onClick.Clear();
            trigger.onClick.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDoubleClick
        public static void SetOnDoubleClickMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDoubleClickMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Double-click has its own list, so a control can bind click and double-click to different
        /// methods.
        /// </summary>
        public static void SetOnDoubleClickMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDoubleClick.Clear();
            trigger.onDoubleClick.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDragStart
        public static void SetOnDragStartMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDragStartMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Drag start and drag end are separate lists, so both must be set for a handler to see a
        /// drag begin and finish.
        /// </summary>
        public static void SetOnDragStartMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDragStart.Clear();
            trigger.onDragStart.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDragEnd
        public static void SetOnDragEndMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDragEndMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        public static void SetOnDragEndMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDragEnd.Clear();
            trigger.onDragEnd.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDragOver
        public static void SetOnDragOverMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDragOverMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// Drag-over and drag-out mirror the hover pair, each replacing only its own handler.
        /// </summary>
        public static void SetOnDragOverMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDragOver.Clear();
            trigger.onDragOver.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDragOut
        public static void SetOnDragOutMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDragOutMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        public static void SetOnDragOutMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDragOut.Clear();
            trigger.onDragOut.Add(new EventDelegate(target, methodName));
        }
        #endregion

        #region onDrag
        public static void SetOnDragMethod(this UIEventTrigger trigger, Action action)
        {
            trigger.SetOnDragMethod(action.Target as MonoBehaviour, action.Method.Name);
        }

        /// <summary>
        /// onDrag is separate from the start and end lists; binding it clears only itself.
        /// </summary>
        public static void SetOnDragMethod(this UIEventTrigger trigger, MonoBehaviour target, string methodName)
        {
            trigger.onDrag.Clear();
            trigger.onDrag.Add(new EventDelegate(target, methodName));
        }
        #endregion
    }
}
