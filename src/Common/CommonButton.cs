/*
 * Button that on Awake sets white tints with a darker pressed color and adds a click sound
 * component if absent, loading its clip from Resources.
 */
namespace Common
{
    using UnityEngine;

    /// <summary>
    /// 共通化のボタンクラス.
    /// </summary>
    public class CommonButton : UIButton
    {
        #region Unityイベント

        private void Awake()
        {
            defaultColor = Color.white;
            hover = Color.white;
            pressed = StringExt.ToColor("707070");
            disabledColor = Color.white;
            var se = NGUITools.AddMissingComponent<UIPlaySound>(this.gameObject);
            // GetFloat returns 0 when SEVolume was never saved, which makes the sound silent.
            se.volume = PlayerPrefs.GetFloat("SEVolume");
            se.audioClip = Resources.Load<AudioClip>("Sounds/SE/se_button_01");
        }

        #endregion
    }
}
