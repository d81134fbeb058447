/*
 * Exchanges event crops for items.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	/// <summary>
	/// Adds no fields to BaseReceive, unlike the harvest and synthesis responses, which return
	/// item_list.
	/// </summary>
	[Method(RequestMethod.POST), Uri("event_crop_exchange/execute")]
	public class EventCropExchangeExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region  リクエストクラス
	public class EventCropExchangeExecuteSend : BaseSend
	{
		public string event_id;
		/// <summary>
		/// One EventCropExchangeData line of the event that event_id names.
		/// </summary>
		public string exchange_id;
	}
	#endregion
}
