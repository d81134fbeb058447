/*
 * One animal and the lines it can say.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("npc/get")]
	public class NpcGetReceive : BaseReceive
	{
		public NpcData npc_data;
		public SpeechData[] speech_list;
	}

	public class NpcGetSend : BaseSend
	{
		public string npc_id;
	}
}
