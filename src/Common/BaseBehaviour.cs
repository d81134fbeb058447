using UnityEngine;

namespace Common
{
	/// <summary>
	/// Base of the game's components: whether Start has run, and logging under the class name.
	/// </summary>
	public class BaseBehaviour : MonoBehaviour
	{
		public bool IsStart { get; set; }

		protected void _DebugLog(string message)
		{
			Debug.Log(GetType().Name + ": " + message);
		}

		protected void _DebugLogWarning(string message)
		{
			Debug.LogWarning(GetType().Name + ": " + message);
		}

		protected void _DebugLogError(string message)
		{
			Debug.LogError(GetType().Name + ": " + message);
		}
	}
}
