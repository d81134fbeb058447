using UnityEngine;

namespace ShopPortal
{
	/// <summary>
	/// 帯状の光.
	/// </summary>
	public class BtnLIght : MonoBehaviour
	{
		//! 番号.
		public int idx ;
		public ShopPortal shopPortal ;
		public UIPlaySound uiPlaySound ;

		// Use this for initialization
		void Start () {
		}

		/// <summary>
		/// Raises the click event event.
		/// </summary>
		public void OnClickEvent()
		{
			shopPortal.SetPage( idx ) ;
			uiPlaySound.Play () ;
		}
	}
}
