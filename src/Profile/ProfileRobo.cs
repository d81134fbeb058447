/*
 * Shows a robo profile card. Show builds the panel with a ProfileEdit child. Start wires that
 * editor to the card's labels and requests the avatar from the server. AvatarGetDone then fills
 * the labels and chooses between the edit buttons and the report button. Editing is handed to
 * ProfileEdit through the ShowEdit methods. Opening and closing both end in OnFinishedFade, which
 * uses fadeCount to tell the first finished fade (enable the buttons) from the second (destroy the
 * card and notify CloseComp).
 */
namespace Profile
{
    using Common;
    using UnityEngine;
    
    public class ProfileRobo : MonoBehaviour
    {
        /// <summary>
        /// This optional callback is invoked once the close fade ends, right after the card's
        /// destruction is requested.
        /// </summary>
        public OnCloseDelegate CloseComp;
        /// <summary>
        /// This value is also used as the depth offset that lifts error and report popups above
        /// this panel.
        /// </summary>
        private const int DEFAULT_DEPTH = 50;
        private const float DEFAULT_Z = -4f;
        private const string PREFAB_PATH = "Prefabs/Profile/ProfileRobo";
        private const string PREFAB_EDIT_PATH = "Prefabs/Profile/PanelEdit";
        public UIPanel root;
        public UISprite spriteFade;
        public UISprite spriteBg;
        public TweenAlpha tweenAlphaFade;
        public TweenAlpha tweenAlphaBg;
        public TweenScale tweenScaleBg;
        public UILabel labelName;
        public UILabel labelTweet;
        public UILabel labelIntroduction;
        public GameObject btnEditName;
        public GameObject btnEditTweet;
        public GameObject btnEditIntroDuction;
        public UIScrollView scrollIntroduction;
        public ProfileEdit profileEdit;
        public GameObject btnSqueal;
        public int userID;
        public int avatarID;
        public UIPlaySound commonBtnSE;
        /// <summary>
        /// This is 0 until the opening fade finishes and 1 afterwards. Any later finished fade is
        /// treated as the close.
        /// </summary>
        private int fadeCount;

        public ProfileRobo()
        {
        }

        /// <summary>
        /// The setters run before Unity calls Start on the new instance, so Start already sees the
        /// ids and the editor. The editor gets depth + 2 (52 for the default 50) so it draws above
        /// the card.
        /// </summary>
        public static ProfileRobo Show(int userId, int avatarId, int depth = 50, float z = -4f)
        {
            ProfileRobo profileRobo = Resources.Load<ProfileRobo>(PREFAB_PATH);
            ProfileRobo component = Instantiate<ProfileRobo>(profileRobo);
            ProfileEdit profileEdit = Resources.Load<ProfileEdit>(PREFAB_EDIT_PATH);
            ProfileEdit component2 = NGUITools.AddChild(component.gameObject, profileEdit.gameObject).GetComponent<ProfileEdit>();
            component.SetUserID(userId);
            component.SetAvatarID(avatarId);
            component.SetDepth(depth);
            component.SetZ(z);
            component.SetProfieleEdit(component2);
            component.profileEdit.initData(depth + 2, avatarId);
            return component;
        }

        private void Start()
        {
            this.fadeCount = 0;
            this.spriteFade.gameObject.SetActive(true);
            this.profileEdit.parentRoot = base.gameObject;
            this.profileEdit.parent = this.spriteBg.gameObject;
            this.profileEdit.targetLabelName = this.labelName;
            this.profileEdit.targetLabelTweet = this.labelTweet;
            this.profileEdit.targetLabelIntroduction = this.labelIntroduction;
            this.profileEdit.targetUIScrollViewIntroduction = this.scrollIntroduction;
            // The user and avatar ids are encrypted and sent under the "crypt" key, and the reply
            // is handled by AvatarGetDone.
            Common.WWWClient wwwClient = new Common.WWWClient(this, Common.StaticManager.URL_AVATAR_GET, false);
            Data.AvatarGetSend avatarGetSend = new Data.AvatarGetSend();
            avatarGetSend.user_id = (uint) this.userID;
            avatarGetSend.avatar_id = (uint) this.avatarID;
            wwwClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(avatarGetSend));
            wwwClient.OnDone = new Common.WWWClient.FinishedDelegate(this.AvatarGetDone);
            wwwClient.Request();
        }

        public void AvatarGetDone(UnityEngine.WWW www)
        {
            Data.AvatarGetReceive avatarGetReceive = Common.WWWEncryption.DecryptWWW<Data.AvatarGetReceive>(www.text, true);
            if ((long) avatarGetReceive.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.labelName.text = avatarGetReceive.avatar_data.name;
                // The label is first resized to its text so that its width is current. For
                // example, a label at x 100 with width 200 puts the edit button at 340.
                this.labelName.GetComponent<UIWidget>().MakePixelPerfect();
                this.btnEditName.transform.SetLocalPositionX(this.labelName.transform.localPosition.x + (float) this.labelName.width + 40f);
                this.labelTweet.text = avatarGetReceive.avatar_data.tweet;
                this.labelIntroduction.text = avatarGetReceive.avatar_data.introduction;
                this.labelIntroduction.ResizeCollider();
                this.scrollIntroduction.ResetPosition();
                // A userID of 0 is treated like the logged-in user's own id. In both cases the
                // edit buttons are shown and the report button is hidden.
                if ((long) Common.StaticManager.userID == this.userID || this.userID == 0)
                {
                    this.btnEditName.SetActive(true);
                    this.btnEditTweet.SetActive(true);
                    this.btnEditIntroDuction.SetActive(true);
                    this.btnSqueal.SetActive(false);
                }
                else
                {
                    this.btnSqueal.SetActive(true);
                }
            }
            else
            {
                // The popup sits 50 depth above the card, with a z one less than the card's.
                // Confirming it destroys the card and loads the Title scene after a fade.
                Common.Popup popup = Common.Popup.Show(avatarGetReceive.message + "\n\n[error_code=" + avatarGetReceive.result.ToString() + "]", Common.PopupType.OK, this.root.depth + DEFAULT_DEPTH, this.root.transform.localPosition.z - 1f);
                popup.OnClickOk += () =>
                {
                    Destroy(base.gameObject);
                    LoadingManager.Instance.FadeIn(() =>
                    {
                        CLifeSceneManager.LoadScene("Title");
                    });
                };
            }
        }

        public void SetDepth(int depth)
        {
            this.root.depth = depth;
        }

        public void SetZ(float z)
        {
            this.root.transform.SetLocalPositionZ(z);
        }

        public void SetUserID(int id)
        {
            this.userID = id;
        }

        public void SetAvatarID(int id)
        {
            this.avatarID = id;
        }

        public void SetProfieleEdit(ProfileEdit pe)
        {
            this.profileEdit = pe;
        }

        public void ShowEditName()
        {
            // The current label text is passed to the editor as the starting value.
            this.profileEdit.ShowEditName(this.labelName.text, 1, 0);
        }

        public void ShowEditTweet()
        {
            this.profileEdit.ShowEditTweet(this.labelTweet.text);
        }

        public void ShowEditIntroduction()
        {
            this.profileEdit.ShowEditRoboIntroduction(this.labelIntroduction.text);
        }

        public void Squeal()
        {
            // Reports this profile using the card's user and avatar ids, in a popup placed above
            // the card in the same way as the error popup.
            Report.ReportPopup.Show((uint) this.userID, Report.TargetType.Profile, (uint) this.avatarID, 0u, 0u, this.root.depth + DEFAULT_DEPTH, this.root.transform.localPosition.z - 1f);
        }

        public void OnFinishedFade()
        {
            if (this.fadeCount == 0)
            {
                this.fadeCount = 1;
                this._SetButtonEnable(true);
            }
            else
            {
                Destroy(base.gameObject);
                if (this.CloseComp != null)
                {
                    this.CloseComp();
                }
            }
        }

        public void Close()
        {
            this.commonBtnSE.Play();
            // The buttons are disabled before the reverse tweens start, so nothing can be clicked
            // while the card closes. OnFinishedFade destroys the card when the tweens end.
            this._SetButtonEnable(false);
            this.tweenAlphaFade.PlayReverse();
            this.tweenAlphaBg.PlayReverse();
            this.tweenScaleBg.PlayReverse();
        }

        private void _SetButtonEnable(bool isEnable)
        {
            // Passing false skips inactive children, so hidden buttons, such as whichever of the
            // edit and report buttons is not in use, keep their state.
            foreach (UIButton component in this.spriteBg.GetComponentsInChildren<UIButton>(false))
            {
                component.isEnabled = isEnable;
            }
        }

        public delegate void OnCloseDelegate();
    }
}
