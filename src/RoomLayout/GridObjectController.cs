using System;
using Room;
using UnityEngine;

namespace RoomLayout
{
	/// <summary>
	/// The move and rotate buttons over the selected grid object.
	/// </summary>
	public class GridObjectController : MonoBehaviour
	{
		public event EventHandler PressMove = delegate {};

		[SerializeField] GameObject _moveButton;
		[SerializeField] GameObject _rotateButton;

		GridObject _Target;

		public GridObject Target
		{
			set
			{
				if (_Target != null && _Target.EditData != null)
				{
					_Target.EditData.UpdateDisplay -= _EditData_UpdateDisplay;
				}
				_Target = value;
				if (_Target != null && _Target.EditData != null)
				{
					_Target.EditData.UpdateDisplay += _EditData_UpdateDisplay;
				}
				_Refresh();
			}
		}

		public Vector3 MoveButtonPosition
		{
			get { return _moveButton.transform.position; }
		}

		/// <summary>
		/// The move button is pressed: the scene starts dragging the target.
		/// </summary>
		public void OnPressMoveButton()
		{
			PressMove(this, EventArgs.Empty);
		}

		/// <summary>
		/// The rotate button turns the target to its next direction.
		/// </summary>
		public void OnClickRotateButton()
		{
			if (_Target != null && !_Target.EditData.IsLocked && _Target.EditData.ChangeNextDirection())
			{
				_Target.EditData.NotifyUpdateDisplay();
			}
		}

		void _EditData_UpdateDisplay(object sender, EventArgs e)
		{
			_Refresh();
		}

		void _Refresh()
		{
			bool isShown = _Target != null && _Target.EditData != null && _Target.EditData.IsPlacing;
			_moveButton.SetActive(isShown);
			_rotateButton.SetActive(isShown);
			if (isShown)
			{
				transform.position = _Target.transform.position;
			}
		}
	}
}
