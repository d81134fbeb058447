/*
 * The event's side of the own garden: draws left, seconds to the next harvest, the paid harvest's gem price and star bonus, the event NPC.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("event/get_garden")]
	public class EventGetGardenReceive : BaseReceive
	{
		public uint remain_count;
		public uint paid_harvest_price;
		public uint second_to_harvest;
		public NpcData npc_data;
		public ItemData[] paid_harvest_bonus_item_list;
	}

	public class EventGetGardenSend : BaseSend
	{
		public string event_id;
	}
}
