/*
 * Tracks which of three friend-visibility options is selected and mirrors the choice into the
 * shared ProfileEdit. The selection is stored as the zero-based selectIdx. The six open-type
 * properties and every call into ProfileEdit use the one-based form, so all six properties read
 * and write the same field. When the option array is empty, InitSelect fills it from the three
 * single references, so it has to run before SelectEvent can index it.
 */
namespace Profile
{
    using UnityEngine;
    
    public class ProfileFriendOpenManager : MonoBehaviour
    {
        public UILabel TargetUILabel;
        public ProfileFriendOpen profileFriendOpen1;
        public ProfileFriendOpen profileFriendOpen2;
        public ProfileFriendOpen profileFriendOpen3;
        public ProfileFriendOpen[] profileFriendOpen;
        public int selectCategory;
        public int selectIdx;
        public ProfileEdit profileEdit;

        public ProfileFriendOpenManager()
        {
        }

        /// <summary>
        /// Every property here uses the same mapping: selectIdx 2 reads as 3, and setting 1 stores
        /// 0. Setting 0 wraps in uint and casts to -1.
        /// </summary>
        public uint BirthdayOpenType
        {
            get
            {
                return (uint) (this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int) (value - 1);
            }
        }

        public uint ConstellationOpenType
        {
            get
            {
                return (uint) (this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int) (value - 1);
            }
        }

        public uint AgeOpenType
        {
            get
            {
                return (uint) (this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int) (value - 1);
            }
        }

        public uint JobOpenType
        {
            get
            {
                return (uint) (this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int) (value - 1);
            }
        }

        public uint BloodTypeOpenType
        {
            get
            {
                return (uint)(this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int)(value - 1);
            }
        }

        public uint HobbyOpenType
        {
            get
            {
                return (uint)(this.selectIdx + 1);
            }
            set
            {
                this.selectIdx = (int)(value - 1);
            }
        }

        /// <summary>
        /// idx is one-based and must be 1 to 3. The loop clears exactly three highlights, so the
        /// array needs at least three entries.
        /// </summary>
        public void InitSelect(uint idx)
        {
            if (this.profileFriendOpen.Length == 0)
            {
                this.profileFriendOpen = new ProfileFriendOpen[] {
                    this.profileFriendOpen1,
                    this.profileFriendOpen2,
                    this.profileFriendOpen3
                };
            }
            for (int i = 0; i < 3; i++)
            {
                this.profileFriendOpen[i].spriteSelect.SetActive(false);
            }
            this.profileFriendOpen[idx - 1u].spriteSelect.SetActive(true);
        }

        public void SelectEvent(int idx)
        {
            // The old highlight is cleared using selectIdx before selectIdx is overwritten.
            // Swapping these steps would leave the previous option lit.
            this.profileFriendOpen[this.selectIdx].spriteSelect.SetActive(false);
            this.profileFriendOpen[idx].spriteSelect.SetActive(true);
            this.selectIdx = idx;
            this.profileEdit.ClosepanelFriendOpen();
            // The label text and the stored open type both get the one-based value; for example,
            // clicking the second button (idx 1) sends 2.
            this.TargetUILabel.text = this.profileEdit.FriendOpenSetString((uint) (this.selectIdx + 1));
            this.profileEdit.SetOpenType((uint) (this.selectIdx + 1));
        }
    }
}
