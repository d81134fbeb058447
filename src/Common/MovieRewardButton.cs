/*
 * Drives a rewarded-video button. On Start it marks itself unavailable, finds the ADFURiKUN
 * utility object in the scene and asks the server for the reward ad list. The server reply
 * registers the click handler and sets availability from the first list entry, which also swaps
 * the button sprite. A click, when available and a video is prepared, opens a popup whose play
 * event registers a playback start with the server, stores the returned playback id and then plays
 * the video. On a closed status, MovieRewardCallback sends that id to claim the reward, and a
 * granted reward shows a gem popup whose OK fetches the ad list again.
 */
using System.Collections;
using Data;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 動画再生ボタン
    /// </summary>
    public class MovieRewardButton : RequestBehaviour
    { 
        public MovieRewardButton() { }

        /// <summary>
        /// Null when no GameObject with this exact name exists at Start; the click handler then
        /// returns without doing anything.
        /// </summary>
        private AdfurikunMovieRewardUtility _Adfurikun { get; set; }

        /// <summary>
        /// Set from the begin-playback reply and sent with the complete-playback request; cleared
        /// only after reward items come back.
        /// </summary>
        private string _PlaybackId { get; set; }
        
        /// <summary>
        /// Sprite names written to the NGUI button's normalSprite by _RefreshUI_IsAvailable, chosen
        /// by _IsAvailable.
        /// </summary>
        private const string _SPRITE_AVAILABLE = "img_g_g_05";
        private const string _SPRITE_NOT_AVAILABLE = "img_g_g_06";
        
        private const string _TEXT_LOADING = "読み込み中";
        private const string _TEXT_NOT_AVAILABLE = "現在、動画の再生を\n一時停止しております。";
        private const string _TEXT_NO_REMAIN = "動画を視聴しました。";

        [SerializeField] private UIButton _button;
        [SerializeField] private Sprite _spriteGem;

        /// <summary>
        /// Serialized so it can be toggled in the Inspector, where OnValidate redraws the sprite;
        /// assigning through IsAvailable also redraws, writing the field directly does not.
        /// </summary>
        [SerializeField] private bool _IsAvailable;
        /// <summary>
        /// 利用可能状態のセッター/ゲッター
        /// </summary>
        public bool IsAvailable
        {
            // Every assignment re-applies the sprite, even when the value is unchanged.
            set { _IsAvailable = value; _RefreshUI_IsAvailable(); }
            get { return _IsAvailable; }
        }

        /// <summary>
        /// 動画情報リスト
        /// </summary>
        private RewardAdData[] _RewardAdList { get; set; }

        /// <summary>
        /// Start メソッドの実装
        /// </summary>
        private void Start()
        {
            // デフォルトは利用不可
            this.IsAvailable = false;

            // Looked up once at Start by name; an ad object created later is not picked up.
            var automatic = GameObject.Find("AdfurikunMovieRewardUtility");
            this._Adfurikun = (automatic != null) ? automatic.GetComponent<AdfurikunMovieRewardUtility>() : null;
			
            // 動画情報取得
            this._RequestRewardAdGet();
        }
        
        /// <summary>
        /// Inspectorの値の検証が行われたとき
        /// </summary>
        private void OnValidate()
        {
            // Runs when Inspector values change, so the sprite follows the checkbox while editing.
            _RefreshUI_IsAvailable();
        }

        /// <summary>
        /// ボタンのクリックイベント
        /// </summary>
        private void _OnClickButton()
        {
            // Null when the button has no UIRoot above it; the popups are then parented to null.
            var root = GetComponentInParent<UIRoot>();
            
            if (this._IsAvailable)
            {
                // Available but without an ad utility, the click is ignored with no message.
                if (this._Adfurikun == null)	return;
                // Only a prepared video opens the reward popup; otherwise a loading message
                // appears. _IsAvailable becomes true only in a server reply that also filled
                // _RewardAdList with at least one entry.
                if (this._Adfurikun.isPreparedMovieReward())
                {
                    // 動画視聴が残っている場合のみ再生できる
                    bool isRewardAvailable = 0 < this._RewardAdList[0].remain_count;
                    // 報酬の有無で表示されるポップアップが異なる
                    var popup = MovieRewardPopup.Show(root != null ? root.transform : null, isRewardAvailable, gameObject);
                    // The server call and the video happen only when the popup raises
                    // OnPlayReward; isRewardAvailable lets the popup differ when no views remain.
                    popup.OnPlayReward += delegate
                    {
                        // 動画開始通信
                        string URL = StaticManager.URL_REWARD_AD_BEGIN_PLAYBACK_EXECUTE;
                        RewardAdBeginPlaybackExecuteSend send = new RewardAdBeginPlaybackExecuteSend
                        {
                            reward_ad_id = _RewardAdList[0].reward_ad_id,
                        };
                        // playMovieReward is called only inside the success callback, so
                        // _PlaybackId already holds the new id when the video starts from here.
                        this._CommonSend<RewardAdBeginPlaybackExecuteReceive>(send, URL,
                            delegate(RewardAdBeginPlaybackExecuteReceive receive)
                            {
                                _PlaybackId = receive.playback_id;
                                this._Adfurikun.playMovieReward();
                            });
                    };
                }
                else
                {
                    var popup = Popup.Show(_TEXT_LOADING, PopupType.OK);
                    popup.transform.SetParent(root != null ? root.transform : null, false);
                }
            }
            else
            {
                var popup = Popup.Show(_TEXT_NOT_AVAILABLE, PopupType.OK);
                popup.transform.SetParent(root != null ? root.transform : null, false);
            }
        }

        /// <summary>
        /// 動画再生完了用コールバック
        /// </summary>
        private void MovieRewardCallback(ArrayList vars)
        {
            // パラメータ切り出し
            var root = GetComponentInParent<UIRoot>();
            // vars is read by position: status, app id, then message; the as-casts yield null
            // strings if other types arrive.
            var status = (AdfurikunMovieRewardUtility.ADF_MovieStatus) vars[0];
            var app_id = vars[1] as string;
            var message = vars[2] as string;

            // ステータスに応じた処理を実行
            switch (status)
            {
                // 準備が未完了
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_NOT_PREPARED:
                    Debug.Log(string.Empty + app_id + ":準備が未完了");
                    break;
                    
                // 準備完了
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_PREPARED:
                    Debug.Log(string.Empty + app_id + ":準備完了");
                    break;

                // 再生開始
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_START:
                    Debug.Log(string.Empty + app_id + ":再生開始(" + message + ")");
                    break;

                // 再生完了
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_FINISH:
                    Debug.Log(string.Empty + app_id + ":再生完了");
                    break;

                // 再生失敗
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_FAILED:
                    Debug.Log(string.Empty + app_id + ":再生失敗");
                    break;

                // 動画を閉じた
                case AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_MOVIE_CLOSED:
                    Debug.Log(string.Empty + app_id + ":動画を閉じた");

                    // Returns the screen to portrait once the ad is closed.
                    Screen.orientation = ScreenOrientation.Portrait;

                    // リワードの有無判定用
                    bool isRewardAvailable = 0 < this._RewardAdList[0].remain_count;
                    
                    // 取得リワードの有無で処理を分岐
                    if (isRewardAvailable)
                    {
                        // 動画視聴処理
                        string URL = StaticManager.URL_REWARD_AD_COMPLETE_PLAYBACK_EXECUTE;
                        // remain_count is from the last list fetch, so it reflects views left
                        // before this one; with remain_count 0 the no-remaining popup is shown and
                        // no claim is sent.
                        RewardAdCompletePlaybackExecuteSend send = new RewardAdCompletePlaybackExecuteSend
                        {
                            reward_ad_id = _RewardAdList[0].reward_ad_id,
                            playback_id = this._PlaybackId,
                        };
                        // The claim pairs the first ad's id with the playback id from the begin
                        // call.
                        this._CommonSend<RewardAdCompletePlaybackExecuteReceive>(send, URL,
                            delegate(RewardAdCompletePlaybackExecuteReceive receive)
                            {
                                // リワードが付与された場合はゲーム内ポップアップ表示
                                if (receive.reward_item_list != null)
                                {
                                    // A reply with a null item list leaves the id in place and
                                    // shows no popup.
                                    _PlaybackId = null;
                                    
                                    var movieRewardCompletePopup = MovieRewardCompletePopup.Show(root != null ? root.transform : null);
                                    movieRewardCompletePopup.HeaderText = "ジェムを取得しました";
                                    movieRewardCompletePopup.Sprite = _spriteGem;
                                    // Only the first reward item's count is shown, e.g. a count of
                                    // 10 gives "×10".
                                    movieRewardCompletePopup.FooterText =
                                    string.Format("×{0}", receive.reward_item_list[0].count);
                                    movieRewardCompletePopup.CautionText = "※動画視聴によるジェムの配布は\n1日3回までです。";
                                    movieRewardCompletePopup.OnClickOk += delegate
                                    {
                                        // Refetching after OK updates remain_count and
                                        // availability before the next click.
                                        this._RequestRewardAdGet();
                                    };
                                }
                            });
                    }
                    else
                    {
                        // リワードが無い場合
                        var popup = Popup.Show(_TEXT_NO_REMAIN, PopupType.OK);
                        popup.transform.SetParent(root != null ? root.transform : null, false);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// リワード広告情報取得通信
        /// </summary>
        private void _RequestRewardAdGet()
        {
            string URL = StaticManager.URL_REWARD_AD_GET;
            RewardAdGetSend send = new RewardAdGetSend();
            // The click handler is registered on every reply, including one with no ads, and again
            // on each refresh.
            this._CommonSend<RewardAdGetReceive>(send, URL, delegate(RewardAdGetReceive receive)
                {
                    // ボタンイベント登録
                    _button.SetOnClickMethod(_OnClickButton);
                    
                    // A null or empty list leaves both availability and the previously stored list
                    // unchanged.
                    if (receive.reward_ad_list != null && 1 <= receive.reward_ad_list.Length)
                    {
                        // 一番先頭のレスポンスが描画に使用
                        this._RewardAdList = receive.reward_ad_list;
                        var rewardAdData = _RewardAdList[0];
                        // Any non-zero available_flag enables the button, e.g. 1 and 2 both do; 0
                        // disables it.
                        this.IsAvailable = (rewardAdData.available_flag != 0);
                    }
                });
        }

        private void _RefreshUI_IsAvailable()
        {
            _button.normalSprite = _IsAvailable ? _SPRITE_AVAILABLE : _SPRITE_NOT_AVAILABLE;
        }
    }
}
