/*
 * A page of the achieved, reward not yet received quests and their total count.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("quest/get_achieved_list")]
	public class QuestGetAchievedListReceive : BaseReceive
	{
		public uint total_count;
		public QuestData[] quest_list;
	}
	#endregion

	#region  リクエストクラス
	public class QuestGetAchievedListSend : BaseSend
	{
		public uint from;
		public uint count;
	}
	#endregion
}
