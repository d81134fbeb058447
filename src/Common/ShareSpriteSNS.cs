using System.Collections.Generic;
using UnityEngine;
using Data;

namespace Common
{
	public class ShareSpriteSNS : MonoBehaviour
	{
		public static ShareSpriteSNS SharedInstance { get; private set;}

		// スクショは自動で削除する
		// ここしか変数を使わないのでメンバで宣言
		List<string> m_tmpFilePathList = new List<string>();
		
		public void Exec(string filePath, string shareText, string popupText, int postType, Transform popParent = null)
		{
			// 指定URLが空白だったらエラー
			if(string.IsNullOrEmpty(filePath))
			{
				Debug.LogError("[ShareSpriteSNS] Exec Error!! : ファイルパスが空です.このメソッドは指定ファイルパスの画像をSNS投稿するクラスです.");
				return;
			}

			// 指定URLにファイルが存在しなかったらエラー
			if(! System.IO.File.Exists(filePath))
			{
				Debug.LogError("[ShareSpriteSNS] Exec Error!! : 画像が存在しません.Textureから投稿したい場合はExecWithWriteを使用してください.");
				return;
			}

			var popup = Popup.Show(popupText, PopupType.OK_Cancel, 300,-5f);

			popup.transform.SetParent(popParent, false);

			popup.OnClickOk += () => 
			{
				SNSPostExecute(postType);
				SocialConnector.SocialConnector.Share(shareText, string.Empty, filePath);
				DelayDestroyTempFile();
			};
			popup.OnClickCancel += DelayDestroyTempFile;
		}

		public void Exec(Texture2D tex, string shareText, string popupText, int postType, Transform popParent = null)
		{
			// Textureがnullだったらエラー
			if(tex == null)
			{
				Debug.LogError("[ShareSpriteSNS] Exec Error!! : Textureがnull.");
				return;
			}

			// 個別保存
			// 前回と重複しないようにyyyyMMdd_HHmmssfffをつける
			string texPath = Application.persistentDataPath + "/clife_ss_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png";

			System.IO.File.WriteAllBytes(texPath, tex.EncodeToPNG());

			Exec(texPath, shareText, popupText, postType, popParent);

			m_tmpFilePathList.Add(texPath);
		}

		// ポップアップを閉じてから20秒たったら削除する
		void DelayDestroyTempFile()
		{
			CancelInvoke("DestroyTempFile");
			Invoke("DestroyTempFile", 20);
		}

		void DestroyTempFile()
		{
			if(m_tmpFilePathList.Count <= 0)	return;

			foreach(var item in m_tmpFilePathList)
			{
				if(string.IsNullOrEmpty(item))		continue;
				if(!System.IO.File.Exists(item))	continue;

				System.IO.File.Delete(item);
			}

			m_tmpFilePathList.Clear();
		}

		#region SNS課金報酬取得

		private void SNSPostExecute(int postType)
		{
			var send = new SnsPostExecuteSend();
			send.post_type = (uint)postType;
			var client = new WWWClient(this, StaticManager.URL_SNS_POST_EXECUTE, false);
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = (WWW www) =>
			{
				var r = WWWEncryption.DecryptWWW<SnsPostExecuteReceive>(www.text, true);

				if(r.result != StaticManager.WWW_STATUS_SUCCESS)
				{
					Debug.LogError("[ShareSpriteSNS] CallbackGetStatus Error!! : responce error." + r.message + ", ErrorCode=" + r.result);
					var popup = Popup.Show("エラーが発生しました。\nタイトルに戻ります。", PopupType.OK, 100, -5f);
					popup.OnClickOk += () => { 
						SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(
							()=>{ 
								CLifeSceneManager.LoadScene("Title"); 
							});
						};
					return;
				}

				if(r.gem_reward_quest_clear_flag == 1)
					View_GainGemPopup.Create(Note.NoteDefine.TEXT_CAUTION_GAIN_GEM_NOTE, 0, 55, null);
			};
			client.Request();
		}

		#endregion


		void Awake()
		{
			if(SharedInstance != null)
				return;

			SharedInstance = this;
			DontDestroyOnLoad(this);
		}

		void OnDestroy()
		{
			DestroyTempFile();
		}
	}
}
