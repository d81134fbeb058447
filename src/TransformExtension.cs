/*
 * Extension methods that replace one or two components of a Transform's local position, scale or Z
 * rotation and keep the rest. Each method reads the current local vector and writes back a new
 * Vector3 built from it. SetLocalScale is the one exception: it sets all three scale components.
 */
using UnityEngine;

/// <summary>
/// Sets one part of a Transform's local position, scale or rotation and keeps the others.
/// </summary>
public static class TransformExtension
{
	public static void SetLocalPositionX(this Transform transform, float x)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(x, position.y, position.z);
	}

	public static void SetLocalPositionY(this Transform transform, float y)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x, y, position.z);
	}

	public static void SetLocalPositionZ(this Transform transform, float z)
	{
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x, position.y, z);
	}

	public static void SetLocalPositionXY(this Transform transform, float x, float y)
	{
		// Only z is read from the current position; x and y are both replaced.
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public static void SetLocalScale(this Transform transform, float x, float y, float z)
	{
		// Replaces all three components, unlike the other setters here.
		transform.localScale = new Vector3(x, y, z);
	}

	public static void SetLocalScaleX(this Transform transform, float x)
	{
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(x, scale.y, scale.z);
	}

	public static void SetLocalScaleXY(this Transform transform, float x, float y)
	{
		transform.localScale = new Vector3(x, y, transform.localScale.z);
	}

	public static void SetLocalEulerAnglesZ(this Transform transform, float z)
	{
		// Unity reports these angles from the stored rotation in the range 0 to 360, so x and y
		// are written back as reported, which may differ from the values last set.
		Vector3 angles = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(angles.x, angles.y, z);
	}
}
