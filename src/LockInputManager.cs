using UnityEngine;

/// <summary>
/// Blocks the player's input while a request or an animation runs. Each IsLock = true needs its
/// IsLock = false; ForceUnlockInput drops every lock.
/// </summary>
public class LockInputManager : MonoBehaviour
{
	private static LockInputManager _sharedInstance;

	private int _lockCount;

	public static LockInputManager SharedInstance
	{
		get
		{
			if (_sharedInstance == null)
			{
				_sharedInstance = new GameObject("LockInputManager").AddComponent<LockInputManager>();
				DontDestroyOnLoad(_sharedInstance.gameObject);
			}
			return _sharedInstance;
		}
	}

	public bool IsLock
	{
		get { return _lockCount > 0; }
		set { _lockCount = value ? _lockCount + 1 : Mathf.Max(0, _lockCount - 1); }
	}

	public void ForceUnlockInput()
	{
		_lockCount = 0;
	}
}
