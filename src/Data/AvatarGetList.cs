/*
 * Fetches the avatars of a user_id. The reply returns avatar_list with avatar_count and echoes
 * user_id.
 */
using MsgPack;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("avatar/get_list")]
	public class AvatarGetListReceive : BaseReceive
	{
		public uint user_id;
		public uint avatar_count;
		public AvatarData[] avatar_list;
	}
	#endregion

	#region  リクエストクラス
	public class AvatarGetListSend : BaseSend
	{
		public uint user_id;
	}
	#endregion
}
