/*
 * Turns the avatar to its next angle on click while keeping its motion: angle 0 goes to 1, 1 to 3,
 * 3 to 2, 2 to 0; other values do nothing.
 */
using UnityEngine;

namespace Shop
{
    using SmileAvatar;

    public class AvatarClick : MonoBehaviour
    {
        public SmileAvatarManager smileAvatarManager;
        public void OnClick(){
			switch(smileAvatarManager.AngleIdx){
			//Back角度で表示中 
			case 0:
				smileAvatarManager.MotionChange(smileAvatarManager.MotionIdx,1);
				break;
			//角右で表示中 
			case 1:
				smileAvatarManager.MotionChange(smileAvatarManager.MotionIdx,3);
				break;
			//Front角度で表示中 
			case 2:
				smileAvatarManager.MotionChange(smileAvatarManager.MotionIdx,0);
				break;
			//左角度で表示中
			case 3:
				smileAvatarManager.MotionChange(smileAvatarManager.MotionIdx,2);
				break;
			}
        }
    }
}
