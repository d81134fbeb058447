/*
 * Shows the player's login statistics: the day they first joined, how many days they logged in,
 * and how many days have passed. CreateView requests the user record. GetLoginInfo fills the
 * labels and the speech balloon, keeps the record, and starts a coroutine that downloads the
 * avatar image and crops it into a sprite. The loading flag raised before the request is lowered
 * by the client's disposal, the error popup's OK, or the end of the avatar coroutine.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using Data;
using Common;
//====================================
// ログイン情報画面
//====================================

namespace Option
{
    public class View_Option_LoginInfo : ViewBase, IViewOption
    {
        /// <summary>
        /// Kept so the avatar coroutine can read the image file name after GetLoginInfo returns.
        /// </summary>
        private UserData m_savedUserData;

        //===============================
        // ■ Event
        //===============================
        System.Action m_didTapBack = null;
        public void CreateView(System.Action didBack)
        {
            m_didTapBack = didBack;
			RequestLoginInfo();
            EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);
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

        private void RequestLoginInfo()
        {
            UserGetSend sender;
            sender = new UserGetSend();
            sender.user_id = StaticManager.userID;

            WWWClient client = new WWWClient(this, StaticManager.URL_USER_GET, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sender));
            client.OnDone = GetLoginInfo;
            client.OnFail = (WWW wwwError) => {
                Popup p = Popup.Show("エラー\n" + wwwError.error, PopupType.OK, 100, -5);
                p.OnClickOk += () => {
                    OptionMenuHelper.SharedInstance.IsLoading = false;
                };
            };
            client.OnDisposed = () => {
                OptionMenuHelper.SharedInstance.IsLoading = false;
            };

            // Start
            OptionMenuHelper.SharedInstance.IsLoading = true;
            client.Request();
        }

        private void GetLoginInfo(WWW www)
        {
            Debug.Log(www.text);
            UserGetReceive receive = WWWEncryption.DecryptWWW<UserGetReceive>(www.text, true);
            
            //グローバルナビのバルーン表記
            var baloon = GetScript<UILabel>("BaloonLabel");
            //widget内ラベル
            var loginDayCount = GetScript<UILabel>("LoginDayCountLabel");
            var allDayCount = GetScript<UILabel>("AllDayCountLabel");
            var firstDay = GetScript<UILabel>("FirstDayLabel");
            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                m_savedUserData = receive.user_data;
                
                // created is a Unix timestamp, converted to a DateTime whose year, month and day
                // appear in both the balloon and the first-day label.
                System.DateTime firstLogin = m_savedUserData.created.UnixToDateTime();
                string str = firstLogin.Year + "年" + firstLogin.Month + "月" + firstLogin.Day + "日";
                baloon.text = "初めて島に来た日は\n" + str + "です。\n今までに\n" + m_savedUserData.login_count.ToString() + "日ログインしました。";
                loginDayCount.text = m_savedUserData.login_count + "日";
                allDayCount.text = m_savedUserData.elapsed_days + "日";
                firstDay.text = str;
                // Started only here, after m_savedUserData is set, because the coroutine reads it.
                StartCoroutine(LoginInfoAvatarSpriteLoad());
            }
            else
            {
                // On failure only a log line is written, and the labels keep their prefab text.
                Debug.Log("<color=red>Error:" + receive.message + "</Color>");
            }
        }

        private IEnumerator LoginInfoAvatarSpriteLoad()
        {
            UI2DSprite loginInfoAvatarSprite = GetScript<UI2DSprite>("LoginInfoAvatarSprite");
            using (WWW www = new WWW(StaticManager.GetAvatarImageURL(m_savedUserData.right_image_filename, 0)))
            {
                // Yielding the WWW suspends the coroutine until the download finishes.
                yield return www;
                // Crops a 240 by 312 region starting 30 pixels from the left and 16 from the
                // bottom of the texture, with the pivot at its bottom-left corner. The widget is
                // then sized to the same 240 by 312, so the crop is drawn without scaling.
                loginInfoAvatarSprite.sprite2D = Sprite.Create((Texture2D)www.texture, new Rect(30, 16, 240, 312), Vector2.zero);
                loginInfoAvatarSprite.width = 240;
                loginInfoAvatarSprite.height = 312;
            }
            // Clears the loading flag after the using block has disposed the download.
            OptionMenuHelper.SharedInstance.IsLoading = false;
        }
    }
}
