/*
 * Holds mutable closet search and paging state: a string list, two search page counters, a
 * subcategory id, a page count and fetched item data.
 */
namespace Closet
{
	using System.Collections.Generic;
	using Data;

	/// <summary>
	/// Closetの定数
	/// </summary>
	public class ClosetTmpCnt
	{
		public List<string> tmpWearItem;	//展示アイテムデータ
		public int findCnt;				//検索ページ数管理
		public int findWearCnt;			//検索ページ数管理
        public string subcategoryId;	//サブカテゴリーID
		public int pageCnt;				//ページング
		public ItemData[] wearItemData;//取得アイテムデータ

		public ClosetTmpCnt()
		{
			tmpWearItem = new List<string>();
			findCnt = 0;
			findWearCnt = 0;
			wearItemData = new ItemData[0];
		}
	}
}
