/*
 * Shows the gem passbook: total, paid and free gem balances, and a month-filtered history of
 * purchases, gems received and gems spent. CreateView sets the current month, starts
 * ConnectionProc, and wires the tab group and buttons. ConnectionProc sends the wallet request and
 * then the history request, waiting on m_state, which the response callbacks set, and stops after
 * an error. The history response is kept in m_resPassbook, and CreateList rebuilds the table from
 * it whenever the tab or month filter changes. Buttons stay disabled while requests run or the
 * filter popup is open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Data;
using Common;
using System;

//====================================
// ジェム通帳画面
//====================================

namespace Option
{
    public class View_Option_PassbookGem : ViewBase, IViewOption
    {
        /// <summary>
        /// Table that CreateList clears and refills with one list item per history entry.
        /// </summary>
        [SerializeField]
        private UITable table;

        /// <summary>
        /// Month used by the filter popup's highlight and by CreateList's filter; m_currentYear
        /// only feeds the label.
        /// </summary>
        private int m_currentMonth;
        private int m_currentYear;
        /// <summary>
        /// Selects which history list CreateList shows; set by the tab group and reset to Buy by
        /// GetPassbookInfo.
        /// </summary>
        private PassbookGemViewMode m_currentMode;

        //TopObject
        private GameObject m_goTopView;
        // No history object
        private GameObject m_goNoHistory;

        //===============================
        // ■ Event
        //===============================
        System.Action m_didTapBack = null;
        public void CreateView(System.Action didBack)
        {
            m_didTapBack = didBack;
            // Sets the label and filter to the current month before any list is built.
            UpdateCurrentDate(System.DateTime.Now.Year, System.DateTime.Now.Month);

            RequestStart();
            SelectButtonGroup group = GetScript<SelectButtonGroup>("Tab");
            // Tab changes made before the history response arrives have no effect, since
            // CreateList returns while m_resPassbook is null.
            group.Init(DidChangeMode, 0);
            EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);

            EventDelegate.Add(GetScript<CommonButton>("HelpButton").onClick, DidTapHelp);
            EventDelegate.Add(GetScript<CommonButton>("DateFilterButton").onClick, DidTapFilter);
        }

        public void DidTapClose()
        {
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
                CLifeSceneManager.LoadTopScene();
            });
            Dispose();
        }

        public void DidTapBack()
        {
            if (m_didTapBack != null)
            {
                m_didTapBack();
            }
            Dispose();
        }
        //===============================

        // APIを叩く毎に、成功 or エラーになったか
        enum RequestState
        {
            None,
            Connecting,
            Error,
            Success,
        }

        /// <summary>
        /// Shared between ConnectionProc and the response callbacks. It starts at None, the enum's
        /// default, so the first request is sent without waiting.
        /// </summary>
        private RequestState m_state;

        /// <summary>
        /// ヘルプ表示
        /// </summary>
        private void DidTapHelp()
        {
            Popup.Show("ジェム通帳は\n最新3か月間の履歴を確認できます。\n\nセット販売や10連+1回は\n青い文字で表示され、タップすると\nアイテム詳細が表示されます。", PopupType.OK, 100, -5);
        }

        /// <summary>
        /// フィルタータップ時のイベント
        /// </summary>
        private void DidTapFilter()
        {
            // Buttons stay disabled until a month is picked or the popup is closed.
            IsEnableButton = false;
            MenuPopup pop = MenuPopup.Show(OptionMenuHelper.SharedInstance.PopupRootObject.transform);
            pop.Depth = 50;

            var dateList = PassbookFilter.GetLatest3Month();

            foreach (var model in dateList)
            {
                string dateStr = string.Format("{0}年 {1}月", model.Key, model.Value);
                // Highlights the entry whose month equals the current month; years are not
                // compared.
                pop.AddButton(dateStr, m_currentMonth == model.Value);
            }

            pop.OnClickButton += (object sender, System.EventArgs e) => {
                // Looks the month up again by the tapped button's index, which relies on
                // GetLatest3Month returning the same order as when the buttons were added.
                var dl = PassbookFilter.GetLatest3Month();
                int id = pop.ButtonId;
                UpdateCurrentDate(dl[id].Key, dl[id].Value);
                CreateList();
                pop.Close();
                IsEnableButton = true;
            };

            pop.OnClickCloseButton += (object s, System.EventArgs e) => {
                IsEnableButton = true;
            };
        }

        /// <summary>
        /// 切替タブ変更時
        /// </summary>
        /// <param name="selectId">Select identifier.</param>
        private void DidChangeMode(int selectId)
        {
            // The tab index is cast straight to the mode, so tab order must match the enum values.
            m_currentMode = (PassbookGemViewMode)selectId;
            CreateList();
        }

        /// <summary>
        /// 各リクエストを連続で呼ぶ
        /// </summary>
        private void RequestStart()
        {
            StartCoroutine("ConnectionProc");
        }

        /// <summary>
        /// APIリクエストをまとめて送信します。
        /// </summary>
        /// <returns>The proc.</returns>
        private IEnumerator ConnectionProc()
        {
            // didDone, urlList and senders are parallel arrays: entry i of each belongs to the
            // same request, so they must keep the same order and length.
            WWWClient.FinishedDelegate[] didDone = new WWWClient.FinishedDelegate[] {
                GetWalletInfo,
                GetPassbookInfo
            };

            // Marking Error makes ConnectionProc skip any request not yet sent.
            WWWClient.FinishedDelegate didError = (WWW wwwErr) => {
                Popup p = Popup.Show("エラー\n" + wwwErr.error, PopupType.OK, 100, -5);
                p.OnClickOk += () => {
                    OptionMenuHelper.SharedInstance.IsLoading = false;
                };
                m_state = RequestState.Error;
            };

            string[] urlList = new string[] {
                StaticManager.URL_SHOP_GET_WALLET,
                StaticManager.URL_PASSBOOK_GET_GEM_HISTORY
            };

            BaseSend[] senders = new BaseSend[] {
                new ShopGetWalletSend(),
                new PassbookGetGemHistorySend()
            };

            IsEnableButton = false;
            OptionMenuHelper.SharedInstance.IsLoading = true;

            for (int i = 0; i < urlList.Length; i++)
            {
                // Waits until the previous request's callback leaves Connecting, so the wallet
                // response is handled before the history request starts.
                while (m_state == RequestState.Connecting)
                {
                    yield return null;
                }

                // After a failure the remaining requests are skipped, and control falls through to
                // the final wait and cleanup.
                if (m_state == RequestState.Error)
                {
                    break;
                }

                m_state = RequestState.Connecting;

                WWWClient client = new WWWClient(this, urlList[i], false);
                client.AddData("crypt", WWWEncryption.EncryptWWW(senders[i]));
                client.OnDone = didDone[i];
                client.OnFail = didError;
                // Each client's disposal also clears the loading flag, independently of the
                // coroutine.
                client.OnDisposed = () => {
                    OptionMenuHelper.SharedInstance.IsLoading = false;
                };

                //WWW request
                client.Request();
            }

            // Waits for the last request to finish before clearing loading and re-enabling
            // buttons.
            while (m_state == RequestState.Connecting)
            {
                yield return null;
            }

            OptionMenuHelper.SharedInstance.IsLoading = false;
            IsEnableButton = true;
        }

        /// <summary>
        /// ユーザー通貨情報を取得
        /// </summary>
        /// <param name="www">Www.</param>
        private void GetWalletInfo(WWW www)
        {
            ShopGetWalletReceive receive = WWWEncryption.DecryptWWW<ShopGetWalletReceive>(www.text, true);

            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                UILabel totalGemLabel = GetScript<UILabel>("TotalGemLabel");
                UILabel paidGemLabel = GetScript<UILabel>("PaidGemLabel");
                UILabel freeGemLabel = GetScript<UILabel>("FreeGemLabel");

                var gemWidgetObject = GetScript<UIWidget>("GemWidget").gameObject;

                // N0 formats with group separators and no decimals; for example, 12345 shows as
                // 12,345 in cultures that group with commas.
                totalGemLabel.text = receive.wallet_data.total_gem_count.ToString("N0");
                paidGemLabel.text = receive.wallet_data.paid_gem_count.ToString("N0");
                freeGemLabel.text = receive.wallet_data.free_gem_count.ToString("N0");
                // Success lets ConnectionProc send the next request.
                m_state = RequestState.Success;
            }
            else
            {
                Popup.Show(receive.message, PopupType.OK, 100, -5);
                m_state = RequestState.Error;
            }
        }

        PassbookGetGemHistoryReceive m_resPassbook;
        /// <summary>
        /// ジェム履歴を取得
        /// </summary>
        private void GetPassbookInfo(WWW www)
        {
            PassbookGetGemHistoryReceive receive = WWWEncryption.DecryptWWW<PassbookGetGemHistoryReceive>(www.text, true);

            if (receive.result != StaticManager.WWW_STATUS_SUCCESS)
            {
                Popup.Show(receive.message, PopupType.OK, 100, -5);
                m_state = RequestState.Error;
                return;
            }

            //保存
            m_resPassbook = receive;

            //初期設定
            m_currentMode = PassbookGemViewMode.Buy;
            // After the mode is reset to Buy, the list is built before Success is set and the top
            // view is shown.
            CreateList();
            m_state = RequestState.Success;

            //表示
            m_goTopView.SetActive(true);
        }

        /// <summary>
        /// リスト生成
        /// </summary>
        private void CreateList()
        {
            // Guards against tab or filter changes before the history has arrived.
            if (m_resPassbook == null)
            {
                return;
            }
            // Clears the previous rows before rebuilding.
            table.gameObject.DestroyChildren();

            // The Buy frame and the shared Gift/Use frame are toggled in opposite directions; only
            // the gem column label differs between Gift and Use.
            GetScript<UIWidget>("Frame_Buy").gameObject.SetActive(m_currentMode == PassbookGemViewMode.Buy);
            GetScript<UIWidget>("Frame_Gift_Use").gameObject.SetActive(m_currentMode != PassbookGemViewMode.Buy);
            if (m_currentMode == PassbookGemViewMode.Gift)
            {
                GetScript<UILabel>("Frame_Gift_Use/Label_Gem").text = "取得ジェム";
            }
            else if (m_currentMode == PassbookGemViewMode.Use)
            {
                GetScript<UILabel>("Frame_Gift_Use/Label_Gem").text = "消費ジェム";
            }

            HistoryData[] list;
            switch (m_currentMode)
            {
                case PassbookGemViewMode.Buy: list = m_resPassbook.payment_history_list; break;
                case PassbookGemViewMode.Gift: list = m_resPassbook.in_history_list; break;
                case PassbookGemViewMode.Use: list = m_resPassbook.out_history_list; break;
                default:
                    // An unknown mode logs an error and leaves the table empty, since its children
                    // were already removed.
                    Debug.LogError("[View_Option_PassbookGem] CreateList Error!! : uknown type.");
                    return;
            }

            //Filter
            list = PassbookFilter.ExecMonth(list, m_currentMonth);

            // Only the month is passed to the filter, not m_currentYear. When the filtered list is
            // empty, the empty-state panel is shown and no rows are built.
            m_goNoHistory.SetActive(list.Length <= 0);

            if (list.Length <= 0)
            {
                return;
            }

            //リストアイテム作成
            string prefabPath = (int)m_currentMode == 0 ? "ListItem_Passbook_Detail" : "ListItem_Passbook";
            // Mode value 0 uses the detail prefab; every other mode uses the plain list item
            // prefab.
            foreach (var history in list)
            {
                GameObject listObject = GameObjectEx.LoadAndCreateObject("Prefabs/Option/" + prefabPath, table.gameObject);
                // GetOrAddComponent adds a ListItem_Passbook if the prefab lacks one.
                ListItem_Passbook listItem = listObject.GetOrAddComponent<ListItem_Passbook>();
                listItem.InitGemMode(history, m_currentMode);
            }

            // Layout and scroll are reset after all rows exist.
            table.Reposition();
            GetScript<UIScrollView>("Scroll View").ResetPosition();
        }

        /// <summary>
        /// 表示中の日付を更新
        /// </summary>
        private void UpdateCurrentDate(int year, int month)
        {
            // Both fields change together with the filter label, so the label and CreateList's
            // filter agree.
            m_currentYear = year;
            m_currentMonth = month;
            //フィルター用ラベル更新
            GetScript<UILabel>("DateFilterButton/Label_Date").text = m_currentYear + "年 " + m_currentMonth + "月";
        }

        private void Awake()
        {
            m_goTopView = GetScript<UIWidget>("GemWidget").gameObject;
            // The top view and empty-state panel start hidden; GetPassbookInfo shows the top view
            // after a successful history response, and CreateList controls the empty-state panel.
            m_goTopView.SetActive(false);
            m_goNoHistory = GetScript<UISprite>("NoHistoryPanel").gameObject;
            m_goNoHistory.SetActive(false);
        }
    }
}
