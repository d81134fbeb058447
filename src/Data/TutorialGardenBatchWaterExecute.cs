/*
 * Tutorial request sending user_id_list in one call. The reply returns a quest_id string.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	public class TutorialGardenBatchWaterExecuteReceive : BaseReceive
	{
		public string quest_id;
	}
	#endregion

	#region リクエストクラス
	public class TutorialGardenBatchWaterExecuteSend : BaseSend
	{
		public uint[] user_id_list;
	}
	#endregion
}
