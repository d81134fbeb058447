/*
 * Runs the job picker popup. OpenPanel marks the stored job and fades the panel in, and each type
 * handler writes its job number and label back to ProfileEdit and starts the fade out.
 * OnfinishFade alternates on fadeFlag: one call is treated as the end of fading in and enables the
 * buttons, and the next hides the panel and releases the modal. Opens and closes therefore have to
 * alternate.
 */
namespace Profile
{
    using UnityEngine;
    
    public class ProfileJobManager : MonoBehaviour
    {
        public ProfileEdit profileEdit;
        public UIButton[] typeButtonList;
        public GameObject selectedSprite;
        public TweenAlpha tweenAlpha;
        public TweenScale tweenScale;
        /// <summary>
        /// This is false while the panel is opening and true once it is fully shown, so the next
        /// finished fade is taken as the close.
        /// </summary>
        private bool fadeFlag;

        public ProfileJobManager()
        {
        }

        public void OpenPanel()
        {
            // The buttons stay disabled during the fade-in so a click cannot land mid-animation.
            // OnfinishFade turns them back on.
            for (int i = 0; i < this.typeButtonList.Length; i++)
            {
                this.typeButtonList[i].enabled = false;
            }

            // savedJob is one-based, with 0 meaning no job is chosen. For example, savedJob 3
            // parents the marker to typeButtonList[2], 50 units below that button's origin.
            if (this.profileEdit.savedJob != 0)
            {
                this.selectedSprite.transform.parent = this.typeButtonList[this.profileEdit.savedJob - 1u].transform;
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
            // This only starts the fade-out. The panel is hidden and the modal released later,
            // when OnfinishFade finds fadeFlag set.
            this.tweenAlpha.PlayReverse();
            this.tweenScale.PlayReverse();
        }

        public void OnClickType1()
        {
            // Each type handler follows this pattern with its own number from 1 to 7. That number
            // must match the button's position in typeButtonList for OpenPanel to mark the right
            // one.
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 1u;
            this.profileEdit.labelJob.text = "学生";
            this.OnClickClose();
        }

        public void OnClickType2()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 2u;
            this.profileEdit.labelJob.text = "フリーター";
            this.OnClickClose();
        }

        public void OnClickType3()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 3u;
            this.profileEdit.labelJob.text = "会社員";
            this.OnClickClose();
        }

        public void OnClickType4()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 4u;
            this.profileEdit.labelJob.text = "自営業";
            this.OnClickClose();
        }

        public void OnClickType5()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 5u;
            this.profileEdit.labelJob.text = "主婦・主夫";
            this.OnClickClose();
        }

        public void OnClickType6()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 6u;
            this.profileEdit.labelJob.text = "専門職";
            this.OnClickClose();
        }

        public void OnClickType7()
        {
            this.profileEdit.profileChangedFlag = true;
            this.profileEdit.savedEditFlag = false;
            this.profileEdit.savedJob = 7u;
            this.profileEdit.labelJob.text = "その他";
            this.OnClickClose();
        }
    }
}
