/*
 * Holds an integer count kept within a minimum and maximum and changed by up and down buttons,
 * with auto-repeat while a button is held. Start binds press, release and drag-start on both
 * triggers. A press steps once and schedules a delay, after which the step repeats at a fixed
 * interval until release. Every change goes through Count, which clamps, updates the label and
 * raises ChangeCount only when the value changes.
 */
using UnityEngine;

namespace Common {
	
//********************************************************************************
// SpinButton.
//********************************************************************************
	public class SpinButton : MonoBehaviour {

		//------------------------------------------------------------------------------
		// UI.
		//------------------------------------------------------------------------------
		[SerializeField]
		private UIComponents _ui;

	//------------------------------------------------------------------------------
	// Fields.
	//------------------------------------------------------------------------------
		[SerializeField]
		private int _CountMin;
		[SerializeField]
		private int _CountMax = 100;
		[SerializeField]
		private int _Count;
		[SerializeField]
		private int _CountIncremental = 1;
		[SerializeField]
		private float _LongPressDuration = 0.5f;
		[SerializeField]
		private float _LongPressInterval = 0.1f;

		//******************************
		// UIComponents.
		//******************************
		[System.Serializable]
		private class UIComponents {
			public UIEventTrigger countUpTrigger;
			public UIEventTrigger countDownTrigger;
			public UILabel label;
		}

		//------------------------------------------------------------------------------
		// Events.
		//------------------------------------------------------------------------------
		public event System.EventHandler ChangeCount = delegate{};

	//------------------------------------------------------------------------------
	// Public Methods.
	//------------------------------------------------------------------------------
		// CountMin.
		public int CountMin {
			get {
				return _CountMin;
			}
			set {
				if( _CountMin == value ) {
					return;
				}

				// The minimum cannot pass the maximum, and the count is re-clamped: with max 100
				// and count 40, setting min 150 makes min 100 and count 100.
				_CountMin = Mathf.Min(value, _CountMax);
				Count = Mathf.Clamp(_Count, _CountMin, _CountMax);
			}
		}

		// CountMax.
		public int CountMax {
			get {
				return _CountMax;
			}
			set {
				if( _CountMax == value ) {
					return;
				}

				// The maximum cannot drop below the minimum: with min 0, setting max -5 gives max
				// 0 and count 0.
				_CountMax = Mathf.Max(value, _CountMin);
				Count = Mathf.Clamp(_Count, _CountMin, _CountMax);
			}
		}

		// Count.
		public int Count {
			get {
				return _Count;
			}
			set {
				// Clamping first means a step at a bound leaves Count unchanged, so auto-repeat at
				// the limit raises no events.
				value = Mathf.Clamp(value, _CountMin, _CountMax);
				if( _Count == value ) {
					return;
				}

				_Count = value;
				_RefreshUI_Count();
				ChangeCount(this, System.EventArgs.Empty);
			}
		}

		// CountIncremental.
		public int CountIncremental {
			get {
				return _CountIncremental;
			}
			set {
				_CountIncremental = value;
			}
		}

		// LongPressDuration.
		public float LongPressDuration {
			get {
				return _LongPressDuration;
			}
			set {
				_LongPressDuration = value;
			}
		}

		// LongPressInterval.
		public float LongPressInterval {
			get {
				return _LongPressInterval;
			}
			set {
				_LongPressInterval = value;
			}
		}

		private bool _IsDrag {
			get;
			set;
		}

	//------------------------------------------------------------------------------
	// Unity Events.
	//------------------------------------------------------------------------------
		// Start.
		void Start () {
			if( _ui.countUpTrigger != null ) {
				_ui.countUpTrigger.onPress.Clear();
				_ui.countUpTrigger.onPress.Add(new EventDelegate(this, "_OnPressCountUp"));
				_ui.countUpTrigger.onRelease.Clear();
				_ui.countUpTrigger.onRelease.Add(new EventDelegate(this, "_OnRelease"));
				_ui.countUpTrigger.onDragStart.Clear();
				_ui.countUpTrigger.onDragStart.Add(new EventDelegate(this, "_OnDragStart"));
			}
			if( _ui.countDownTrigger != null ) {
				_ui.countDownTrigger.onPress.Clear();
				_ui.countDownTrigger.onPress.Add(new EventDelegate(this, "_OnPressCountDown"));
				_ui.countDownTrigger.onRelease.Clear();
				_ui.countDownTrigger.onRelease.Add(new EventDelegate(this, "_OnRelease"));
				_ui.countDownTrigger.onDragStart.Clear();
				_ui.countDownTrigger.onDragStart.Add(new EventDelegate(this, "_OnDragStart"));
			}
		}

	//------------------------------------------------------------------------------
	// Private Methods.
	//------------------------------------------------------------------------------
		// Button Event.
		private void _OnPressCountUp(bool isPressed) {
			Count += CountIncremental;
			// After LongPressDuration, _Invoke_CountUpDuration starts the repeat unless the press
			// has turned into a drag.
			Invoke("_Invoke_CountUpDuration", LongPressDuration);
		}

		private void _OnPressCountDown() {
			Count -= CountIncremental;
			Invoke("_Invoke_CountDownDuration", LongPressDuration);
		}

		private void _OnRelease() {
			_IsDrag = false;
			// Cancels every pending Invoke on this component, both the delayed start and the
			// repeating step.
			CancelInvoke();
		}

		private void _OnDragStart() {
			// A drag that starts before the delay ends keeps the single step already made but
			// stops the repeat from starting.
			_IsDrag = true;
		}

		//******************************
		// Invoke.
		//******************************
		private void _Invoke_CountUpDuration() {
			if( _IsDrag == false ) {
				// The repeat starts at once: with 0.5 and 0.1, holding for one second steps at 0,
				// 0.5, 0.6 and so on to 1.0, about seven steps.
				InvokeRepeating("_Invoke_CountUp", 0f, LongPressInterval);
			}
		}

		private void _Invoke_CountDownDuration() {
			if( _IsDrag == false ) {
				InvokeRepeating("_Invoke_CountDown", 0f, LongPressInterval);
			}
		}

		private void _Invoke_CountUp() {
			Count += CountIncremental;
		}

		private void _Invoke_CountDown() {
			Count -= CountIncremental;
		}

		//******************************
		// Refresh.
		//******************************
		// Count.
		private void _RefreshUI_Count() {
			if( _ui.label != null ) {
				// N0 groups digits with no decimals, so 1234 shows as 1,234 in a comma-grouping
				// culture.
				_ui.label.text = _Count.ToString("N0");
			}
		}
	}
}
