/*
 * A color swatch button that passes its idx to Closet.ColorChange when clicked.
 */
namespace Closet{
	using UnityEngine;

	public class BtnColorChange : MonoBehaviour {
	
		public Closet closet;

		public UISprite uiSprite;
		public Common.CommonButton commonButton;

		public int idx;



		public void onClickEvent(){
			
			this.closet.ColorChange(this.idx);
			
		}
	}
}
