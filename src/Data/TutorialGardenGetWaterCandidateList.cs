/*
 * Tutorial request with only rid. The reply returns user_image_list.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	public class TutorialGardenGetWaterCandidateListReceive : BaseReceive
	{
		public UserImageData[] user_image_list;
	}
	#endregion

	#region リクエストクラス
	public class TutorialGardenGetWaterCandidateListSend : BaseSend
	{
	}
	#endregion
}
