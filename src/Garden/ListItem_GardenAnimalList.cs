/*
 * Fills one animal list row from an NpcData, with name, relation title, gift marker, heart sprites
 * and a max label. It stores the data and a callback, which receives the animal's name when the
 * visit button is tapped.
 */
using System;
using UnityEngine;
using Garden;

namespace Garden
{
public class ListItem_GardenAnimalList : ViewBase 
{
	private Data.NpcData m_data;
	private Action<string> m_didTapVisit;
	
	public void Init(Sprite sprite, Data.NpcData data, Action<string> didTapVisit)
	{
		var character = GetScript<UI2DSprite>("SpriteNPC");
		character.sprite2D = sprite;
		
		var name = GetScript<UILabel>("LabelName");
		name.text = data.name;
		
		var relation = GetScript<UILabel>("LabelRelation");
		relation.text = "[関係] " + data.title;
		
		var gift = GetScript<UISprite>("SpriteGift");
		gift.gameObject.SetActive( data.levelup_flag == 1 );
		
		var i = 0;
		foreach ( var pair in GetScriptList("SpriteHeart", typeof(UISprite)) )
		{
			var heart = pair.Value as UISprite;
			// Hearts with index up to floor(point / 100) are shown, and each one's fill comes from
			// the points left for it. For point 230: hearts 0–2 show, with values 230, 130 and 30,
			// giving sprites 05, 05 and 02. Once one heart is hidden, i stops increasing, so every
			// later heart is hidden too.
			var isActive = ( i <= Mathf.FloorToInt((float)data.point / GardenDefine.NUM_ANIMAL_EACH_HEART_MAX) );
			heart.gameObject.SetActive(isActive);
			if ( !isActive ) continue;
			heart.spriteName = GetHeartSpriteName((int)data.point - GardenDefine.NUM_ANIMAL_EACH_HEART_MAX * i);
			i++;
		}
		
		// 絆がMAX後も編集可能
		var max = GetScript<UILabel>("LabelMax");
		max.gameObject.SetActive((long)data.point == GardenDefine.NUM_ANIMAL_HEART_MAX);
		
		m_data = data;
		m_didTapVisit = didTapVisit;
		EventDelegate.Add(this.GetScript<UIButton>("BtnVisit").onClick, () => this.DidTapVisit());
	}
	
	/// <summary>
	/// Values of 100 or more, as for earlier hearts, give the full sprite.
	/// </summary>
	private string GetHeartSpriteName(int value)
	{
		if ( value < 25 )  return "img_animallove01";
		if ( value < 50 )  return "img_animallove02";
		if ( value < 75 )  return "img_animallove03";
		if ( value < 100 ) return "img_animallove04";
		return "img_animallove05";
	}
	
	private void DidTapVisit()
	{
		if ( m_didTapVisit != null ) m_didTapVisit(m_data.name);
	}
}
}
