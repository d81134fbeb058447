using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no component of its own, on one object kept across scenes.
/// </summary>
public class CoroutineAgent : MonoBehaviour
{
	private static CoroutineAgent s_instance;

	public static Coroutine Execute(IEnumerator routine)
	{
		if (s_instance == null)
		{
			GameObject obj = new GameObject("CoroutineAgent");
			DontDestroyOnLoad(obj);
			s_instance = obj.AddComponent<CoroutineAgent>();
		}
		return s_instance.StartCoroutine(routine);
	}
}
