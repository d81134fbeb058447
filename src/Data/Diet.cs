/*
 * Diet (calorie checker): the NPC, a food search (resolve_flag 1 when found; its history_id can
 * be kept as a memo), the memo list by pages, and deleting a memo.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("diet/get_npc")]
	public class DietGetNpcReceive : BaseReceive
	{
		public NpcData npc_data;
	}

	[Method(RequestMethod.POST), Uri("diet_search/execute")]
	public class DietSearchExecuteReceive : BaseReceive
	{
		public uint resolve_flag;
		public string history_id;
		public uint calorie;
		public string diet_name;
		public string text;
		public CoinGainData coin_gain_data;
	}

	[Method(RequestMethod.POST), Uri("diet_memo_add/execute")]
	public class DietMemoAddExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("diet_memo_delete/execute")]
	public class DietMemoDeleteExecuteReceive : BaseReceive
	{
	}

	[Method(RequestMethod.POST), Uri("diet/get_list")]
	public class DietGetListReceive : BaseReceive
	{
		public DietMemoData[] diet_memo_list;
	}
	#endregion

	#region  リクエストクラス
	public class DietGetNpcSend : BaseSend
	{
	}

	public class DietSearchExecuteSend : BaseSend
	{
		public string keyword;
	}

	public class DietMemoAddExecuteSend : BaseSend
	{
		public string history_id;
	}

	public class DietMemoDeleteExecuteSend : BaseSend
	{
		public string diet_memo_id;
	}

	public class DietGetListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
	#endregion
}
