/*
 * Popup for a reward tied to a member count, showing a title sprite, the remaining count, the item
 * name with its count, and either the gem sprite or the supplied icon. Closing invokes the
 * callback and then destroys the popup at once, with no close animation.
 */
using UnityEngine;
using System;
using Data;
using Config;

namespace Garden
{
	public class View_GardenMembersCntRewardPop : ViewBase
	{
		private UISprite m_sptGemPop;
		private UI2DSprite m_sptOtherPop;
		private UILabel m_labelRest;
		private UILabel m_labelItemName;

		private Action m_didClose;

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="data">Array item.</param>
		/// <param name="didClose">Did close.</param>
		public void Init(WinItemData data, int remainCnt, Sprite sptTitle, Sprite sptIcon = null, Action didClose = null)
		{
			m_didClose = didClose;
			CreateView(data, remainCnt, sptTitle, sptIcon);

			// UI Event
			EventDelegate.Add(GetScript<UIButton>("BtnClose").onClick, DidTapClose);
		}

		private void CreateView(WinItemData data, int remainCnt, Sprite sptTitle, Sprite sptIcon)
		{
			GetScript<UI2DSprite>("SpriteTitle").sprite2D = sptTitle;

			RewardType type = (RewardType)data.type;
			m_sptGemPop.gameObject.SetActive(type == RewardType.Gem);
			m_sptOtherPop.gameObject.SetActive(type != RewardType.Gem);
			// The remaining count is shown inline, e.g. 3 becomes "残り3回".
			m_labelRest.text = "残り" + remainCnt + "回";
			// "<br>" markers are stripped and the count goes on a second line, e.g. "Hat" with
			// count 1 becomes "Hat\n×1".
			m_labelItemName.text = data.name.Replace("<br>", string.Empty) + "\n×" + data.count.ToString();

			switch (type)
			{
				case RewardType.Gem:
					break;
				
				case RewardType.Avatar:
				case RewardType.Interior:
					// Only Avatar and Interior set an icon; other non-gem types show the icon
					// sprite without assigning one.
					m_sptOtherPop.GetComponent<UI2DSprite>().sprite2D = sptIcon;
					break;

				case RewardType.GachaTicket:
					break;
			}
		}

		#region UIEvent

		// ボタン実行：閉じる
		private void DidTapClose()
		{
			if (m_didClose != null)
			{
				m_didClose();
			}
			
			Destroy(gameObject);
		}

		#endregion

		#region MonoBehaviourMethod
		/// <summary>
		/// Both sprites start hidden and both labels empty until CreateView fills them.
		/// </summary>
		void Awake()
		{
			m_sptGemPop = GetScript<UISprite>("SpriteJem");
			m_sptOtherPop = GetScript<UI2DSprite>("SpriteDisp");
			m_labelRest = GetScript<UILabel>("LabelRest");
			m_labelItemName = GetScript<UILabel>("LabelItemName");

			m_sptGemPop.gameObject.SetActive(false);
			m_sptOtherPop.gameObject.SetActive(false);
			m_labelRest.text = string.Empty;
			m_labelItemName.text = string.Empty;
		}
		#endregion
	}
}
