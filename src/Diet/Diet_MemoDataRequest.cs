/*
 * Fetches pages of diet memos and caches each by its absolute position, so a page comes back with
 * the memo just before it. Init must run before GetMemoList or DisposeMemoList, since both use the
 * dictionary it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Diet
{
	/// <summary>
	/// 食事メモの取得 (diet/get_list): 取得済みのメモを位置ごとに覚えておく
	/// </summary>
	public class Diet_MemoDataRequest : MonoBehaviour
	{
		private Dictionary<uint, Data.DietMemoData> m_memoList;

		public void Init ()
		{
			m_memoList = new Dictionary<uint, Data.DietMemoData>();
		}

		//from番目からcount件を取得. 前のページ最後のメモも一緒に返す
		public void GetMemoList (uint from, uint count, Action<List<Data.DietMemoData>, Data.DietMemoData> didGet)
		{
			Data.DietGetListSend sendData = new Data.DietGetListSend();
			sendData.from = from;
			sendData.count = count;

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_DIET_GET_LIST);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			client.OnDone = (www) => {
				Data.DietGetListReceive ret = Common.WWWEncryption.DecryptWWW<Data.DietGetListReceive>(www.text);
				var list = new List<Data.DietMemoData>();
				if (ret.result == Common.StaticManager.WWW_STATUS_SUCCESS && ret.diet_memo_list != null) {
					list.AddRange(ret.diet_memo_list);
				} else if (ret.result != Common.StaticManager.WWW_STATUS_SUCCESS) {
					// On a failed result the popup shows and the list stays empty, yet didGet
					// still runs.
					Common.Popup.Show(ret.message, Common.PopupType.OK, 100, -5f);
				}
				for (int i = 0; i < list.Count; i++) {
					// The key is from plus the index: from 20 with three memos fills keys 20, 21
					// and 22.
					m_memoList[from + (uint)i] = list[i];
				}
				Data.DietMemoData preData = null;
				// Skipped at from 0, where from - 1 would wrap to uint.MaxValue; preData stays
				// null when position from - 1 was never fetched.
				if (from > 0) {
					m_memoList.TryGetValue(from - 1, out preData);
				}
				// didGet runs after success, failure and an empty page alike.
				didGet(list, preData);
			};
			client.Request();
		}

		public void DisposeMemoList ()
		{
			m_memoList.Clear();
		}
	}
}
