using System;
using UnityEngine;
using Data;

namespace Diet
{
	/// <summary>
	/// One diet memo: food name, calories and the comment.
	/// </summary>
	public class ListItem_Diet_Memo : ViewBase
	{
		public void Init(DietMemoData data, DispMode mode, Action<DietMemoData, Action<bool>> didAdd = null, Action<DietMemoData> didDelete = null)
		{
			gameObject.SetActive(true);
			GetScript<UILabel>("NameLabel").text = data.diet_name;
			GetScript<UILabel>("CalorieLabel").text = data.calorie + "kcal";
			GetScript<UILabel>("TextLabel").text = data.text;
		}
	}
}
