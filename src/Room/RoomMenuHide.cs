using System;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// What shows while the room's UI is hidden: its show button brings the UI back.
	/// </summary>
	public class RoomMenuHide : MonoBehaviour
	{
		public event EventHandler OnClickShow = delegate {};

		/// <summary>The show button's On Click (scene wiring).</summary>
		public void OnClickShowButton()
		{
			OnClickShow(this, EventArgs.Empty);
		}
	}
}
