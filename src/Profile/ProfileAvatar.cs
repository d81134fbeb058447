/*
 * Shows one user's profile as a popup card and routes the player to other scenes or server actions
 * from it. Show builds the card and its child ProfileEdit panel and sets the user id, depth and z
 * before Start runs. Start lays out the card, points the edit panel at the labels it may rewrite,
 * and requests the user's data from the server. The response reaches UpdateUserData, which fills
 * every label, applies each field's visibility setting, and picks the sprites and labels of the
 * four menu buttons for self, friend or other. Button handlers then fade into another scene or
 * send a block, watering or refresh request, and every unexpected server result ends in GoToTitle.
 */
using UnityEngine;
using System.Collections;
using Data;
using UnityEngine.SceneManagement;
using Talk;
using System.Collections.Generic;




namespace Profile
{
    /// <summary>
    /// Build it through Show. Start reads userID and profileEdit, and Show assigns both on the
    /// frame of creation, before Start runs.
    /// </summary>
    public class ProfileAvatar : MonoBehaviour
    {
        /// <summary>
        /// CloseComp is called from OnFinishedFade right after Destroy is requested, so a listener
        /// can react once the card is gone.
        /// </summary>
        public delegate void OnCloseDelegate();
        public OnCloseDelegate CloseComp;
        /// <summary>
        /// Starts with an empty lambda, so OnFinishedFade can invoke it even when no one has
        /// subscribed.
        /// </summary>
        public event System.Action ProfileShowComp = () => { };

        /// <summary>
        /// Used as the default root depth and also as the offset added to root.depth for every
        /// root-relative popup. A card at depth 50 therefore opens its popups at depth 100.
        /// </summary>
        private const int DEFAULT_DEPTH = 50; 
        /// <summary>
        /// Popups opened from the card are placed at root z minus 1.
        /// </summary>
        private const float DEFAULT_Z = -4;
        private const string PREFAB_PATH = "Prefabs/Profile/ProfileAvatar";
        private const string PREFAB_EDIT_PATH = "Prefabs/Profile/PanelEdit";
        /// <summary>
        /// Server result code that GardenWaterExecuteDone handles apart from success: it shows the
        /// already-watered popup and locks the water button.
        /// </summary>
        private const uint WATERING_DONE = 108;
        /// <summary>
        /// Type of EditNameComp, which takes the edited name as a string.
        /// </summary>
        public delegate void OnEditNameNotification(string value);

        /// <summary>
        /// Only BirthdayDataSet casts to this enum. The other field setters compare the same raw
        /// values 1, 2 and 3 directly, so keep both in step.
        /// </summary>
        private enum OpenType : int
        {
            All = 1,
            Friend = 2,
            Hide = 3,
        }

        /// <summary>
        /// SetDepth and SetZ write to this panel, and popups take their depth and z from it.
        /// </summary>
        public UIPanel root;

        /// <summary>
        /// Activated in Start. Its alpha tween plays in reverse when the card closes.
        /// </summary>
        public UISprite spriteFade;
        public UISprite spriteBg;
        /// <summary>
        /// These widgets are moved to one of two layouts: Start uses one for the player's own card,
        /// and ObjectPositionSet uses the other for anyone else.
        /// </summary>
        public UIWidget widgetName;
        public UIWidget widgetTweet;
        public UIWidget widgetData;
        public UIWidget widgetHobby;
        public UIWidget widgetIntroduction;
        public UIWidget widgetUID;
        public UIWidget widgetBtnArea;
        public UIWidget widgetReject;
        public UIWidget widgetOtherBtnArea;

        /// <summary>
        /// Close plays these three tweens in reverse. The object itself is destroyed in
        /// OnFinishedFade.
        /// </summary>
        public TweenAlpha tweenAlphaFade;
        public TweenAlpha tweenAlphaBg;
        public TweenScale tweenScaleBg;
        /// <summary>
        /// Filled by GetThumbnail once the avatar image has downloaded.
        /// </summary>
        public UI2DSprite spriteThumbnail;
        public UILabel labelName;
        /// <summary>
        /// Beginner badge, shown when beginner_flag is 1 for both own and other profiles.
        /// </summary>
        public GameObject spriteBeginner;

        public OnEditNameNotification EditNameComp;

        /// <summary>
        /// Its color does two jobs. The grey A8ADB0 marks placeholder text, and ShowEditTweet
        /// checks that color before passing the text to the editor.
        /// </summary>
        public UILabel labelTweet;
        public UILabel labelIntroduction;
        /// <summary>
        /// Its own UIPanel is set one depth above root in SetDepth. It is reset after the
        /// introduction text changes.
        /// </summary>
        public UIScrollView scrollIntroduction;
        /// <summary>
        /// Empty-introduction marker for other users' cards. labelIntroductionNoEntry plays this
        /// role on the player's own card.
        /// </summary>
        public GameObject spriteNoEntry;
        public UILabel labelIntroductionNoEntry;
        public UILabel labelUID;

        /// <summary>
        /// The four menu buttons. UpdateUserData sets each sprite and label, and OnClickBtn0 to
        /// OnClickBtn3 choose their action from the same self and friend flags, so labels and
        /// actions stay matched.
        /// </summary>
        public Common.CommonButton btn0;
        public UISprite spriteBtn0;
        public UILabel labelBtn0;
        public Common.CommonButton btn1;
        public UISprite spriteBtn1;
        public UILabel labelBtn1;
        public Common.CommonButton btn2;
        public UISprite spriteBtn2;
        public UILabel labelBtn2;
        public Common.CommonButton btn3;
        public UISprite spriteBtn3;
        public UILabel labelBtn3;

        /// <summary>
        /// Shown only on the player's own card.
        /// </summary>
        public GameObject BtnEditTweet;
        /// <summary>
        /// The child edit panel that Show creates. Start gives it the labels and scroll view it
        /// writes edits into, and a back-reference to this card.
        /// </summary>
        public ProfileEdit profileEdit;
        public UIButton BtnClose;
        /// <summary>
        /// Disabled once watering has happened, through OtherButtonPositionSet or
        /// GardenWaterExecuteDone.
        /// </summary>
        public UIButton BtnWater;
        /// <summary>
        /// Hidden for friends. For non-friends it is disabled when a request has already been sent.
        /// </summary>
        public UIButton BtnFriendRequest;

        public UILabel labelBirthdayData;
        public UILabel labelAgeData;
        public UILabel labelJobData;
        public UILabel labelBloodTypeData;
        public UILabel labelConstellation;
        public UILabel labelHobbyNoEntry;

        /// <summary>
        /// HobbySetPosition maps each hobby name to a fixed index from 0 to 9, so this array needs
        /// at least ten sprites in that order.
        /// </summary>
        public UISprite[] hobbyList;
        /// <summary>
        /// The hobby tags shown at present, in string order. It drives the row layout and is
        /// created in Start.
        /// </summary>
        List<UISprite> activeHobbyList;

        /// <summary>
        /// The profile owner's id. It is compared with Common.StaticManager.userID to tell the
        /// player's own card apart, and it is sent in the get, block and water requests.
        /// </summary>
        public uint userID;
        /// <summary>
        /// Start creates an empty instance, and UpdateUserData fills it from the server. The click
        /// handlers and ProfileEdit callbacks all read and update user_data here.
        /// </summary>
        public UserGetReceive savedUserDataReceive;

        /// <summary>
        /// Shown on other users' cards only.
        /// </summary>
        public GameObject reject;

        /// <summary>
        /// Counts OnFinishedFade calls: 0 before the open fade finishes, then 1 for good, so any
        /// later call destroys the card.
        /// </summary>
        private int fadeCount = 0;

        public UIPlaySound commonBtnSE;

        /// <summary>
        /// Loads both prefabs from Resources and makes the ProfileEdit a child of the new card,
        /// then sets the fields Start depends on. With depth 50, root gets 50, the introduction
        /// scroll panel 51 and the edit panel 52, which keeps the editor on top. Buttons stay
        /// disabled until the first OnFinishedFade.
        /// </summary>
        public static ProfileAvatar Show(uint userId, int depth = DEFAULT_DEPTH, float z = DEFAULT_Z)
        {
            ProfileAvatar prefab = Resources.Load<ProfileAvatar>(PREFAB_PATH);
            var instance = Instantiate(prefab);
            ProfileEdit prefabEdit = Resources.Load<ProfileEdit>(PREFAB_EDIT_PATH);
            // NGUITools.AddChild places the edit panel under the card, so destroying the card also
            // removes the editor.
            var subInstance = NGUITools.AddChild(instance.gameObject, prefabEdit.gameObject).GetComponent<ProfileEdit>();
            instance.SetUserID(userId);
            instance.SetDepth(depth);
            instance.SetZ(z);
            instance.SetProfieleEdit(subInstance);
            instance.profileEdit.initData(depth + 2, 0);
            // Blocks clicks while the card fades in. OnFinishedFade turns the buttons back on.
            instance._SetButtonEnable(false);

            return instance;
        }

        // Use this for initialization
        void Start()
        {
            // Created here, so HobbySetPosition and HobbyReset may only run after Start. They do,
            // because they are reached through the server response or later edits.
            activeHobbyList = new List<UISprite>();

            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;

            // The player's own card is 920 high instead of 1030, so every element is 55 lower than
            // in the other-user layout of ObjectPositionSet (432 against 487 for the thumbnail).
            // The button area for other users is hidden.
            if (userID == Common.StaticManager.userID)
            {
                spriteBg.height = 920;
                spriteBg.width = 605;
                spriteThumbnail.gameObject.transform.localPosition = new Vector3(-281, 432, 0);
                BtnClose.gameObject.transform.localPosition = new Vector3(246, 410, 0);
                widgetName.gameObject.transform.localPosition = new Vector3(-281, 410, 0);
                widgetTweet.gameObject.transform.localPosition = new Vector3(-48, 380, 0);
                widgetData.gameObject.transform.localPosition = new Vector3(-48, 180, 0);
                widgetHobby.gameObject.transform.localPosition = new Vector3(0, -52, 0);
                widgetIntroduction.gameObject.transform.localPosition = new Vector3(0, -170, 0);
                widgetUID.gameObject.transform.localPosition = new Vector3(-158, -6, 0);
                widgetBtnArea.gameObject.transform.localPosition = new Vector3(0, -390, 0);
                widgetReject.gameObject.transform.localPosition = new Vector3(153, -6, 0);
                widgetOtherBtnArea.gameObject.SetActive(false);
            }
            else
            {
                // Only the height is set here. ObjectPositionSet applies the full other-user
                // layout once the data arrives.
                spriteBg.height = 1030;
            }
            


            // Resets the fade counter so the first OnFinishedFade counts as the end of the open
            // animation.
            fadeCount = 0;
            spriteFade.gameObject.SetActive(true);

            // The edit panel writes the edited name, tweet and introduction straight into these
            // labels.
            profileEdit.parentRoot = gameObject;
            profileEdit.parent = spriteBg.gameObject;
            profileEdit.targetLabelName = labelName;
            profileEdit.targetLabelTweet = labelTweet;
            profileEdit.targetLabelIntroduction = labelIntroduction;
            profileEdit.targetUIScrollViewIntroduction = scrollIntroduction;

            profileEdit.profileAvatar = this;

            // Placeholder until the server answers. Clicking a button before then reads this empty
            // object.
            savedUserDataReceive = new UserGetReceive();

            //通信処理
            Common.WWWClient wwwClient = new Common.WWWClient(this, Common.StaticManager.URL_USER_GET);
            // The request body is the UserGetSend with the user id, encrypted into the single
            // "crypt" field. The reply goes to UserGetDone.
            UserGetSend send = new UserGetSend();
            send.user_id = userID;
            wwwClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
            wwwClient.OnDone = UserGetDone;
            wwwClient.Request();
        }

        /// <summary>
        /// ユーザー情報更新
        /// </summary>
        void UpdateUserData(UserData data)
        {
            // Keeps the received data and copies its user_id to the top level, where Squeal reads
            // it.
            savedUserDataReceive.user_data = data;
            savedUserDataReceive.user_id = data.user_id;

            // Acts only when self_flag is 0, which repositions the card for another user before
            // any label is filled.
            ObjectPositionSet(savedUserDataReceive.user_data);

            //背景
            if (savedUserDataReceive.user_data.self_flag == 1 || savedUserDataReceive.user_data.friend_flag == 1)
            {
                // The _p background is used for the player's own card and for friends, and the _t
                // background for everyone else.
                spriteBg.spriteName = "bg_popup_p";
            }
            else
            {
                spriteBg.spriteName = "bg_popup_t";
            }
            //ユーザー名
            labelName.text = savedUserDataReceive.user_data.name;
            //つぶやき
            if (userID == Common.StaticManager.userID && savedUserDataReceive.user_data.tweet == string.Empty)
            {
                // An empty tweet on the player's own card shows a prompt in the grey A8ADB0.
                // ShowEditTweet keys on that exact color, so changing it here breaks that check.
                labelTweet.color = Common.StringExt.ToColor("A8ADB0");
                labelTweet.text = "ひとことを書いてみよう。";
            }
            else if (userID != Common.StaticManager.userID && savedUserDataReceive.user_data.tweet == string.Empty)
            {
                // Another user's empty tweet shows a default greeting in the same grey, not the
                // prompt.
                labelTweet.color = Common.StringExt.ToColor("A8ADB0");
                labelTweet.text = "よろしくおねがいします。";
            }
            else
            {
                // A real tweet replaces the text. The label color is not set in this branch.
                labelTweet.text = savedUserDataReceive.user_data.tweet;
            }
            
            // Each setter reads user_data on its own. HobbySetPosition must come after Start,
            // since it fills activeHobbyList.
            IntroductionDataSet(savedUserDataReceive.user_data);
            BirthdayDataSet(savedUserDataReceive.user_data);
            AgeDataSet(savedUserDataReceive.user_data);
            JobDataSet(savedUserDataReceive.user_data);
            BloodTypeDataSet(savedUserDataReceive.user_data);
            ConstellationDataSet(savedUserDataReceive.user_data);
            HobbySetPosition(savedUserDataReceive.user_data);
            // The label adds a prefix, while SetClipoard copies the bare uid.
            labelUID.text = "友だちコード  " + savedUserDataReceive.user_data.uid;

            string sprite;

            //自分を表示しているか
            if (savedUserDataReceive.user_data.self_flag == 1)
            {
                // Own card: btn0 changes between room and garden, btn1 opens the friend list, btn2
                // opens the note, and btn3 opens profile editing, which matches the self branches
                // of the OnClickBtn handlers.
                BtnEditTweet.SetActive(true);
                if (savedUserDataReceive.user_data.beginner_flag == 1)
                {
                    spriteBeginner.SetActive(true);
                }
                else
                {
                    spriteBeginner.SetActive(false);
                }
                // Inside the Room scene btn0 offers the garden, and anywhere else the room.
                // OnClickBtn0 makes the same check to choose its target.
                if (SceneManager.GetActiveScene().name == "Room")
                {
                    sprite = "img_pfmenu01_1";
                    spriteBtn0.spriteName = sprite;
                    btn0.normalSprite = sprite;
                    // MakePixelPerfect resizes each button sprite to the size of its new atlas
                    // image.
                    spriteBtn0.MakePixelPerfect();
                    spriteBtn0.enabled = true;
                    labelBtn0.text = "お庭へ";
                }
                else
                {
                    sprite = "img_pfmenu01";
                    spriteBtn0.spriteName = sprite;
                    btn0.normalSprite = sprite;
                    spriteBtn0.MakePixelPerfect();
                    spriteBtn0.enabled = true;
                    labelBtn0.text = "お部屋へ";
                }
                sprite = "img_pfmenu02";
                spriteBtn1.spriteName = sprite;
                btn1.normalSprite = sprite;
                spriteBtn1.MakePixelPerfect();
                spriteBtn1.enabled = true;
                labelBtn1.text = "友だちリスト";
                
                sprite = "img_pfmenu03";
                spriteBtn2.spriteName = sprite;
                btn2.normalSprite = sprite;
                spriteBtn2.MakePixelPerfect();
                spriteBtn2.enabled = true;
                labelBtn2.text = "つぶやきノート";
                sprite = "img_pfmenu04";
                spriteBtn3.spriteName = sprite;
                btn3.normalSprite = sprite;
                spriteBtn3.MakePixelPerfect();
                spriteBtn3.enabled = true;
                labelBtn3.text = "プロフィール\n編集";

                //保留処理
                reject.SetActive(false);
            }
            //他人のプロフィール（自分以外のプロフィール画面から表示された）
            else
            {
                // Other user's card: the tweet edit button is hidden, and btn1 and btn3 depend on
                // friendship.
                if (savedUserDataReceive.user_data.beginner_flag == 1)
                {
                    spriteBeginner.SetActive(true);
                }
                else
                {
                    spriteBeginner.SetActive(false);
                }
                BtnEditTweet.SetActive(false);
                //保留処理
                reject.SetActive(true);
                //すでに友だちか
                if (savedUserDataReceive.user_data.friend_flag == 1)
                {
                    // Friend: btn1 becomes one-on-one talk and btn3 the greeting board, the same
                    // actions OnClickBtn1 and OnClickBtn3 take when friend_flag is 1.
                    if (SceneManager.GetActiveScene().name == "Room")
                    {
                        sprite = "img_pfmenu01_1";
                        spriteBtn0.spriteName = sprite;
                        btn0.normalSprite = sprite;
                        spriteBtn0.MakePixelPerfect();
                        spriteBtn0.enabled = true;
                        labelBtn0.text = "お庭へ";
                    }
                    else
                    {
                        sprite = "img_pfmenu01";
                        spriteBtn0.spriteName = sprite;
                        btn0.normalSprite = sprite;
                        spriteBtn0.MakePixelPerfect();
                        spriteBtn0.enabled = true;
                        labelBtn0.text = "お部屋へ";
                    }
                    sprite = "img_pfmenu06";
                    spriteBtn1.spriteName = sprite;
                    btn1.normalSprite = sprite;
                    spriteBtn1.MakePixelPerfect();
                    spriteBtn1.enabled = true;
                    labelBtn1.text = "１：１トーク";
                    sprite = "img_pfmenu03";
                    spriteBtn2.spriteName = sprite;
                    btn2.normalSprite = sprite;
                    spriteBtn2.MakePixelPerfect();
                    spriteBtn2.enabled = true;
                    labelBtn2.text = "つぶやきノート";
                    sprite = "img_pfmenu04_3";
                    spriteBtn3.spriteName = sprite;
                    btn3.normalSprite = sprite;
                    spriteBtn3.MakePixelPerfect();
                    spriteBtn3.enabled = true;
                    labelBtn3.text = "あいさつ伝言板";
                }
                else
                {
                    // Non-friend: btn1 gets the friend-request look. OtherButtonPositionSet hides
                    // btn1 for friend_flag 0, and the separate BtnFriendRequest stays visible.
                    if (SceneManager.GetActiveScene().name == "Room")
                    {
                        sprite = "img_pfmenu01_1";
                        spriteBtn0.spriteName = sprite;
                        btn0.normalSprite = sprite;
                        spriteBtn0.MakePixelPerfect();
                        spriteBtn0.enabled = true;
                        labelBtn0.text = "お庭へ";
                    }
                    else
                    {
                        sprite = "img_pfmenu01";
                        spriteBtn0.spriteName = sprite;
                        btn0.normalSprite = sprite;
                        spriteBtn0.MakePixelPerfect();
                        spriteBtn0.enabled = true;
                        labelBtn0.text = "お部屋へ";
                    }
                    sprite = "img_pfmenu05";
                    spriteBtn1.spriteName = sprite;
                    btn1.normalSprite = sprite;
                    spriteBtn1.MakePixelPerfect();
                    spriteBtn1.enabled = true;
                    labelBtn1.text = "友だち申請";
                    sprite = "img_pfmenu03";
                    spriteBtn2.spriteName = sprite;
                    btn2.normalSprite = sprite;
                    spriteBtn2.MakePixelPerfect();
                    spriteBtn2.enabled = true;
                    labelBtn2.text = "つぶやきノート";
                    sprite = "img_pfmenu04_3";
                    spriteBtn3.spriteName = sprite;
                    btn3.normalSprite = sprite;
                    spriteBtn3.MakePixelPerfect();
                    spriteBtn3.enabled = true;
                    labelBtn3.text = "あいさつ伝言板";
                }
            }

            //サムネイル取得
            StartCoroutine(GetThumbnail(savedUserDataReceive.user_data.right_image_filename));
        }

        /// <summary>
        ///  プロフィール取得通信処理
        /// </summary>
        public void UserGetDone(WWW www)
        {
            // 通信完了
            UserGetReceive userGetReceive = Common.WWWEncryption.DecryptWWW<UserGetReceive>(www.text, true);

            // Success passes the user data to UpdateUserData. Any other result shows the server
            // message through GoToTitle, and no labels are filled.
            if (userGetReceive.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                UpdateUserData(userGetReceive.user_data);
            }
            else
            {
                GoToTitle(userGetReceive.result, userGetReceive.message);
            }
        }

        
        /// <summary>
        /// Waits for the cache system, then downloads the avatar image. On a download error it logs
        /// the error and stops, so the thumbnail keeps its prefab image.
        /// </summary>
        IEnumerator GetThumbnail(string filename)
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            // The using block disposes the WWW after the sprite has been created from its texture.
            using (WWW www = new WWW(Common.StaticManager.GetAvatarImageURL(filename, 0)))
            {
                yield return www;

                if (www.error != null)
                {

                    Debug.Log(www.error);
                    yield break;
                }

                //NGUIのSprite特有の上下がくっつくバグ対策
                Texture2D tex = www.texture;
                // Cuts the leftmost 32 pixels off. A 256×256 texture yields a rect starting at x
                // 32 with width 224 and full height, centered by the 0.5, 0.5 pivot.
                var rect = new Rect(32, 0, tex.width - 32, tex.height);

                spriteThumbnail.sprite2D = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
                spriteThumbnail.MakePixelPerfect();
                // After MakePixelPerfect sizes the sprite to its texture, the sprite is scaled by
                // 1.25 and tinted F2F2F2.
                spriteThumbnail.depth = 1;
                spriteThumbnail.transform.SetLocalScaleXY(1.25f, 1.25f);
                spriteThumbnail.color = Common.StringExt.ToColor("F2F2F2");

            }

        }
        /// <summary>
        /// The scroll view's panel goes one above root so the introduction draws over the card.
        /// Show puts the editor one step higher still.
        /// </summary>
        public void SetDepth(int depth)
        {
            root.depth = depth;
            //親プロフィール、編集、友だち申請、写真を含む
            scrollIntroduction.GetComponent<UIPanel>().depth = depth + 1;
        }
        /// <summary>
        /// Only the z of root changes, and popups use it minus 1 as their z.
        /// </summary>
        public void SetZ(float z)
        {
            root.transform.SetLocalPositionZ(z);
        }
        public void SetUserID(uint id)
        {
            userID = id;
        }
        /// <summary>
        /// Show uses this to store the ProfileEdit it created, before Start wires the edit panel
        /// up.
        /// </summary>
        public void SetProfieleEdit(ProfileEdit pe)
        {
            profileEdit = pe;
        }
        /// <summary>
        /// OnFinishedFadeは2回呼ばれ、2回目に消すとみた目上きれいに消えるので2回呼ばれる場合にDestroyしている
        /// </summary>
        public void OnFinishedFade()
        {
            // First call: the open fade is done, so buttons are enabled and ProfileShowComp fires.
            // Any later call destroys the card and then invokes CloseComp. Unity performs the
            // Destroy at the end of the frame, so the callback still runs.
            if (fadeCount == 0)
            {
                fadeCount = 1;
                _SetButtonEnable(true);
                ProfileShowComp();
            }
            else
            {
                Destroy(gameObject);
                if (CloseComp != null)
                {
                    CloseComp();
                }
            }
        }
        /// <summary>
        /// Plays the button sound and disables buttons so nothing can be clicked during the closing
        /// fade, then reverses all three tweens. Destruction happens in OnFinishedFade, not here.
        /// </summary>
        public void Close()
        {
            commonBtnSE.Play();
            _SetButtonEnable(false);
            tweenAlphaFade.PlayReverse();
            tweenAlphaBg.PlayReverse();
            tweenScaleBg.PlayReverse();
        }
        /// <summary>
        /// GetComponentsInChildren with false covers only active UIButtons under spriteBg. Buttons
        /// on inactive objects keep their state.
        /// </summary>
        void _SetButtonEnable(bool isEnable)
        {
            foreach (var button in spriteBg.GetComponentsInChildren<UIButton>(false))
            {
                button.isEnabled = isEnable;
            }

        }
        /// <summary>
        /// Copies the raw uid to the clipboard and confirms it with a popup 50 depths above the
        /// card and 1 nearer in z.
        /// </summary>
        public void SetClipoard()
        {
            UniClipboard.SetText(savedUserDataReceive.user_data.uid);
            Debug.Log("Userdata.uid:" + savedUserDataReceive.user_data.uid);
            var popup = Common.Popup.Show("友だちコードをコピーしました。",
                        Common.PopupType.OK, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
        }

        /// <summary>
        /// Passes the current name along with the editable and modified flags from the server, cast
        /// to int, to the edit panel.
        /// </summary>
        public void ShowEditName()
        {
            profileEdit.ShowEditName(labelName.text, (int)savedUserDataReceive.user_data.name_editable_flag, (int)savedUserDataReceive.user_data.name_modified);
        }
        /// <summary>
        /// A grey A8ADB0 label means placeholder text is showing, so the editor opens empty instead
        /// of with the prompt.
        /// </summary>
        public void ShowEditTweet()
        {
            if (Common.ColorExt.ToCodeRGB(labelTweet.color) == "A8ADB0")
            {
                profileEdit.ShowEditTweet(string.Empty);
            }
            else
            {
                profileEdit.ShowEditTweet(labelTweet.text);
            }
        }
        /// <summary>
        /// Uses the same color rule as ShowEditTweet, applied to the introduction label.
        /// </summary>
        public void ShowEditIntroduction()
        {
            if (Common.ColorExt.ToCodeRGB(labelIntroduction.color) == "A8ADB0")
            {
                profileEdit.ShowEditIntroduction(string.Empty);
            }
            else
            {
                profileEdit.ShowEditIntroduction(labelIntroduction.text);
            }
        }
        /// <summary>
        /// Asks for confirmation first. For a friend a second popup warns that blocking also ends
        /// the friendship, and BlockExec runs only after OK on every popup shown. Cancel attaches
        /// nothing, so nothing is sent.
        /// </summary>
        public void BlockAlert()
        {
            Common.Popup popup;

            popup = Common.Popup.Show("このユーザーをブロックします。\n\nブロックすると\n対象者への訪問や、書き込みなどは\n一切表示されなくなります。\nよろしいですか？\n\n※設定画面より後から\n解除することができます。",
                Common.PopupType.OK_Cancel, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);

            if (savedUserDataReceive.user_data.friend_flag == 1)
            {
                popup.OnClickOk += () =>
                {
                    Common.Popup popup2;
                    popup2 = Common.Popup.Show("友だちをブロックする場合、\n同時に友だち解除も行います。\nよろしいですか？",
                    Common.PopupType.OK_Cancel, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);

                    popup2.OnClickOk += () =>
                    {
                        BlockExec();
                    };
                };
            }
            else
            {
                popup.OnClickOk += () =>
                {
                    BlockExec();

                };
            }
        }
        /// <summary>
        /// Sends the target user id, encrypted, to the block-list endpoint. The reply goes to
        /// BlocklistAddExecuteDone.
        /// </summary>
        public void BlockExec()
        {
            Common.WWWClient wwwClient = new Common.WWWClient(this, Common.StaticManager.URL_BLOCKLIST_ADD_EXECUTE);
            BlocklistAddExecuteSend send = new BlocklistAddExecuteSend();
            send.user_id = userID;
            wwwClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
            wwwClient.OnDone = BlocklistAddExecuteDone;
            wwwClient.Request();
        }

        /// <summary>
        ///  ブロックリスト追加通信処理
        /// </summary>
        public void BlocklistAddExecuteDone(WWW www)
        {
            // 通信完了
            BlocklistAddExecuteReceive blocklistAddExecuteReceive = Common.WWWEncryption.DecryptWWW<BlocklistAddExecuteReceive>(www.text, true);

            // Success: after OK the screen fades, the card is destroyed, the block flag is set for
            // the Option scene, and Option loads. A full block list only shows a notice. Any other
            // result goes to GoToTitle.
            if (blocklistAddExecuteReceive.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                var popup = Common.Popup.Show("ブロックしました。\nブロックリストと解除については\n設定画面よりご確認ください。",
                    Common.PopupType.OK, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);

                popup.OnClickOk += () =>
                {


                    Common.LoadingManager.Instance.FadeIn(() =>
                    {
                        Destroy(gameObject);
                        Option.BlocklistFlag.blockFlag = 1;

                        Common.CLifeSceneManager.LoadScene("Option");
                    });
                };
            }
            else if (blocklistAddExecuteReceive.result == Common.StaticManager.WWW_STATUS_BLOCKLIST_LIMIT)
            {
                // This notice uses the fixed depth 100 and z -5, not values taken from root.
                var popup = Common.Popup.Show("ブロックリストが上限に達しているため\n登録できません。\n\n※ブロック解除は、\n[設定]＞[ブロックリスト]\nから行えます。",
                    Common.PopupType.OK, 100, -5);
            }
            else
            {
                GoToTitle(blocklistAddExecuteReceive.result, blocklistAddExecuteReceive.message);
            }

        }

        /// <summary>
        /// Opens the report popup for the stored user_id with the Profile target type, layered
        /// above the card like the other popups.
        /// </summary>
        public void Squeal()
        {
            Report.ReportPopup.Show(savedUserDataReceive.user_id, Report.TargetType.Profile, 1, 0, 0, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
        }

        /// <summary>
        /// The scene is changed only after the LoadingManager fade-in. Room leads to the garden,
        /// and any other scene to the room. In both cases roomUserId is set to this card's user so
        /// the next scene knows whose space to show.
        /// </summary>
        public void OnClickBtn0()
        {
            //Roomにいる場合
            if (SceneManager.GetActiveScene().name == "Room")
            {
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Common.StaticManager.roomUserId = userID;

                    Common.CLifeSceneManager.LoadScene("Garden");
                });
            }
            //それ以外
            else
            {
                // In this branch roomUserId is set before the fade and again inside the callback,
                // so it holds userID both during the fade and at load.
                Common.StaticManager.roomUserId = userID;
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Common.StaticManager.roomUserId = userID;
                    Common.CLifeSceneManager.LoadScene("Room");
                });
            }
        }
        /// <summary>
        /// Same order of flags as UpdateUserData. Self opens the friend list, a friend opens Talk,
        /// and other users go through the friend-request checks.
        /// </summary>
        public void OnClickBtn1()
        {
            //自分のプロフィール
            if (savedUserDataReceive.user_data.self_flag == 1)
            {
                //リストシーンに移行
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Common.CLifeSceneManager.LoadScene("FriendList");
                });
            }
            else
            {
                //友だちなら
                if (savedUserDataReceive.user_data.friend_flag == 1)
                {
                    // Talk reads these statics on load, so they are set before the fade starts.
                    Talk.TalkFlag.talkFlag = 1;
                    Talk.TalkFlag.userId = userID;
                    Common.LoadingManager.Instance.FadeIn(() =>
                    {
                        Destroy(gameObject);

                        Common.CLifeSceneManager.LoadScene("Talk");
                    });
                }
                else
                {
                    //すでに申請中？
                    if (savedUserDataReceive.user_data.request_sent_flag == 1)
                    {
                        // A request sent earlier blocks a second one. This check runs before the
                        // check for a received request.
                        var popup = Common.Popup.Show("既に友だち申請中です。", Common.PopupType.OK, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
                    }
                    else
                    {
                        // If the other user has already sent a request, the player is offered the
                        // friend list instead of a new request form.
                        if (savedUserDataReceive.user_data.request_received_flag == 1)
                        {
                            //この方から友だち申請来た？ リストを開きますか？
                            var popup = Common.Popup.Show("この人から友だち申請を\n受けています。\n友だちリストを開きますか？",
                                Common.PopupType.OK_Cancel, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
                            popup.OnClickOk += () =>
                            {
                                Common.LoadingManager.Instance.FadeIn(() =>
                                {
                                    Destroy(gameObject);

                                    Common.CLifeSceneManager.LoadScene("FriendList");
                                });
                            };
                        }
                        else
                        {
                            // Neither side has a pending request, so the edit panel's
                            // friend-application form opens with the user's name.
                            profileEdit.ShowFriendApply(savedUserDataReceive.user_data.name);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Writes the note-scene statics before loading Note. The player's own note uses id 0 and
        /// flag 0, another user's uses userID with flag 1, and both open the Timeline tab.
        /// </summary>
        public void OnClickBtn2()
        {
            //自分のプロフィール
            if (savedUserDataReceive.user_data.self_flag == 1)
            {
                //つぶやきノートへ
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Note.LoadOtherUserID.otherUserID = 0;
                    Note.LoadOtherUserID.otherUserFlag = 0;
                    Note.LoadOtherUserID.otherUserTab = 0;
                    Note.ToNoteSceneParam.data = new Note.NoteParamUser(0, Note.NoteTabType.Timeline);
                    Common.CLifeSceneManager.LoadScene("Note");
                });
            }
            else
            {
                Note.LoadOtherUserID.otherUserID = userID;
                Note.LoadOtherUserID.otherUserFlag = 1;
                Note.LoadOtherUserID.otherUserTab = 0;
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Note.ToNoteSceneParam.data = new Note.NoteParamUser(userID, Note.NoteTabType.Timeline);
                    Common.CLifeSceneManager.LoadScene("Note");
                });
            }
        }

        /// <summary>
        /// Own card: btn3 is locked while the user data is fetched again, so profile editing opens
        /// with fresh server values. Other users: the note opens on the Greeting tab, tab index 1.
        /// </summary>
        public void OnClickBtn3()
        {
            if (savedUserDataReceive.user_data.self_flag == 1)
            {
                btn3.enabled = false;

                Common.WWWClient wwwClient = new Common.WWWClient(this, Common.StaticManager.URL_USER_GET);
                UserGetSend send = new UserGetSend();
                send.user_id = savedUserDataReceive.user_data.user_id;
                wwwClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
                wwwClient.OnDone = UpdateUserNameModified;
                wwwClient.Request();
            }
            else
            {
                Note.LoadOtherUserID.otherUserID = userID;
                Note.LoadOtherUserID.otherUserFlag = 1;
                Note.LoadOtherUserID.otherUserTab = 1;
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Destroy(gameObject);

                    Note.ToNoteSceneParam.data = new Note.NoteParamUser(userID, Note.NoteTabType.Greeting);
                    Common.CLifeSceneManager.LoadScene("Note");
                });
            }
        }

        /// <summary>
        /// btn3 is re-enabled on both paths. On success the whole stored user_data is replaced and
        /// passed to the edit display, and the card's labels are not redrawn here.
        /// </summary>
        public void UpdateUserNameModified(WWW www)
        {
            UserGetReceive receive = Common.WWWEncryption.DecryptWWW<UserGetReceive>(www.text, true);
            if (receive.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                btn3.enabled = true;
                GoToTitle(receive.result, receive.message);
                return;
            }
            savedUserDataReceive.user_data = receive.user_data;
            profileEdit.ShowEditDisp(savedUserDataReceive.user_data);
            btn3.enabled = true;

            return;
        }
        /// <summary>
        /// Same request checks as the non-friend path of OnClickBtn1, for the separate
        /// friend-request button.
        /// </summary>
        public void OnClickFriendRequest()
        {
            //すでに申請中？
            if (savedUserDataReceive.user_data.request_sent_flag == 1)
            {
                var popup = Common.Popup.Show("既に友だち申請中です。", Common.PopupType.OK, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
            }
            else
            {
                if (savedUserDataReceive.user_data.request_received_flag == 1)
                {
                    //この方から友だち申請来た？ リストを開きますか？
                    var popup = Common.Popup.Show("この人から友だち申請を\n受けています。\n友だちリストを開きますか？",
                        Common.PopupType.OK_Cancel, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
                    popup.OnClickOk += () =>
                    {
                        Common.LoadingManager.Instance.FadeIn(() =>
                        {
                            Destroy(gameObject);

                            Common.CLifeSceneManager.LoadScene("FriendList");
                        });
                    };
                }
                else
                {
                    profileEdit.ShowFriendApply(savedUserDataReceive.user_data.name);
                }
            }
        }

        public void OnClickWater()
        {
            GardenWaterExecute();
        }

        /// <summary>
        /// タイトルに戻す処理
        /// </summary>
        void GoToTitle(uint result, string message)
        {
            // Appends the result code to the server message. Result 5 with message "m" shows "m",
            // a blank line, then [error_code=5]. After OK the card is destroyed and Title loads
            // behind a fade.
            Common.Popup popup = Common.Popup.Show(message + "\n\n[error_code=" + result.ToString() + "]",
                Common.PopupType.OK, root.depth + DEFAULT_DEPTH, root.transform.localPosition.z - 1);
            popup.OnClickOk += () =>
            {
                Destroy(gameObject);
                Common.LoadingManager.Instance.FadeIn(() =>
                {
                    Common.CLifeSceneManager.LoadScene("Title");
                });
            };
        }
        /// <summary>
        /// Stores the new birthday only. The label is redrawn when UpdateUserProfile calls
        /// BirthdayDataSet.
        /// </summary>
        public void ShowBirth(int m, int d)
        {
            savedUserDataReceive.user_data.birth_month = (uint)m;
            savedUserDataReceive.user_data.birth_day = (uint)d;
        }
        /// <summary>
        /// Stores the visibility settings only. The labels show them after the next
        /// UpdateUserProfile, because the data setters read these fields.
        /// </summary>
        public void UpdateUserOption(uint seekFriendFlag, uint birthdayOpenType, uint zodiacOpenType, uint generationOpenType, uint jobOpenType, uint bloodTypeOpenType, uint hobbyOpenType)
        {
            savedUserDataReceive.user_data.seek_friend_flag = seekFriendFlag;
            savedUserDataReceive.user_data.birthday_open_type = birthdayOpenType;
            savedUserDataReceive.user_data.zodiac_open_type = zodiacOpenType;
            savedUserDataReceive.user_data.generation_open_type = generationOpenType;
            savedUserDataReceive.user_data.job_open_type = jobOpenType;
            savedUserDataReceive.user_data.blood_type_open_type = bloodTypeOpenType;
            savedUserDataReceive.user_data.hobby_open_type = hobbyOpenType;
        }

        /// <summary>
        /// Runs only for other users (self_flag 0). It sets the 605×1030 card and positions 55
        /// higher than the player's own layout in Start, then arranges and shows the extra buttons.
        /// </summary>
        private void ObjectPositionSet(UserData userData)
        {
            if (userData.self_flag == 0)
            {
                spriteBg.width = 605;
                spriteBg.height = 1030;
                spriteThumbnail.gameObject.transform.localPosition = new Vector3(-281, 487, 0);
                BtnClose.gameObject.transform.localPosition = new Vector3(246, 465, 0);
                widgetName.gameObject.transform.localPosition = new Vector3(-281, 465, 0);
                widgetTweet.gameObject.transform.localPosition = new Vector3(-48, 435, 0);
                widgetData.gameObject.transform.localPosition = new Vector3(-48, 235, 0);
                widgetHobby.gameObject.transform.localPosition = new Vector3(0, 3, 0);
                widgetIntroduction.gameObject.transform.localPosition = new Vector3(0, -115, 0);
                widgetUID.gameObject.transform.localPosition = new Vector3(-158, 49, 0);
                widgetBtnArea.gameObject.transform.localPosition = new Vector3(0, -445, 0);
                widgetReject.gameObject.transform.localPosition = new Vector3(153, 49, 0);
                OtherButtonPositionSet(userData);
                widgetOtherBtnArea.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// water_flag 1 shows the watered sprite and disables the water button. For friend_flag 0,
        /// btn1 is hidden and the remaining three sit at x -200, 0 and 200. For friend_flag 1, the
        /// water button moves to the center and the friend request button is hidden. Other flag
        /// values change nothing.
        /// </summary>
        private void OtherButtonPositionSet(UserData userData)
        {
            //ボタン
            if (userData.water_flag == 1)
            {
                // Setting enabled to false turns off the UIButton component, so clicks no longer
                // trigger it.
                BtnWater.normalSprite = "bt_pro_water02";
                BtnWater.enabled = false;
            }
            else
            {
                BtnWater.normalSprite = "bt_pro_water01";

            }
            switch (userData.friend_flag)
            {
                case 0:
                    btn0.transform.localPosition = new Vector3(-200, 0, 0);
                    btn1.gameObject.SetActive(false);
                    btn2.transform.localPosition = Vector3.zero;
                    btn3.transform.localPosition = new Vector3(200, 0, 0);
                    // A request already sent shows the sent sprite and disables the friend request
                    // button.
                    if (userData.request_sent_flag == 1)
                    {
                        BtnFriendRequest.normalSprite = "bt_pro_friend02";
                        BtnFriendRequest.enabled = false;
                    }
                    else
                    {
                        BtnFriendRequest.normalSprite = "bt_pro_friend01";
                    }
                    break;
                case 1:
                	BtnWater.transform.localPosition = Vector3.zero;
                    BtnFriendRequest.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// An empty introduction shows the no-entry label on the player's own card and the no-entry
        /// sprite on another's, and the other marker is left as it is. Text hides both markers.
        /// </summary>
        private void IntroductionDataSet(UserData userData)
        {
            //自己紹介
            if (userData.introduction == string.Empty)
            {
                if (userData.self_flag == 1)
                {
                    labelIntroductionNoEntry.gameObject.SetActive(true);
                }
                else
                {
                    spriteNoEntry.SetActive (true);
                }
            }
            else
            {
                labelIntroductionNoEntry.gameObject.SetActive(false);
                spriteNoEntry.SetActive(false);
                labelIntroduction.text = userData.introduction;
            }
            // Resizes the label's collider and rewinds the scroll view so scrolling matches the
            // new text length.
            labelIntroduction.ResizeCollider();
            scrollIntroduction.ResetPosition();
        }

        /// <summary>
        /// A birth_month of 0 means no birthday is known. Open type Friend or Hide then shows the
        /// secret text, and anything else shows the unset text. Otherwise month 4 and day 1 give
        /// "4月1日".
        /// </summary>
        private void BirthdayDataSet(UserData userData)
        {
            //誕生日
            string text = string.Empty;
            if (userData.birth_month == 0)
            {
                OpenType type;
                type = (OpenType)userData.birthday_open_type;
                if (type == OpenType.Friend || type == OpenType.Hide)
                {
                    text = "ひみつ";
                }
                else
                {
                    text = "未設定";
                }
            }
            else
            {
                text = userData.birth_month + "月" + userData.birth_day + "日";
            }
            // The color depends on the final text. Only the unset text is grey c0c6c9, while
            // secret and real dates use the dark 383c3c.
            if (text == "未設定")
            {
                labelBirthdayData.color = Common.StringExt.ToColor("c0c6c9");
            }
            else
            {
                labelBirthdayData.color = Common.StringExt.ToColor("383c3c");
            }
            labelBirthdayData.text = text;
        }

        /// <summary>
        /// Visibility rule shared by age, job and blood type: open types 0 and 1 show the value to
        /// everyone, 2 only to friends or the owner, and 3 only to the owner. A hidden value shows
        /// the secret text in the dark color.
        /// </summary>
        private void AgeDataSet(UserData userData)
        {
            //年代
            labelAgeData.color = Common.StringExt.ToColor("383c3c");
            // Value 0 is unset and shown grey. Values 1 to 3 map to age ranges. A generation or
            // open type outside these cases leaves the previous text with the dark color.
            switch (userData.generation_open_type)
            {
                case 0:
                case 1: //ALL
                    switch (userData.generation)
                    {
                        case 0:
                            labelAgeData.color = Common.StringExt.ToColor("c0c6c9");
                            labelAgeData.text = "未設定";
                            break;
                        case 1:
                            labelAgeData.text = "10代";
                            break;
                        case 2:
                            labelAgeData.text = "20代";
                            break;
                        case 3:
                            labelAgeData.text = "30代以上";
                            break;
                    }
                    break;
                case 2:
                    if (userData.friend_flag == 1 || userData.self_flag == 1)
                    {
                        switch (userData.generation)
                        {
                            case 0:
                                labelAgeData.color = Common.StringExt.ToColor("c0c6c9");
                                labelAgeData.text = "未設定";
                                break;
                            case 1:
                                labelAgeData.text = "10代";
                                break;
                            case 2:
                                labelAgeData.text = "20代";
                                break;
                            case 3:
                                labelAgeData.text = "30代以上";
                                break;
                        }
                    }
                    else
                    {
                        labelAgeData.text = "ひみつ";
                    }
                    break;
                case 3:
                    if (userData.self_flag == 1)
                    {
                        switch (userData.generation)
                        {
                            case 0:
                                labelAgeData.color = Common.StringExt.ToColor("c0c6c9");
                                labelAgeData.text = "未設定";
                                break;
                            case 1:
                                labelAgeData.text = "10代";
                                break;
                            case 2:
                                labelAgeData.text = "20代";
                                break;
                            case 3:
                                labelAgeData.text = "30代以上";
                                break;
                        }
                    }
                    else
                    {
                        labelAgeData.text = "ひみつ";
                    }
                    break;
            }
        }

        /// <summary>
        /// Same visibility rule as AgeDataSet. Job 0 is unset and grey, and 1 to 7 map to fixed job
        /// names. Other values leave the text unchanged.
        /// </summary>
        private void JobDataSet(UserData userData)
        {
            //職業
            labelJobData.color = Common.StringExt.ToColor("383c3c");
            switch (userData.job_open_type)
            {
                case 0:
                case 1: //ALL
                    switch (userData.job)
                    {
                        case 0:
                            labelJobData.color = Common.StringExt.ToColor("c0c6c9");
                            labelJobData.text = "未設定";
                            break;
                        case 1:
                            labelJobData.text = "学生";
                            break;
                        case 2:
                            labelJobData.text = "フリーター";
                            break;
                        case 3:
                            labelJobData.text = "会社員";
                            break;
                        case 4:
                            labelJobData.text = "自営業";
                            break;
                        case 5:
                            labelJobData.text = "主婦・主夫";
                            break;
                        case 6:
                            labelJobData.text = "専門職";
                            break;
                        case 7:
                            labelJobData.text = "その他";
                            break;
                    }
                    break;
                case 2:
                    if (userData.friend_flag == 1 || userData.self_flag == 1)
                    {
                        switch (userData.job)
                        {
                            case 0:
                                labelJobData.color = Common.StringExt.ToColor("c0c6c9");
                                labelJobData.text = "未設定";
                                break;
                            case 1:
                                labelJobData.text = "学生";
                                break;
                            case 2:
                                labelJobData.text = "フリーター";
                                break;
                            case 3:
                                labelJobData.text = "会社員";
                                break;
                            case 4:
                                labelJobData.text = "自営業";
                                break;
                            case 5:
                                labelJobData.text = "主婦・主夫";
                                break;
                            case 6:
                                labelJobData.text = "専門職";
                                break;
                            case 7:
                                labelJobData.text = "その他";
                                break;
                        }
                    }
                    else
                    {
                        labelJobData.text = "ひみつ";
                    }
                    break;
                case 3:
                    if (userData.self_flag == 1)
                    {
                        switch (userData.job)
                        {
                            case 0:
                                labelJobData.color = Common.StringExt.ToColor("c0c6c9");
                                labelJobData.text = "未設定";
                                break;
                            case 1:
                                labelJobData.text = "学生";
                                break;
                            case 2:
                                labelJobData.text = "フリーター";
                                break;
                            case 3:
                                labelJobData.text = "会社員";
                                break;
                            case 4:
                                labelJobData.text = "自営業";
                                break;
                            case 5:
                                labelJobData.text = "主婦・主夫";
                                break;
                            case 6:
                                labelJobData.text = "専門職";
                                break;
                            case 7:
                                labelJobData.text = "その他";
                                break;
                        }
                    }
                    else
                    {
                        labelJobData.text = "ひみつ";
                    }
                    break;
            }
        }

        /// <summary>
        /// Same visibility rule as AgeDataSet. Blood type 0 is unset and grey, 1 to 4 are A, B, O
        /// and AB, and 5 is "don't know".
        /// </summary>
        private void BloodTypeDataSet(UserData userData)
        {
            //血液型
            labelBloodTypeData.color = Common.StringExt.ToColor("383c3c");
            switch (userData.blood_type_open_type)
            {
                case 0:
                case 1: //ALL
                    switch (userData.blood_type)
                    {
                        case 0:
                            labelBloodTypeData.color = Common.StringExt.ToColor("c0c6c9");
                            labelBloodTypeData.text = "未設定";
                            break;
                        case 1:
                            labelBloodTypeData.text = "A型";
                            break;
                        case 2:
                            labelBloodTypeData.text = "B型";
                            break;
                        case 3:
                            labelBloodTypeData.text = "O型";
                            break;
                        case 4:
                            labelBloodTypeData.text = "AB型";
                            break;
                        case 5:
                            labelBloodTypeData.text = "わからない";
                            break;
                    }
                    break;
                case 2:
                    if (userData.friend_flag == 1 || userData.self_flag == 1)
                    {
                        switch (userData.blood_type)
                        {
                            case 0:
                                labelBloodTypeData.color = Common.StringExt.ToColor("c0c6c9");
                                labelBloodTypeData.text = "未設定";
                                break;
                            case 1:
                                labelBloodTypeData.text = "A型";
                                break;
                            case 2:
                                labelBloodTypeData.text = "B型";
                                break;
                            case 3:
                                labelBloodTypeData.text = "O型";
                                break;
                            case 4:
                                labelBloodTypeData.text = "AB型";
                                break;
                            case 5:
                                labelBloodTypeData.text = "わからない";
                                break;
                        }
                    }
                    else
                    {
                        labelBloodTypeData.text = "ひみつ";
                    }
                    break;
                case 3:
                    if (userData.self_flag == 1)
                    {
                        switch (userData.blood_type)
                        {
                            case 0:
                                labelBloodTypeData.color = Common.StringExt.ToColor("c0c6c9");
                                labelBloodTypeData.text = "未設定";
                                break;
                            case 1:
                                labelBloodTypeData.text = "A型";
                                break;
                            case 2:
                                labelBloodTypeData.text = "B型";
                                break;
                            case 3:
                                labelBloodTypeData.text = "O型";
                                break;
                            case 4:
                                labelBloodTypeData.text = "AB型";
                                break;
                            case 5:
                                labelBloodTypeData.text = "わからない";
                                break;
                        }
                    }
                    else
                    {
                        labelBloodTypeData.text = "ひみつ";
                    }
                    break;
            }
        }

        /// <summary>
        /// Same visibility rule, with zodiac 0 treated as unset. Non-zero values are converted
        /// through SetConstellation.
        /// </summary>
        private void ConstellationDataSet(UserData userData)
        {
            //星座
            labelConstellation.color = Common.StringExt.ToColor("383c3c");
            switch (userData.zodiac_open_type)
            {
                case 0: //ALL
                    if (userData.zodiac == 0)
                    {
                        labelConstellation.color = Common.StringExt.ToColor("c0c6c9");
                        labelConstellation.text = "未設定";
                    }
                    else
                    {
                        labelConstellation.text = SetConstellation(userData.zodiac);
                    }
                    break;
                case 1: //ALL
                    if (userData.zodiac == 0)
                    {
                        labelConstellation.color = Common.StringExt.ToColor("c0c6c9");
                        labelConstellation.text = "未設定";
                    }
                    else
                    {
                        labelConstellation.text = SetConstellation(userData.zodiac);
                    }
                    break;
                case 2:
                    if (userData.friend_flag == 1 || userData.self_flag == 1)
                    {
                        if (userData.zodiac == 0)
                        {
                            labelConstellation.color = Common.StringExt.ToColor("c0c6c9");
                            labelConstellation.text = "未設定";
                        }
                        else
                        {
                            labelConstellation.text = SetConstellation(userData.zodiac);
                        }
                    }
                    else
                    {
                        labelConstellation.text = "ひみつ";
                    }
                    break;
                case 3:
                    if (userData.self_flag == 1)
                    {
                        if (userData.zodiac == 0)
                        {
                            labelConstellation.color = Common.StringExt.ToColor("c0c6c9");
                            labelConstellation.text = "未設定";
                        }
                        else
                        {
                            labelConstellation.text = SetConstellation(userData.zodiac);
                        }
                    }
                    else
                    {
                        labelConstellation.text = "ひみつ";
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps 1 to 12 to the twelve signs in order, starting with Aries. 0 returns the unset
        /// text, and any other value returns an empty string.
        /// </summary>
        private string SetConstellation(uint zodiac)
        {
            string constellation = string.Empty;
            switch (zodiac)
            {
                case 0:
                    constellation = "未設定";
                    break;
                case 1:
                    constellation = "おひつじ座";
                    break;
                case 2:
                    constellation = "おうし座";
                    break;
                case 3:
                    constellation = "ふたご座";
                    break;
                case 4:
                    constellation = "かに座";
                    break;
                case 5:
                    constellation = "しし座";
                    break;
                case 6:
                    constellation = "おとめ座";
                    break;
                case 7:
                    constellation = "てんびん座";
                    break;
                case 8:
                    constellation = "さそり座";
                    break;
                case 9:
                    constellation = "いて座";
                    break;
                case 10:
                    constellation = "やぎ座";
                    break;
                case 11:
                    constellation = "みずがめ座";
                    break;
                case 12:
                    constellation = "うお座";
                    break;
            }
            return constellation;
        }

        /// <summary>
        /// Stores the edited values and redraws name, birthday, age, job, blood type,
        /// constellation, introduction and hobbies. The tweet is not part of this update.
        /// </summary>
        public void UpdateUserProfile(uint age, uint job, uint bloodType, string hobby, string introduction, string name, uint zodiac)
        {
            Debug.Log("UpdateUserProfile");
            savedUserDataReceive.user_data.name = name;
            savedUserDataReceive.user_data.generation = age;
            savedUserDataReceive.user_data.job = job;
            savedUserDataReceive.user_data.blood_type = bloodType;
            savedUserDataReceive.user_data.hobby = hobby;
            savedUserDataReceive.user_data.introduction = introduction;
            savedUserDataReceive.user_data.zodiac = zodiac;
            labelName.text = savedUserDataReceive.user_data.name;

            BirthdayDataSet(savedUserDataReceive.user_data);
            AgeDataSet(savedUserDataReceive.user_data);
            JobDataSet(savedUserDataReceive.user_data);
            BloodTypeDataSet(savedUserDataReceive.user_data);
            ConstellationDataSet(savedUserDataReceive.user_data);
            IntroductionDataSet(savedUserDataReceive.user_data);

            // The old hobby tags must be deactivated and the list cleared first. Otherwise
            // HobbySetPosition would append to the previous tags and lay out duplicates.
            HobbyReset();
            HobbySetPosition(savedUserDataReceive.user_data);
            scrollIntroduction.ResetPosition();
        }

        /// <summary>
        /// Hides every hobby sprite and empties activeHobbyList, so the next layout starts from an
        /// empty row.
        /// </summary>
        private void HobbyReset()
        {
            for (int i = 0; i < hobbyList.Length; i++)
            {
                hobbyList[i].gameObject.SetActive(false);
            }
            activeHobbyList.Clear();
        }

        /// <summary>
        /// Hobbies arrive as one comma-separated string, and empty pieces are dropped, so "a,,b"
        /// yields two names. Names without a matching case are ignored.
        /// </summary>
        private void HobbySetPosition(UserData userData)
        {
            //趣味
            string[] hobbyArray = userData.hobby.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            // With no hobbies, the own card shows an edit hint. For another user, the text is
            // secret when hidden (open type 3, or 2 for a non-friend) and unset otherwise.
            if (hobbyArray.Length == 0)
            {
                if (userData.self_flag == 1)
                {
                    labelHobbyNoEntry.color = Common.StringExt.ToColor("c0c6c9");
                    labelHobbyNoEntry.text = "（プロフィール編集で設定できます）";

                }
                else
                {
                    if (userData.hobby_open_type == 3 ||
                        (userData.hobby_open_type == 2 && userData.friend_flag == 0))
                    {
                        labelHobbyNoEntry.color = Common.StringExt.ToColor("383c3c");
                        labelHobbyNoEntry.text = "ひみつ";
                    }
                    else
                    {
                        labelHobbyNoEntry.color = Common.StringExt.ToColor("c0c6c9");
                        labelHobbyNoEntry.text = "未設定";
                    }
                }
                labelHobbyNoEntry.gameObject.SetActive(true);
            }
            else
            {
                labelHobbyNoEntry.gameObject.SetActive(false);
                // Tags are activated and queued in the order the names appear in the string, which
                // is also their layout order.
                for (int i = 0; i < hobbyArray.Length; i++)
                {
                    switch (hobbyArray[i])
                    {
                        case "グルメ・料理":
                            Debug.Log(string.Empty);
                            hobbyList[0].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[0]);
                            break;
                        case "ペット":
                            hobbyList[1].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[1]);
                            break;
                        case "ファッション":
                            hobbyList[2].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[2]);
                            break;
                        case "スポーツ・健康":
                            hobbyList[3].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[3]);
                            break;
                        case "テレビ":
                            hobbyList[4].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[4]);
                            break;
                        case "読書・マンガ":
                            hobbyList[5].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[5]);
                            break;
                        case "音楽":
                            hobbyList[6].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[6]);
                            break;
                        case "映画":
                            hobbyList[7].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[7]);
                            break;
                        case "ゲーム":
                            hobbyList[8].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[8]);
                            break;
                        case "旅行":
                            hobbyList[9].gameObject.SetActive(true);
                            activeHobbyList.Add(hobbyList[9]);
                            break;
                    }
                }

                // Tags flow left to right from x -255 with a 14-pixel gap. With 120-wide tags the
                // x values run -255, -121, 13 and 147 on row y -28. The fifth tag would start at
                // 281, beyond 160, so it wraps to x -255 on row y -64.
                bool rowFirstAssignFlag = false;
                for (int i = 0; i < activeHobbyList.Count; i++)
                {
                    if (i == 0)
                    {
                        activeHobbyList[i].transform.localPosition = new Vector3(-255, -28, 0);
                    }
                    else
                    {
                        if (!rowFirstAssignFlag)
                        {
                            // The wrap test uses the left edge the new tag would have, not its
                            // right edge.
                            if (activeHobbyList[i - 1].transform.localPosition.x + activeHobbyList[i - 1].width + 14 > 160)
                            {
                                activeHobbyList[i].transform.localPosition = new Vector3(-255, -64, 0);
                                rowFirstAssignFlag = true;
                            }
                            else
                            {
                                activeHobbyList[i].transform.localPosition = new Vector3(
                                    activeHobbyList[i - 1].transform.localPosition.x + activeHobbyList[i - 1].width + 14, -28, 0);
                            }
                        }
                        else
                        {
                            // Once a tag has wrapped, the rest keep going along row y -64 without
                            // another bound check.
                            activeHobbyList[i].transform.localPosition = new Vector3(
                                activeHobbyList[i - 1].transform.localPosition.x + activeHobbyList[i - 1].width + 14, -64, 0);
                        }

                    }
                }
            }
        }

        /// <summary>
        ///  水やり通信処理
        /// </summary>
        public void GardenWaterExecute()
        {
            // The water button is disabled before the request goes out, so it cannot be pressed
            // again while the request is pending. Only the error path of GardenWaterExecuteDone
            // turns it back on.
            BtnWater.enabled = false;
            Common.WWWClient wwwClient = new Common.WWWClient(this, Common.StaticManager.URL_GARDEN_WATER_EXECUTE);
            GardenWaterExecuteSend send = new GardenWaterExecuteSend();
            send.user_id = userID;
            wwwClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
            wwwClient.OnDone = GardenWaterExecuteDone;
            wwwClient.Request();
        }

        /// <summary>
        ///  水やり通信処理
        /// </summary>
        public void GardenWaterExecuteDone(WWW www)
        {
            // 通信完了
            GardenWaterExecuteReceive wateringReceiveReceive = Common.WWWEncryption.DecryptWWW<GardenWaterExecuteReceive>(www.text, true);

            // Success and WATERING_DONE both leave the button on the watered sprite and disabled,
            // each with its own popup at depth 100 and z -5. Any other result re-enables the
            // button and goes to GoToTitle.
            if (wateringReceiveReceive.result == Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                BtnWater.normalSprite = "bt_pro_water02";
                BtnWater.enabled = false;
                var popup = Common.Popup.Show(labelName.text + "さんのお庭の木に\n水やりをしました。", Common.PopupType.OK, 100, -5);
            }
            else if (wateringReceiveReceive.result == WATERING_DONE)
            {
                var popup = Common.Popup.Show("既に水やり済みです。\n\n※同じ人への水やりは\n1日1回までです。", Common.PopupType.OK, 100, -5);
                // This popup also gets its local position and scale reset to the origin and unit
                // scale.
                popup.transform.localPosition = Vector3.zero;
                popup.transform.localScale = Vector3.one;
                BtnWater.normalSprite = "bt_pro_water02";
                BtnWater.enabled = false;
            }
            else
            {
                BtnWater.enabled = true;
                GoToTitle(wateringReceiveReceive.result, wateringReceiveReceive.message);
            }
        }
    }
}
