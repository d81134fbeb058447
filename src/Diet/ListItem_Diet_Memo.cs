/*
 * One row of a memo list: Init fills the labels from a DietMemoData and shows the buttons that fit
 * the DispMode. Each button hands the memo to a callback or leaves for the Note scene. Search mode
 * shows only the memo button, Memo mode shows delete and note, and Note mode shows none of the
 * three. The add callback gets a setter, so the caller can switch this row's memo button off or
 * back on once it finishes.
 */
using System;
using UnityEngine;

namespace Diet
{
	/// <summary>
	/// 食事メモ1件: 検索結果ではメモに追加、メモ一覧では削除とノートへの投稿ができる
	/// </summary>
	public class ListItem_Diet_Memo : ViewBase, ScrollListItem.IScrollListItem
	{
		private Data.DietMemoData m_data;
		private Action<Data.DietMemoData, Action<bool>> m_didAdd;
		private Action<Data.DietMemoData> m_didDelete;

		public GameObject ListItemGameObject { get { return gameObject; } }
		/// <summary>
		/// Read from the row's UIWidget on every call, so it follows size changes.
		/// </summary>
		public int ListItemHeight { get { return GetComponent<UIWidget>().height; } }

		//メモ追加ボタンの有効/無効 (a flag of its own: Screen_Diet turns every button off while it
		//waits and reads this to know whether the memo button comes back on)
		private bool m_isEnableMemoButton = true;
		public bool IsEnableMemoButton {
			get { return m_isEnableMemoButton; }
			// Sets the button and the stored flag together, so the getter returns the last value
			// set here.
			set { GetScript<UIButton>("MemoButton").isEnabled = m_isEnableMemoButton = value; }
		}

		//日付の表示
		public bool IsShowDate {
			set { GetScript<UILabel>("DateLabel").gameObject.SetActive(value); }
		}

		//初期化
		public void Init (Data.DietMemoData data, DispMode mode, Action<Data.DietMemoData, Action<bool>> add = null, Action<Data.DietMemoData> delete = null)
		{
			m_data = data;
			m_didAdd = add;
			m_didDelete = delete;

			GetScript<UILabel>("DietNameLabel").text = data.diet_name;
			GetScript<UILabel>("CalorieLabel").text = data.calorie + "kcal";
			GetScript<UILabel>("TextLabel").text = data.text;
			// created is read as Unix time and shown as yyyy/MM/dd.
			GetScript<UILabel>("DateLabel").text = Common.UnixAndDateTimeExtention.UnixToDateTime(data.created).ToString("yyyy/MM/dd");

			GetScript<UIButton>("MemoButton").gameObject.SetActive(mode == DispMode.Search);
			GetScript<UIButton>("DeleteButton").gameObject.SetActive(mode == DispMode.Memo);
			GetScript<UIButton>("NoteButton").gameObject.SetActive(mode == DispMode.Memo);
			// EventDelegate.Set replaces earlier handlers, so calling Init again on a reused row
			// does not stack taps.
			EventDelegate.Set(GetScript<UIButton>("MemoButton").onClick, DidTapMemo);
			EventDelegate.Set(GetScript<UIButton>("DeleteButton").onClick, DidTapDelete);
			EventDelegate.Set(GetScript<UIButton>("NoteButton").onClick, DidTapNote);
		}

		//メモに追加
		private void DidTapMemo ()
		{
			m_didAdd(m_data, (enable) => { IsEnableMemoButton = enable; });
		}

		//削除
		private void DidTapDelete ()
		{
			m_didDelete(m_data);
		}

		//ノートに投稿
		private void DidTapNote ()
		{
			// The memo reaches the Note scene through the static ToNoteSceneParam.data, which is
			// set before the fade starts.
			Note.ToNoteSceneParam.data = new Note.NoteParamDiet(m_data);
			Common.LoadingManager.Instance.FadeIn(() => { Common.CLifeSceneManager.LoadScene("Note"); });
		}
	}
}
