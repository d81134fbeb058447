using UnityEngine;

namespace Room
{
	/// <summary>
	/// The room camera's pan control; the scenes turn it off while something else takes the touch.
	/// </summary>
	public class RoomCamera : MonoBehaviour
	{
	}
}
