/*
 * The next user a cruise visits: a friend, or someone whose garden wants water. user_data is null
 * when there is nobody.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("cruise/get_next_friend")]
	public class CruiseGetNextFriendReceive : BaseReceive
	{
		public UserData user_data;
	}

	[Method(RequestMethod.POST), Uri("cruise/get_next_watering_user")]
	public class CruiseGetNextWateringUserReceive : BaseReceive
	{
		public UserData user_data;
	}
	#endregion

	#region  リクエストクラス
	public class CruiseGetNextFriendSend : BaseSend
	{
	}

	public class CruiseGetNextWateringUserSend : BaseSend
	{
	}
	#endregion
}
