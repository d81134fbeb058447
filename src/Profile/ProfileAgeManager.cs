/*
 * Lets the user pick one of three age groups in a popup and writes the choice back into
 * ProfileEdit. OpenPanel marks the saved choice and fades the popup in with its buttons off.
 * OnfinishFade runs when the tweens end and alternates on fadeFlag: after the fade-in it enables
 * the buttons, and after the fade-out it hides the popup and releases the edit panel's modal. A
 * type button stores the age and its label, marks the profile as changed and plays the tweens
 * back.
 */
namespace Profile
{
    using UnityEngine;

    /// <summary>
    /// The age-group picker of the profile edit panel (10代 / 20代 / 30代以上), shaped like ProfileJobManager.
    /// </summary>
    public class ProfileAgeManager : MonoBehaviour
    {
        public ProfileEdit profileEdit;
        public UIButton[] typeButtonList;
        public GameObject selectedSprite;
        public TweenAlpha tweenAlpha;
        public TweenScale tweenScale;
        private bool fadeFlag;

        public void OpenPanel()
        {
            // The buttons stay off until the fade-in finishes, so a tap during the tween cannot
            // pick an age.
            for (int i = 0; i < this.typeButtonList.Length; i++)
            {
                this.typeButtonList[i].enabled = false;
            }

            // savedAge counts buttons from 1, and 0 means nothing is chosen; for example, savedAge
            // 2 moves the mark under the second button, 50 units below it.
            if (this.profileEdit.savedAge != 0 && this.profileEdit.savedAge <= this.typeButtonList.Length)
            {
                this.selectedSprite.transform.parent = this.typeButtonList[this.profileEdit.savedAge - 1u].transform;
                this.selectedSprite.transform.localPosition = new Vector3(0f, -50f, 0f);
                this.selectedSprite.SetActive(true);
            }
            else
            {
                this.selectedSprite.SetActive(false);
            }

            base.gameObject.SetActive(true);
            this.tweenAlpha.PlayForward();
            this.tweenScale.PlayForward();
        }

        public void OnfinishFade()
        {
            if (this.fadeFlag)
            {
                base.gameObject.SetActive(false);
                this.profileEdit.DisablePopModal();
                this.fadeFlag = false;
            }
            else
            {
                for (int i = 0; i < this.typeButtonList.Length; i++)
                {
                    this.typeButtonList[i].enabled = true;
                }
                this.fadeFlag = true;
            }
        }

        public void OnClickClose()
        {
            this.tweenAlpha.PlayReverse();
            this.tweenScale.PlayReverse();
        }

        public void OnClickType1()
        {
            this.SetAge(1u, "10代");
        }

        public void OnClickType2()
        {
            this.SetAge(2u, "20代");
        }

        public void OnClickType3()
        {
            this.SetAge(3u, "30代以上");
        }

        private void SetAge(uint age, string text)
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedAge = age;
            this.profileEdit.labelAge.text = text;
            this.OnClickClose();
        }
    }
}
