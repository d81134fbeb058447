/*
 * Component carrying only a private integer colour number.
 */
using UnityEngine;
using Regist;

namespace Regist
{
    public class ColorButtonScript : MonoBehaviour 
    {
	    private int colorNum;
    }
}
