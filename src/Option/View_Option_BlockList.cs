/*
 * Shows the block list in the options menu from a pool of prefab rows, which are created ahead of
 * use and moved between a hidden holding panel and a grid. Each request first tops up the pool in
 * BlocklistMaker. GetBlocklistGetList then fills rows from the decrypted reply, moves them into
 * the grid and starts a coroutine that downloads each avatar. receiptCount counts rows created and
 * takeOutCount counts rows shown. Awake must cache the panels first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Data;

namespace Option
{
    public class View_Option_BlockList : ViewBase, IViewOption
    {
        [SerializeField]
        GameObject BlocklistPrefab;

        GameObject blockListPanel;
        GameObject receiptPanel;
        GameObject blocklistHelpPanel;
        UIGrid blocklistGrid;             // ブロックリストセルの自動整列用
        UIScrollView blocklistScrollView; // スクロールビュー

        private static readonly Rect AVATAR_RECT_R = new Rect (0, 0, 130, 130);
        /// <summary>
        /// receiptCount.blocklist is the number of rows created in blocklist, each first parented
        /// under receiptPanel.
        /// </summary>
        private ReceiptCount receiptCount = new ReceiptCount ();           // ロード済みブロックリストカウンター
        private ReceiptCount takeOutCount = new ReceiptCount ();           // ロード済みブロックリストカウンター

        private int requestFrom = 0;                                // ブロックリストのリクエスト位置

        private List<BlocklistContainer> blocklist = new List<BlocklistContainer>(); // 生成したブロックリストコンテナのリスト
        /// <summary>
        /// BlocklistMaker creates requestCount rows but advances receiptCount by instanceCount, so
        /// the counter matches blocklist.Count only while both stay equal.
        /// </summary>
        private int requestCount = 100;                                 // リクエストの数
        private int instanceCount = 100;                                // 格納ブロックリストのインスタンス数

        /// <summary>
        /// コールバックアクション
        /// </summary>
        private System.Action m_didTapBack;

        public void CreateView(System.Action didBack)
        {
            this.m_didTapBack = didBack;
            RequestBlocklistGetList ();
            EventDelegate.Add (GetScript<CommonButton> ("BackButton").onClick, DidTapBack);
            EventDelegate.Add (GetScript<CommonButton> ("ExitButton").onClick, DidTapClose);
            EventDelegate.Add (GetScript<CommonButton> ("HelpButton").onClick, DidTapHelp);
            EventDelegate.Add (GetScript<CommonButton> ("BlockListHelp/CloseButton").onClick, DidTapHelpClose);

            //ヘルプボタン
            OptionMenuHelper.SharedInstance.PopupRootObject.AddInChild(blocklistHelpPanel);
        }
        public void CreteViewForBoot(System.Action didBack){
            CreateView (didBack);
            // Same setup as CreateView with the back button hidden, leaving the exit button as the
            // way out.
            GetScript<CommonButton> ("BackButton").gameObject.SetActive (false);
                
        }

        // 使いまわしブロックリストの内容をリセット
        public void ReceiptReset () {
            // Returns each shown row to the holding panel and clears its avatar; the created rows
            // stay in blocklist, so receiptCount is untouched and the pool is reused.
            for(int i=0;i < takeOutCount.blocklist;i++)
            {
                blocklist [i].bObject.transform.parent = receiptPanel.transform;
                blocklist [i].bScript.avatarSprite.sprite2D = null;
                blocklist [i].LocalScaleSet();
            }
            takeOutCount.blocklist = 0;
            takeOutCount.receiveList = 0;
        }


        // ブロックリストの取得
        public void RequestBlocklistGetList ()
        {
            // Tops up the pool first, so GetBlocklistGetList has a container at each index it
            // fills.
            BlocklistMaker ();
            var sender = new BlocklistGetListSend ();
            // requestFrom stays 0 in this class, so each request asks for the first requestCount
            // entries.
            sender.from = (uint)requestFrom;
            sender.count = (uint)requestCount;
            Debug.Log ("requestCount:" + requestCount);
            var www = new WWWClient (this, StaticManager.URL_BLOCKLIST_GET_LIST, false);
            www.AddData ("crypt", WWWEncryption.EncryptWWW (sender));
            www.OnDone = GetBlocklistGetList;
            www.OnFail = (wwwError) => 
            {
                var popup = Popup.Show("エラー\n" + wwwError.error , PopupType.OK, 100, -5f);
                popup.OnClickOk += () => {
                    //UIコントローラ有効
                    OptionMenuHelper.SharedInstance.IsLoading = false;
                };
            };
            // Clears IsLoading on disposal too, since the server-error branch of
            // GetBlocklistGetList does not.
            www.OnDisposed = () =>
            {
                //UIコントローラ有効
                OptionMenuHelper.SharedInstance.IsLoading = false;
            };
            //UIコントローラ無効
            OptionMenuHelper.SharedInstance.IsLoading = true;
            www.Request ();
        }

        public void DidTapClose ()
        {
            // The scene loads only after the fade-in finishes, while Dispose runs at once.
            LoadingManager.Instance.FadeIn(() =>
                CLifeSceneManager.LoadTopScene ());
            Dispose ();
        }

        public void DidTapBack ()
        {
            if (m_didTapBack != null)
                this.m_didTapBack ();

            Dispose ();
        }

        private void DidTapHelp () {
            blocklistHelpPanel.SetActive (true);
        }
        private void DidTapHelpClose () {
            blocklistHelpPanel.SetActive (false);
        }

        // ブロックリストのインスタンス化
        private void BlocklistMaker () {
            // New rows are made only when fewer than instanceCount unused rows remain. Example:
            // first call 0 - 0 < 100 creates indices 0 to 99 and sets receiptCount to 100; with 30
            // shown, 100 - 30 = 70 < 100 creates 100 to 199.
            if (receiptCount.blocklist - takeOutCount.blocklist < instanceCount)
            {
                for (int i = receiptCount.blocklist; i < receiptCount.blocklist + requestCount; i++)
                {
                    blocklist.Add (new BlocklistContainer ());
                    blocklist[i].bObject = NGUITools.AddChild (receiptPanel, BlocklistPrefab);
                    blocklist[i].NameTagScriptSet (1, i);
                    blocklist[i].bScript._oCS = this;
                }
                receiptCount.blocklist += instanceCount;
            }
        }


        // ブロックリスト取得コールバック
        public void GetBlocklistGetList(WWW www)
        {
            // A result of 0 means success; any other value shows the server message in a popup.
            var responseData = WWWEncryption.DecryptWWW<BlocklistGetListReceive>(www.text, true);
            if (responseData.result == 0)
            {
                Debug.Log ("responceData.userList.Length:" + responseData.user_list.Length);
                Debug.Log ("responcedata.userCount:" + responseData.user_count);
                int limit = takeOutCount.blocklist;
                int thistime = responseData.user_list.Length;
                // Clamps the batch so the rows shown do not exceed user_count. Example: limit 0,
                // 25 entries, user_count 25 gives thistime 25, filling rows 0 to 24 from
                // user_list[0] to user_list[24].
                if (limit + thistime > responseData.user_count)
                    thistime = (int)responseData.user_count - limit;
                // i indexes the pool while i - limit indexes this response; each row's scale is
                // reset after reparenting to the grid.
                for (int i = limit; i < thistime; i++)
                {
                    blocklist [i].bScript.UserDataSet (responseData.user_list [i - limit]);
                    takeOutCount.blocklist++;
                    blocklist [i].bObject.transform.parent = blocklistGrid.transform;
                    blocklist [i].LocalScaleSet();
                }

                blocklistGrid.Reposition();         // ブロックの再表示
                blocklistScrollView.ResetPosition();// スクロールバーを上にもどす

                // Avatars load in the background over the same range, one download at a time, so
                // the list appears before its images.
                StartCoroutine (avatarSpriteDL (limit, thistime));

                blockListPanel.SetActive(true);

                if (BlocklistFlag.blockFlag == 1) {
                    LoadingManager.Instance.FadeOut (null);
                    BlocklistFlag.ReSet();
                }

                // ブロックリストが空の場合の表示
                GameObject NoBlockLabel = GetScript<UILabel> ("NoBlockLabel").gameObject;
                // The empty label follows only this response's length, not rows already shown.
                if (responseData.user_list.Length == 0) {
                    NoBlockLabel.SetActive (true);
                } else {
                    NoBlockLabel.SetActive (false);
                }

                //UIコントローラ有効
                OptionMenuHelper.SharedInstance.IsLoading = false;

            }
            else
            {
                Popup.Show(responseData.message , PopupType.OK, 100, -5f);
            }
        }

        // アバターの差し替え
        IEnumerator avatarSpriteDL (int from, int to) {
            for (int i = (int)from; i < (int)to; i++)
            {
                // 何故かここで明示的センプリを行う処理が必要　なぜ?
                blocklist [i].bScript.avatarSprite.sprite2D = null;
                yield return new WaitForEndOfFrame ();

                // The using block disposes the download once the sprite is built.
                using ( var www = new WWW (StaticManager.GetAvatarImageURL (blocklist [i].bScript.userData.right_image_filename, 1))){

                    yield return www;

                    // Takes the 130 by 130 region at the texture origin with a zero pivot, then
                    // sizes the widget to 100 by 100.
                    blocklist [i].bScript.avatarSprite.sprite2D =
                        Sprite.Create (www.texture, AVATAR_RECT_R, Vector2.zero);
                    blocklist [i].bScript.avatarSprite.width = 100;
                    blocklist [i].bScript.avatarSprite.height = 100;
                }
            }
        }

        /// <summary>
        /// CreateView, BlocklistMaker and GetBlocklistGetList all use these cached references, so
        /// Awake has to run first.
        /// </summary>
        void Awake () {
            receiptPanel = GetScript<UIPanel> ("ReceiptPanel").gameObject;
            blockListPanel = GetScript<UIWidget> ("BlockWidget").gameObject;
            blocklistHelpPanel = GetScript<UIWidget> ("BlockListHelp").gameObject;
            blocklistGrid = this.GetScript<UIGrid> ("Grid");
            blocklistScrollView = this.GetScript<UIScrollView> ("ScrollView");
        }
    }
}
