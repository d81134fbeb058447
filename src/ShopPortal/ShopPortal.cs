using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

namespace ShopPortal
{
	/// <summary>
	/// ショップポータル.
	/// </summary>
	public class ShopPortal : MonoBehaviour
	{
		//! 読み込んだアプリ数.
		private int loadCnt ;

		//! 更新するかどうか.
		private bool enableUpdate ;

		//! アプリ数.
		private int bannerCount ;

		//! 表示するアプリ.
		private int nowBanner ;

		//! アプリ変更時間.
		private const float changeBannerTime = 5.0f ;

		//! カウント.	
		private float nowChangeBannerTime ;

		//! バナー.
		private List<Transform> bannerList ;

		//! 帯状の光.
		private List<CommonButton> lightList ;

		/// <summary>
		/// The center.
		/// </summary>
		public UICenterOnChild center ;

		//! バナー情報.
		private Data.BannerData[] bannerData ;

		//! バナー.
		public UI2DSprite spriteBanner ;

		/// <summary>
		/// The wrap content.
		/// </summary>
		public UIWrapContent wrapContent ;

		/// <summary>
		/// The grid light.
		/// </summary>
		public UIGrid gridLight ;

		/// <summary>
		/// The button light.
		/// </summary>
		public BtnLIght btnLight ;

		//! 課金割引バナー.
		public UI2DSprite spriteGemBanner ;
		public UILabel labelGem ;
		private bool updateFlag ;
		private Data.PaymentGetListReceive paymentGetList ;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			// 課金ボタンの有効.
			Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.GemOnly ;

			// BGMの鳴動.
			SingletonMonoBehaviour<BgmManager>.Instance.Play((int)BgmManager.Id.shopPortal, true);

			// ローディング数をクリア.
			loadCnt = 0 ;
			// 更新停止中.
			enableUpdate = false ; 
			// バナー格納用リスト.
			bannerList = new List<Transform>() ;
			// ライト格納用リスト.
			lightList = new List<CommonButton>() ;
			// 表示バナー番号初期化.
			nowBanner = 0 ;
			// カウント数を初期化.
			nowChangeBannerTime = 0.0f ;

			// コンポーネントの初期化(Inspecter上で設定できないので)
			center.onCenter = DragBanner ;

			// 課金終了時に呼ばれるイベント
			Common.Purchase.CurrencyBar.SharedInstance.DidBuyGem += ( bool bSuccess ) =>
			{
				// 成功したらバナーを取得し直す
				if ( bSuccess ) 
				{
					UpdateGemBanner () ;
				}
			} ;


			// バナー更新を行っていない.
			updateFlag = false;

			// バナー情報.
			PaymentGetList();
		}

		// 課金バナー更新
		public void UpdateGemBanner()
		{
			// バナー更新中.
			updateFlag = true ;

			// バナーリスト更新.
			PaymentGetList() ;
		}

		/// <summary>
		/// 課金割引バナーリストの要求.
		/// </summary>
		public void PaymentGetList()
		{
			WWWClient cWWW = new WWWClient( this, StaticManager.URL_PAYMENT_GET_LIST ,false );

			Data.PaymentGetListSend paymentGetList = new Data.PaymentGetListSend();

			// バナー情報を格納.
			cWWW.AddData( "crypt", WWWEncryption.EncryptWWW( paymentGetList ) ) ;

			// 応答時のイベントを登録.
			cWWW.OnDone = PaymentGetListDone;

			// サーバーへ送信開始.
			cWWW.Request();
		}

		/// <summary>
		/// 課金割引バナーリストの応答.
		/// </summary>
		public void PaymentGetListDone( WWW www )
		{
			// レスポンス情報
			Data.PaymentGetListReceive paymentGetList = WWWEncryption.DecryptWWW<Data.PaymentGetListReceive>(www.text, true) ;

			// 取得成功した場合.
			if ( paymentGetList.result == StaticManager.WWW_STATUS_SUCCESS )
			{
				this.paymentGetList = paymentGetList ;

				string campaignId = "000000" ;

				// キャンペーンが行われていたら.
				if ( paymentGetList.campaign_data != null )
				{
					campaignId = paymentGetList.campaign_data.campaign_id ;
				}

				// バナーDL開始
				StartCoroutine( GetGemBanner(campaignId) ) ;
			}
			else
			{
				GoToTitle(paymentGetList.result, paymentGetList.message);
			}
		}

		/// <summary>
		/// キャンペーンバナーの取得.
		/// </summary>
		/// <returns>The gem banner.</returns>
		public IEnumerator GetGemBanner(string campaignId)
		{
			// キャッシュ機能の起動待ち（ここで待たせるとDLする時に待たされるので、例外対応）
			while ( false == Caching.ready )
			{
				yield return null;
			}
			
			// 取得
			using(WWW www = new WWW(StaticManager.dlServerURL + "image/payment/banner/" + campaignId + "/banner_gem_" + campaignId + ".png"))
			{
				yield return www ;	// この台意は「取得完了するまで↑で待たせて、取得完了後に↓に進む台詞です。

				// エラー発生時はLogへ.
				if( www.error != null ){
					Debug.Log( www.error.ToString() ) ;
				}

				// 画像を切り替える.
				Texture2D tex = www.texture;
				spriteGemBanner.sprite2D = Sprite.Create( tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f), 1, 1, SpriteMeshType.FullRect );
				spriteGemBanner.MakePixelPerfect() ;

				// デフォルトパックは表示を切る.
				if( campaignId == "000000" )
				{
					labelGem.gameObject.SetActive( false ) ;
				}
				// 指定期間のバナーを表示.
				else
				{
					System.DateTime serverDate = new System.DateTime( 1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc ).AddSeconds( paymentGetList.campaign_data.end_date ).ToLocalTime();

					// 終了までの時間.
					labelGem.text = "[EB5F5F]" + serverDate.ToString("yyyy年MM月dd日HH:mm") + "[-][383C3C]まで[-]";
				}

				// バナー更新中,ではない場合.
				if( updateFlag == false )
				{
					// 問題ないのでリストの取得へ.
					ShopGetBannerList() ;
				}
			}
		}

		/// <summary>
		/// バナーリストの取得.
		/// </summary>
		private void ShopGetBannerList() 
		{
			//通信クラスのインスタンス化（コンストラクターにMonoScriptを渡すと、終了時にMonoScriptのOnDestoryが呼ばれます。）
			WWWClient cWWW = new WWWClient( this, StaticManager.URL_SHOP_GET_BANNER_LIST ,false );

			//暗号化するデータ
			Data.ShopGetBannerListSend send = new Data.ShopGetBannerListSend();

			// バナー情報を格納.
			cWWW.AddData( "crypt", WWWEncryption.EncryptWWW(send) ) ;

			//通信完了時に行うメソッドを登録
			cWWW.OnDone = ShopGetBannerListDone;

			//通信開始
			cWWW.Request();
		}

		/// <summary>
		/// バナーリストの応答.
		/// </summary>
		public void ShopGetBannerListDone( WWW www )
		{
			// レスポンス情報
			Data.ShopGetBannerListReceive banner = WWWEncryption.DecryptWWW<Data.ShopGetBannerListReceive>(www.text, true) ;

			// 取得成功した場合.
			if ( banner.result == StaticManager.WWW_STATUS_SUCCESS )
			{
				// ネットワークにある名前で一時データに保存.（ネットワークと比較する場合に使用）
				bannerCount = banner.rotate_banner_list.Length;
				bannerData = banner.rotate_banner_list ;

				// データ数がある場合.
				if( bannerCount > 0 )
				{
					StartCoroutine(GetBanner());
				}
				// データ数がない場合.
				else
				{
					// ロード空間を終了.
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
				}
			}
			else
			{
				GoToTitle(banner.result, banner.message);
			}
		}

		/// <summary>
		/// バナー取得.
		/// </summary>
		/// <returns>The http.</returns>
		private IEnumerator GetBanner()
		{
			// キャッシュ機能の起動待ち（ここで待たせるとDLする時に待たされるので、例外対応）
			while ( false == Caching.ready )
			{
				yield return null;
			}
			
			// 取得
			using(WWW www = new WWW(StaticManager.dlServerURL + "image/banner/" + bannerData[loadCnt].filename ))
			{
				yield return www ;	// この台意は「取得完了するまで↑で待たせて、取得完了後に↓に進む台詞です。

				// エラー発生時はLogへ.
				if( www.error != null ){
					Debug.Log( www.error.ToString() ) ;
				}

				// 画像を切り替える.
				Texture2D tex = www.texture;
				spriteBanner.sprite2D = Sprite.Create( tex, new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f), 1, 1, SpriteMeshType.FullRect );
				spriteBanner.MakePixelPerfect() ;

				// バナー表示.
				GameObject gm = NGUITools.AddChild( wrapContent.gameObject, spriteBanner.gameObject );
				gm.SetActive( true ) ;
				gm.name = loadCnt.ToString() ;

				// リストへ格納.
				bannerList.Add( gm.transform ) ;

				// URL設定.
				BtnBanner btnBanner = gm.GetComponent<BtnBanner>() ;
				btnBanner.link = bannerData[loadCnt].link ;
			}

			// インスペクタの設定をリセットしない為.
			btnLight.idx = loadCnt ;
			// ライト表示.
			GameObject gmLight = NGUITools.AddChild( gridLight.gameObject, btnLight.gameObject );
			gmLight.SetActive( true ) ;
			lightList.Add( gmLight.GetComponent<CommonButton>() ) ;

			// 処理数を加算.
			loadCnt++ ;

			// リソース数取得
			if( loadCnt < bannerCount )
			{
				// 別ルーチンを開始.
				StartCoroutine(GetBanner());
			}
			// リソース取得終了.
			else
			{
				// バナーを並べ直す.
				wrapContent.SortAlphabetically() ;
				gridLight.Reposition() ;

				// 特定ページの表示.
				SetPage(0);

				// ロード空間を終了.
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(EnabelUpdate);
			}
		}

		/// <summary>
		/// Enabels the update.
		/// </summary>
		public void EnabelUpdate()
		{
			enableUpdate = true ;
		}

		/// <summary>
		/// Drags the banner.
		/// </summary>
		/// <param name="obj">Object.</param>
		public void DragBanner( GameObject obj )
		{
			int banner = int.Parse( obj.name ) ;

			// 同じバナーだったら終わり.
			if( banner == nowBanner )
			{
				return ;
			}

			// 別のバナーが渡されたので切り替え.
			SetPage( banner ) ;
		}

		/// <summary>
		/// アプリ紹介の表示.
		/// </summary>
		public void SetPage( int no )
		{
			// カウントリセット.
			nowChangeBannerTime = 0.0f ;

			// もし表示バナー数を上回ったら頭へ戻す.
			if ( no >= bannerCount )
			{ 
				nowBanner = 0 ;
			}
			// もし0を下回ったら最後尾からにする.
			else if ( no < 0 )
			{
				nowBanner = bannerCount-1 ;
			}
			// そのまま渡す.
			else
			{
				nowBanner = no ;
			}

			// バナー重なっていないので、つぎのバナーを表示.
			center.CenterOn( bannerList[nowBanner].transform ) ;

			// ライトの表示.
			for( int i = 0; i < bannerCount; i++ )
			{
				// 表示バナーの場合.
				if( i == nowBanner )
				{
					lightList[i].isEnabled = false ;
				}
				// それ以外の場合.
				else
				{
					lightList[i].isEnabled = true ;
				}
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{
			// 更新可能な場合.
			if( enableUpdate )
			{
				// カウント数を加算.
				nowChangeBannerTime += Time.deltaTime ;

				// もし切り替え時間より上回っていたら次のバナーへ切り替える.
				if( nowChangeBannerTime > changeBannerTime )
				{
					SetPage( ++nowBanner ) ;
				}
			}
		}

		/// <summary>
		/// Raises the click gem banner event.
		/// </summary>
		public void OnClickGemBanner()
		{
			// ショップを開く
			Common.Purchase.CurrencyBar.SharedInstance.OpenGemShop () ;
		}

		/// <summary>
		/// Raises the click ticket event.
		/// </summary>
		public void OnClickTicket()
		{
			// ガチャチケット一覧を開く
			TicketListView ticketListView = TicketListView.Show( this.transform ) ;
			ticketListView.Setup( Common.Purchase.CurrencyBar.SharedInstance.GachaTicketList ) ;
			ticketListView.Depth = 30 ;
		}
		
		/// <summary>
		/// Backs the sean event.
		/// </summary>
		public void BackSean()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
				() =>
				{
					CLifeSceneManager.LoadTopScene() ;
				}
			);
		}

		/// <summary>
		/// Gachas the sean event.
		/// </summary>
		public void GachaSean()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
				() =>
				{
					CLifeSceneManager.LoadScene( "Gacha" ) ;
				}
			);
		}
		
		/// <summary>
		/// Shops the sean event.
		/// </summary>
		public void ShopSean()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
				() =>
				{
					CLifeSceneManager.LoadScene( "Shop" ) ;
				}
			);
		}
		
		/// <summary>
		/// Systems the trade scean event.
		/// </summary>
		public void SystemTradeScean()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
				() =>
				{
					CLifeSceneManager.LoadScene( "SystemTrade" ) ;
				}
			);
		}

		/// <summary>
		/// コインショップ.
		/// </summary>
		public void CoinShopScean()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(
				() =>
				{
					CLifeSceneManager.LoadScene( "CoinShop" ) ;
				}
			);
		}

		/// <summary>
		/// Titles the back.
		/// </summary>
		private void GoToTitle(uint result, string message)
		{
			// ポップアップ表示
			Popup popup = Popup.Show(message + "\n\n[error_code=" + result + "]", Common.PopupType.OK, 100, -5.0f);
			
			popup.OnClickOk += () =>
			{
				// ロード空間を開始.
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>{
					
					// エラーだったので、タイトルに戻る.
					CLifeSceneManager.LoadScene( "Title" ) ;
				});
			};
		}
	}
}
