/*
 * A page of the received quests and their total count.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("quest/get_received_list")]
	public class QuestGetReceivedListReceive : BaseReceive
	{
		public uint total_count;
		public QuestData[] quest_list;
	}
	#endregion

	#region  リクエストクラス
	public class QuestGetReceivedListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
	#endregion
}
