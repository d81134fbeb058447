/*
 * A crop list entry with setters that toggle the entry, its count label and its KiraEffectAnim
 * object; Init sets the label text and the sprite on its own UI2DSprite.
 */
using UnityEngine;

namespace Garden
{
public class ListItem_GardenCrop : ViewBase 
{
	public bool IsDisp {
		set { gameObject.SetActive(value); }
		get { return gameObject.activeSelf; }
	}
	
	public bool IsDispText {
		set { GetScript<UILabel>("LabelCount").gameObject.SetActive(value); }
	}
	
	public bool IsDispKira {
		set { GetScript<UISpriteAnimation>("KiraEffectAnim").gameObject.SetActive(value); }
	}
	
	public void Init(string text, Sprite sprite)
	{
		GetScript<UILabel>("LabelCount").text = text;
		GetComponent<UI2DSprite>().sprite2D = sprite;
	}
}
}
