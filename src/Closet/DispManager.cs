/*
 * Backs one item tile in the closet display: the item's data, sprite, frame, new mark and a
 * rest/total count label, with clicks passed to the closet. init stores the closet and hides the
 * parts. InitLabelCnt then sets both counts and UpLabelCnt shifts the rest count, each rewriting
 * the label and its color.
 */
namespace Closet
{
    using UnityEngine;

    using Common;
	using Data;

	/// <summary>
	/// DispManager
	/// </summary>
	public class DispManager : MonoBehaviour
	{
		Closet closet = null;
		public GameObject gm;
		public UI2DSprite dispSp;
		public UISprite frameSp;
		public UISprite newSp;
		public ItemData avatarItemData;					//アバターアイテムデータ
		public UIDragScrollView uiDragScrollView;		//アバター選択制御
		public UILabel labelCnt;						//スタンプ枠/チケット枠　枚数
		public int totalCnt;
		public int restCnt;
		public GameObject loadingRings;					//ロードリング
		public ItemScrollControl itemScrollControl;		//展示スクロール制御

		/// <summary>
		/// 初期化
		/// </summary>
		public void init(Closet c)
		{
			gm = gameObject;
			closet = c;
			dispSp.gameObject.SetActive(false);
			frameSp.gameObject.SetActive(false);
			newSp.gameObject.SetActive(false);
			labelCnt.gameObject.SetActive(false);
			loadingRings.gameObject.SetActive(false);
			NGUITools.AddChild(loadingRings, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);
		}

		/// <summary>
		/// RestCountの初期化
		/// </summary>
		public void InitLabelCnt(int rCnt, int tCnt)
		{
			totalCnt = tCnt;
			restCnt = rCnt;
			// The label reads "rest / total"; InitLabelCnt(3, 5) gives "3 / 5".
			labelCnt.text = restCnt.ToString() + " / " + totalCnt.ToString();
			SetLabelCntColor();
		}

		/// <summary>
		/// RestCountの加算
		/// </summary>
		public void UpLabelCnt(int cnt)
		{
			// cnt may be negative: 3 + (-1) with a total of 5 gives "2 / 5", with no clamp at zero
			// or at the total.
			restCnt = restCnt + cnt;
			labelCnt.text = restCnt.ToString() + " / " + totalCnt.ToString();
			SetLabelCntColor();
		}

		/// <summary>
		/// RestCountの色調整
		/// </summary>
		private void SetLabelCntColor()
		{
			// Only a rest count of exactly zero gets the first color; every other value gets the
			// second.
			if (restCnt == 0)
			{
				labelCnt.color = StringExt.ToColor("eb5f5f");
			}
			else
			{
				labelCnt.color = StringExt.ToColor("383838");
			}
		}

		/// <summary>
		/// コールバック
		/// </summary>
		public void OnClickEvent()
		{
			if (restCnt > 0)
			{
				closet.ChangeClothes(this);
			}
            else if( frameSp.gameObject.activeSelf == true ) {
				closet.ChangeClothes(this);
            }
		}
	}
}
