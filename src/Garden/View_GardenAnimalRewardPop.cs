/*
 * Shows a popup for one received NPC reward: a gem sprite for gem rewards, or otherwise a 2D
 * sprite with the supplied icon, plus the reward name. Closing plays a close animation under an
 * input lock, then invokes the close callback and destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Data;

namespace Garden
{
	public class View_GardenAnimalRewardPop : ViewBase
	{
		private UISprite m_sptGemPop;
		private UI2DSprite m_sptOtherPop;
		private UILabel m_label;

		private Action m_didClose;

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="data">Array item.</param>
		/// <param name="didClose">Did close.</param>
		public void Init(NpcRewardReceiveExecuteReceive data, Sprite sptIcon, Action didClose = null)
		{
			m_didClose = didClose;
			CreateView(data.reward_item_data, sptIcon);
		
			// UI Event
			EventDelegate.Add(GetScript<UIButton>("BtnClose").onClick, DidTapClose);
		}

		private void CreateView(RewardItemData data, Sprite sprite)
		{
			RewardType type = (RewardType)data.type;
			// Exactly one of the two sprites is visible: the gem sprite for Gem, the icon sprite
			// for every other type.
			m_sptGemPop.gameObject.SetActive(type == RewardType.Gem);
			m_sptOtherPop.gameObject.SetActive(type != RewardType.Gem);

			switch (type)
			{
				case RewardType.Gem:
					// The name has "<br>" markers removed and the count appended, e.g.
					// "Star<br>Gem" with count 5 becomes "StarGem×5".
					m_label.text = data.name.Replace("<br>", string.Empty) + "×" + data.count.ToString();
					break;
				
				case RewardType.Avatar:
				case RewardType.Interior:
					m_label.text = data.name.Replace("<br>", string.Empty);
					m_sptOtherPop.GetComponent<UI2DSprite>().sprite2D = sprite;
					break;

				// A gacha ticket sets neither text nor icon, so the label keeps the empty text set
				// in Awake.
				case RewardType.GachaTicket:
					break;
			}
		}

		#region UIEvent

		// ボタン実行：閉じる
		private void DidTapClose()
		{
			StartCoroutine("CloseAnimation");
		}
		#endregion

		IEnumerator CloseAnimation()
		{
			// Input stays locked while the close animation plays; the unlock after Destroy still
			// runs because Destroy takes effect later in the frame.
			LockInputManager.SharedInstance.IsLock = true;
			var anim = GetComponent<Animation>();
			anim.Play("anim_close_pop");
			while (anim.isPlaying)
			{
				yield return null;
			}

			if (m_didClose != null)
			{
				m_didClose();
			}

			GameObject.Destroy(gameObject);
			LockInputManager.SharedInstance.IsLock = false;
		}

		#region MonoBehaviourMethod
		void Awake()
		{
			m_sptGemPop = GetScript<UISprite>("SpriteJem");
			m_sptOtherPop = GetScript<UI2DSprite>("SpriteDisp");
			m_label = GetScript<UILabel>("LabelItemName");
			m_sptGemPop.gameObject.SetActive(false);
			m_sptOtherPop.gameObject.SetActive(false);
			m_label.text = string.Empty;
		}
		#endregion
	}
}
