/*
 * The users the player blocked, a page at a time (blocklist/get_list).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("blocklist/get_list")]
	public class BlocklistGetListReceive : BaseReceive
	{
		public UserData[] user_list;
		public uint user_count;
	}

	public class BlocklistGetListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
}
