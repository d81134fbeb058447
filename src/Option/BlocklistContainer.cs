using UnityEngine;

namespace Option
{
	/// <summary>
	/// One row of the block list: the row made from the prefab and its script.
	/// </summary>
	public class BlocklistContainer
	{
		public GameObject bObject;
		public BlocklistScript bScript;

		/// <summary>
		/// Names the row after its list (1 block list, 2 received history) and number, and finds its script.
		/// </summary>
		public void NameTagScriptSet(int kind, int index)
		{
			bObject.name = "Blocklist" + index;
			bScript = bObject.GetOrAddComponent<BlocklistScript>();
		}

		public void LocalScaleSet()
		{
			bObject.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// One row of the received-reward history.
	/// </summary>
	public class ReceiveHistoryContainer
	{
		public GameObject rObject;
		public ReceiveHistoryScript rScript;

		public void NameTagScriptSet(int kind, int index)
		{
			rObject.name = "ReceiveHistory" + index;
			rScript = rObject.GetOrAddComponent<ReceiveHistoryScript>();
		}

		public void LocalScaleSet()
		{
			rObject.transform.localScale = Vector3.one;
		}
	}
}
