/*
 * Singleton client for the pedometer server endpoints. Create replaces any existing instance with
 * a new GameObject, whose Awake registers it as SharedInstance and keeps it across scene loads,
 * and then fetches status. IsReady turns true only after a status fetch succeeds. The status
 * fields (latest count, fix dates, next reward threshold, event data) are read by later calls:
 * CheckNeedUpdateInfo compares them with today's steps, and GetStepCountUpdateList uses
 * LatestFixDate to choose which days to send. Monthly history and the full event history are
 * cached in memory. Each request encrypts its payload into a "crypt" field, and a transport or
 * result failure shows a popup that returns to the title scene.
 */
using Common;
using System;
using System.Collections.Generic;
using Data;
using Valralix.StepCount;
using UnityEngine;

namespace StepCount
{
    public class StepCountRequest : ViewBase
    {
        public static StepCountRequest SharedInstance { get; private set; }

        private List<MonthlyStepData> monthlyList;

        private List<DailyData> eventStepList;
        private MonthlyStepData eventMonthlyData;

        public static bool IsReady {
            get {
                return SharedInstance != null && bInit;
            }
        }

        /// <summary>
        /// 初期化完了したかどうか
        /// 限定イベントが終わった後なども、ゲーム側ではアクセスされるので、初回だけにするためにフラグを持っている
        /// </summary>
        private static bool bInit = false;

        public int LatestStepCount { get; private set; }
        public DateTime FirstFixDate { get; private set; }
        public DateTime LatestFixDate { get; private set; }

        public int NextRewardStepCnt { get; private set; }

        public bool IsEvent { get; private set; }
        public WalkEventData EventData { get; private set; }

        // 生成して Status を Request して起動をしてから返ってくるので、引数は 完了したかどうかだけ
        public static StepCountRequest Create(Action<bool> didInit)
        {
            // SharedInstance is cleared here because Awake returns early while it is set, so the
            // new component could not register otherwise.
            if (SharedInstance != null) { SharedInstance.Dispose();SharedInstance = null; }

            GameObject obj = new GameObject("StepCountRequest");
            // Adding the component to the new object runs its Awake, so SharedInstance already
            // points to comp when InitInternal starts the request.
            var comp = obj.GetOrAddComponent<StepCountRequest>();
            comp.InitInternal(didInit);
            return comp;
        }

        private void InitInternal(Action<bool> didInit)
        {
            // didInit runs before bInit is set, so IsReady is still false inside that callback on
            // the first success.
            RequestStatus(bSuccess => {
                didInit(bSuccess);
                if( bSuccess ){
                    // bInit is static and is not reset here. After one success, later instances
                    // count as ready as soon as they are registered.
                    bInit = true;
                }
            });
        }

        /// <summary>
        /// 最新のデータが手元にあるかを返す
        /// これが１つでもfalseならUpdateStatus
        /// それもfalseならエラー
        /// </summary>
        public void CheckNeedUpdateInfo(Action<bool> didLoad)
        {
            // コイン検知をしないと駄目ならそれも含める
            if (!StepCountManager.SharedInstance.IsPermanentEnable) {
                // With the pedometer not permanently enabled, no update is reported as needed.
                didLoad(false);
                return;
            }

            StepCountManager.SharedInstance.GetToToday(info => {
                // For example, if Today is the 10th, a LatestFixDate of the 8th is before the 9th
                // and gives true, while a fix on the 9th gives false.
                bool isYesterday = LatestFixDate < GameTime.SharedInstance.Today.AddDays(-1);
                bool isEnough = info.step >= NextRewardStepCnt;

                didLoad(isYesterday || isEnough);
            });
        }

        /// <summary>
        /// サーバー情報を更新する
        /// </summary>
        public void UpdateStatus(Action<bool> didLoad)
        {
            RequestStatus(didLoad);
        }

        /// <summary>
        /// 歩数器情報をサーバーに要求する
        /// </summary>
        private void RequestStatus(Action<bool> didLoad)
        {
            PedometerGetStatusSend send = new PedometerGetStatusSend();

            WWWClient client = new WWWClient(this, StaticManager.URL_PEDOMETER_GET_STATUS);
            client.AddData("crypt", WWWEncryption.EncryptWWW(send));

            client.OnFail = OnError;
            client.OnDone = www => {

                var resp = WWWEncryption.DecryptWWW<PedometerGetStatusReceive>(www.text);

                if (resp.result != (uint)StaticManager.WWW_STATUS_SUCCESS)
                {
                    Debug.LogError("[StepCountRequest] CallbackGetStatus Error!! : response error." + resp.message);
                    OnError();
                    // Besides the popup, callers get false. InitInternal then leaves bInit unset.
                    if (didLoad != null) didLoad(false);
                    return;
                }

                LatestStepCount = (int)resp.latest_report_step_count;
                FirstFixDate = UnixAndDateTimeExtention.StrIdToDateTime(resp.first_fix_date_id);
                LatestFixDate = UnixAndDateTimeExtention.StrIdToDateTime(resp.latest_fix_date_id);
                NextRewardStepCnt = (int)resp.next_reward_step_count;
                // IsEvent is true only for status 1, but EventData is built from event_data in
                // every successful response.
                IsEvent = resp.event_data.event_status == 1;
                EventData = new WalkEventData(resp.event_data);
                if (didLoad != null) didLoad(true);
            };

            client.Request();
        }

        public void RequestUpdateStepCount(Action<List<WalkRewardItemData>, Data.CoinGainData> didLoad)
        {
            PedometerStepCountUpdateExecuteSend send = new PedometerStepCountUpdateExecuteSend();

            // The request is sent only after the update list has been gathered asynchronously from
            // the step manager.
            GetStepCountUpdateList(array => {
                send.update_list = array;

                WWWClient client = new WWWClient(this, StaticManager.URL_PEDOMETER_STEP_COUNT_UPDATE_EXECUTE);
                client.AddData("crypt", WWWEncryption.EncryptWWW(send));

                client.OnFail = OnError;
                client.OnDone = www =>
                {
                    var resp = WWWEncryption.DecryptWWW<PedometerStepCountUpdateExecuteReceive>(www.text);
                    if (resp.result != (uint)StaticManager.WWW_STATUS_SUCCESS)
                    {
                        Debug.LogError("[StepCountRequest] CallbackGetStatus Error!! : response error." + resp.message);
                        OnError();
                        // On failure only the error popup appears; didLoad is not called.
                        return;
                    }

                    // The list stays null when the server sends no reward items, and callers test
                    // for null to skip the reward popup.
                    List<WalkRewardItemData> itemDataList = null;
                    if (resp.reward_item_list != null)
                    {
                        itemDataList = new List<WalkRewardItemData>();
                        foreach (var info in resp.reward_item_list)
                        {
                            itemDataList.Add(new WalkRewardItemData(info));
                        }
                    }

                    didLoad(itemDataList, resp.coin_gain_data);
                };

                client.Request();
            });
        }

        private void GetStepCountUpdateList(Action<UpdateData[]> didLoad)
        {
            var gameTime = GameTime.SharedInstance;
            var stepCntMng = StepCountManager.SharedInstance;
            // 週間最終報告歩数から、本日分の歩数を配列で返す
            var startDay = LatestFixDate.AddDays(1);
            var rtnList = new List<UpdateData>();
            stepCntMng.GetToToday(info => {
                // Today's count is always the first entry, dated from the current time.
                rtnList.Add(new UpdateData()
                {
                    date_id = gameTime.Now.ToStrId(false),
                    step_count = (uint)info.step,
                });
                // If LatestFixDate is yesterday, startDay equals Today and only today's count is
                // sent. If the fix was three days ago, startDay is two days ago and the manager's
                // counts from that day are appended after today's entry.
                if (startDay >= gameTime.Today)
                {
                    didLoad(rtnList.ToArray());
                }
                else
                {
                    stepCntMng.GetLastFewDay(startDay, array => {
                        rtnList.AddRange(array.ToUpdateDataArray());
                        didLoad(rtnList.ToArray());
                    });
                }
            });
        }

        /// <summary>
        /// ヒストリーの歩数をリクエスト
        /// </summary>
        public void GetHistoryList(int month, Action<MonthlyStepData> didLoad)
        {
            if (monthlyList == null) monthlyList = new List<MonthlyStepData>();

            // すでにリクエスト済みならそれを
            if (monthlyList.Count > month) {
                if (didLoad != null) {
                    didLoad(monthlyList[month]);
                }
            }
            else {
                // For example, month 2 asks for the month two before today's.
                RequestStepCountHistory(GameTime.SharedInstance.Today.AddMonths(-month).ToStrId(true),didLoad);
            }
        }

        /// <summary>
        /// ヒストリー歩数情報を要請する
        /// </summary>
        private void RequestStepCountHistory(string date, Action<MonthlyStepData> didLoad)
        {
            PedometerGetHistorySend send = new PedometerGetHistorySend();
            send.date_id = date;

            WWWClient client = new WWWClient(this, StaticManager.URL_PEDOMETER_GET_HISTORY);
            client.AddData("crypt", WWWEncryption.EncryptWWW(send));

            client.OnFail = OnError;
            client.OnDone = www => {

                var resp = WWWEncryption.DecryptWWW<PedometerGetHistoryReceive>(www.text);

                if (resp.result != (uint)StaticManager.WWW_STATUS_SUCCESS)
                {
                    OnError();
                    return;
                }

                MonthlyStepData info = new MonthlyStepData(resp.start_date_id, resp.end_date_id, resp.daily_list);
                // Each fetched month is appended, which grows the cache index by one.
                monthlyList.Add(info);

                didLoad(info);
            };

            client.Request();
        }

        public void GetEventStepList(Action<MonthlyStepData> didLoad)
        {
            // 歩数リストがまだ受け取っていないなら
            if (eventMonthlyData == null) {
                // A fresh accumulator is started for each full fetch, which walks month by month
                // from the event start.
                eventStepList = new List<DailyData>();
                RequestStepCountEventHistory(didLoad, EventData.StartDate);
            }
            else {
                Debug.Log("キャッシュ済み");
                didLoad(eventMonthlyData);
            }
        }

        private void RequestStepCountEventHistory(Action<MonthlyStepData> didLoad, DateTime date)
        {
            PedometerGetHistorySend send = new PedometerGetHistorySend();
            send.date_id = date.ToStrId(false);

            WWWClient client = new WWWClient(this, StaticManager.URL_PEDOMETER_GET_HISTORY);
            client.AddData("crypt", WWWEncryption.EncryptWWW(send));

            client.OnFail = OnError;
            client.OnDone = www => {

                var resp = WWWEncryption.DecryptWWW<PedometerGetHistoryReceive>(www.text);

                if (resp.result != (uint)StaticManager.WWW_STATUS_SUCCESS)
                {
                    OnError();
                    return;
                }
                // Each month's list is reversed before it is appended, so the combined list keeps
                // that per-month order across months.
                Array.Reverse(resp.daily_list);
                eventStepList.AddRange(resp.daily_list);

                // 終了日の月に達したかを調べて、達してないならもう一度呼ぶ
                if (date.Year < EventData.EndDate.Year || date.Month < EventData.EndDate.Month) {
                    RequestStepCountEventHistory(didLoad, date.AddMonths(1));
                }
                else {
                    // The cached result spans the event's start to end date, whatever months were
                    // fetched.
                    eventMonthlyData = new MonthlyStepData(EventData.StartDate.ToStrId(false), EventData.EndDate.ToStrId(false), eventStepList.ToArray()); 
                    didLoad(eventMonthlyData);
                    // Only the accumulator is dropped; later calls are served from
                    // eventMonthlyData.
                    eventStepList = null;
                }
            };

            client.Request();
        }

        private void OnError(WWW www = null)
        {
            // Result errors call this without a WWW, so the log gets the fixed text instead.
            var error = www != null ? (www.error + "/" + www.text) : "Not WWW error.but faital.";
            Debug.LogError("[StepCountRequest] OnError : " + error);
            Popup popup = Popup.Show( "エラーが発生しました。タイトル画面に戻ります。", PopupType.OK );
            popup.OnClickOk += () => {
                LoadingManager.Instance.FadeIn(() => { CLifeSceneManager.LoadScene("Title"); });
            };
        }

        void Awake()
        {
            // A second instance created while one is registered neither replaces it nor survives
            // scene loads.
            if (SharedInstance != null) return;

            SharedInstance = this;
            // Keeps the object alive through scene changes such as the move to Note or Title.
            DontDestroyOnLoad(this);
        }
    }
}
