/*
 * The room's reports: the first dance (avatar_dance/execute), using furniture (system_event_report/execute,
 * which may earn coins) and a post to an outside SNS (sns_post/execute, which may earn gems).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("avatar_dance/execute")]
	public class AvatarDanceExecuteReceive : BaseReceive
	{
	}

	public class AvatarDanceExecuteSend : BaseSend
	{
	}

	[Method(RequestMethod.POST), Uri("system_event_report/execute")]
	public class SystemEventReportExecuteReceive : BaseReceive
	{
		public CoinGainData coin_gain_data;
	}

	public class SystemEventReportExecuteSend : BaseSend
	{
		public uint system_event_id;
	}

	[Method(RequestMethod.POST), Uri("sns_post/execute")]
	public class SnsPostExecuteReceive : BaseReceive
	{
		public uint gem_reward_quest_clear_flag;
	}

	public class SnsPostExecuteSend : BaseSend
	{
		public uint post_type;
	}
}
