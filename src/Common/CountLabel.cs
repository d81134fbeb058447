/*
 * Label that shows an integer count with group separators between an optional prefix and suffix,
 * and blanks the whole text when DisplayCondition returns false. Every setter refreshes the label,
 * even when the value is unchanged.
 */
namespace Common
{
    using System;
    using UnityEngine;

    /// <summary>
    /// 表示(リザルト用).
    /// </summary>
    public class CountLabel : MonoBehaviour
    {
        /// <summary>
        /// ラベルです.
        /// </summary>
        [SerializeField]
        private UILabel _label;

        /// <summary>
        /// カウントです.
        /// </summary>
        [SerializeField]
        private int _Count;

        /// <summary>
        /// プリフィックスです.
        /// </summary>
        [SerializeField]
        private string _Prefix;

        /// <summary>
        /// サフィックスです.
        /// </summary>
        [SerializeField]
        private string _Suffix;

        /// <summary>
        /// 表示。
        /// </summary>
        public Func<bool> DisplayCondition;


        /// <summary>
        /// カウントです.
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }

            // There is no equality check here, so reassigning the same count still rebuilds the
            // text and re-evaluates DisplayCondition.
            set
            {
                _Count = value;
                _RefreshUI_Count();
            }
        }

        /// <summary>
        /// プリフィックスです.
        /// </summary>
        public string Prefix
        {
            get
            {
                return _Prefix;
            }

            set
            {
                _Prefix = value;
                _RefreshUI_Count();
            }
        }

        /// <summary>
        /// サフィックスです.
        /// </summary>
        public string Suffix
        {
            get
            {
                return _Suffix;
            }

            set
            {
                _Suffix = value;
                _RefreshUI_Count();
            }
        }

        #region Unityイベント

        /// <summary>
        /// Editor hook so that inspector edits preview at once; DisplayCondition is a delegate that
        /// Unity does not serialize, so unless code sets it, the text shows.
        /// </summary>
        private void OnValidate()
        {
            _RefreshUI_Count();
        }

        #endregion

        #region _RefreshUI_*

        /// <summary>
        /// UIを更新します： Count.
        /// </summary>
        private void _RefreshUI_Count()
        {
            if (_label != null)
            {
                // The condition is checked only when a refresh runs, so a change in its result
                // appears only at the next property set. Prefix "x", count 12345 and suffix "pt"
                // give "x12,345pt".
                _label.text = (DisplayCondition == null || DisplayCondition()) ? string.Format("{0}{1:N0}{2}", Prefix, _Count, Suffix) : string.Empty;
            }
        }

        #endregion
    }
}
