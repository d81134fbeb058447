/*
 * Adds a user to the own block list (blocklist_add/execute); StaticManager.WWW_STATUS_BLOCKLIST_LIMIT when full.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("blocklist_add/execute")]
	public class BlocklistAddExecuteReceive : BaseReceive
	{
	}

	public class BlocklistAddExecuteSend : BaseSend
	{
		public uint user_id;
	}
}
