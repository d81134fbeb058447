/*
 * Receives an animal's waiting level-up reward and what it says with it.
 */
using MsgPack;

namespace Data
{
	[Method(RequestMethod.POST), Uri("npc_reward_receive/execute")]
	public class NpcRewardReceiveExecuteReceive : BaseReceive
	{
		public RewardItemData reward_item_data;
		public string speech;
	}

	public class NpcRewardReceiveExecuteSend : BaseSend
	{
		public string npc_id;
	}
}
