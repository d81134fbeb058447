/*
 * Shows one walking-event reward row: the day count, the item name with <br> turned into line
 * breaks, and an achieved stamp. It then loads the item sprite asynchronously, and SetSprite sizes
 * it to its pixels.
 */
using System;
using UnityEngine;

using StepCount;

namespace StepCount
{
	public class ListItem_WalkingEvent_Reward : ViewBase {

		public void Init( WalkRewardData data ) {
			GetScript<UILabel>("DayCountLabel").text = data.DayCount.ToString();
			GetScript<UILabel>("ItemNameLabel").text = data.ItemName.Replace("<br>", "\n");
			GetScript<UISprite>("AchieveStampSprite").gameObject.SetActive( data.bAchieve );

			gameObject.SetActive(true);
			data.GetSprite(SetSprite);
		}

		public void SetSprite(Sprite sprite) {
			UI2DSprite scr = GetScript<UI2DSprite>("Reward2DSprite");
			scr.sprite2D = sprite;
			scr.MakePixelPerfect();
		}
	}
}
