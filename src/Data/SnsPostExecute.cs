/*
 * Tells the server a picture was shared to SNS (sns_post/execute); a gem quest may be cleared by it.
 */
namespace Data
{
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
