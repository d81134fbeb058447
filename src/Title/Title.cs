/*
 * Runs the title screen: it starts the BGM, shows the version, then lets a touch either begin
 * login or send a new player to registration, and offers data transfer and cache cleanup. A touch
 * goes through OnTouchScreen, which runs only once because m_isTouchScreen is never reset here,
 * and disables the transfer and cache buttons. Transfer runs ShowTransfer, then CheckInputTransfer
 * on each input change to gate the exec button. UserTransferExecute then sends an encrypted
 * request whose reply UserTransferExecuteDone handles. The loading modal is shown by EnableModal,
 * faded by DisableModal, and deactivated only in OnFinishedModal once its alpha has dropped.
 */
using UnityEngine;
using Common;
using Data;

namespace Title
{
    public class Title : Login.Login
    {
        public UILabel lb;
        /// <summary>
        /// Set to true on the first touch and never cleared in this class, so every later touch is
        /// ignored.
        /// </summary>
        bool m_isTouchScreen = false;

        /// <summary>
        /// Version情報を表示するUILabel.
        /// </summary>
        public UILabel labelVersion;
        /// <summary>
        /// シリアルナンバーを表示するUILabel.
        /// </summary>
        public UILabel labelStage;

        # region 引き継ぎ
        /// <summary>
        /// データ引き継ぎ選択のUIPanel.
        /// </summary>
        public UIPanel panelTransfer;
        /// <summary>
        /// 引継ぎコードを入力するUIInput.
        /// </summary>
        public UIInput inputTransferCode;
        /// <summary>
        /// 引継ぎパスワードを入力するUIInput.
        /// </summary>
        public UIInput inputTransferPass;
        /// <summary>
        /// ボタン押下時に鳴らすSE.
        /// </summary>
        public UIPlaySound commonBtnSE;

        /// <summary>
        /// データ引継ぎを開始するボタン.
        /// </summary>
        public CommonButton btnTransfer;
        /// <summary>
        /// キャッシュ削除ボタン.
        /// </summary>
        public CommonButton btnCache;
        /// <summary>
        /// データ引き継ぎ専用のモーダル.
        /// </summary>
        public GameObject modal;
        /// <summary>
        /// データ引き継ぎ専用のモーダルのUISprite.
        /// </summary>
        public UISprite spriteModal;
        /// <summary>
        /// データ引き継ぎ専用のモーダルのTweenAlpha.
        /// </summary>
        public TweenAlpha tweenAlphaModal;
        
        /// <summary>
        /// 開発検証用　データ削除ボタン
        /// </summary>
        public GameObject btnDelete;

        # endregion

        /// <summary>
        /// Supplies transfer_code in the transfer request, while uiInputTransfer1 supplies
        /// transfer_password; both are cleared in ShowTransfer and checked in CheckInputTransfer.
        /// </summary>
        public UIInput uiInputTransfer0;
        public UIInput uiInputTransfer1;

        /// <summary>
        /// データ引継ぎを実行するボタン.
        /// </summary>
        public CommonButton btnTransferExec;

        #region "Methods"

        protected override void Start()
        {
            // Any input lock is cleared before the base setup runs, so a lock left active cannot
            // block the title's buttons.
            LockInputManager.SharedInstance.ForceUnlockInput();
            base.Start();

            // Caps rendering at 30 frames per second.
            Application.targetFrameRate = 30;

            labelVersion.text = "version: " + StaticManager.versionName;
            btnDelete.SetActive(false);
            labelStage.text = string.Empty;
            // The loading rings become a child of the modal, so they appear whenever EnableModal
            // activates it.
            NGUITools.AddChild(modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

            SingletonMonoBehaviour<BgmManager>.Instance.Play(1, true, null);

            // Fades the loading cover away once the screen is set up.
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
            Debug.Log("StartEnd");
        }

        /// <summary>
        /// タイトル画面任意のUI選択で、認証開始.
        /// </summary>
        public void OnTouchScreen()
        {
            if (!m_isTouchScreen)
            {
                commonBtnSE.Play();
                m_isTouchScreen = true;
                // Transfer and cache buttons are disabled so neither can start while registration
                // or login is under way.
                this.btnTransfer.isEnabled = false;
                this.btnCache.isEnabled = false;
                _UserCheck();
            }
        }

        /// <summary>
        /// ユーザーID、パスワードが登録されているかどうか.
        /// 確認し、登録されていなければ、登録画面へ移動
        /// 登録済みならログイン処理へ
        /// </summary>
        void _UserCheck()
        {
            lb.text = "Loading";

            // ユーザーIDが登録されているかどうか
            if (ownerId == string.Empty)
            {
                LoadingManager.Instance.FadeIn(() => {
                    CLifeSceneManager.LoadScene("Regist");
                });
            }
            else
            {
                this.LoginExec();
            }
        }

        /// <summary>
        /// ※セキュリティ改定
        /// 引継ぎコードと引継ぎパスワードを入力し、
        /// データ引継ぎを実行する.
        /// </summary>
        public void UserTransferExecute()
        {
            // ローディングモーダル表示
            EnableModal();

            // OnDone is assigned before Request so the reply reaches UserTransferExecuteDone; the
            // body carries Base64SSK as "ssk" and the encrypted request object as "crypt".
            WWWClient client = new WWWClient(this, StaticManager.URL_USER_TRANSFER_EXECUTE, false);
            UserTransferExecuteSend request = new UserTransferExecuteSend();
            request.transfer_code = uiInputTransfer0.value;
            request.transfer_password = uiInputTransfer1.value;
            client.AddData("ssk", WWWEncryption.Base64SSK);
            client.AddData("crypt", WWWEncryption.EncryptWWW(request));
            client.OnDone = UserTransferExecuteDone;
            client.Request();
        }

        /// <summary>
        /// ※セキュリティ改定　レスポンス処理
        /// </summary>
        /// <param name="www">レスポンス</param>
        public void UserTransferExecuteDone(WWW www)
        {
            // The modal is hidden before the result is checked, so both success and failure
            // dismiss it.
            UserTransferExecuteReceive response = WWWEncryption.DecryptWWW<UserTransferExecuteReceive>(www.text, true);

            // ローディングモーダル非表示
            DisableModal();

            // On success the password is saved as returned, and the owner id is encrypted with
            // EncryptString after ClearKey before being saved under "OWNERID".
            if (response.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                //レスポンス(パスワード、ユーザID)の結果格納
                PlayerPrefs.SetString("PASSWORD", response.password);

                // ユーザID、パスワードをキャッシュから削除
                Encryption.ClearKey();

                // ユーザID　cacheに格納
                PlayerPrefs.SetString("OWNERID", Encryption.EncryptString(response.owner_id));

                // The inherited ownerId and password are refreshed only when OK is pressed, taking
                // the stored values as saved, and the transfer panel closes then.
                var popup = Popup.Show("データ引き継ぎが\n完了しました。", PopupType.OK, 100, -5.0f);
                // コールバック指定
                popup.OnClickOk += () => {
                    // ユーザID、パスワードをキャッシュから削除
                    Encryption.ClearKey();

                    // 新規登録用の更新
                    this.ownerId = PlayerPrefs.GetString("OWNERID");
                    this.password = PlayerPrefs.GetString("PASSWORD");

                    // データ引き継ぎモーダルクローズ
                    this.CloseTransfer();
                };
            }
            else
            {
                // On failure the server message is shown and the panel stays open with its inputs
                // intact, so the player can retry.
                Popup.Show(response.message, PopupType.OK, 100, -5.0f);
            }
        }

        /// <summary>
        /// キャッシュクリアボタン押下
        /// </summary>
        public void OnClickCleanCache()
        {
            var popup = Popup.Show("キャッシュを削除すると、\n端末の空き容量が確保できます。\n\n※データを再度読み込むため\nロードに時間がかかる場合があります。\n\nキャッシュを削除しますか？", PopupType.OK_Cancel, 100, -5.0f);
            // Parents the confirmation popup under this screen's transform.
            popup.transform.parent = this.transform;

            // Only confirming clears Unity's asset bundle cache and shows the completion popup;
            // cancelling changes nothing.
            popup.OnClickOk += () => {
                // キャッシュをクリア
                UnityEngine.Caching.CleanCache();
                // 完了ポップアップ表示
                Popup.Show("キャッシュを削除しました。", PopupType.OK, 100, -5.0f);
            };
        }

        /// <summary>
        /// 開発検証用
        /// データ削除ボタン処理
        /// </summary>
        public void DeleteData()
        {
        }


        #endregion
        
        #region 引き継ぎ

        /// <summary>
        /// データ引き継ぎ開始ボタン押下時のイベント.
        /// 引継ぎ選択パネルを表示する.
        /// </summary>
        public void ShowTransfer()
        {
            // Inputs are cleared and the exec button disabled, so it stays off until
            // CheckInputTransfer sees both fields filled.
            uiInputTransfer0.value = string.Empty;
            uiInputTransfer1.value = string.Empty;
            this.btnTransferExec.isEnabled = false;
            this.panelTransfer.gameObject.SetActive(true);
        }
        
        /// <summary>
        /// データ引き継ぎを閉じるボタン押下時のイベント.
        /// 引継ぎ選択パネルを非表示に。
        /// </summary>
        public void CloseTransfer()
        {
            // The button sound also plays when this is called from the success popup's OK
            // callback.
            commonBtnSE.Play();
            this.panelTransfer.gameObject.SetActive(false);
        }

        /// <summary>
        /// データ引き継ぎの入力イベント.
        /// 入力可能状態の判定を行う。
        /// </summary>
        public void CheckInputTransfer()
        {
            // Both fields must be non-empty; for example, a code of "abc" with an empty password
            // keeps the button disabled.
            if ((uiInputTransfer0.value == string.Empty) || (uiInputTransfer1.value == string.Empty))
            {
                this.btnTransferExec.isEnabled = false;
            }
            else
            {
                this.btnTransferExec.isEnabled = true;
            }
        }

        #endregion

        #region ローディングモーダル

        /// <summary>
        /// モーダル表示処理
        /// データ引き継ぎAPIでのローディング表示
        /// </summary>
        public void EnableModal()
        {
            this.modal.gameObject.SetActive(true);
            this.tweenAlphaModal.PlayForward();
        }

        /// <summary>
        /// モーダル非表示処理
        /// </summary>
        public void DisableModal()
        {
            // Only reverses the fade; the modal object stays active until OnFinishedModal runs.
            this.tweenAlphaModal.PlayReverse();
        }

        /// <summary>
        /// アニメーション終了時
        /// </summary>
        public void OnFinishedModal()
        {
            // After a reverse fade the alpha is near 0, so the modal is deactivated. After a
            // forward fade it is near 1, so the modal stays visible.
            if (0.5f > this.spriteModal.alpha)
            {
                this.modal.gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
