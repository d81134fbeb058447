using System;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// The note mark over a note box; a tap on it raises Click.
	/// </summary>
	public class NoteIcon : MonoBehaviour
	{
		public event EventHandler Click = delegate {};

		public static NoteIcon Show()
		{
			return new GameObject("NoteIcon").AddComponent<NoteIcon>();
		}

		void OnClick()
		{
			Click(this, EventArgs.Empty);
		}
	}
}
