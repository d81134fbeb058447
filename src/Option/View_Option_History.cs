/*
 * Shows the player's received-reward history and a login bonus banner on the options screen.
 * CreateView stores the back callback, wires the buttons and requests the list. Before each
 * request, CreateList pre-builds row objects under the receipt panel. When the server answers,
 * rows are filled from the response and moved into the grid, and the banner label is set from the
 * login stamp data in the same response. receiptCount counts built rows and takeOutCount marks
 * where filling starts, so both must stay in step with the receiveList containers.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using Data;
using Common;
using Bonus;

//====================================
// 受け取り履歴画面
//====================================

namespace Option
{
  public class View_Option_History : ViewBase, IViewOption
    {
        [SerializeField]
        private GameObject ReceiveHistoryPrefab;
        /// <summary>
        /// Parent that holds pre-built rows until GetPresentGetReceivedList moves them into
        /// receiveListGrid.
        /// </summary>
        private GameObject receiptPanel;
        private GameObject receiveInfoPanel;
        private UIGrid receiveListGrid;
        private UIScrollView receiveListScrollView;
        private ReceiptCount receiptCount = new ReceiptCount();
        private ReceiptCount takeOutCount = new ReceiptCount();
        private List<ReceiveHistoryContainer> receiveList = new List<ReceiveHistoryContainer>();
        /// <summary>
        /// Rows asked for per request; CreateList also builds this many rows at a time.
        /// </summary>
        private int requestCount = 100;
        /// <summary>
        /// Added to receiptCount after each build; with both values at 100 the counter matches the
        /// rows actually added.
        /// </summary>
        private int instanceCount = 100;
        /// <summary>
        /// Sent to the server as the starting offset of the history request.
        /// </summary>
        private int requestFrom;


        //===============================
        // ■ Event
        //===============================
        System.Action m_didTapBack = null;
        public void CreateView(System.Action didBack)
        {
            m_didTapBack = didBack;
            RequestPresentGetReceivedList();
            EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);

            EventDelegate.Add(GetScript<CommonButton>("HelpButton").onClick, DidTapHelp);
            EventDelegate.Add(GetScript<CommonButton>("Bannar").onClick, DidTapBannar);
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
            if(m_didTapBack != null)
            {
                m_didTapBack();
            }
            Dispose();
        }

        void DidTapHelp()
        {
            // Help popup about the 100-entry limit, which matches requestCount.
            Popup.Show("ログインボーナスやイベントの報酬が\n最新100件まで表示されます。", PopupType.OK, 100, -5);
        }

        void DidTapBannar()
        {
            var bonus = BonusPopup.Show(ShowIn.Option, 50, -5);
            // Reparenting under this view and resetting position and scale places the popup at the
            // view's origin at normal size.
            bonus.transform.parent = gameObject.transform;
            bonus.transform.localPosition = Vector3.zero;
            bonus.transform.localScale = Vector3.one;
        }
        //===============================

		public void RequestPresentGetReceivedList()
		{
            // Rows must exist before the response arrives, because the response handler indexes
            // receiveList directly.
            CreateList();

			PresentGetReceivedListSend sender = new PresentGetReceivedListSend();

			sender.from 		= (uint)requestFrom;
            sender.count 		= (uint)requestCount;

            WWWClient client = new WWWClient(this, StaticManager.URL_PRESENT_GET_RECEIVED_LIST, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sender));
            client.OnDone = GetPresentGetReceivedList;
            // On failure the loading flag is cleared only once the player dismisses the error
            // popup.
            client.OnFail = (WWW wwwError) => {
                Popup p = Popup.Show("エラー\n"+ wwwError.error, PopupType.OK, 100, -5);
                p.OnClickOk += () => {
                    OptionMenuHelper.SharedInstance.IsLoading = false;
                };
            };
            // Clears the loading flag whenever the client is disposed.
            client.OnDisposed = () => {
                OptionMenuHelper.SharedInstance.IsLoading = false;
            };

            // Start
            OptionMenuHelper.SharedInstance.IsLoading = true;
            client.Request();
        }

		private void GetPresentGetReceivedList(WWW www)
		{
            PresentGetReceivedListReceive receive = WWWEncryption.DecryptWWW<PresentGetReceivedListReceive>(www.text, true);

			if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
			{
                var empty = GetScript<UILabel>("Bannar/Label");
                // A zero next receivable date means every stamp this month is taken; otherwise a
                // zero countdown means a bonus is ready now, and any other value is shown as
                // remaining time.
                if (receive.login_stamp_data.next_receivable_date == 0)
				{
					empty.text = "今月は全て受け取り済です";
				}
                else if (receive.login_stamp_data.second_to_receive == 0)
				{
                    empty.text = "ボーナスを受け取れます";
				}else{
                    empty.text = NextReceiveSet(receive.login_stamp_data.second_to_receive);
				}
				
                
                Debug.Log("ReceiveListLength:"+receive.received_list.Length);
                int s = takeOutCount.receiveList;
                int e = receive.received_list.Length;
                // Clamps the fill range to the server's total_count. Example: with s at 0, 100
                // entries returned and a total of 40, e becomes 40 and only 40 rows are filled.
                if((s+e) > (long)receive.total_count){ e = (int)receive.total_count-s; }
                for(int i=s; i<e; ++i)
                {
                    // Response entries are indexed from zero while rows are indexed from s, hence
                    // i-s.
                    receiveList[i].rScript.ReceiveHistorySet(receive.received_list[i-s]);
                    // Moving a filled row into the grid is what puts it in the visible list;
                    // unfilled rows stay under the receipt panel.
                    receiveList[i].rObject.transform.parent = receiveListGrid.transform;
                    receiveList[i].LocalScaleSet();
                }
				

                // Grid layout and scroll position are refreshed once, after all rows are moved.
                receiveListGrid.Reposition();
                receiveInfoPanel.SetActive(true);
                receiveListScrollView.ResetPosition();

                OptionMenuHelper.SharedInstance.IsLoading = false;
			}
			else
			{
				Popup.Show(receive.message, PopupType.OK, 100, -5);
			}
		}
        // ゲームオブジェクト作成
        private void CreateList()
        {
            // ゲームオブジェクトを作っておく
            if(receiptCount.receiveList-takeOutCount.receiveList<instanceCount)
            {
                // Runs only when fewer than instanceCount built rows are still unused. Each Add
                // lands at index i only if the list length already equals receiptCount.receiveList
                // on entry.
                for(int i=receiptCount.receiveList; i<(receiptCount.receiveList+requestCount); ++i)
                { 
                    receiveList.Add(new ReceiveHistoryContainer()); 
                    receiveList[i].rObject = NGUITools.AddChild(receiptPanel, ReceiveHistoryPrefab);
                    receiveList[i].NameTagScriptSet(2, i);
                }
                receiptCount.receiveList += instanceCount;
            }
        }

        // 次のスタンプまでの残り時間
        private string NextReceiveSet(uint next)
        {
            Debug.Log("next:"+next);
            // Converts seconds to hours. 1800 becomes 0.5 and shows 30 minutes; 7200 becomes 2 and
            // shows 2 hours; F0 rounds, so 5000 (about 1.39) shows 1 hour.
            float c = (float)next;
            c /= 3600.0f;
            Debug.Log("c:"+c);
            string str = "";
            if(c < 1.0f)
            {
                str = "次のスタンプまであと"+(c*60.0f).ToString("F0")+"分";
            }
            else
            {
                str = "次のスタンプまであと"+c.ToString("F0")+"時間";
            }
            // A zero countdown overrides both branches with a fixed 18-hour text.
            if(c == 0.0f)
            {
                str = "次のスタンプまであと18時間";
            }

            return str;
        }
        private void Awake()
        {
            // Caches the panel, widget, grid and scroll view used by CreateList and the response
            // handler.
            receiptPanel     = GetScript<UIPanel>("ReceiptPanel").gameObject;
            receiveInfoPanel = GetScript<UIWidget>("ReceiveWidget").gameObject;
            receiveListGrid = GetScript<UIGrid>("Grid");
            receiveListScrollView = GetScript<UIScrollView>("ScrollView");
        }

    }
}
