using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
	public class View_BirthCheckPop : ViewBase
	{
		public static View_BirthCheckPop Create(GameObject rootObj, Action<bool> didCheck)
		{
			var n = GameObjectEx.LoadAndCreateObject("Prefabs/Common/Purchase/View_BirthCheckPop", rootObj);
			var r = n.GetOrAddComponent<View_BirthCheckPop>();
			r.InitInternal(didCheck);
			return r;
		}

		

		#region 各種ハンドラ
		
		void InitInternal(Action<bool> didCheck)
		{
			m_didCheck = didCheck;

			m_inputYear = GetScript<UIInput>("InputYear");
			m_inputMonth = GetScript<UIInput>("InputMonth");

			EventDelegate.Add(GetScript<UIButton>("ok").onClick, DidTapRegist);
			EventDelegate.Add(GetScript<UIButton>("cancel").onClick, DidTapCancel);
			EventDelegate.Add(GetScript<UIButton>("BtnClose").onClick, DidTapCancel);

			IsEnableButton = false;
			PlayAnimation("anim_pop_open", () => 
			{
				IsEnableButton = true;
			});
		}

		void DidTapRegist()
		{
			int year = 0;
			int month = 0;

			var panel = GetComponent<UIPanel>();

			if(!int.TryParse(m_inputYear.value, out year))
			{
				Debug.LogError("[View_BirthCheckPop] DidTapRegist Error!! : Year is invalid value.");
				Popup.Show("正しい数値を入力して下さい。", PopupType.OK, panel.depth + 1);
				return;
			}

			if(!int.TryParse(m_inputMonth.value, out month))
			{
				Debug.LogError("[View_BirthCheckPop] DidTapRegist Error!! : Month is invalid value.");
				Popup.Show("正しい数値を入力して下さい。", PopupType.OK, panel.depth + 1);
				return;
			}

			if(year > GameTime.SharedInstance.Now.Year || year < 1900 || month < 1 || month > 12)
			{
				Debug.LogError("[View_BirthCheckPop] DidTapRegist Error!! : Year or Month is unacceptable value.");
				Popup.Show("正しい数値を入力して下さい。", PopupType.OK, panel.depth + 1);
				return;
			}

			var popup = Popup.Show(year + "年" + month + "月で登録します。\nよろしいですか？", PopupType.OK_Cancel, panel.depth + 1);

			popup.OnClickOk += () => 
			{
				PlayerPrefs.SetInt(YEAR_KEY, year);
				PlayerPrefs.SetInt(MONTH_KEY, month);

				PlayAnimation("anim_close_pop", () => 
				{
					if(m_didCheck == null)
						return;

					m_didCheck(true);
				});
			};
		}

		void DidTapCancel()
		{
			PlayAnimation("anim_close_pop", () => 
			{
				if(m_didCheck == null)
					return;

				m_didCheck(false);
			});
		}

		#endregion


		#region internal

		const string YEAR_KEY = "GEM_BIRTH_YEAR";
		const string MONTH_KEY = "GEM_BIRTH_MONTH";

		Action<bool> m_didCheck;
		UIInput m_inputYear;
		UIInput m_inputMonth;

		void PlayAnimation(string name, Action didEnd)
		{
			StartCoroutine(PlayAnimationProc(name, didEnd));
		}

		IEnumerator PlayAnimationProc(string name, Action didEnd)
		{
			var anim = GetComponent<Animation>();
			anim.Play(name);

			yield return null;

			while(anim.isPlaying)
			{
				yield return null;
			}

			didEnd();
		}

		#endregion
	}
}
