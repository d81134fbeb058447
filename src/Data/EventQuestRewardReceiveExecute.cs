/*
 * Receives the rewards of achieved event score quests.
 */
using MsgPack;
using System;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("event_quest_reward_receive/execute")]
	public class EventQuestRewardReceiveExecuteReceive : BaseReceive
	{
		/// <summary>
		/// The rewards granted, as RewardItemData rather than the ItemData the other event
		/// responses use.
		/// </summary>
		public RewardItemData[] reward_item_list;
	}
	#endregion

	#region  リクエストクラス
	public class EventQuestRewardReceiveExecuteSend : BaseSend
	{
		/// <summary>
		/// A list, so several achieved quests can be claimed in one request.
		/// </summary>
		public string[] quest_key_list;
	}
	#endregion
}
