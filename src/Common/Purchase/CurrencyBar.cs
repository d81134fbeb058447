using System;
using Data;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Common.Purchase
{
	/// <summary>
	/// What the bar shows.
	/// </summary>
	public enum BarViewMode
	{
		Default,
		Hide,
		GemOnly,
		CoinOnly,
	}

	/// <summary>
	/// Where the bar stands on the screen.
	/// </summary>
	public enum BarViewAnchorType
	{
		CenterTop,
		RightTop,
	}

	/// <summary>
	/// The bar of the player's gems and coins shown over the scenes. Home creates it once; it
	/// stays over the scenes that follow, each of which sets its mode and listens to its events.
	/// </summary>
	public class CurrencyBar : ViewBase
	{
		private const string PREFAB_PATH = "Prefabs/Common/Purchase/CurrencyBar";

		public static CurrencyBar SharedInstance { get; private set; }

		/// <summary>
		/// Raised with false when the gem shop opens over the scene and with true when it closes.
		/// </summary>
		public event Action<bool> SetEnabledButtonEvent;
		public event Action DidUpdateWalletData;
		public event Action<bool> DidBuyGem;

		private BarViewMode m_viewMode;
		private BarViewAnchorType m_anchorType;
		private WalletData m_wallet = new WalletData();

		/// <summary>
		/// Creates the bar (or takes the one already there) and asks the server for the wallet;
		/// didCreate tells whether that answer came.
		/// </summary>
		public static void Create(BarViewMode viewMode, BarViewAnchorType anchorType, Action<bool> didCreate)
		{
			CurrencyBar bar = SharedInstance;
			if (bar == null)
			{
				GameObject obj = GameObjectEx.LoadAndCreateObject(PREFAB_PATH);
				DontDestroyOnLoad(obj);
				bar = obj.GetOrAddComponent<CurrencyBar>();
			}
			bar.ViewMode = viewMode;
			bar.AnchorType = anchorType;
			bar.UpdateWallet(didCreate);
		}

		public BarViewMode ViewMode
		{
			get { return m_viewMode; }
			set
			{
				m_viewMode = value;
				GetScript<Transform>("Gem").gameObject.SetActive(value == BarViewMode.Default || value == BarViewMode.GemOnly);
				GetScript<Transform>("Coin").gameObject.SetActive(value == BarViewMode.Default || value == BarViewMode.CoinOnly);
			}
		}

		public BarViewAnchorType AnchorType
		{
			get { return m_anchorType; }
			set
			{
				m_anchorType = value;
				GetScript<Transform>("Anchor").SetLocalPositionX(value == BarViewAnchorType.RightTop ? 160 : 0);
			}
		}

		public int Gem
		{
			get { return (int)m_wallet.total_gem_count; }
		}

		public int Coin
		{
			get { return (int)m_wallet.coin_count; }
		}

		public string GemText
		{
			get { return Gem.ToString("N0"); }
		}

		public GachaTicketData[] GachaTicketList { get; private set; }

		/// <summary>
		/// Asks the server for the wallet and shows it; didUpdate tells whether the answer came.
		/// </summary>
		public void UpdateWallet(Action<bool> didUpdate = null)
		{
			var client = new WWWClient(this, StaticManager.URL_SHOP_GET_WALLET, false);
			client.AddData("crypt", WWWEncryption.EncryptWWW(new ShopGetWalletSend()));
			client.OnDone = www =>
			{
				var receive = WWWEncryption.DecryptWWW<ShopGetWalletReceive>(www.text);
				bool bSuccess = receive.result == StaticManager.WWW_STATUS_SUCCESS;
				if (bSuccess)
				{
					GachaTicketList = receive.gacha_ticket_wallet_data != null ? receive.gacha_ticket_wallet_data.gacha_ticket_list : null;
					UpdateFrom(receive.wallet_data);
				}
				if (didUpdate != null) didUpdate(bSuccess);
			};
			client.OnFail = www =>
			{
				if (didUpdate != null) didUpdate(false);
			};
			client.Request();
		}

		/// <summary>
		/// Shows a wallet a reply carried; with bRequest the server is asked again afterwards.
		/// </summary>
		public void UpdateFrom(WalletData wallet, bool bRequest = false, Action didUpdate = null)
		{
			if (wallet != null) m_wallet = wallet;
			_Refresh(bRequest, didUpdate);
		}

		/// <summary>
		/// Adds the coins an action earned; with bRequest the server is asked again afterwards.
		/// </summary>
		public void UpdateFrom(CoinGainData coinGain, bool bRequest = false, Action didUpdate = null)
		{
			if (coinGain != null) m_wallet.coin_count += coinGain.gain_count;
			_Refresh(bRequest, didUpdate);
		}

		/// <summary>
		/// Opens the gem shop over the scene: the scene's buttons are off until it closes, and what
		/// it reports of a purchase goes on as DidBuyGem.
		/// </summary>
		public void OpenGemShop()
		{
			if (SetEnabledButtonEvent != null) SetEnabledButtonEvent(false);
			View_GemBuyPop view = View_GemBuyPop.Create(null);
			view.DidBuyGem += bSuccess =>
			{
				if (DidBuyGem != null) DidBuyGem(bSuccess);
			};
			StartCoroutine(_WaitGemShopClosed(view));
		}

		private System.Collections.IEnumerator _WaitGemShopClosed(View_GemBuyPop view)
		{
			while (view != null) yield return null;
			if (SetEnabledButtonEvent != null) SetEnabledButtonEvent(true);
		}

		public override void Dispose()
		{
			SharedInstance = null;
			base.Dispose();
		}

		private void _Refresh(bool bRequest, Action didUpdate)
		{
			GetScript<UILabel>("Gem/LabelGem").text = GemText;
			GetScript<UILabel>("Coin/LabelCoin").text = Coin.ToString("N0");
			if (DidUpdateWalletData != null) DidUpdateWalletData();
			if (bRequest)
			{
				UpdateWallet(bSuccess => { if (didUpdate != null) didUpdate(); });
			}
			else if (didUpdate != null)
			{
				didUpdate();
			}
		}

		/// <summary>
		/// A new scene listens afresh: the handlers of the scene before are dropped, the buttons a
		/// scene turned off (CoinShop's) come back on, and the wallet is asked for again, so the new
		/// scene hears DidUpdateWalletData (Gacha waits for it).
		/// </summary>
		private void _SceneLoaded(Scene scene, LoadSceneMode mode)
		{
			IsEnableButton = true;
			SetEnabledButtonEvent = null;
			DidUpdateWalletData = null;
			DidBuyGem = null;
			UpdateWallet();
		}

		private void Awake()
		{
			SharedInstance = this;
			SetButtonMsg("BtnGem", OpenGemShop);
			SceneManager.sceneLoaded += _SceneLoaded;
		}

		private void OnDestroy()
		{
			SceneManager.sceneLoaded -= _SceneLoaded;
			if (SharedInstance == this) SharedInstance = null;
		}
	}
}
