/*
 * Points the avatar toward a walk target and moves it there with iTween at constant speed. The
 * caller's hash must hold boxed floats under the X and Y keys. The method picks a facing index
 * from the target's side relative to the current position, switches to the move motion, then
 * writes a duration into that same hash before passing it to MoveTo.
 */
namespace Garden
{
	using UnityEngine;
	using System.Collections;

	public class GardenAvatar : SmileAvatar.SmileAvatarManager
	{
		[SerializeField]
		private GameObject avatarObject;

		public GardenAvatar()
		{
		}

		public void SetAvatarWalk(Hashtable hash)
		{
			int idx = 0;
			float x = (float)hash[GardenDefine.HASH_KEY_X];
			float y = (float)hash[GardenDefine.HASH_KEY_Y];

			if (x == avatarObject.transform.localPosition.x)
			{	// 방향 변경없음
				// An unchanged x keeps the current facing even when y differs.
				idx = AngleIdx;
			}
			else  if (x < avatarObject.gameObject.transform.localPosition.x)
			{	// 왼쪽으로 변경
				if (y < avatarObject.transform.localPosition.y)
				{	// 왼쪽 아래
					idx = 0;
				}
				else
				{	// 왼쪽 위
					idx = 2;
				}
			}
			else
			{
				if (y < avatarObject.transform.localPosition.y)
				{	// 오른쪽 아래
					idx = 1;
				}
				else
				{	// 오른쪽 위
					idx = 3;
				}
			}

			this.MotionChange((int)SmileAvatar.SmileAvatarManager.MOTION_IDX.MOTION_MOVE, idx);

			// Time is distance over speed, e.g. distance 300 at speed 150 gives 2 seconds.
			hash[GardenDefine.HASH_KEY_TIME] = Vector2.Distance(new Vector3((float)hash[GardenDefine.HASH_KEY_X],
																			(float)hash[GardenDefine.HASH_KEY_Y], 0f),
																	avatarObject.transform.localPosition) / GardenDefine.SPEED_AVATAR;
			iTween.MoveTo(avatarObject, hash);
		}
	}
}
