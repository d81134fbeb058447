using UnityEngine;

namespace ShopPortal
{
	/// <summary>
	/// バナー.
	/// </summary>
	public class BtnBanner : MonoBehaviour
	{
		//! リンクURL.
		public string link ;

		/// <summary>
		/// Raises the click event event.
		/// </summary>
		public void OnClickEvent()
		{
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(
				() =>
				{
					Common.CLifeSceneManager.LoadScene( link ) ;
				}
			);
		}
	}
}
