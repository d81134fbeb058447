/*
 * Whose trees the player watered; the client reads the answer as a GardenGetWaterReceivedListReceive.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("garden/get_water_list")]
	public class GardenGetWaterListSend : BaseSend
	{
		public uint hide_interact_flag;
		public uint from;
		public uint count;
	}
}
