using UnityEngine;

namespace Notice
{
	/// <summary>
	/// One row of the notice list: the row made from the prefab and its script.
	/// </summary>
	public class NoticeContainer
	{
		public GameObject nObject;
		public NoticeScript nScript;

		public void NameSet(int i)
		{
			nObject.name = "Notice" + i;
			nScript = nObject.GetComponent<NoticeScript>();
		}
	}
}
