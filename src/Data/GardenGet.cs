/*
 * A user's garden: water_flag 0 when the player may water it today.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("garden/get")]
	public class GardenGetReceive : BaseReceive
	{
		public uint water_flag;
	}

	public class GardenGetSend : BaseSend
	{
		public uint user_id;
	}
}
