/*
 * One bar of the graph. Init caches the sprite, the scale tween and the child "Star" sprite, then
 * calls Reset. Reset sizes the bar and colors it pink. It applies the red color and star either
 * when the grow tween finishes or at once. Play restarts that tween, and a bar whose value is 0 or
 * less is hidden.
 */
using UnityEngine;
using Common;

namespace Graph {
    public class ListItem_GraphBar : ViewBase {
		private UISprite sprite;
		private TweenScale tween = null;
		private UISprite star;

	    public void Init(int size, int numRed, int max, int barHeight, bool bRed, bool b_anim)
		{
			sprite = GetComponent<UISprite>();
			tween = GetComponent<TweenScale>();
			star = GetScript<UISprite>("Star");
			Reset(size, numRed, max, barHeight, bRed, b_anim);
		}

		public void Reset(int size, int numRed, int max, int barHeight, bool bRed, bool b_anim)
		{
			SetHeight(size, max, barHeight);

			tween.onFinished.Clear();
			sprite.color = Graph_Define.COLOR_BAR_PINK.ToColor();
			star.gameObject.SetActive(false);
            
			if(b_anim) {
				// A start scale of (1,0,1) flattens y, so the bar grows up from zero height.
				tween.from = Vector3.right + Vector3.forward;
				tween.SetOnFinished(()=> { this.OnFinishFade(size, numRed, bRed); });
				tween.duration = 1f;
			}
			else {
				tween.from = Vector3.one;
				tween.duration = 0f;
				this.OnFinishFade(size, numRed, bRed);
			}
            
			gameObject.SetActive(size > 0);
		}

		public void Play()
		{
			transform.localScale = tween.from;
			tween.ResetToBeginning();
			tween.PlayForward();
		}

		private void SetHeight(int size, int max, int barHeight)
		{
			if(max == 0) {
				sprite.height = 0;
			}
			else {
				// Example: barHeight 0, size 4000, max 8000 gives 500*4000/8000 = 250. With
				// barHeight 300 and size 9000 the result is 337.
				sprite.height = (barHeight == 0) ? Graph_Define.BAR_MAX_HEIGHT * size / max : barHeight * size / max;
				// Values above the axis may overshoot barHeight by at most 10 pixels, so 337
				// becomes 310.
				sprite.height = (sprite.height > barHeight + 10 && barHeight > 0) ? barHeight + 10 : sprite.height;
			}
		}

		private void OnFinishFade(int size, int numRed, bool bRed)
		{
			star.transform.SetLocalPositionY(sprite.height + 10);
			// The bar turns red and gets a star only when bRed is set and the value reaches
			// numRed.
			star.gameObject.SetActive(size >= numRed && bRed);
			sprite.color = (size >= numRed && bRed) ? Graph_Define.COLOR_BAR_RED.ToColor() : Graph_Define.COLOR_BAR_PINK.ToColor(); ;
		}
	}

}
