using System;
using Common;
using UnityEngine;

namespace Gem
{
	/// <summary>
	/// The age input before the first gem purchase (the birth year and month are stored); Closed
	/// tells whether they were entered.
	/// </summary>
	public class PopGemBirth : MonoBehaviour
	{
		public Action<bool> Closed;

		public static PopGemBirth Show(MonoBehaviour owner, Transform parent, int depth, int z)
		{
			var obj = new GameObject("PopGemBirth");
			obj.transform.SetParent(parent, false);
			obj.transform.SetLocalPositionZ(z);
			var pop = obj.AddComponent<PopGemBirth>();
			var view = View_BirthCheckPop.Create(obj, bDecide =>
			{
				Destroy(obj);
				if (pop.Closed != null) pop.Closed(bDecide);
			});
			view.GetComponent<UIPanel>().depth = depth;
			return pop;
		}
	}
}
