/*
 * Lets the player send feedback, a bug report or a question by email. Each of the three buttons
 * records a mail type and requests the user's data from the server. When the data arrives,
 * GetUserData picks a subject from the recorded type and builds a body containing the user ID,
 * nickname, app version and user agent. It then hands a mailto link to the device. Awake hides the
 * root widget, and CreateView shows it again after wiring the buttons.
 */
using UnityEngine;
using Data;
using Common;
using JsonFx.Json;
//====================================
// お問い合わせ画面
//====================================

namespace Option
{
    public class View_Option_Inquiry : ViewBase, IViewOption
    {
        private GameObject m_goRootView;
        private GameObject m_goTopView;
        /// <summary>
        /// Values 0, 1 and 2 pick the three subjects in GetUserData's switch; any other value
        /// leaves the subject empty. It is read after the server round trip, so the last button
        /// tapped decides.
        /// </summary>
        private int sendMailType;

        //===============================
        // ■ Event
        //===============================
        System.Action m_didTapBack = null;
        public void CreateView(System.Action didBack)
        {
            m_didTapBack = didBack;
            EventDelegate.Add(GetScript<CommonButton>("BackButton").onClick, DidTapBack);
            EventDelegate.Add(GetScript<CommonButton>("ExitButton").onClick, DidTapClose);
            EventDelegate.Add(GetScript<CommonButton>("Opinion").onClick, DidTapDemand);
            EventDelegate.Add(GetScript<CommonButton>("BugReport").onClick, DidTapDefact);
            EventDelegate.Add(GetScript<CommonButton>("Inquiry").onClick, DidTapCommonQuestions);

			m_goRootView.SetActive(true);
			m_goTopView.SetActive(true);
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
        
        private void DidTapDemand()
        {
            sendMailType = 0;
			RequestUserData();
        }
        private void DidTapDefact()
        {
            sendMailType = 1;
            RequestUserData();
        }
        private void DidTapCommonQuestions()
        {
            sendMailType = 2;
            RequestUserData();
        }
        private void RequestUserData()
        {
            UserGetSend sender;
            sender = new UserGetSend();
            sender.user_id = StaticManager.userID;

            WWWClient client = new WWWClient(this, StaticManager.URL_USER_GET, false);
            client.AddData("crypt", WWWEncryption.EncryptWWW(sender));
            client.OnDone = GetUserData;
            // On failure the loading flag is cleared at once and the popup only reports the error.
            client.OnFail = (WWW wwwError) => {
                OptionMenuHelper.SharedInstance.IsLoading = false;
                Popup p = Popup.Show("エラー\n" + wwwError.error, PopupType.OK, 100, -5);
                p.OnClickOk += () => {
                    
                };
            };
            client.OnDisposed = () => {
               
            };

            // Set before the request; GetUserData or the failure handler clears it.
            OptionMenuHelper.SharedInstance.IsLoading = true;
            client.Request();
        }
        private void GetUserData(WWW www)
        {
            UserGetReceive receive = WWWEncryption.DecryptWWW<UserGetReceive>(www.text, true);

            if (receive.result == StaticManager.WWW_STATUS_SUCCESS)
            {
                // Loading is cleared before the mail app is opened.
                OptionMenuHelper.SharedInstance.IsLoading = false;
				var mailAddress = "support@mail.example";
                var mailSubject = string.Empty;
				// Blank lines for the player's message come first, and the identifying details
				// follow below them.
				var mailContents = "・ご連絡内容をご入力の上、送信願います。\n\n＜ご連絡内容＞\n\n\n\n\n・以下はご変更なさらずにこのまま送信ください。\nお客様ID："+receive.user_data.uid+"\nニックネーム:"+receive.user_data.name+"\nアプリバージョン:"+StaticManager.versionName+"\nUserAgent:"+StaticManager.userAgent;
                switch (sendMailType)
                {
                    case 0:
                        mailSubject = "ご要望について";
                        break;
                    case 1:
                        mailSubject = "不具合報告";
                        break;
                    case 2:
                        mailSubject = "お問い合わせ";
                        break;
                }
                // Both parts are percent-encoded so newlines, spaces, ampersands and Japanese text
                // survive inside the mailto query; an unescaped ampersand in the body would start
                // a new query parameter.
                mailContents = System.Uri.EscapeDataString(mailContents);
                mailSubject = System.Uri.EscapeDataString(mailSubject);
                Application.OpenURL("mailto:" + mailAddress+"?subject=" + mailSubject +"&body=" + mailContents);
            }
            else
            {
				// On a non-success result only the loading flag is cleared; no message is shown.
				OptionMenuHelper.SharedInstance.IsLoading = false;
            }
        }

        private void Awake()
        {
            m_goRootView = GetScript<UIWidget>("InquiryWidget").gameObject;
            m_goTopView = GetScript<UIWidget>("TopWidget").gameObject;
            // The root stays hidden until CreateView wires the buttons and activates it together
            // with the top widget.
            m_goRootView.SetActive(false);
        }
    }
}
