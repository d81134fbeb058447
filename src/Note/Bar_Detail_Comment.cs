/*
 * Shows the comment count in a label; Init must run before Reset, which uses the label it looks
 * up.
 */
using UnityEngine;

namespace Note
{
	public class Bar_Detail_Comment : ViewBase {
		
		UILabel label;

		public void Init(int count)
		{
			label = GetScript<UILabel>("CommentLabel");
			Reset(count);
		}

		public void Reset(int count){
			label.text = count.ToString() + "件のコメントがあります";
		}
	}
}
