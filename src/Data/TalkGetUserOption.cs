/*
 * The player's talk settings (talk/get_user_option).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("talk/get_user_option")]
	public class TalkGetUserOptionReceive : BaseReceive
	{
		/// <summary>
		/// The push and posting switches come back as TalkOptionData; the request sends no fields
		/// of its own.
		/// </summary>
		public TalkOptionData talk_option_data;
	}

	public class TalkGetUserOptionSend : BaseSend
	{
	}
}
