using UnityEngine;

namespace Common
{
	/// <summary>
	/// The Transform setters in call form (TransformExt.SetLocalPositionY(t, y)): the same as TransformExtension.
	/// </summary>
	public static class TransformExt
	{
		public static void SetLocalPositionX(Transform transform, float x)
		{
			transform.SetLocalPositionX(x);
		}

		public static void SetLocalPositionY(Transform transform, float y)
		{
			transform.SetLocalPositionY(y);
		}
	}
}
