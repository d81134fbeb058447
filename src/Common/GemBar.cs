/*
 * Shows the player's gem count and opens the gem shop. On Start, ShopGetWallet sends an encrypted
 * request to the wallet endpoint, and ShopGetWalletDone decrypts the reply. On success it stamps
 * LastUpdate, keeps the response, sets Gem (which writes the label) and raises OnReceivedWallet;
 * otherwise it raises OnReceiveFailedWallet. OnClickButton opens the purchase popup, first going
 * through a birth-year popup when no birth year is saved, and keeps _IsAllowClick false until the
 * last popup of that chain closes, so repeated taps open nothing.
 */
namespace Common
{
    using System;
    using Data;
    using Gem;
    using UnityEngine;

    /// <summary>
    /// リザルト用
    /// </summary>
    public class GemBar : MonoBehaviour
    {
        #region フィールド

        public UILabel label;

        /// <summary>
        /// パネルの深さを指定（ポップアップ呼び出し時）
        /// </summary>
        public int PanelDepth;

        /// <summary>
        /// パネルのｚを指定（ポップアップ呼び出し時）
        /// </summary>
        public int PanelZ;

        /// <summary>
        /// 所持数です.
        /// </summary>
        [SerializeField]
        private int _Gem;

        public Action OnClosed;
        /// <summary>
        /// Raised after a successful reply, once Gem and ReceiveData hold the new values.
        /// </summary>
        public Action OnReceivedWallet;
        public Action OnReceiveFailedWallet;

        #endregion

        #region プロパティ

        /// <summary>
        /// 通信応答.
        /// </summary>
        public ShopGetWalletReceive ReceiveData
        {
            get;
            private set;
        }

        /// <summary>
        /// 最終更新日時.
        /// </summary>
        public DateTime LastUpdate
        {
            get;
            private set;
        }

        /// <summary>
        /// 所持数です.
        /// </summary>
        public int Gem
        {
            get
            {
                return _Gem;
            }

            set
            {
                _Gem = value;
                // The label is written directly, so it must be assigned before Gem is set; a value
                // of 12345 shows as "12,345".
                label.text = value.ToString("N0");
                return;
            }
        }

        /// <summary>
        /// ボタンタップ可能状態.
        /// </summary>
        private bool _IsAllowClick { get; set; }

        #endregion

        #region Unity

        // Use this for initialization
        private void Start()
        {
            _IsAllowClick = true;
            // Clicks are allowed before the reply arrives; the click handler only checks that the
            // label has text.
            ShopGetWallet();
        }

        #endregion

        /// <summary>
        /// プレミアム所持数を取得.
        /// </summary>
        public void ShopGetWallet()
        {
            // リクエスト作成
            WWWClient client = new WWWClient(this, StaticManager.URL_SHOP_GET_WALLET, false);

            // 暗号化するデータを作成
            ShopGetWalletSend sendData = new ShopGetWalletSend();

            // 暗号化して設定
            client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));

            // 完了デリゲート
            client.OnDone = this.ShopGetWalletDone;

            // リクエスト
            client.Request();
        }

        /// <summary>
        /// プレミアム所持数を取得完了.
        /// </summary>
        /// <param name="www">レスポンスデータ</param>
        public void ShopGetWalletDone(WWW www)
        {
            ShopGetWalletReceive response = WWWEncryption.DecryptWWW<ShopGetWalletReceive>(www.text, true);
            if (response.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // Local time, set only on success, so a failed refresh leaves the previous
                // timestamp and data in place.
                LastUpdate = System.DateTime.Now;
                ReceiveData = response;
                Gem = (int)response.wallet_data.total_gem_count;

                if (OnReceivedWallet != null)
                {
                    OnReceivedWallet();
                }
            }
            else
            {
                if (OnReceiveFailedWallet != null)
                {
                    OnReceiveFailedWallet();
                }
            }
        }

        /// <summary>
        /// ボタンをタップしました.
        /// </summary>
        public void OnClickButton()
        {
            //gemラベルが空の場合。
            if (string.IsNullOrEmpty(label.text)) { return; }
            //直前にタップ済みの場合
            if (_IsAllowClick == false) { return; }
            // Cleared before any popup opens; each branch below sets it back to true only from a
            // popup's Closed handler.
            _IsAllowClick = false;

            Transform rootTransform = null;
            // Popups are parented under the nearest UIRoot; with none above this object, null is
            // passed as the parent.
            var root = GetComponentInParent<UIRoot>();
            if (root != null)
            {
                rootTransform = root.transform;
            }

            // Only the key's presence is checked; its stored value is not read here.
            if (PlayerPrefs.HasKey("GEM_BIRTH_YEAR"))
            {
                //すでに歳入力済みフラグがあれば、ショップへ
                //宝石入手方法のポップアップを表示した場合、
                var popBuy = PopGemBuy.Show(this, rootTransform, PanelDepth, PanelZ);
                popBuy.Closed += () =>
                    {
                        _IsAllowClick = true;
                    };
            }
            else
            {
                //年齢認証のない場合。
                //年齢入力のポップアップを表示した場合、
                var popBirth = PopGemBirth.Show(this, rootTransform, PanelDepth, PanelZ);
                popBirth.Closed += (registFlag) =>
                    {
                        // A true flag goes straight on to the purchase popup, and clicks stay
                        // blocked until that popup closes; false re-enables clicks at once.
                        if (registFlag)
                        {
                            var popBuy = PopGemBuy.Show(this, rootTransform, PanelDepth, PanelZ);
                            popBuy.Closed += () =>
                                {
                                    _IsAllowClick = true;
                                };
                        }
                        else
                        {
                            _IsAllowClick = true;
                        }
                    };

            }
        }

    }
}
