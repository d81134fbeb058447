/*
 * Receives the rewards of achieved quests (keys quest_id or quest_id.date_id).
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("quest_reward_receive/execute")]
	public class QuestRewardReceiveExecuteReceive : BaseReceive
	{
		public RewardItemData[] reward_item_list;
	}
	#endregion

	#region  リクエストクラス
	public class QuestRewardReceiveExecuteSend : BaseSend
	{
		public string[] quest_key_list;
	}
	#endregion
}
