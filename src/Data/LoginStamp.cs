/*
 * Login stamps: the list of cards, one card, and receiving the stamps due today (login_stamp_id
 * empty means every card).
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("login_stamp/get_list")]
	public class LoginStampGetListReceive : BaseReceive
	{
		public LoginStampData[] login_stamp_list;
	}

	[Method(RequestMethod.POST), Uri("login_stamp/get")]
	public class LoginStampGetReceive : BaseReceive
	{
		public LoginStampData login_stamp_data;
	}

	[Method(RequestMethod.POST), Uri("login_stamp_receive/execute")]
	public class LoginStampReceiveExecuteReceive : BaseReceive
	{
		public LoginStampData[] login_stamp_list;
		public WalletData wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class LoginStampGetListSend : BaseSend
	{
	}

	public class LoginStampGetSend : BaseSend
	{
		public string login_stamp_id;
	}

	public class LoginStampReceiveExecuteSend : BaseSend
	{
		public string login_stamp_id;
	}
	#endregion
}
