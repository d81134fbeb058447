/*
 * Turns Unity's current touch list into events, one per touch, picked by the touch's phase.
 * Nothing here runs by itself: an owner calls Update each frame and forwards pause changes to
 * OnApplicationPause.
 */
using UnityEngine;

namespace Room {
	public class InputManager {
		public delegate void OnTouchDelegate(int touchCount, int index, int fingerId, Vector2 position);
		/// <summary>
		/// Each event starts with an empty delegate, so raising one with no subscribers does not
		/// throw.
		/// </summary>
		public event OnTouchDelegate OnTouchBegan = delegate {};
		public event OnTouchDelegate OnTouchCanceled = delegate {};
		public event OnTouchDelegate OnTouchEnded = delegate {};
		public event OnTouchDelegate OnTouchMoved = delegate {};
		public event OnTouchDelegate OnTouchStationary = delegate {};
		public event OnTouchDelegate OnTouchCanceledPause = delegate {};

		public void Update() {
			// The count is read once and passed to every handler alongside that touch's index.
			var count = UnityEngine.Input.touches.Length;
			for (var i = 0; i < count; i++) {
				var touch = UnityEngine.Input.GetTouch(i);
				switch (touch.phase) {
				case UnityEngine.TouchPhase.Began:
					this.OnTouchBegan(count, i, touch.fingerId, touch.position);
					break;

				case UnityEngine.TouchPhase.Canceled:
					this.OnTouchCanceled(count, i, touch.fingerId, touch.position);
					break;

				case UnityEngine.TouchPhase.Ended:
					this.OnTouchEnded(count, i, touch.fingerId, touch.position);
					break;

				case UnityEngine.TouchPhase.Moved:
					this.OnTouchMoved(count, i, touch.fingerId, touch.position);
					break;

				case UnityEngine.TouchPhase.Stationary:
					this.OnTouchStationary(count, i, touch.fingerId, touch.position);
					break;
				}
			}
		}

		public void OnApplicationPause(bool pauseStatus) {
			if (pauseStatus == true) {
				var count = UnityEngine.Input.touches.Length;
				for (var i = 0; i < count; i++) {
					var touch = UnityEngine.Input.GetTouch(i);
					// Phase is ignored here, so every listed touch is reported as canceled by
					// pause.
					this.OnTouchCanceledPause(count, i, touch.fingerId, touch.position);
				}
			}
		}
	}
}
