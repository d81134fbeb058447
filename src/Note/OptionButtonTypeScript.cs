/*
 * Holds a public number and type value that other scripts can read.
 */
using UnityEngine;

namespace Note
{
	public class OptionButtonTypeScript : MonoBehaviour 
	{
		public int number;
		public uint type;
	}
}
