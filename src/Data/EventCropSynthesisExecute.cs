/*
 * Synthesizes event crops into items (two items on a miracle).
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("event_crop_synthesis/execute")]
	public class EventCropSynthesisExecuteReceive : BaseReceive
	{
		public ItemData[] item_list;
	}
	#endregion

	#region  リクエストクラス
	public class EventCropSynthesisExecuteSend : BaseSend
	{
		public string event_id;
		public string synthesis_id;
	}
	#endregion
}
