/*
 * Button handler that asks the avatar manager for motion 4, with a second argument chosen from its
 * current AngleIdx.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class AvatarAngleChange : MonoBehaviour 
    {
        public SmileAvatar.SmileAvatarManager sAM;
	
	    // On Clicked button : Change animation
	    public void OnClick()
	    {
            // Angle 0 maps to 1, 1 to 3, 2 to 0 and 3 to 2; any other value does nothing.
            switch (sAM.AngleIdx)
            {
                case 0:
                    sAM.MotionChange(4, 1);
                    break;
                case 1:
                    sAM.MotionChange(4, 3);
                    break;
                case 2:
                    sAM.MotionChange(4, 0);
                    break;
                case 3:
                    sAM.MotionChange(4, 2);
                    break;
            }
	    }
    }
}
