/*
 * One draw on the beach (MembersCount event); win_item_list is a single item.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("event_gacha/execute")]
	public class EventGachaExecuteReceive : BaseReceive
	{
		public WinItemData win_item_list;
	}

	public class EventGachaExecuteSend : BaseSend
	{
		public string event_id;
	}
}
