/*
 * Shows a modal message board where the user types a short comment and posts it to the server.
 * Show loads and instantiates the prefab and stacks its three panels by depth; Start resets the
 * fade counter and hooks the input's change event. OnclickPost validates the text, asks for
 * confirmation in a popup, and then sends an encrypted request whose reply goes to
 * NoteAddExecuteSendDone. That handler either closes the board, sends the user to the Title scene,
 * or shows the server message and returns to editing. Buttons stay locked while a popup or request
 * is pending and are unlocked on the paths that return to editing.
 */
using Data;
using Note;
using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// 一覧画面の伝言板.
	/// </summary>
	public class PopupMessageBoard : MonoBehaviour
	{
		public delegate void OnCloseDelegate();

		/// <summary>
		/// Called after the board destroys itself in OnFinishedFade; null means no callback.
		/// </summary>
		public OnCloseDelegate CloseComp = null;

		public UIPanel root;
		public UISprite spriteFade;
		public UISprite spriteBg;
		public UIPanel panelModal = null;
		public UIPanel panelInput = null;
		public UIInput uiInput;

		private GameObject loadingRings;
		public GameObject colliderObj;
		public UIButton postButton;
		/// <summary>
		/// Counts finished fades: 0 until the opening fade has finished, then 1, so OnFinishedFade
		/// can tell the opening fade from the closing one.
		/// </summary>
		private int fadeCount;


		/// <summary>
		/// デフォルト値.
		/// </summary>
		private const int DEFAULT_DEPTH = 50;
		private const float DEFAULT_Z = -4f;
		private const string PREFAB_PATH = "Prefabs/Common/PopupMessageBoard";

		//------------------------------------------------------------------------------
		// Public Static Methods.
		//------------------------------------------------------------------------------
		public static PopupMessageBoard Show(int depth = DEFAULT_DEPTH, float z = DEFAULT_Z)
		{
			// Each call loads the prefab and creates a new board; depth and z are applied here,
			// before the instance's Start runs.
			PopupMessageBoard prefab = Resources.Load<PopupMessageBoard>(PREFAB_PATH);
			PopupMessageBoard instance = UnityEngine.Object.Instantiate<PopupMessageBoard>(prefab);
			instance.SetDepth(depth);
			instance.SetZ(z);
			return instance;
		}

		//------------------------------------------------------------------------------
		// Unity Events
		//------------------------------------------------------------------------------
		private void Start()
		{
			fadeCount = 0;
			spriteFade.gameObject.SetActive(true);
			spriteBg.gameObject.SetActive(true);
			uiInput.defaultText = "伝言を残してみよう";
			EventDelegate.Add(uiInput.onChange, CommentInputValueOnChange);
		}

		//------------------------------------------------------------------------------
		// Public Methods.
		//------------------------------------------------------------------------------
		public void SetDepth(int depth)
		{
			// Keeps the modal backdrop under the board and the input panel above it; depth 50
			// gives 50, 51 and 52. Popups opened later use root.depth + 10, so they sit above all
			// three.
			panelModal.depth = depth;
			root.depth = depth + 1;
			panelInput.depth = depth + 2;
        }

		public void SetZ(float z)
		{
			// Only the root panel moves; popups are placed one unit nearer, at root z - 1, which
			// is -5 for the default -4.
			root.transform.SetLocalPositionZ(z);
		}

		private void _StartFadeOut()
		{
			_SetButtonEnable(false);
			spriteFade.GetComponent<TweenAlpha>().PlayReverse();
			spriteBg.GetComponent<TweenAlpha>().PlayReverse();
			spriteBg.GetComponent<TweenScale>().PlayReverse();
		}

		public void OnFinishedFade()
		{
			// The first finished fade is the opening one and only unlocks the buttons; any later
			// call is treated as the end of closing.
			if (fadeCount == 0)
			{
				fadeCount = 1;
				_SetButtonEnable(true);
			}
			else
			{
				// Unity removes the object at the end of the frame, so CloseComp still runs after
				// Destroy is requested.
				UnityEngine.Object.Destroy(this.gameObject);
				if (CloseComp != null)
				{
					CloseComp();
				}
			}
		}

		public void OnclickPost()
		{
			// Buttons are locked first; each branch below unlocks them when its popup is
			// dismissed, except when the post is confirmed.
			_SetButtonEnable (false);

			if (!IsCommentCollect(uiInput.value))
			{
                // Text over 160 characters or with 10 or more newline characters gets the
                // line-limit message; anything else that failed, which is empty text, gets the
                // enter-text message.
                string text = uiInput.value.Length > 160 || CountLine(uiInput.value) >= 10
                    ? "コメントは10行以内で投稿してください。"
                    : "文字を入力してください。";
                var popup = Common.Popup.Show(text, Common.PopupType.OK, root.depth + 10, root.transform.localPosition.z - 1);
                popup.OnClickOk += () => _SetButtonEnable(true);
				return;
			}

			//改行数上限チェック
			if (uiInput.value.Split('\n').Length > 10)
			{
                var popup = Common.Popup.Show("コメントは10行以内で投稿してください。", Common.PopupType.OK, root.depth + 10, root.transform.localPosition.z - 1);
                popup.OnClickOk += () => _SetButtonEnable(true);
			}
			else
			{
				//ポップアップ確認
				var popup = Common.Popup.Show("相手の伝言板に投稿します。\nよろしいですか？", Common.PopupType.OK_Cancel, root.depth + 10, root.transform.localPosition.z - 1);
				popup.OnClickOk += () =>
				{
					// The loading indicator is created once under the modal panel and reused for
					// later posts.
					if (loadingRings == null)
					{
						loadingRings = NGUITools.AddChild(panelModal.gameObject, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);
					}
					else
					{
						loadingRings.SetActive(true);
					}

					// Raises the modal panel by 3 so it covers the board while the request runs;
					// the result codes that keep the board open lower it by 3 again.
					panelModal.depth += 3;

					WWWClient sendData = new WWWClient(this, StaticManager.URL_NOTE_ADD_EXECUTE);
					Data.NoteAddExecuteSend sendNoteAddExecute = new Data.NoteAddExecuteSend();

					sendNoteAddExecute.user_id = StaticManager.roomUserId;	//ゲスト対応で書き込み者変更
					// note_type, category_id, access_type and comment_flag are fixed values for
					// every post from this board.
					sendNoteAddExecute.note_type = 4;
					sendNoteAddExecute.category_id = 0;
					sendNoteAddExecute.note_description = uiInput.value;
					sendNoteAddExecute.access_type = 1;
					sendNoteAddExecute.comment_flag = 1;
					// post_id is the current game time as Unix time.
					sendNoteAddExecute.post_id = Note.TimeStamp.GetUnixTime (GameTime.SharedInstance.Now);

					// The whole request object is encrypted and sent as the single crypt field;
					// the reply is decrypted the same way in NoteAddExecuteSendDone.
					sendData.AddData("crypt", WWWEncryption.EncryptWWW(sendNoteAddExecute));
					sendData.OnDone = this.NoteAddExecuteSendDone;
					sendData.Request();
				};
				popup.OnClickCancel += () => _SetButtonEnable(true);
			}
		}

		public void NoteAddExecuteSendDone(WWW www)
		{
			Data.NoteAddExecuteReceive data = WWWEncryption.DecryptWWW<Data.NoteAddExecuteReceive>(www.text);

			// Four outcomes: success closes the board after an OK popup; a blocklist result resets
			// the room user and goes to Title; codes 11, 12, 13 and 612 show the server message
			// and return to editing; any other code shows the message with its code and goes to
			// Title.
			if (data.result == StaticManager.WWW_STATUS_SUCCESS) {
				loadingRings.SetActive(false);
				var popup = Common.Popup.Show ("投稿しました。", Common.PopupType.OK, root.depth + 10, root.transform.localPosition.z - 1);
				popup.OnClickOk += () => {
					colliderObj.SetActive (false);
					this.Close ();
				};
			} else if (data.result == StaticManager.WWW_STATUS_BLOCKLIST) {		//ログインユーザブロック
				// Resets the room user id to the logged-in user's id before leaving for the Title
				// scene.
				StaticManager.roomUserId = StaticManager.userID;
				Destroy (this.gameObject);
				LoadingManager.Instance.FadeIn (() => {
					CLifeSceneManager.LoadScene ("Title");
				});
			} else if (data.result == 11 || data.result == 12 || data.result == 13 || data.result == 612) {
                Popup.Show(data.message, PopupType.OK, root.depth + 10, root.transform.localPosition.z - 1);
				_SetButtonEnable(true);
				// Undoes the +3 added when the request was sent, so the board is usable again.
				panelModal.depth -= 3;
				loadingRings.SetActive(false);

			} else {
				var popup = Common.Popup.Show (
					data.message + "\n\n[error_code=" + data.result.ToString () + "]",
					Common.PopupType.OK, 
					root.depth + 10, root.transform.localPosition.z - 1);

				popup.OnClickOk += () => {
					Destroy (this.gameObject);
					LoadingManager.Instance.FadeIn (() => {
						CLifeSceneManager.LoadScene ("Title");
					});
				};
			}
		}

		public void Close()
		{
			// Plays the opening tweens backwards with the buttons locked; the board is destroyed
			// only when OnFinishedFade is called after the opening fade has already been counted.
			_SetButtonEnable(false);
			spriteFade.GetComponent<TweenAlpha>().PlayReverse();
			spriteBg.GetComponent<TweenAlpha>().PlayReverse();
			spriteBg.GetComponent<TweenScale>().PlayReverse();
		}
		//------------------------------------------------------------------------------
		// private.
		//------------------------------------------------------------------------------
		private void _SetButtonEnable(bool isEnable)
		{
			// Passing false skips inactive buttons, so only buttons currently shown under the
			// background are switched.
			var buttonList = spriteBg.GetComponentsInChildren<UIButton>(false);
			foreach (UIButton button in buttonList)
			{
				button.isEnabled = isEnable;
			}
		}

		//------------------------------------------------------------------------------
		// Control.
		//------------------------------------------------------------------------------
		private void CommentInputValueOnChange()
		{
            // Only the post button's colour changes here; validity is checked again in
            // OnclickPost.
            if (IsCommentCollect(uiInput.value))
            {
				postButton.normalSprite = "bt_red9";
            }
            else
            {
				postButton.normalSprite = "bt_gray9";
			}

			// Surrogates are stripped after the check, so the colour reflects the text before
			// stripping.
			uiInput.value = CheckSurrogate(uiInput.value);
		}

		string CheckSurrogate(string text)
		{
			// Drops each UTF-16 surrogate unit, so a character outside the Basic Multilingual
			// Plane, such as most emoji, disappears entirely: an emoji between a and b leaves
			// "ab".
			string outputText = string.Empty;
			foreach (char c in text)
			{
				if (!char.IsSurrogate(c))
				{
					outputText += c;
				}
			}
			
			return outputText;
		}
		
		private int CountLine(string s)
		{
			// Counts newline characters as the length lost when they are removed: "a\nb\nc" is 5
			// long and 3 without newlines, so 2.
			return s.Length - s.Replace("\n", string.Empty).Length;
		}

        private bool IsCommentCollect(string text)
        {
            // Valid text has 1 to 160 characters and at most 9 newline characters, which is at
            // most 10 lines.
            return CountLine(text) < 10 && text.Length > 0 && text.Length <= 160;
        }
	}
}
