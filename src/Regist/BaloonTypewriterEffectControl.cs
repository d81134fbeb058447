/*
 * A tap finishes the typewriter text at once; a tap or a natural finish disables it and sets
 * rCS.btecFlagList[tecNum] to true.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class BaloonTypewriterEffectControl : MonoBehaviour 
    {
	    public RegistControlScript rCS;
	    public TypewriterEffect te;
	    public int tecNum;
	
	    public void OnClick()
	    {
            te.Finish();
            te.enabled = false;
		    rCS.btecFlagList[tecNum] = true;
	    }

        public void OnFinished()
        {
            te.enabled = false;
            rCS.btecFlagList[tecNum] = true;
        }
    }
}
