/*
 * Who watered the player's tree (garden/get_water_list answers in the same shape).
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("garden/get_water_received_list")]
	public class GardenGetWaterReceivedListReceive : BaseReceive
	{
		public uint total_count;
		public WaterHistoryData[] water_history_list;
	}

	public class GardenGetWaterReceivedListSend : BaseSend
	{
		public uint hide_interact_flag;
		public uint from;
		public uint count;
	}
}
