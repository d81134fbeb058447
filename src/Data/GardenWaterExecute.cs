/*
 * Waters another user's garden tree (garden_water/execute); result 108 means already watered today.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("garden_water/execute")]
	public class GardenWaterExecuteReceive : BaseReceive
	{
	}

	public class GardenWaterExecuteSend : BaseSend
	{
		public uint user_id;
	}
}
