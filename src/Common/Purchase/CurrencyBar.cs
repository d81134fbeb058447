using UnityEngine;

namespace Common.Purchase
{
	/// <summary>
	/// The bar of the player's gems and coins shown over the scenes.
	/// </summary>
	public class CurrencyBar : MonoBehaviour
	{
		public static CurrencyBar SharedInstance { get; private set; }

		private void Awake()
		{
			SharedInstance = this;
		}

		private void OnDestroy()
		{
			if (SharedInstance == this) SharedInstance = null;
		}

		public void Dispose()
		{
			Destroy(gameObject);
		}
	}
}
