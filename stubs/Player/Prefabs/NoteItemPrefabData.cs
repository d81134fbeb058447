/*
 * Stand-in for the inspector data of the ListItem_Note_Normal prefabs, which is not part of the
 * source: the note's text label grows with its text (35 a line, as NoteDefine counts) in a fixed width.
 */
using UnityEngine;

namespace Player
{
	public class NoteItemPrefabData : MonoBehaviour
	{
		void Awake()
		{
			UILabel label = transform.Find("DescriptionLabel").GetComponent<UILabel>();
			label.width = 540;
			label.fontSize = 30;
			label.spacingY = 5;
			label.overflowMethod = UILabel.Overflow.ResizeHeight;
		}
	}
}
