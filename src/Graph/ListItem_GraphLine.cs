/*
 * One point of a line graph, with a segment sprite reaching to the next point. Init places the
 * point at x and at a height scaled like the bars. SetRotateAndHeight stretches and rotates the
 * segment toward the next point and plays the next point when this segment's tween ends. Calling
 * Play on the first point therefore draws the line point by point. The point with no next stays
 * hidden and plays nothing.
 */
using UnityEngine;
using Common;

namespace Graph {
	public class ListItem_GraphLine : ViewBase {
		private UISprite sprite;
		private TweenScale tween;

		private bool b_last;
		
		public void Init(float x, int size, int max, bool b_anim)
		{
			if(sprite == null) {
				sprite = GetScript<UISprite>("Line");
				tween =  GetScript<TweenScale>("Line");
			}
			if(b_anim) {
				tween.from = Vector3.right + Vector3.forward;
				tween.duration = Graph_Define.VALUE_LINE_DURATION;
			}
			else {
				tween.from = Vector3.one;
				tween.duration = 0f;
			}
			transform.SetLocalPositionXY(x , max == 0 ? 0 : Graph_Define.BAR_MAX_HEIGHT * size / max);
		}
		
		public void Play()
		{
			gameObject.SetActive(true);
			if(!b_last){
				sprite.gameObject.SetActive(true);
				sprite.transform.localScale = tween.from;
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
		
		public void SetRotateAndHeight(ListItem_GraphLine next = null)
		{
			if(next == null) {
				this.gameObject.SetActive(false);
				sprite.gameObject.SetActive(false);
				b_last = true;
				return;
			}
			
			b_last = false;
			// The segment length is the distance to the next point plus 1 pixel.
			sprite.height = 1 + (int)Vector3.Distance(next.transform.localPosition, this.gameObject.transform.localPosition);
			sprite.transform.SetLocalEulerAnglesZ(this.GetEulerAngle(next));
			
			tween.onFinished.Clear();
			tween.SetOnFinished( () => {
				next.Play();
			});

			// The point stays hidden until Play activates it in the chain.
			gameObject.SetActive(false);
		}

		private float GetEulerAngle(ListItem_GraphLine next) {
			// The sine of the slope is rise over distance. A flat segment gives 270 degrees, and a
			// rise equal to its run gives 270 + 45 = 315.
			float sin_angle = (next.transform.localPosition.y - this.transform.localPosition.y) / Vector3.Distance(next.transform.localPosition, this.gameObject.transform.localPosition);
			return 270f + Mathf.Asin(sin_angle) * Mathf.Rad2Deg;
		}
	}

}
