/*
 * The events, newest first; the garden runs the one whose event_status is 1.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("event/get_list")]
	public class EventGetListReceive : BaseReceive
	{
		public EventDetailData[] event_list;
	}

	public class EventGetListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
}
