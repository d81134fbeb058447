/*
 * Shows one NPC's card. InitData stores the data, fills in the name, relation and gift icon, then
 * draws hearts from the point total. The visit button hands the stored data to the garden.
 */
using UnityEngine;

namespace Garden{
	public class AnimalContents : MonoBehaviour {
		public Garden garden;
	
		public UI2DSprite spriteNPC;
		public UILabel labelName;
		public UISprite[] spriteHearts;
		public UILabel	 labelRelation;
		public GameObject spriteGift;
	
		Data.NpcData npcData;
		public Data.NpcData GetNpcData { get { return npcData; } }

		public UILabel	 labelMax;
		/// <summary>
		/// Point total that shows the max label; it is compared by exact equality.
		/// </summary>
		const uint heartMax = 500;

		public void InitData( Data.NpcData data ){
			npcData = data;

			labelName.text = npcData.name;
			labelRelation.text = "[関係] " + npcData.title;

			if( npcData.levelup_flag == 1 ){
				spriteGift.SetActive( true );
			}else{
				spriteGift.SetActive( false );
			}

			SetHeart();
		}

		void SetHeart(){
			for( int i=0; i < spriteHearts.Length; ++i ){
				// Heart i is shown when i is at most point/100 rounded down. For example, 230
				// points shows hearts 0 to 2: hearts 0 and 1 are full, and heart 2 gets num 30,
				// the second of five fill stages.
				if( i <= Mathf.FloorToInt( npcData.point/100f ) ){
					spriteHearts[i].gameObject.SetActive(true);

					int num = (int)npcData.point - i * 100;
					if( num < 25 ){
						spriteHearts[i].spriteName = "img_animallove01";
					}else if( num < 50 ){
						spriteHearts[i].spriteName = "img_animallove02";
					}else if( num < 75 ){
						spriteHearts[i].spriteName = "img_animallove03";
					}else if( num < 100 ){
						spriteHearts[i].spriteName = "img_animallove04";
					}else{
						spriteHearts[i].spriteName = "img_animallove05";
					}
				
				}else{
					spriteHearts[i].gameObject.SetActive(false);
				}
			}

			if( npcData.point == heartMax ){
				labelMax.gameObject.SetActive( true );
			}else{
				labelMax.gameObject.SetActive( false );
			}
		}

		public void OnClickVisit(){
			garden.AnimalIsland( npcData );
		}
	}
}
