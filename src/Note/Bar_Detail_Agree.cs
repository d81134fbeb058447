/*
 * A bar showing how many users agree, where the label is also the click target; it hides itself at
 * a count of zero and re-lays out the owning table.
 */
using UnityEngine;

namespace Note
{
	public class Bar_Detail_Agree : ViewBase {
		
		UIButton button;
		UILabel label;
		UITable targetTable;

		public void Init(int count, EventDelegate onClick, UITable table)
		{
			targetTable = table;
			label = GetScript<UILabel>("AgreeLabel");
			button = GetScript<UIButton>("AgreeLabel");
			button.onClick.Add(onClick);
			Reset(count);
		}

		public void Reset(int count){
			label.text = "[u]" + count + "人が共感しています";
			gameObject.SetActive(count > 0);
			targetTable.Reposition();
		}
	}
}
