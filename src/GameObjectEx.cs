using UnityEngine;

/// <summary>
/// GameObject helpers: prefab creation and component look-ups.
/// </summary>
public static class GameObjectEx
{
	/// <summary>
	/// Instantiates the prefab at resPath (under Resources), as a child of parent when given.
	/// </summary>
	public static GameObject LoadAndCreateObject(string resPath, GameObject parent = null)
	{
		GameObject prefab = Resources.Load<GameObject>(resPath);
		if (parent == null)
		{
			return Object.Instantiate(prefab);
		}
		return NGUITools.AddChild(parent, prefab);
	}

	public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		return component != null ? component : gameObject.AddComponent<T>();
	}

	public static T[] GetComponentsInChildrenAndMyself<T>(this GameObject gameObject) where T : Component
	{
		return gameObject.GetComponentsInChildren<T>(true);
	}

	public static void RemoveComponent<T>(GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		if (component != null)
		{
			Object.Destroy(component);
		}
	}

	public static void DestroyChildren(this GameObject gameObject)
	{
		gameObject.transform.DestroyChildren();
	}

	public static void DestroyChildren(this Transform transform)
	{
		foreach (Transform child in transform)
		{
			Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Moves child under gameObject, keeping its local position, rotation and scale.
	/// </summary>
	public static void AddInChild(this GameObject gameObject, GameObject child)
	{
		child.transform.SetParent(gameObject.transform, false);
	}
}
