/*
 * Rewarded videos: which can be watched today, the start of a playback and the reward at its end.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("reward_ad/get")]
	public class RewardAdGetReceive : BaseReceive
	{
		public RewardAdData[] reward_ad_list;
	}

	/// <summary>
	/// A rewarded video: available_flag 0 while paused, remain_count the rewards left today.
	/// </summary>
	public class RewardAdData
	{
		public string reward_ad_id;
		public uint available_flag;
		public uint remain_count;
	}

	[Method(RequestMethod.POST), Uri("reward_ad_begin_playback/execute")]
	public class RewardAdBeginPlaybackExecuteReceive : BaseReceive
	{
		public string playback_id;
	}

	[Method(RequestMethod.POST), Uri("reward_ad_complete_playback/execute")]
	public class RewardAdCompletePlaybackExecuteReceive : BaseReceive
	{
		public ItemData[] reward_item_list;
	}
	#endregion

	#region  リクエストクラス
	public class RewardAdGetSend : BaseSend
	{
	}

	public class RewardAdBeginPlaybackExecuteSend : BaseSend
	{
		public string reward_ad_id;
	}

	public class RewardAdCompletePlaybackExecuteSend : BaseSend
	{
		public string reward_ad_id;
		public string playback_id;
	}
	#endregion
}
