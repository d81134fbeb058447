/*
 * Shows the gacha ticket passbook history as a list that can be switched between purchase, gift
 * and use tabs and narrowed to one of the latest three months. CreateView stores the back
 * callback, sets the current year and month, sends one encrypted history request and wires the
 * tabs and buttons. A successful response is kept in m_res, and CreateList rebuilds the table from
 * the array for the current mode, filtered by the current month. Tab changes and month picks only
 * update state and call CreateList again, so the history is fetched once per CreateView.
 */
using System;
using UnityEngine;
using Common;

namespace Option
{
    public class View_Option_PassbookTicket : ViewBase, IViewOption
    {
        /// <summary>
        /// Parent of the generated rows; CreateList destroys its children before adding new ones
        /// and repositions it afterwards.
        /// </summary>
        [SerializeField]
        private UITable table;

        /// <summary>
        /// Drives both the list filter and the selected mark in the month popup; it is set only
        /// through UpdateCurrentDate, which keeps the date label in step.
        /// </summary>
        private int m_currentMonth;

        /// <summary>
        /// Read only when building the date label; filtering and the popup's selected mark look at
        /// the month alone.
        /// </summary>
        private int m_currentYear;

        /// <summary>
        /// Picks which history array CreateList shows and which row prefab it loads; set from the
        /// tab index and reset to Buy when the response arrives.
        /// </summary>
        private PassbookTicketViewMode m_currentMode;

        /// <summary>
        /// Content root hidden in Awake and shown only after a successful history response.
        /// </summary>
        private GameObject m_goTopView;

        /// <summary>
        /// Placeholder shown when the filtered list has no entries.
        /// </summary>
        private GameObject m_goNoHistory;

        private Action m_didTapBack;

        /// <summary>
        /// ペイメントリスト.
        /// </summary>
        Data.PassbookGetGachaTicketHistoryReceive m_res;

        /// <summary>
        /// 生成.
        /// </summary>
        public void CreateView(Action didBack)
        {
            this.m_didTapBack = didBack;

            // Starts on the current month, so the first list shows this month's entries and the
            // label is written before any data exists.
            this.UpdateCurrentDate(DateTime.Now.Year, DateTime.Now.Month);

            // チケット通帳の取得
            RequestPassbookTicket();

            // コンポーネント登録
            SelectButtonGroup tabs = GetScript<SelectButtonGroup>("Tab");
            // The tab index is cast straight to PassbookTicketViewMode in DidChangeMode, so tab
            // order must match the enum values.
            tabs.Init(DidChangeMode, 0);

            // イベント登録
            EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);
            EventDelegate.Add(GetScript<CommonButton>("HelpButton").onClick, DidTapHelp);
            EventDelegate.Add(GetScript<CommonButton>("DateFilterButton").onClick, DidTapFilter);
        }

        /// <summary>
        /// 閉じるボタンクリック時.
        /// </summary>
        public void DidTapClose()
        {
            // Dispose runs as soon as FadeIn returns; the top scene load happens later inside the
            // fade's callback.
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
            {
                CLifeSceneManager.LoadTopScene();
            });

            Dispose();
        }

        /// <summary>
        /// 戻るボタンイベント.
        /// </summary>
        public void DidTapBack()
        {
            if (this.m_didTapBack != null)
            {
                // The caller's back callback runs before this view is disposed.
                this.m_didTapBack();
            }
            Dispose();
        }

        /// <summary>
        /// ヘルプボタン.
        /// </summary>
        private void DidTapHelp()
        {
            Common.Popup.Show("チケット通帳は最新3か月間の履歴を確認できます。", PopupType.OK, 100, -5.0f);
        }
        #region タブ
        /// <summary>
        /// モード変更時のイベント.
        /// </summary>
        /// <param name="selectId">Select identifier.</param>
        private void DidChangeMode(int selectId)
        {
            // Rebuilding does nothing until the history has arrived, because CreateList returns
            // while m_res is null.
            this.m_currentMode = (PassbookTicketViewMode)selectId;

            this.CreateList();
        }
        #endregion

        #region 日付フィルタ
        /// <summary>
        /// 絞り込みボタン.
        /// </summary>
        private void DidTapFilter()
        {
            // View buttons stay disabled while the month popup is open; the select handler and the
            // close handler each turn them back on.
            this.IsEnableButton = false;

            var pop = MenuPopup.Show(OptionMenuHelper.SharedInstance.PopupRootObject.transform);
            pop.Depth = 50;

            // ポップアップにボタンを設置.
            foreach (var data in PassbookFilter.GetLatest3Month())
            {
                // ラベルを生成.
                string displayDate = data.Key + "年 " + data.Value + "月";

                // ボタンを生成.
                pop.AddButton(displayDate, m_currentMonth == data.Value);
            }

            pop.OnClickButton += (sender, eventArgs) =>
            {
                // 年月を適用.
                var time = PassbookFilter.GetLatest3Month();
                // ButtonId indexes a fresh GetLatest3Month result, so the mapping relies on the
                // buttons having been added in the same order as that list.
                int id = pop.ButtonId;

                // Year, month and label are updated before rebuilding, because CreateList filters
                // by m_currentMonth.
                this.UpdateCurrentDate(time[id].Key, time[id].Value);

                // フィルタを適用して再描画.
                this.CreateList();

                pop.Close();

                IsEnableButton = true;
            };

            pop.OnClickCloseButton += (s, e) =>
            {
                this.IsEnableButton = true;
            };
        }
        #endregion

        #region 通信関連
        private void RequestPassbookTicket()
        {
            Data.PassbookGetGachaTicketHistorySend param = new Data.PassbookGetGachaTicketHistorySend();
            // The empty send object is encrypted into the crypt field; the reply is decrypted in
            // GetPassbookTicketInfo.
            WWWClient apiClient = new WWWClient(this, Common.StaticManager.URL_PASSBOOK_GET_GACHA_TICKET_HISTORY);
            apiClient.AddData("crypt", Common.WWWEncryption.EncryptWWW(param));

            apiClient.OnDone = GetPassbookTicketInfo;
            // A transport failure shows the error text and clears the loading flag when OK is
            // tapped; OnDisposed also clears it.
            apiClient.OnFail = (error) =>
            {
                var pop = Common.Popup.Show("エラー\n" + error.error, Common.PopupType.OK, 100, -5.0f);
                pop.OnClickOk += () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
            };
            apiClient.OnDisposed = () => { OptionMenuHelper.SharedInstance.IsLoading = false; };
            apiClient.Request();

            OptionMenuHelper.SharedInstance.IsLoading = true;
        }

        /// <summary>
        /// チケット通帳の取得
        /// </summary>
        /// <param name="www">Res.</param>
        private void GetPassbookTicketInfo(WWW www)
        {
            var res = WWWEncryption.DecryptWWW<Data.PassbookGetGachaTicketHistoryReceive>(www.text);
            // A non-success result shows the server message and leaves m_res unset, so the content
            // stays hidden and tab changes keep doing nothing.
            if (res.result != StaticManager.WWW_STATUS_SUCCESS)
            {
                Popup.Show(res.message, PopupType.OK, 100, -5.0f);
                return;
            }

            m_res = res;
            // Resets to Buy so the first list shown is the purchase history.
            m_currentMode = PassbookTicketViewMode.Buy;

            this.CreateList();
            OptionMenuHelper.SharedInstance.IsLoading = false;
            this.m_goTopView.SetActive(true);
        }

        #endregion

        /// <summary>
        /// 一覧作成.
        /// </summary>
        private void CreateList()
        {
            // Guards against tab changes or month picks made before a response has been stored.
            if (this.m_res == null)
            {
                return;
            }
            // 子要素を破棄.
            this.table.gameObject.DestroyChildren();

            // 表示する履歴一覧を作る
            var goBuy = this.GetScript<UIWidget>("Frame_Buy");
            var goGiftUse = this.GetScript<UIWidget>("Frame_Gift_Use");
            goBuy.gameObject.SetActive(this.m_currentMode == PassbookTicketViewMode.Buy);
            // Buy has its own header frame; gift and use share the other one.
            goGiftUse.gameObject.SetActive(!(this.m_currentMode == PassbookTicketViewMode.Buy));

            var resPos = this.m_res;
            Data.HistoryData[] showData = null;

            switch (this.m_currentMode)
            {
                case PassbookTicketViewMode.Buy:
                    showData = resPos.payment_history_list;
                    break;
                case PassbookTicketViewMode.Gift:
                    showData = resPos.in_history_list;
                    break;
                case PassbookTicketViewMode.Use:
                    showData = resPos.out_history_list;
                    break;
                default:
                    // An unknown mode leaves the table empty, since its children were already
                    // destroyed above.
                    Debug.LogError("[View_Option_PassbookTicket] CreateList Error!! : uknown type.");
                    return;
            }

            // 指定した月でフィルターを行う.
            showData = PassbookFilter.ExecMonth(showData, this.m_currentMonth);

            // 「履歴はない」の文字
            this.m_goNoHistory.SetActive(showData.Length <= 0);

            if (showData.Length <= 0)
            {
                return;
            }

            // リスト生成
            string itemPath = this.m_currentMode == PassbookTicketViewMode.Buy ? "ListItem_Passbook" : "ListItem_Passbook_Light";

            foreach (var itemRes in showData)
            {
                var item = GameObjectEx.LoadAndCreateObject(
                    "Prefabs/Option/" + itemPath, this.table.gameObject);
                var script = item.GetOrAddComponent<ListItem_Passbook>();

                // 初期化
                script.InitTicketMode(itemRes, this.m_currentMode);
            }

            // 並び替え
            this.table.Reposition();
        }

        /// <summary>
        /// 日付を設置.
        /// </summary>
        /// <param name="year">年.</param>
        /// <param name="month">月.</param>
        private void UpdateCurrentDate(int year, int month)
        {
            this.m_currentYear = year;
            this.m_currentMonth = month;

            var dateLabelName = "DateFilterButton/Label_Date";
            this.GetScript<UILabel>(dateLabelName).text = this.m_currentYear + "年 " + this.m_currentMonth + "月";
        }

        /// <summary>
        /// 初回実行.
        /// </summary>
        private void Awake()
        {
            // Awake hides the content and the empty-history panel so nothing shows before the
            // first response.
            this.m_goTopView = this.GetScript<UIWidget>("TicketWidget").gameObject;
            this.m_goTopView.SetActive(false);

            this.m_goNoHistory = this.GetScript<UISprite>("NoHistoryPanel").gameObject;
            this.m_goNoHistory.SetActive(false);
        }
    }
}
