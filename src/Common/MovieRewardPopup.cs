/*
 * A popup that offers to play a reward video, or that tells the player the video is no longer
 * available. Show picks one of two prefabs from isAvailable, clones it under a parent, and then
 * wires its buttons through _SetupComponents. In the available layout, OK runs OnPlayReward
 * subscribers and closes. When a source object is given, it is also handed to the video component
 * found in the scene by name.
 */
using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// 動画再生ポップアップ
    /// </summary>
    public class MovieRewardPopup : BasePopup
    {
        #region --------------- 定数 ---------------

        /// <summary>
        /// プレハブのファイルパス
        /// </summary>
        private const string _PREFAB_PATH_AVAILABLE     = "Prefabs/Common/MovieRewardPopup/MovieRewardAvailablePopup";
        private const string _PREFAB_PATH_NOT_AVAILABLE = "Prefabs/Common/MovieRewardPopup/MovieRewardNotAvailablePopup";

        #endregion


        /// <summary>
        /// _buttonOK
        /// </summary>
        [SerializeField]
        private UIButton _buttonOk;

        /// <summary>
        /// _buttonCancel
        /// </summary>
        [SerializeField]
        private UIButton _buttonCancel;

        /// <summary>
        /// 動画購入済確認時の視聴可能ならば動画を見るボタン押下時に動くアクション
        /// </summary>
        public event Action OnPlayReward;

        /// <summary>
        /// 報酬の動画を再生するコンポーネント
        /// </summary>
        private AdfurikunMovieRewardUtility _Reward { get; set; }

        /// <summary>
        /// 動画購入済確認で視聴可能(アプリ導入済み)状態の場合の
        /// [動画を見るボタン押下時] 処理
        /// </summary>
        private void _Available_OnClickButtonOk()
        {
            // Subscribers run before Close, while the popup still exists.
            if (OnPlayReward != null) {
                OnPlayReward();
            }
            Close();
        }

        /// <summary>
        /// ポップアップを表示する
        /// </summary>
        /// <param name="parent"> 親となるTransform </param>
        /// <param name="isAvailable">true:未視聴, false:視聴済</param>
        /// <param name="movieRewardSrcObject">動画再生処理からコールされるメソッドがあるオブジェクト(enable=falseも可)</param>
        public static MovieRewardPopup Show(
            Transform parent, bool isAvailable, GameObject movieRewardSrcObject)
        {
            // Both prefabs are expected to carry this component. isAvailable true loads the layout
            // that offers the video, and false loads the one with only a dismiss button.
            var preb = Resources.Load<MovieRewardPopup>(
                isAvailable ? _PREFAB_PATH_AVAILABLE : _PREFAB_PATH_NOT_AVAILABLE);
            var popup = Instantiate<MovieRewardPopup>(preb);
            popup.transform.SetParent(parent, false);
            popup._SetupComponents(isAvailable, movieRewardSrcObject);
            return popup;
        }

        /// <summary>
        /// ポップアップに表示するコンポーネントを設定するメソッド
        /// </summary>
        /// <param name="isAvailable">まだ見れるかどうかフラグ</param>
        /// <param name="movieRewardSrcObject">動画再生処理からコールされるメソッドがあるオブジェクト(enable=falseも可)</param>
        private void _SetupComponents(bool isAvailable, GameObject movieRewardSrcObject)
        {
            if (isAvailable) {
                // In the available layout, OK plays the reward and Cancel only closes.
                _buttonOk.SetOnClickMethod(_Available_OnClickButtonOk);
                _buttonCancel.SetOnClickMethod(Close);

                // The scene lookup and hand-off happen only when a source object is passed. With
                // null, _Reward stays unset and nothing outside the popup is touched.
                if (movieRewardSrcObject != null) {
                    GameObject rewardObject = GameObject.Find("AdfurikunMovieRewardUtility");
                    _Reward = rewardObject.GetComponent<AdfurikunMovieRewardUtility>();
                    _Reward.setMovieRewardSrcObject(movieRewardSrcObject);
                }
            } else {
                // In the unavailable layout, OK simply closes, and the cancel button gets no
                // handler.
                _buttonOk.SetOnClickMethod(Close);
            }
        }
    }
}
