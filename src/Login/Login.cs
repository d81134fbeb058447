/*
 * Signs the player in with credentials saved on the device and routes by the server's reply. Start
 * loads the stored owner id and password, LoginExec sends them encrypted, and LoginComlete stores
 * the session values in StaticManager and opens Home, or shows the error and returns to Title.
 */
using Common;
using Data;
using UnityEngine;

namespace Login
{
	public class Login : MonoBehaviour
	{
		protected string ownerId;
		protected string password;
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		protected virtual void Start()
		{
			StaticManager.platform = "android";
			StaticManager.versionName = UnityEngine.Application.version;
			
			ownerId = PlayerPrefs.GetString("OWNERID");
			password = PlayerPrefs.GetString("PASSWORD");
		}
		
		/// <summary>
		/// Login Execute
		/// </summary>
		protected void LoginExec()
		{
			LoginExecuteSend info = new LoginExecuteSend();
			// Only the owner id is decrypted here; the password goes out as it was stored.
			info.owner_id = Encryption.DecryptString(ownerId);
			info.password = password;
			info.ua = GetUA();
            info.device_token = NCMB.NCMBManager._token;
			
			WWWClient request = new WWWClient(this, StaticManager.URL_LOGIN_EXECUTE, false);
			request.AddData("ssk", WWWEncryption.Base64SSK);
			request.AddData("crypt", WWWEncryption.EncryptWWW(info));
			request.OnDone = LoginComlete;
			request.Request();
		}
		
		/// <summary>
		/// OnConnectComlete
		/// </summary>
		/// <param name="www">Www.</param>
		public void LoginComlete(WWW www)
		{
			LoginExecuteReceive result = WWWEncryption.DecryptWWW<LoginExecuteReceive>(www.text, true);
			
			if (result.result == StaticManager.WWW_STATUS_SUCCESS) {
				StaticManager.timeout = (float)result.timeout;
				StaticManager.assetTimeout = (float)result.asset_timeout;
				StaticManager.assetRetry = (float)result.asset_retry;
				StaticManager.userID = result.user_id;
				// The room user id assignment and the Home scene load wait until the fade-in
				// completes.
				LoadingManager.Instance.FadeIn( delegate {
                    StaticManager.roomUserId = result.user_id;
					CLifeSceneManager.LoadScene("Home");	
				});
			} else {
				LoadingManager.Instance.FadeOut(null);
				// The server's result code is appended to its message, e.g. message "Failed" with
				// result 3 shows "Failed", a blank line, then "[error_code=3]".
				Popup popup = Popup.Show(result.message + "\n\n[error_code=" + result.result + "]", PopupType.OK, 100, -5f);
				popup.OnClickOk += delegate {
					GameObject.Destroy(popup.gameObject);
					CLifeSceneManager.LoadScene("Title");
				};
			}
		}
		
		/// <summary>
		/// Gets the UA.
		/// </summary>
		/// <returns>The UA.</returns>
		protected string GetUA()
		{
			string ua = string.Empty;
			ua += SystemInfo.deviceModel;
			ua += " / " + SystemInfo.operatingSystem;
			// The device string is also cached in StaticManager for later use.
			StaticManager.userAgent = ua;
			return ua;
		}
	}
}
