/*
 * A page of the open (not yet achieved) quests and their total count.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("quest/get_open_list")]
	public class QuestGetOpenListReceive : BaseReceive
	{
		public uint total_count;
		public QuestData[] quest_list;
	}
	#endregion

	#region  リクエストクラス
	public class QuestGetOpenListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
	#endregion
}
