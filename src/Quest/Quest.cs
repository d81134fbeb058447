/*
 * Runs the quest screen, which has three tabs: open quests, rewards waiting to be received, and
 * received rewards. Each tab is fetched from the server ten entries per page, with the request
 * passed through WWWEncryption into a single 'crypt' field. Start builds two fixed pools of ten
 * QuestContents rows and asks for the reward tab first; that reply decides whether the screen
 * stays there or switches to tab 0. A successful list reply stores the tab's total and refreshes
 * the pager in CheckPage, then the CreateQuestContents coroutine caches NPC portraits in npcTex,
 * fills the rows and applies the tab visuals. Reward claims reload the current page through
 * ChangePage after the result popup is closed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace Quest
{
    public class Quest : MonoBehaviour 
    {
//	Buttons
        public CommonButton btnMenu0;
        public UISprite spriteLabel0;
        public CommonButton btnMenu1;
        public UISprite spriteLabel1;
        public CommonButton btnMenu2;
        public UISprite spriteLabel2;
        /// <summary>
        /// Selected tab: 0 open quests, 1 rewards to receive, 2 received rewards. It picks the
        /// request ChangePage sends, the count CheckPage reads, the row pool CreateQuestContents
        /// fills and the help OnClickHelp shows.
        /// </summary>
        public int selectMenuIdx;

        public UIPlaySound btnSE;
        /// <summary>
        /// Hidden by every ChangeMenu and shown again by DelayRepositionTable only when tab 1's
        /// scroll view is active and the achieved count is above zero.
        /// </summary>
        public GameObject btnAllGet;

        /// <summary>
        /// Page size, used both as the size of each row pool and as the count in every list
        /// request. Requests send from = page * 10, so page 2 asks for entries 20 to 29.
        /// </summary>
        private const uint pageGetCnt = 10;

//	ScrollView, Table
        public GameObject scrollView0;
        /// <summary>
        /// Table 0 and scroll view 0 are shared by tabs 0 and 2; table 1 and scroll view 1 serve
        /// only tab 1.
        /// </summary>
        public UITable uiTable0;
        public UIScrollView uiScrollView0;
        public GameObject scrollView1;
        public UITable uiTable1;
        public UIScrollView uiScrollView1;

        /// <summary>
        /// Table and scroll view of the current tab, set by ChangeMenu or by the first reward
        /// reply; DelayRepositionTable lays out and resets through these two.
        /// </summary>
        private UITable activeTable;
        private UIScrollView activeUIScrollView;

//	Modal
        public GameObject modal;
        public UISprite spriteModal;
        public TweenAlpha tweenAlphaModal;

//	Page
        public GameObject page;
        public GameObject btnPageLeft;
        public GameObject btnPageRight;
        public UILabel labelPage;
        /// <summary>
        /// Zero-based page of the current tab. ChangeMenu resets it to 0, the arrow buttons step
        /// it, and reward claims may step it back; the label shows it plus one.
        /// </summary>
        private uint nowPage;

        public UILabel labelNotFound;

//	Results cnt
        private uint cntQuestGetOpenList;
        /// <summary>
        /// Each tab's total entry count from its last successful reply. CheckPage turns the
        /// selected one into a page count, and the achieved count also gates btnAllGet and the
        /// first-load modal handling.
        /// </summary>
        private uint cntQuestGetAchievedList;
        private uint cntQuestGetReceivedList;
        /// <summary>
        /// Number of entries in the most recent list reply (0 to 10). RewardAllGet collects that
        /// many ids, and a single claim checks whether it was 1 before stepping back a page.
        /// </summary>
        private int pageCnt;

        public QuestContents questContents;
        /// <summary>
        /// Row pools created once in Start and refilled on every page. Pool 1 is used for tab 1,
        /// and pool 0 for tabs 0 and 2.
        /// </summary>
        private QuestContents[] tmpQuestContents0;
        private QuestContents[] tmpQuestContents1;

        /// <summary>
        /// True until the first CreateQuestContents finishes. While it is set, the reward reply
        /// chooses the starting tab and row building fades out the loading screen.
        /// </summary>
        private bool firstLoad;

        /// <summary>
        /// NPC portraits keyed "npc_id_branch_id". CreateQuestContents fills it and
        /// QuestContents.InitContents reads it. A failed download stores an empty texture, so the
        /// key exists and that portrait is not requested again.
        /// </summary>
        public Dictionary<string, Texture2D> npcTex;
        private bool npcLoading;

        /// <summary>
        /// Set to 0 by a single-row claim and 1 by claim-all; QuestRewardReceiveExecuteDone uses it
        /// to pick the message header and the page step-back rule.
        /// </summary>
        public int rewardReceiveFlag;

        public GameObject panelHelp;

        private Vector3 m_basePos;

        void OnDestroy()
        {
            // Asks AssetBundleLoader to unload its assets when the screen is destroyed; the row
            // item icons are downloaded through that loader.
            AssetBundleLoader.SharedInstance.AllAssetUnload();
        }

        void Start ()
        {
            // The shared currency bar is hidden on this screen.
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
            // Adds a loading spinner inside the modal, so the spinner shows whenever the modal is
            // active.
            NGUITools.AddChild(modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

            // Pre-creates ten rows in table 0 and binds their drag handlers to scroll view 0.
            // Later pages only re-initialise or hide these rows and never create new ones.
            tmpQuestContents0 = new QuestContents[pageGetCnt];
            for (uint i = 0; i < pageGetCnt; i ++)
            {
                GameObject tmpGo = NGUITools.AddChild(uiTable0.gameObject, questContents.gameObject);
                tmpQuestContents0[i] = tmpGo.GetComponent<QuestContents>();
                tmpQuestContents0[i].TargetScrollView = uiScrollView0;
            }
            // Asks the table to lay out the new rows.
            uiTable0.repositionNow = true;

            // Same pool for table 1, bound to scroll view 1.
            tmpQuestContents1 = new QuestContents[pageGetCnt];
            for (uint i = 0; i < pageGetCnt; i ++)
            {
                GameObject tmpGo = NGUITools.AddChild(uiTable1.gameObject, questContents.gameObject);
                tmpQuestContents1[i] = tmpGo.GetComponent<QuestContents>();
                tmpQuestContents1[i].TargetScrollView = uiScrollView1;
            }
            uiTable1.repositionNow = true;

            npcTex = new Dictionary<string, Texture2D>();

            firstLoad = true;
            nowPage = 0;
            // The first request goes to the reward tab. Its reply switches to the open tab when
            // nothing is waiting to be received.
            QuestGetAchievedList(0);
        }

        #pragma warning disable 0162

//	WWW QuestGetOpenList
        public void QuestGetOpenList(uint page)
        {
            // Requests one page of open quests, and the reply goes to QuestGetOpenListDone. For
            // example, page 3 sends from 30, count 10.
            WWWClient www = new WWWClient(this, StaticManager.URL_QUEST_GET_OPEN_LIST, false);
            Data.QuestGetOpenListSend param = new Data.QuestGetOpenListSend();
            param.from = page * pageGetCnt;
            param.count = pageGetCnt;
            www.AddData("crypt", WWWEncryption.EncryptWWW(param));
            www.OnDone = new WWWClient.FinishedDelegate(QuestGetOpenListDone);
            www.Request();
        }
        public void QuestGetOpenListDone(WWW www)
        {
            // Decrypts the reply into its typed object. Any status other than success goes to
            // GoToTitle, which shows the error and then returns to the title scene.
            Data.QuestGetOpenListReceive receive = WWWEncryption.DecryptWWW<Data.QuestGetOpenListReceive>(www.text);
            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // The total must be stored before CheckPage, which computes pages from it.
                cntQuestGetOpenList = receive.total_count;
                CheckPage();
                StartCoroutine(CreateQuestContents(receive.quest_list));
            }
            else
            {
                GoToTitle(receive.result, receive.message);
            }
        }

//	WWW QuestGetAchievedList
        public void QuestGetAchievedList(uint page)
        {
            // Same request shape as the open list, but against the achieved-list endpoint; page 1
            // sends from 10, count 10.
            WWWClient www = new WWWClient(this, StaticManager.URL_QUEST_GET_ACHIEVED_LIST, false);
            Data.QuestGetAchievedListSend param = new Data.QuestGetAchievedListSend();
            param.from = page * pageGetCnt;
            param.count = pageGetCnt;
            www.AddData("crypt", WWWEncryption.EncryptWWW(param));
            www.OnDone = new WWWClient.FinishedDelegate(QuestGetAchievedListDone);
            www.Request();
        }
        /// <summary>
        /// Besides refreshing tab 1, this reply picks the starting tab during the first load.
        /// </summary>
        public void QuestGetAchievedListDone(WWW www)
        {
            Data.QuestGetAchievedListReceive receive = WWWEncryption.DecryptWWW<Data.QuestGetAchievedListReceive>(www.text);
            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                cntQuestGetAchievedList = receive.total_count;
                // On first load no tab is chosen yet. With at least one achieved entry the screen
                // opens on tab 1 with this data; otherwise ChangeMenu(0) sends a fresh request for
                // open quests and this data is not drawn.
                if (firstLoad)
                {
                    if (cntQuestGetAchievedList > 0)
                    {
                        // Set before CheckPage so that CheckPage reads the achieved count and uses
                        // tab 1's empty text.
                        selectMenuIdx = 1;
                        activeTable = uiTable1;
                        activeUIScrollView = uiScrollView1;
                        CheckPage();
                        StartCoroutine(CreateQuestContents(receive.quest_list));
                    }
                    else
                    {
                        ChangeMenu(0);
                    }
                }
                else
                {
                    CheckPage();
                    StartCoroutine(CreateQuestContents(receive.quest_list));
                }
            }
            else
            {
                GoToTitle(receive.result, receive.message);
            }
        }

//	WWW QuestGetReceivedList
        public void QuestGetReceivedList(uint page)
        {
            // Tab 2 request; its rows are drawn in pool 0 and table 0, like the open tab.
            WWWClient www = new WWWClient(this, StaticManager.URL_QUEST_GET_RECEIVED_LIST, false);
            Data.QuestGetReceivedListSend param = new Data.QuestGetReceivedListSend();
            param.from = page * pageGetCnt;
            param.count = pageGetCnt;
            www.AddData("crypt", WWWEncryption.EncryptWWW(param));
            www.OnDone = new WWWClient.FinishedDelegate(QuestGetReceivedListDone);
            www.Request();
        }
        /// <summary>
        /// Same handling as the open list, but it stores the received count.
        /// </summary>
        public void QuestGetReceivedListDone(WWW www)
        {
            Data.QuestGetReceivedListReceive receive = WWWEncryption.DecryptWWW<Data.QuestGetReceivedListReceive>(www.text);
            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                cntQuestGetReceivedList = receive.total_count;
                CheckPage();
                StartCoroutine(CreateQuestContents(receive.quest_list));
            }
            else
            {
                GoToTitle(receive.result, receive.message);
            }
        }

	#region Click
//	Page
        public void OnClickBtnPageLeft()
        {
            // CheckPage hides the left arrow on page 0 and the right arrow on the last page, which
            // is what bounds these steps.
            nowPage --;
            ChangePage();
        }
        public void OnClickBtnPageRight()
        {
            nowPage ++;
            ChangePage();
        }
        /// <summary>
        /// Reloads the current page of the selected tab with the modal raised. It is also run after
        /// a reward claim to refresh the list.
        /// </summary>
        private void ChangePage()
        {
            EnableModal();

            switch (selectMenuIdx)
            {
                case 0:
                    QuestGetOpenList(nowPage);
                    break;
                case 1:
                    QuestGetAchievedList(nowPage);
                    break;
                case 2:
                    QuestGetReceivedList(nowPage);
                    break;
            }
        }
        /// <summary>
        /// Turns the selected tab's total into a page count and updates either the pager or the
        /// empty-state label. For example, 23 entries gives 2.3, which is ceiled to 3 pages; on
        /// nowPage 2 the left arrow shows, the right arrow hides and the label reads "3/3".
        /// </summary>
        private void CheckPage()
        {
            float totalPageCnt = 0f;
            switch (selectMenuIdx)
            {
                case 0:
                    totalPageCnt = cntQuestGetOpenList / 10f;
                    break;
                case 1:
                    totalPageCnt = cntQuestGetAchievedList / 10f;
                    break;
                case 2:
                    totalPageCnt = cntQuestGetReceivedList / 10f;
                    break;
            }
            totalPageCnt = Mathf.Ceil(totalPageCnt);
            // With zero entries, the pager is hidden and a tab-specific "nothing to show" text is
            // shown instead.
            if (totalPageCnt == 0f)
            {
                page.SetActive(false);
                labelNotFound.gameObject.SetActive(true);
                switch (selectMenuIdx)
                {
                    case 0:
                        labelNotFound.text = "現在クエストはありません";
                        break;
                    case 1:
                        labelNotFound.text = "受け取り可能な報酬がありません";
                        break;
                    case 2:
                        labelNotFound.text = "受け取り済みの報酬がありません";
                        break;
                }
            }
            else
            {
                page.SetActive(true);
                labelNotFound.gameObject.SetActive(false);
                if (nowPage == 0)
                {
                    btnPageLeft.SetActive(false);
                }
                else
                {
                    btnPageLeft.SetActive(true);
                }
                // In this branch totalPageCnt is at least 1, so the last zero-based page is
                // totalPageCnt - 1.
                if (nowPage == (uint)totalPageCnt - 1)
                {
                    btnPageRight.SetActive(false);
                }
                else
                {
                    btnPageRight.SetActive(true);
                }
                // One-based current page over total, for example "1/3".
                labelPage.text = (nowPage + 1) + "/" + totalPageCnt;
            }
        }

//	Menu
        public void ChangeMenu(int idx)
        {
            // Switches tab. It raises the modal, returns to page 0, points the active table and
            // scroll view at the tab's pool (tab 2 reuses table 0) and requests the first page.
            // The tab's visible state is applied later by ChangeMenuDisp, once the rows are built.
            EnableModal();
            nowPage = 0;
            selectMenuIdx = idx;
            switch (idx)
            {
                case 0:
                    activeTable = uiTable0;
                    activeUIScrollView = uiScrollView0;
                    QuestGetOpenList(0);
                    break;
                case 1:
                    activeTable = uiTable1;
                    activeUIScrollView = uiScrollView1;
                    QuestGetAchievedList(0);
                    break;
                case 2:
                    activeTable = uiTable0;
                    activeUIScrollView = uiScrollView0;
                    QuestGetReceivedList(0);
                    break;
            }

            // Workaround : glitch in the scroll rectangle
            uiTable0.transform.localPosition = new Vector3(5000f, uiTable0.transform.localPosition.y, uiTable0.transform.localPosition.z);
            // Both tables stay off to the side until DelayRepositionTable moves them back to x =
            // 0, after the new rows are laid out.
            uiTable1.transform.localPosition = new Vector3(5000f, uiTable1.transform.localPosition.y, uiTable1.transform.localPosition.z);

            // 報酬を受取リストの全て受取ボタンは非表示
            btnAllGet.SetActive(false);
        }
        /// <summary>
        /// Applies the selected tab to the UI. The chosen tab button is disabled and gets its
        /// selected label sprite, the other buttons get their normal sprites, and only the tab's
        /// scroll view stays active. Layout then runs through DelayRepositionTable.
        /// </summary>
        private void ChangeMenuDisp()
        {
            btnMenu0.isEnabled = true;
            btnMenu1.isEnabled = true;
            btnMenu2.isEnabled = true;
            spriteLabel0.spriteName = "txt_tab_q04";
            spriteLabel1.spriteName = "txt_tab_q03";
            spriteLabel2.spriteName = "txt_tab_q06";
            switch (selectMenuIdx)
            {
                case 0:
                    btnMenu0.isEnabled = false;
                    spriteLabel0.spriteName = "txt_tab_q01";
                    if (!scrollView0.activeSelf)
                    scrollView0.SetActive(true);
                    scrollView1.SetActive(false);
                    break;
                case 1:
                    btnMenu1.isEnabled = false;
                    spriteLabel1.spriteName = "txt_tab_q02";
                    scrollView0.SetActive(false);
                    if (!scrollView1.activeSelf)
                    scrollView1.SetActive(true);
                    break;
                case 2:
                    btnMenu2.isEnabled = false;
                    spriteLabel2.spriteName = "txt_tab_q05";
                    if (!scrollView0.activeSelf)
                    scrollView0.SetActive(true);
                    scrollView1.SetActive(false);
                    break;
            }
            StartCoroutine("DelayRepositionTable");
        }
        /// <summary>
        /// Repositions the active table and resets its scroll once now and once more at the end of
        /// the frame, after the rows have been re-enabled and resized. It then returns both tables
        /// to x = 0 and decides the claim-all button.
        /// </summary>
        private IEnumerator DelayRepositionTable()
        {
            activeTable.repositionNow = true;
            activeUIScrollView.ResetPosition();
            yield return new WaitForEndOfFrame();
            activeTable.repositionNow = true;
            activeUIScrollView.ResetPosition();

            // Workaround : glitch in the scroll rectangle
            uiTable0.transform.localPosition = new Vector3(0f, uiTable0.transform.localPosition.y, uiTable0.transform.localPosition.z);
            uiTable1.transform.localPosition = new Vector3(0f, uiTable1.transform.localPosition.y, uiTable1.transform.localPosition.z);

            // 「報酬を受取」List 選択時で、Listが一つ以上存在した場合にボタンを表示
            btnAllGet.SetActive(cntQuestGetAchievedList > 0 && scrollView1.activeSelf);
        }
        #endregion

        #pragma warning restore 0162

//	CreateContents
        private IEnumerator CreateQuestContents(Data.QuestData[] questData)
        {
            // Fills the selected tab's ten-row pool from one page of data and hides the unused
            // rows. Each row's NPC portrait must be in npcTex before InitContents runs, so missing
            // portraits are downloaded first, one at a time, which suspends the coroutine.
            QuestContents[] tmpQuestContents;
            // Tab 1 draws into pool 1; tabs 0 and 2 share pool 0.
            if (selectMenuIdx == 1)
            {
                tmpQuestContents = tmpQuestContents1;
            }
            else
            {
                tmpQuestContents = tmpQuestContents0;
            }

            // Kept for reward claims. For example, 4 entries leave pageCnt at 4 and rows 4 to 9
            // hidden.
            pageCnt = questData.Length;
            for (uint i = 0; i < pageGetCnt; i ++)
            {
                if (i < questData.Length)
                {
                    if (npcTex.ContainsKey(questData[i].npc_data.npc_id + "_" + questData[i].npc_data.npc_branch_id))
                    {
                        tmpQuestContents[i].InitContents(questData[i]);
                    }
                    else
                    {
                        while (!Caching.ready) yield return null;    // Wait Caching.Ready
                        // The bundle path and the cache version both come from the NPC's
                        // bundle_version, so a new version downloads again, while a repeated
                        // version can be served from Unity's cache.
                        using (WWW wwwBundle = WWW.LoadFromCacheOrDownload(StaticManager.bundleURL + "npc/v" + questData[i].npc_data.bundle_version + "/npc_" + questData[i].npc_data.npc_id + "_" + questData[i].npc_data.npc_branch_id + "_disp2", (int)questData[i].npc_data.bundle_version))
                        {
                            yield return wwwBundle;
                            if (wwwBundle.error == null)
                            {
                                AssetBundle bundle = wwwBundle.assetBundle;
                                Texture2D tex = bundle.LoadAsset("npc_" + questData[i].npc_data.npc_id + "_" + questData[i].npc_data.npc_branch_id + "_disp2.pvr") as Texture2D;
                                npcTex.Add(questData[i].npc_data.npc_id + "_" + questData[i].npc_data.npc_branch_id, tex);
                                // Unload(false) releases the bundle but keeps the loaded texture,
                                // which is now referenced from npcTex.
                                bundle.Unload(false);
                            }
                            else 
                            {
                                // On a download error, a 0x0 texture is stored under the same key
                                // so InitContents still finds an entry.
                                npcTex.Add(questData[i].npc_data.npc_id + "_" + questData[i].npc_data.npc_branch_id, new Texture2D(0, 0));
                                Debug.Log(wwwBundle.error);
                            }
                            tmpQuestContents[i].InitContents(questData[i]);
                        }
                    }
                    continue;
                }
                else
                {
                    // Rows beyond the reply length are hidden; InitContents reactivates a row when
                    // it is filled again.
                    tmpQuestContents[i].gameObject.SetActive(false);
                }
            }
            // Tab visuals and layout are applied only after every row is filled.
            ChangeMenuDisp();
            // The first build ends the loading fade and clears firstLoad. On that pass the modal
            // is lowered here only when the achieved count is zero; on later builds it is always
            // lowered.
            if (firstLoad)
            {
                LoadingManager.Instance.FadeOut();
                firstLoad = false;
                if (cntQuestGetAchievedList == 0)
                {
                    DisableModal();
                }
            }
            else
            {
                DisableModal();
            }
        }

//	WWW QuestRewardReceiveExecute
        public void RewardAllGet()
        {
            // Claim-all covers only the current page of tab 1: the ids of the first pageCnt rows
            // of pool 1 are sent in one request.
            rewardReceiveFlag = 1;
            string[] questKeyList = new string[pageCnt];
            for (int i = 0; i < pageCnt; i ++)
            {
                questKeyList[i] = GetQuestId(tmpQuestContents1[i].questData);
            }
            QuestRewardReceiveExecute(questKeyList);
        }

        /// <summary>
        /// Builds the server key for a quest: quest_id alone when date_id is empty, otherwise
        /// quest_id, a dot and date_id. For example, "a" and "b" give "a.b". QuestContents uses it
        /// for single claims too.
        /// </summary>
        public string GetQuestId(Data.QuestData data)
        {
            string questId = "";
            if (data.date_id == string.Empty)
            {
                questId = data.quest_id;
            }
            else
            {
                questId = data.quest_id + "." + data.date_id;
            }
            return questId;
        }

        /// <summary>
        /// Sends the quest keys to claim: one key for a row button, or a whole page for claim-all.
        /// Callers set rewardReceiveFlag before calling.
        /// </summary>
        public void QuestRewardReceiveExecute(string[] keyList)
        {
            EnableModal();
            WWWClient www = new WWWClient(this, StaticManager.URL_QUEST_REWARD_RECEIVE_EXECUTE, false);
            Data.QuestRewardReceiveExecuteSend param = new Data.QuestRewardReceiveExecuteSend();
            param.quest_key_list = keyList;
            www.AddData("crypt", WWWEncryption.EncryptWWW(param));
            www.OnDone = new WWWClient.FinishedDelegate(QuestRewardReceiveExecuteDone);
            www.Request();
        }
        /// <summary>
        /// On success, builds the result popup from a header chosen by rewardReceiveFlag, one line
        /// per item that is not a gem or coin, then one summed line each for gems and coins.
        /// Pressing OK reloads the possibly adjusted page.
        /// </summary>
        public void QuestRewardReceiveExecuteDone(WWW www)
        {
            Data.QuestRewardReceiveExecuteReceive receive = WWWEncryption.DecryptWWW<Data.QuestRewardReceiveExecuteReceive>(www.text);
            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                string message = string.Empty;
                uint getGem = 0;
                uint getCoin = 0;
                if (rewardReceiveFlag == 0)
                {
                    message = "報酬を受け取りました\n";
                    // A single claim made while the page held one entry steps back a page if
                    // possible. For example, a claim on page 3 with one row reloads page 2.
                    if (pageCnt == 1 && nowPage > 0)
                    {
                        nowPage --;
                    }
                }
                else
                {
                    message = "報酬をまとめて\n受け取りました。\n";
                    // Claim-all steps back one page whenever the current page is not the first.
                    if (nowPage > 0)
                    {
                        nowPage --;
                    }
                }

                // Gems and coins from several reward entries are summed. For example, gem rewards
                // of 5 and 10 give one gem line showing 15.
                for (int i = 0; i < receive.reward_item_list.Length; i++)
                {
                    ItemCategoryType itemType = (ItemCategoryType)receive.reward_item_list[i].type;
                    if (itemType == ItemCategoryType.Gem)
                    {
                        getGem += receive.reward_item_list[i].count;
                    }
                    else if (itemType == ItemCategoryType.Coin)
                    {
                        getCoin += receive.reward_item_list[i].count;
                    }
                    else
                    {
                        // "<br>" markers are stripped from item names before they go into the
                        // message.
                        message += "\n" + receive.reward_item_list[i].name.Replace("<br>", string.Empty);
                    }
                }

                if (getGem > 0)
                {
                    message += "\nジェム×" + getGem;
                }
                if (getCoin > 0)
                {
                    message += "\nコイン×" + getCoin;
                }

                DisableModal();
                Popup popup = Popup.Show(message, PopupType.OK, 100);
                // The list reloads only after the player closes the popup.
                popup.OnClickOk += () => {
                    ChangePage();
                };
            }
            else
            {
                GoToTitle(receive.result, receive.message);
            }
        }

	#region Popup
        /// <summary>
        /// Tab 0 opens the help panel. Tabs 1 and 2 show a short popup: one about the 30-day
        /// receive window, the other about 30 days of received history.
        /// </summary>
        public void OnClickHelp()
        {
            string message = string.Empty;
            switch (selectMenuIdx)
            {
                case 0:
                    panelHelp.SetActive(true);
                    break;
                case 1:
                    // 報酬を受取
                    message = "クエスト報酬の受取期間は\nクエストクリア後、\n30日間となります。";
                    Popup.Show(message, PopupType.OK, 100);
                    break;
                case 2:
                    // 受取済み
                    message = "報酬を受け取ったクエストが\n過去30日間分表示されます。";
                    Popup.Show(message, PopupType.OK, 100);
                    break;
            }
        }

        public void OnClickCloseHelp()
        {
            panelHelp.SetActive(false);
        }
        #endregion

	#region Modal
        /// <summary>
        /// Activates the modal and fades it in. DisableModal only plays the fade back; deactivation
        /// is left to OnFinishedModal.
        /// </summary>
        public void EnableModal()
        {
            modal.gameObject.SetActive(true);
            tweenAlphaModal.PlayForward();
        }
        public void DisableModal()
        {
            tweenAlphaModal.PlayReverse();
        }
        /// <summary>
        /// Deactivates the modal only when its alpha is below 0.5, so a call at the end of a
        /// fade-in leaves it up.
        /// </summary>
        public void OnFinishedModal()
        {
            if (0.5f > spriteModal.alpha)
            {
                modal.gameObject.SetActive(false);
            }
        }
        #endregion

	#region Change Scene
//	Change Scene
        public void BackSean()
        {
            // Fades to the loading screen, then loads the previous scene; CloseSean does the same
            // but loads the top scene.
            LoadingManager.Instance.FadeIn(() => {
                CLifeSceneManager.LoadPrevScene();
            });
        }

        public void CloseSean()
        {
            LoadingManager.Instance.FadeIn(() => {
                CLifeSceneManager.LoadTopScene();
            });
        }

        /// <summary>
        /// Shows the server message with its result code appended, for example "...[error_code=5]".
        /// After OK it fades and loads the Title scene.
        /// </summary>
        private void GoToTitle(uint result, string message)
        {
            Popup popup = Popup.Show(message + "\n\n[error_code=" + result + "]", PopupType.OK, 100);
            popup.OnClickOk += () => {
                LoadingManager.Instance.FadeIn(() => {
                    CLifeSceneManager.LoadScene("Title");
                });
            };
        }
        #endregion

    }
}
