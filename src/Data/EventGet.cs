/*
 * One event of the garden: its crops, score quests, synthesis and exchange lines, and the player's trade coins.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("event/get")]
	public class EventGetReceive : BaseReceive
	{
		public EventDetailData event_data;
		public TradeCoinData[] trade_coin_list;
	}
	#endregion

	#region  リクエストクラス
	public class EventGetSend : BaseSend
	{
		public string event_id;
	}
	#endregion
}
