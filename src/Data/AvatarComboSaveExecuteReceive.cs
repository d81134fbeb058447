/*
 * Reply class only, adding nothing to BaseReceive's fields.
 */
using MsgPack;

namespace Data
{
	#region レスポンスクラス
	public class AvatarComboSaveExecuteReceive : BaseReceive
	{
	}
	#endregion
}
