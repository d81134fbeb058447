/*
 * The instant harvest paid with gems: the crops, the star bonus and the wallet after paying.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("event_crop_harvest_purchase/execute")]
	public class EventCropHarvestPurchaseExecuteReceive : BaseReceive
	{
		public ItemData[] item_list;
		public ItemData[] bonus_item_list;
		public WalletData wallet_data;
	}

	public class EventCropHarvestPurchaseExecuteSend : BaseSend
	{
		public string event_id;
	}
}
