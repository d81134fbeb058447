/*
 * The garden's animals with the player's relation to each.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("npc/get_list")]
	public class NpcGetListReceive : BaseReceive
	{
		public NpcData[] npc_list;
	}

	public class NpcGetListSend : BaseSend
	{
	}
}
