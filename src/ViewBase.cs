using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the game's screens and views: finds its parts by child name, and is disposed of as a
/// whole.
/// </summary>
public class ViewBase : MonoBehaviour
{
	public bool IsDestroyed { get; private set; }

	/// <summary>
	/// Switches every button of the view on or off.
	/// </summary>
	public virtual bool IsEnableButton
	{
		set
		{
			foreach (UIButton button in gameObject.GetComponentsInChildrenAndMyself<UIButton>())
			{
				button.isEnabled = value;
			}
		}
	}

	/// <summary>
	/// The component T of the descendant named childName (the nearest one).
	/// </summary>
	public T GetScript<T>(string childName) where T : Component
	{
		// a path starts at the nearest descendant named like its first part
		int slash = childName.IndexOf('/');
		Transform first = slash < 0 ? null : _FindChild(transform, childName.Substring(0, slash));
		Transform child = (first != null ? first.Find(childName.Substring(slash + 1)) : _FindChild(transform, childName)) ?? transform.Find(childName);
		return child != null ? child.GetComponent<T>() : null;
	}

	/// <summary>
	/// The components of that type on the descendants whose names start with namePrefix, by name.
	/// </summary>
	public List<KeyValuePair<string, object>> GetScriptList(string namePrefix, Type type)
	{
		return GetComponentsInChildren(type, true)
			.Where(c => c.name.StartsWith(namePrefix))
			.Select(c => new KeyValuePair<string, object>(c.name, c))
			.OrderBy(pair => pair.Key, StringComparer.Ordinal)
			.ToList();
	}

	/// <summary>
	/// Makes the button named childName call handler when clicked.
	/// </summary>
	public void SetButtonMsg(string childName, Action handler)
	{
		EventDelegate.Set(GetScript<UIButton>(childName).onClick, new EventDelegate.Callback(handler));
	}

	/// <summary>
	/// Refreshes every UIPanel of the view (after it is instantiated or its parts change).
	/// </summary>
	public void RefleshUIPanels()
	{
		foreach (UIPanel panel in gameObject.GetComponentsInChildrenAndMyself<UIPanel>())
		{
			panel.Refresh();
		}
	}

	public virtual void Dispose()
	{
		IsDestroyed = true;
		Destroy(gameObject);
	}

	private static Transform _FindChild(Transform parent, string childName)
	{
		var queue = new Queue<Transform>();
		queue.Enqueue(parent);
		while (queue.Count > 0)
		{
			foreach (Transform child in queue.Dequeue())
			{
				if (child.name == childName) return child;
				queue.Enqueue(child);
			}
		}
		return null;
	}
}
