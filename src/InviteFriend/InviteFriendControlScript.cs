/*
 * Runs the friend-invite screen. Start hides the currency bar and requests the player's user
 * record, whose name and uid later fill the invitation text. Each share button builds a message
 * around the uid and opens it through Application.OpenURL as a Twitter intent, a LINE message link
 * or a mailto link. The back and exit buttons fade in before changing scene.
 */
using UnityEngine;
using Common;
using Common.Purchase;
using Data;
using System;

namespace InviteFriend
{
	public class InviteFriendControlScript : MonoBehaviour
	{
		private UserData myUserData;
		
		void Start()
		{
			CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;
						
			RequestUserData();
		}

		#region 通信関連

		public void RequestUserData()
		{
			Debug.Log("RequestUserData");
			UserGetSend reqData = new UserGetSend();
			reqData.user_id = StaticManager.userID;

			var client = new WWWClient( this, StaticManager.URL_USER_GET, false );
			client.AddData( "crypt", WWWEncryption.EncryptWWW( reqData ) );
			client.OnDone = GetUserData;
			// A transfer failure shows the WWW error text in an OK popup.
			client.OnFail = (wwwError) => 
			{
				Popup.Show(wwwError.error, PopupType.OK);
			};
			client.OnDisposed = () => {};
			client.Request();
		}

		/// <summary>
		/// Only a result of 0 stores the record. The loading fade is lifted either way, so the
		/// screen opens even when the server reports an error.
		/// </summary>
		public void GetUserData( WWW www )
		{
			Debug.Log("GetUserData");
			var resData = WWWEncryption.DecryptWWW<UserGetReceive>(www.text, true);
			if(resData.result==0)
			{
				myUserData = resData.user_data;
			}
			else
			{
				Debug.Log("Error!:"+resData.message);
				Popup.Show(resData.message, PopupType.OK);
			}
			
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
		}
		#endregion

		public void InviteTextSet()
		{
			
		}

		/// <summary>
		/// BackButton
		/// </summary>
		public void OnClickBack()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => 
			{
				CLifeSceneManager.LoadPrevScene();
			});
		}
		/// <summary>
		/// Unlike OnClickBack, this goes to the top scene rather than the previous one.
		/// </summary>
		public void OnClickExit()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => 
			{
				CLifeSceneManager.LoadTopScene();
			});
		}

		/// <summary>
		/// TwitterButton
		/// </summary>
		public void OnClickTwitter()
		{
			if (myUserData == null) return;
			string txt = "「チョコッとライフ」で一緒にアバターでオシャレに着飾って楽しく遊びませんか？\n\n\n1対1チャットやアバターでダンスもできます。\n\n友だちコード："+myUserData.uid+"\nhttps://link.example/android\nhttps://link.example/ios";
			// The whole message, newlines included, is URL-escaped so it arrives as a single text
			// query parameter.
			Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(txt));
		}

		/// <summary>
		/// LINEButton
		/// </summary>
		public void OnClickLINE()
		{
			if (myUserData == null) return;
			string txt = "「チョコッとライフ」で一緒\nにアバターで可愛く着飾って\n楽しく遊ぼう。\n\n◆チョコッとライフ\nhttps://link.example/ios\nhttps://link.example/android\n\n【友だちの検索方法】\n友だち検索で友だちコード\n"+myUserData.uid+"\nを入力して「友だち申請」を\n押してください。";
			// Escaping with UTF-8 explicitly keeps the Japanese text intact in the query string.
			Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(txt,System.Text.Encoding.UTF8));
		}

		/// <summary>
		/// FacebookButton
		/// </summary>
		public void OnClickFacebook()
		{
		}

		/// <summary>
		/// Mailbutton
		/// </summary>
		public void OnClickMail()
		{
			// The empty recipient leaves the address for the player to fill in inside the mail
			// app.
			if (myUserData == null) return;
			string mailAdd     = string.Empty;
			string mailSubject = "「"+myUserData.name+"」さんからアプリの招待";
			string mailBody    = "\n「チョコッとライフ」に招待されました。\n一緒にアバターでオシャレに着飾って楽しく遊びませんか？\n\n1対1チャットやアバターでダンスもできます。\n\n↓アプリから招待を送るので見てください。\n\n\n「"+myUserData.name+"」さんからの招待状をお送りします。\n--------------------------\n「チョコッとライフ」はコチラから\n\n▼iOS\nhttps://link.example/ios\n\n▼Android\nhttps://link.example/android\n\n上のリンクを押してストアからアプリをインストールしてください。\n\n--------------------------\n【友だちの検索方法】\n友だち検索で「"+myUserData.name+"」さんの友だちコード「"+myUserData.uid+"」を入力して「友だち申請」を押してください。\n\n可愛いアバターやインテリアで着飾って「"+myUserData.name+"」さんとチョコッとライフを楽しんでください。";
			//ios6,iphone以外文字化けする件の対策
			mailBody=Uri.EscapeDataString(mailBody);
			// Uri.EscapeDataString percent-encodes spaces and line breaks as well, which a mailto
			// subject and body need.
			mailSubject=Uri.EscapeDataString(mailSubject);
			Application.OpenURL("mailto:" + mailAdd + "?subject=" + mailSubject + "&body=" + mailBody);
		}

	}
}
