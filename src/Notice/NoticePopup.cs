/*
 * Shows one or more server notices in a popup, one at a time, and keeps two PlayerPrefs stores per
 * notice: whether the player chose to hide it and when it was last shown, and which notices were
 * opened. Show or Icon instantiates the prefab, and NoticeDataSet loads both stores, sets panel
 * depth and buttons for the ShowIn mode, then starts NoticeSpriteLoad. NoticeSpriteLoad downloads
 * the images and only then opens the first notice through NextNoticeSet. In home mode OnClickExit
 * moves forward through the array, skipping notices that are hidden or were shown within the last
 * day, and saves both stores before raising NoticeClose. Every closing path sets IsDestroyed
 * before destroying the object.
 */
using Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Globalization;
using Common;
using TimeStamp = Note.TimeStamp;

namespace Notice {
    public class NoticePopup : MonoBehaviour {
        /// <summary>
        /// Default depth for thisPanel; SetDepth places the other three panels above it.
        /// </summary>
        const int DEFAULT_DEPTH = 50;
        const float DEFAULT_Z = -5f;
        private const string PREFAB_PATH_NOTICE = "Prefabs/Notice/Notice";
        private const string DEFAULT_TEXT_OK = "OK";
        private const string DEFAULT_TEXT_CANCEL = "キャンセル";

        #region 各パネル
        public UIPanel thisPanel;
        public UIPanel basePanel;
        public UIPanel scrollviewPanel;
        public UIPanel floatPanel;
        #endregion
        public UIScrollView scrollView;
        public GameObject baseWidget;
        public GameObject imageWidget;
        public GameObject textWidget;

        public UIButton visitButton;
        public GameObject neverShowBG;

        public UILabel headerLabel;
        public UILabel titleLabel;
        public UILabel dateLabel;
        public UILabel categoryLabel;
        public UILabel descriptionLabel;
        public UI2DSprite imageSprite;

        public GameObject bottomContainer;
        public GameObject loadingRing;
        public GameObject errorTips;

        /// <summary>
        /// Notices in display order; infoDataNumber indexes into this array and noticeSprite runs
        /// parallel to it.
        /// </summary>
        public InfoData[] noticeInfoData;
        /// <summary>
        /// Same length as noticeInfoData; entry i holds the image for notice i, or null for text
        /// notices, notices not downloaded and failed downloads.
        /// </summary>
        public Sprite[] noticeSprite;
        public ShowIn showInNotice;

        public UIButton exitButton;
        public UIButton backButton;
        public UILabel visitLabel;

        public UIButton neverShowToggle;
        /// <summary>
        /// State of the never-show checkbox; it is written into slot 1 of the current notice's show
        /// entry when that notice is left, and ToggleReset clears it before the next one.
        /// </summary>
        public bool neverShowFlag = false;
        public int infoDataNumber = 0;

        /// <summary>
        /// Keyed by info_id; each value is {end date, never-show flag (1 set, 0 not), time last
        /// shown}, persisted under NOTICE_SHOW_LIMIT_PPKEY.
        /// </summary>
        private Dictionary<string, uint[]> noticeShowDictionary;
        /// <summary>
        /// Keyed by info_id, the value is the notice's end date; it records opened notices and is
        /// persisted under NOTICE_READ_PPKEY.
        /// </summary>
        private Dictionary<string, uint> noticeReadDictionary;

        // お知らせを閉じたときのみ通知。以下のスクリプトですべての実装が行われるタイトル画面以外では使用しない
        public delegate void NoticeCloseDelegate();
        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does not throw; it is
        /// raised only at the end of the home-mode sequence.
        /// </summary>
        public event NoticeCloseDelegate NoticeClose = () => { };

        /// <summary>
        /// Set to true just before each Destroy call so that code holding this reference can tell
        /// the popup is gone.
        /// </summary>
        public bool IsDestroyed { get; set; }
        #region ライフサイクル
        private void Start()
        {
        }
        #endregion

        /// <summary>
        /// お知らせをセットします。
        /// </summary>
        public void NoticeDataSet( InfoData[] infoData, ShowIn showIn, int depth, float z )
        {
            // Both dictionaries are recreated before loading because the Load methods use Add,
            // which throws on a key left over from an earlier call.
            noticeShowDictionary = new Dictionary<string, uint[]>();
            noticeReadDictionary = new Dictionary<string, uint>();
            
            // Activated first because Unity cannot start a coroutine on an inactive object, and
            // StartCoroutine runs at the end of this method.
            gameObject.SetActive( true );
            NoticeShowDictionaryLoad();
            NoticeReadDictionaryLoad();

            // 前面(ほかのUIより)に表示するため、深さ設定
            this.SetDepth( depth );
            this.SetZ( z );
            // Affects only buttons on objects active at this moment; buttons the switch below
            // activates keep their earlier isEnabled state.
            this._SetButtonEnable( true );
            baseWidget.SetActive( true );

            noticeInfoData = infoData;
            showInNotice = showIn;

            // Each mode turns off the exit or back button components so clicks are not handled
            // while images download; NoticeSpriteLoad turns them back on when it finishes.
            switch (showIn) {
                case ShowIn.home:
                    backButton.gameObject.SetActive(false);
                    exitButton.gameObject.SetActive(true);

                    // 全てのお知らせを順に見終わるまで、ボタンが効かないように
                    exitButton.enabled = false;
                    // 次へもしくは表示しないボタンが表示され、表示しないを希望しない場合表示しない
                    neverShowBG.SetActive(true);
                    break;
                case ShowIn.list:
                    backButton.gameObject.SetActive(true);
                    exitButton.gameObject.SetActive(true);

                    // 閉じるボタンが効かないように
                    backButton.enabled = false;   exitButton.enabled = false;
                    // お知らせを一覧かしている場合、表示しないボタンが表示出来ない
                    neverShowBG.SetActive(false);
                    break;
                case ShowIn.icon:
                    backButton.gameObject.SetActive(false);
                    exitButton.gameObject.SetActive(true);

                    // 閉じるボタンが効かないように
                    exitButton.enabled = false;
                    // お知らせを一覧かしている場合、表示しないボタンが表示出来ない
                    neverShowBG.SetActive(false);
                    break;
            }
            // Allocated before the coroutine starts because NoticeSpriteLoad writes into it by
            // index.
            noticeSprite = new Sprite[noticeInfoData.Length];
            // StartCoroutine runs the coroutine synchronously until its first yield. When no image
            // needs downloading, NextNoticeSet, or if every notice is skipped then NoticeClose and
            // destruction, happens before this method returns.
            StartCoroutine(this.NoticeSpriteLoad(noticeInfoData));

        }
        /// <summary>
        /// お知らせの次表示をセットします。
        /// </summary>
        public void NextNoticeSet( int i )
        {
            // Called for the first notice by NoticeSpriteLoad and for later ones by OnClickExit,
            // which turns loadingRing on before the call.
            this.loadingRing.SetActive(false);

            // Scrolls back to the start so a new notice does not open at the previous one's scroll
            // offset.
            scrollView.ResetPosition();

            this.infoDataNumber = i;

            // A notice with no link hides the visit button and its container; otherwise link_text
            // becomes the button label.
            if (noticeInfoData[infoDataNumber].link == string.Empty) {
                visitButton.gameObject.SetActive(false);
                bottomContainer.SetActive(false);
            } else {
                visitButton.gameObject.SetActive(true);
                visitLabel.text = noticeInfoData[infoDataNumber].link_text;
                bottomContainer.SetActive(true);
            }
            // お知らせ種別(type)が テキスト(1)の場合、見出し、タイトル、日付、内容、カテゴリ名を表示
            if (noticeInfoData[infoDataNumber].type == 1) {
                this.textWidget.SetActive(true);
                this.imageWidget.SetActive(false);

                this.headerLabel.text = "お知らせ";
                this.titleLabel.text = noticeInfoData[infoDataNumber].title;
                this.dateLabel.text = TimeStamp.TimeStampSet(noticeInfoData[ infoDataNumber].start_date);
                this.categoryLabel.text = noticeInfoData[infoDataNumber].category_name;
                // The description is wrapped in an NGUI color tag that [-] closes.
                this.descriptionLabel.text = "[383c3c]" + noticeInfoData[infoDataNumber].description + "[-]";
                
            }
            // お知らせ種別(type)が 画像(2)の場合、見出し、画像を表示
            if (noticeInfoData[infoDataNumber].type == 2) {
                this.textWidget.SetActive(false);
                this.imageWidget.SetActive(true);

                this.headerLabel.text = "お知らせ";
                // This is null when the download failed or was not made.
                imageSprite.sprite2D = noticeSprite[infoDataNumber];
                imageSprite.MakePixelPerfect();
            }
            // タイトルからの確認の場合にのみ、「表示しない」を選択できるように。
            if (showInNotice == ShowIn.home) {
                // Only notices with refusable_flag 1 offer the never-show checkbox.
                if (noticeInfoData[infoDataNumber].refusable_flag == 1) {
                    neverShowBG.SetActive(true);
                } else {
                    neverShowBG.SetActive(false);
                }
            }
            // ディクショナリに表示登録がなければ登録
            if (noticeShowDictionary.ContainsKey(noticeInfoData[infoDataNumber].info_id)) {
                // On a revisit only the last-shown time is updated, so the stored flag and end
                // date are kept.
                noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][2] = (uint)TimeStamp.GetUnixTime(System.DateTime.Now);
            } else {
                // On first display the entry gets the notice's end date, flag 0 and the current
                // time.
                uint[] intArray = new uint[3];
                intArray[0] = noticeInfoData[infoDataNumber].end_date;
                intArray[1] = 0;	//NoneVisible, Default value 
                intArray[2] = (uint)TimeStamp.GetUnixTime(System.DateTime.Now);// LastVisibleTime
                noticeShowDictionary.Add(noticeInfoData[infoDataNumber].info_id, intArray);
            }
            // 未表示の場合既読リストに追加
            if (!noticeReadDictionary.ContainsKey(noticeInfoData[infoDataNumber].info_id)) {
                // The end date is stored so NoticeReadDictionarySave drops the entry once the
                // notice has expired.
                noticeReadDictionary.Add(noticeInfoData[infoDataNumber].info_id, noticeInfoData[infoDataNumber].end_date);
            }
        }
        
        /// <summary>
        /// Only list mode closes here, and the back button is made visible only in list mode; home
        /// mode ignores the click.
        /// </summary>
        public void OnClickBack()
        {
            switch (this.showInNotice) {
                case ShowIn.home:
                    break;
                case ShowIn.list:
                    this.IsDestroyed = true;
                    Destroy(this.gameObject);
                    break;
            }
        }

        public void OnClickExit()
        {
            switch (this.showInNotice) {
                case ShowIn.home:
                    // Writes the checkbox into slot 1 of the current notice's entry, which
                    // NextNoticeSet has already created.
                    if (this.neverShowFlag) {
                        noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][1] = 1;
                    }else {
                        noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][1] = 0;
                    }

                    bool stopFlag;
                    // stopFlag true means keep skipping: a notice is skipped if its flag is 1 or
                    // it was last shown less than 86400 seconds (one day) ago, and a notice with
                    // no entry ends the loop. Example: with notices A, B, C, where B has flag 1
                    // and C has no entry, leaving A moves the index to 1, B is skipped, the index
                    // reaches 2 and C is shown.
                    do {
                        this.infoDataNumber++;
                        if (this.infoDataNumber >= noticeInfoData.Length) {
                            break;
                        }
                        if (noticeShowDictionary.ContainsKey(noticeInfoData[infoDataNumber].info_id)) {
                            if (noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][1] == 1) {
                                stopFlag = true;
                            } else if ((UInt32)(TimeStamp.GetUnixTime(System.DateTime.Now) - (int)noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][2]) < 86400) {
                                stopFlag = true;
                            } else {
                                stopFlag = false;
                            }
                        } else {
                            break;
                        }
                    } while (stopFlag);

                    // The index has run past the last notice, so the code saves both stores,
                    // notifies listeners, then destroys the popup.
                    if (this.infoDataNumber >= noticeInfoData.Length) {
                        this.NoticeShowDictionarySave();
                        this.NoticeReadDictionarySave();
                        NoticeClose();
                        IsDestroyed = true;
                        Destroy(this.gameObject);
                    } else {
                        // Clears the checkbox so the previous notice's choice does not carry over
                        // to the next one.
                        this.ToggleReset();
                        loadingRing.SetActive(true);
                        errorTips.SetActive(false);
                        this.NextNoticeSet(this.infoDataNumber);
                    }
                    break;
                case ShowIn.list:
                    // Destruction and the top-scene load happen inside the fade callback, after
                    // the screen has faded.
                    Common.LoadingManager.Instance.FadeIn(() => {
                        this.IsDestroyed = true;
                        Destroy(this.gameObject);
                        CLifeSceneManager.LoadTopScene();
                    });
                    break;
                case ShowIn.icon:
                    this.IsDestroyed = true;
                    Destroy(this.gameObject);
                    break;
            }
        }

        /// <summary>
        /// よよいを見に行くボタンによる反応
        /// </summary>
        public void OnClickVisit()
        {
            // Disables the popup's active buttons so no other choice is taken during the fade.
            this._SetButtonEnable(false);
            // 「表示しない」が選択されていたら、open_countを1にセット、そうでなけれ0にセット
            if (this.neverShowFlag) {
                noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][1] = 1;
            } else {
                noticeShowDictionary[noticeInfoData[infoDataNumber].info_id][1] = 0;
            }
            // Both stores are saved here because this path leaves without passing through the save
            // in OnClickExit.
            this.NoticeShowDictionarySave();
            this.NoticeReadDictionarySave();

            TextInfo textInfo = CultureInfo.CurrentCulture.TextInfo;
            // The link becomes a scene name by title-casing with the current culture, so "garden"
            // becomes "Garden".
            string linkScene = textInfo.ToTitleCase( noticeInfoData[infoDataNumber].link );

            Common.LoadingManager.Instance.FadeIn(() => {
                CLifeSceneManager.LoadScene( linkScene );
                this.IsDestroyed = true;
                Destroy( this.gameObject );
            });
        }

        public void OnClickToggle()
        {
            // img_check01 is shown while neverShowFlag is true and img_check02 while it is false.
            if (neverShowFlag) {
                neverShowToggle.normalSprite = "img_check02";
                neverShowFlag = false;
            } else {
                neverShowToggle.normalSprite = "img_check01";
                neverShowFlag = true;
            }
        }
        public void ToggleReset()
        {
            this.neverShowFlag = false;
            this.neverShowToggle.normalSprite = "img_check02";
        }

        #region 呼び出し
        /// <summary>
        /// お知らせのスプライトを呼び出します。
        /// </summary>
        public static NoticePopup Show(InfoData[] infoData, ShowIn showIn = ShowIn.home, int depth = DEFAULT_DEPTH, float z = DEFAULT_Z)
        {
            // Loads the prefab from Resources, instantiates it and starts the notice sequence with
            // the given notices.
            var prefab = Resources.Load<NoticePopup>(PREFAB_PATH_NOTICE);
            var script = Instantiate(prefab) as NoticePopup;
            script.NoticeDataSet(infoData, showIn, depth, z);
            return script;
        }
        #endregion

        public static NoticePopup Icon ( string infoId )
        {
            // Takes only an id: the notice is fetched from the server and the popup fills itself
            // in GetInfoGet.
            var prefab = Resources.Load<NoticePopup>(PREFAB_PATH_NOTICE);
            var script = Instantiate(prefab) as NoticePopup;
            script.RequestInfoGet(infoId);
            return script;
        }

        public void SetDepth(int depth)
        {
            // Places the four panels in order, so depth 50 gives 50, 51, 52 and 53 and floatPanel
            // draws on top.
            this.thisPanel.depth = depth;
            this.basePanel.depth = depth + 1;
            this.scrollviewPanel.depth = depth + 2;
            this.floatPanel.depth = depth + 3;
        }

        public void SetZ (float z)
        {
            this.transform.SetLocalPositionZ(z);
        }

        private void _SetButtonEnable( bool isEnable )
        {
            // The false argument excludes inactive children, so hidden buttons keep their state.
            var baseButtons = basePanel.GetComponentsInChildren< UIButton >( false );
            foreach( var baseButton in baseButtons ) {
                baseButton.isEnabled = isEnable;
            }

            var floatButtons = floatPanel.GetComponentsInChildren<UIButton>( false );
            foreach (var floatButton in floatButtons) {
                floatButton.isEnabled = isEnable;
            }
        }

        public const string NOTICE_SHOW_LIMIT_PPKEY = "NoticeShowData";
        public const string NOTICE_READ_PPKEY = "NoticeReadData";
        /// <summary>
        /// 表示回数のロード
        /// </summary>
        public void NoticeShowDictionaryLoad()
        {
            // The stored format is entries separated by '/', each id:endDate,flag,lastShown, as
            // NoticeShowDictionarySave writes them; "abc:500,1,300/" yields abc → {500, 1, 300}.
            string playerPrefsString = PlayerPrefs.GetString(NOTICE_SHOW_LIMIT_PPKEY, string.Empty);
            string[] infoStringArr = playerPrefsString.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (infoStringArr.Length > 0) {
                string[] splitArr = infoStringArr[0].Split(new Char[] { ':' }, StringSplitOptions.None);

                string[] intArr = splitArr[1].Split(new Char[] { ',' }, StringSplitOptions.None);
                // Only the first entry's field count is checked; if it has fewer than three
                // fields, none of the entries are loaded.
                if (intArr.Length < 3) { return; }//バージョンアップ対応。表示時間がnullだった場合データを捨てます。
                for (int i = 0; i < infoStringArr.Length; i++) {
                    string[] splitString = infoStringArr[i].Split(new Char[] { ':' }, StringSplitOptions.None);
                    uint[] intArray = new uint[3];
                    intArr = splitString[1].Split(new Char[] { ',' }, StringSplitOptions.None);
                    intArray[0] = UInt32.Parse(intArr[0]);
                    intArray[1] = UInt32.Parse(intArr[1]);
                    intArray[2] = UInt32.Parse(intArr[2]);
                    noticeShowDictionary.Add(splitString[0], intArray);
                }
            }
        }

        /// <summary>
        ///表示回数のセーブ
        /// </summary>
        public void NoticeShowDictionarySave()
        {
            // The whole string is rebuilt on each save, so entries left out below are also removed
            // from PlayerPrefs.
            string infoString = string.Empty;
            //掲載終了したお知らせのデータを削除
            for (int i = 0; i < noticeInfoData.Length; i++) {
                // Entries for the current notices whose id passes InfoIdCheck are never saved.
                if (InfoIdCheck(noticeInfoData[i].info_id)) {
                    noticeShowDictionary.Remove(noticeInfoData[i].info_id);
                }
            }
            //掲載終了日が現在時刻より未来ならセーブリストに加える
            foreach (string key in noticeShowDictionary.Keys) {
                // Only entries whose end date is still in the future are written.
                if (noticeShowDictionary[key][0] > (uint)TimeStamp.UnixTimeStamp()) {
                    infoString += key + ":" + noticeShowDictionary[key][0] + "," + noticeShowDictionary[key][1] + "," + noticeShowDictionary[key][2] + "/";
                }
            }
            PlayerPrefs.SetString(NOTICE_SHOW_LIMIT_PPKEY, infoString);
        }
        public void NoticeReadDictionaryLoad()
        {
            // The format is id:endDate entries separated by '/'; "abc:500/" gives abc → 500.
            string playerPrefsString = PlayerPrefs.GetString(NOTICE_READ_PPKEY, string.Empty);
            string[] infoStringArr = playerPrefsString.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < infoStringArr.Length; i++) {
                string[] splitString = infoStringArr[i].Split(new Char[] { ':' }, StringSplitOptions.None);
                uint intC = UInt32.Parse(splitString[1]);
                noticeReadDictionary.Add(splitString[0], intC);
            }
        }
        public void NoticeReadDictionarySave()
        {
            string infoString = string.Empty;
            foreach (string key in noticeReadDictionary.Keys) {
                // The same expiry rule as the show store applies: an entry whose end date has
                // passed is not written.
                if (noticeReadDictionary[key] > (uint)TimeStamp.UnixTimeStamp()) {
                    infoString += key + ":" + noticeReadDictionary[key].ToString() + "/";
                }
            }
            PlayerPrefs.SetString(NOTICE_READ_PPKEY, infoString);
        }
        public bool InfoIdCheck(string infoId)
        {
            bool flag = false;
            // Returns true only for ids of exactly seven characters that start with '1': "1000023"
            // is true, while "2000023" and "100002" are false.
            if (infoId.Length == 7) {
                if (infoId[0] == '1') {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// ネット上からスプライトを取得してnoticeSpriteにセットする
        /// </summary>
        public IEnumerator NoticeSpriteLoad(InfoData[] data)
        {
            // Images are fetched one after another, and each yield waits for its download; only
            // type 2 notices that will be displayed are fetched, with description used as the file
            // name under image/info/.
            for (int i = 0; i < data.Length; i++) {
                if (noticeShowDictionary.ContainsKey(data[i].info_id)) {
                    // A notice is displayed if its flag is 0 and it was last shown more than 86400
                    // seconds ago, or in any mode other than home.
                    if ((noticeShowDictionary[data[i].info_id][1] == 0 && (UInt32)(TimeStamp.GetUnixTime(System.DateTime.Now) - (int)noticeShowDictionary[data[i].info_id][2]) > 86400) || showInNotice != ShowIn.home) {
                        switch (data[i].type) {
                            case 1:
                                noticeSprite[i] = null;
                                break;
                            case 2:
                                Rect spriteRect = new Rect();
                                using (WWW www = new WWW( StaticManager.dlServerURL + "image/info/" + data[i].description )) {
                                    yield return www;
                                    if (www.error == null) {
                                        Texture2D tex = www.texture;
                                        spriteRect.width = tex.width;
                                        spriteRect.height = tex.height;
                                        noticeSprite[i] = Sprite.Create(tex, spriteRect, new Vector2(0, 0));
                                    } else {
                                        // A failed download leaves the sprite null and shows
                                        // errorTips, and the loop moves on to the next notice.
                                        this.errorTips.SetActive(true);
                                    }
                                }
                                break;
                        }
                    } else {
                        noticeSprite[i] = null;
                    }

                } else {
                    switch (data[i].type) {
                        case 1:
                            noticeSprite[i] = null;
                            break;
                        case 2:
                            Rect spriteRect = new Rect();
                            using (WWW www = new WWW( StaticManager.dlServerURL + "image/info/" + data[i].description )) {
                                yield return www;
                                if (www.error == null) {
                                    Texture2D tex = www.texture;
                                    spriteRect.width = tex.width;
                                    spriteRect.height = tex.height;
                                    noticeSprite[i] = Sprite.Create(tex, spriteRect, new Vector2(0, 0));
                                } else {
                                    this.errorTips.SetActive(true);
                                }
                            }
                            break;
                    }
                }
            }
            // Closing is possible only after every download has finished or failed.
            exitButton.enabled = true;
            backButton.enabled = true;
            // Assumes at least one notice. If the first notice is to be skipped, its stored flag
            // is copied into neverShowFlag so OnClickExit writes the same value back and then
            // moves past it.
            if (noticeShowDictionary.ContainsKey(noticeInfoData[0].info_id)) {
                if ((noticeShowDictionary[noticeInfoData[0].info_id][1] == 0 && (UInt32)(TimeStamp.GetUnixTime(System.DateTime.Now) - (int)noticeShowDictionary[noticeInfoData[0].info_id][2]) > 86400) || showInNotice != ShowIn.home) {
                    this.NextNoticeSet(0);
                } else {
                    this.neverShowFlag = noticeShowDictionary[noticeInfoData[0].info_id][1] == 1;
                    OnClickExit();
                }
            } else {
                this.NextNoticeSet(0);
            }
        }

        public void RequestInfoGet(string infoId)
        {
            // Used by Icon: the loading ring shows while one notice is fetched by id, and the
            // request body is sent encrypted in the "crypt" field.
            gameObject.SetActive(true);
            loadingRing.SetActive(true);
            errorTips.SetActive(false);

            backButton.gameObject.SetActive(false);

            var sendDat = new InfoGetSend();
            sendDat.info_id = infoId;

            var client = new WWWClient(this, StaticManager.URL_INFO_GET, false);

            client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendDat));
            client.OnDone = GetInfoGet;
            // On failure only an error popup is shown, and this popup's state is not changed.
            client.OnFail = ( WWW wwwError ) => { Common.Popup.Show(wwwError.error, PopupType.OK); };
            client.OnDisposed = () => { };

            client.Request();
        }

        public void GetInfoGet(WWW www)
        {
            var data = Common.WWWEncryption.DecryptWWW<InfoGetReceive>( www.text, true );
            // On success the single notice goes through NoticeDataSet in icon mode. On a failed
            // result the mode is set to icon and the exit button is enabled, so OnClickExit just
            // destroys the popup.
            if( data.result == StaticManager.WWW_STATUS_SUCCESS ) {

                var infoDatas = new InfoData[ 1 ];
                infoDatas[ 0 ] = data.info_data;
                this.NoticeDataSet ( infoDatas, ShowIn.icon, DEFAULT_DEPTH, DEFAULT_Z );
            } else {
                showInNotice = ShowIn.icon;
                loadingRing.SetActive(false);
                errorTips.SetActive(true);
                exitButton.enabled = true;
            }
        }
    }
}
