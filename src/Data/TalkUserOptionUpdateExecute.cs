/*
 * Changes the talk settings (talk_user_option_update/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("talk_user_option_update/execute")]
	public class TalkUserOptionUpdateExecuteReceive : BaseReceive
	{
	}

	public class TalkUserOptionUpdateExecuteSend : BaseSend
	{
		/// <summary>
		/// Unlike the member option's update_list, this one starts null, so a caller must assign an
		/// UpdateList before sending.
		/// </summary>
		public UpdateList update_list;
	}
}
