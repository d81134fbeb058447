/*
 * Reply class only, with no fields beyond BaseReceive.
 */
using MsgPack;

namespace Data
{
	#region レスポンスクラス
	public class AvatarImageUploadExecuteReceive : BaseReceive
	{
	}
	#endregion
}
