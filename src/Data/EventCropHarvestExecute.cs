/*
 * The free harvest at the tree (Synthesis event): the crops gained.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("event_crop_harvest/execute")]
	public class EventCropHarvestExecuteReceive : BaseReceive
	{
		public ItemData[] item_list;
	}

	public class EventCropHarvestExecuteSend : BaseSend
	{
		public string event_id;
	}
}
