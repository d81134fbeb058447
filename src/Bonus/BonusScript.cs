using System.Collections.Generic;
using Data;
using UnityEngine;

namespace Bonus
{
	/// <summary>
	/// One page of the login bonus (an apology, a stamp card, a spot talk): shows its data, and
	/// when closed hands on to the BonusPopup's next page. A stamp card due today is stamped with
	/// the stamp button (login_stamp_receive/execute), and then its new stamp shows.
	/// </summary>
	public class BonusScript : MonoBehaviour
	{
		public UI2DSprite baseBgSprite;
		public UI2DSprite titleSprite;
		public UILabel textLabel;
		public UIPanel panel;
		public UIButton stampButton;
		public UIButton closeButton;
		public Transform stampGrid;

		private LoginStampData m_stampData;
		private List<Sprite> m_itemSprites;

		public void PopupDataSet(MandatoryDistData data, Sprite item, Sprite title, int depth)
		{
			_Open(depth, title);
			textLabel.text = data.description;
			m_itemSprites = new List<Sprite> { item };
			_ShowItems(1);
		}

		public void StampSheetDataSet(LoginStampData data, List<Sprite> itemSprites, bool isOption, int depth)
		{
			_Open(depth, null);
			m_stampData = data;
			m_itemSprites = itemSprites;
			textLabel.text = data.name;
			_ShowItems((int)data.received_count);
			stampButton.gameObject.SetActive(true);
			EventDelegate.Set(stampButton.onClick, OnClickStamp);
		}

		public void SpotDataSet(LoginStampData data, List<Sprite> itemSprites, Sprite title)
		{
			StampSheetDataSet(data, itemSprites, false, panel.depth);
			titleSprite.sprite2D = title;
		}

		public void StampSheetDataConfirm(LoginStampData data, List<Sprite> itemSprites, int depth)
		{
			_Open(depth, null);
			m_itemSprites = itemSprites;
			textLabel.text = data.name;
			_ShowItems((int)data.received_count);
		}

		/// <summary>
		/// Stamps today's stamp; the card shows it once the server has given the reward.
		/// </summary>
		public void OnClickStamp()
		{
			stampButton.gameObject.SetActive(false);
			var bonus = GetComponentInParent<BonusPopup>();
			bonus.RequestLoginStampReceiveExecute();
			_ShowItems((int)m_stampData.received_count + 1);
		}

		public void OnClickClose()
		{
			var bonus = GetComponentInParent<BonusPopup>();
			gameObject.SetActive(false);
			bonus.NextPopup();
		}

		private void _Open(int depth, Sprite title)
		{
			gameObject.SetActive(true);
			panel.depth = depth + 1;
			if (title != null) titleSprite.sprite2D = title;
			stampButton.gameObject.SetActive(false);
			EventDelegate.Set(closeButton.onClick, OnClickClose);
		}

		/// <summary>
		/// The card's items, stamped up to count (Item{i} with its Stamp mark).
		/// </summary>
		private void _ShowItems(int count)
		{
			for (int i = 0; i < m_itemSprites.Count; i++)
			{
				Transform item = stampGrid.Find("Item" + i);
				item.GetComponent<UI2DSprite>().sprite2D = m_itemSprites[i];
				item.Find("Stamp").gameObject.SetActive(i < count);
			}
		}
	}
}
