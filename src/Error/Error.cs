/*
 * Shows the error scene chosen by StaticManager.errorScenesId. A version error shows update text
 * with a store button, and maintenance shows the server message with a title button; both use
 * panel Err0. A temporary ban shows the server message and any other id shows the stop label; both
 * use panel Err1. Start hides the currency bar and fades the scene in. OnClickEvent opens the
 * platform's store page for a version error, loads Title for maintenance, and does nothing for
 * other ids.
 */
using UnityEngine;
using Common;

namespace Error
{
	public class Error : MonoBehaviour {

		/// <summary>
		/// Err0 holds the version and maintenance layout; Err1 holds the ban and stop layout.
		/// </summary>
		public GameObject Err0;			// エラー0(その他アセット古い)
		public GameObject Err1;			// エラー1(メンテナンス中)

		public UISprite spriteTitle;	// タイトル
		public UILabel label0;			// エラーラベル
		public GameObject labelStop;	// メンテナンスラベル
		public UILabel LabelTemporaryStop; //一時停止
		public UILabel labelBtn;		// ボタンラベル

		void Start( )
		{
			// コインバーが表示されていたら消す
			Common.Purchase.CurrencyBar currencyBar = Common.Purchase.CurrencyBar.SharedInstance;
			// The currency bar can persist across scenes, so it is disposed here whenever one
			// exists.
			if (currencyBar != null) currencyBar.Dispose();
		
			//カレントバージョンが小さい
			if( StaticManager.errorScenesId == StaticManager.WWW_STATUS_ERR_VERSION )
			{
				Err0.SetActive( true );
				Err1.SetActive( false );
				spriteTitle.spriteName = "txt_update";
				label0.text = "[383C3C]遊ぶにはアプリをアップデートする\n必要があります。\n\nお手数ですがストアにて\n最新のバージョンに\nアップデートしてください。\n\n※アプリを削除せずに\nアップデートをしてください。[-]";
				labelBtn.text = "ストアへ";
			}

			//メンテナンス中
			else if( StaticManager.errorScenesId == StaticManager.WWW_STATUS_MAINTENANCE )
			{
				Err0.SetActive( true );
				Err1.SetActive( false );
				spriteTitle.spriteName = "txt_maintenance";
				label0.text = StaticManager.errorScenesMessage;
				labelBtn.text = "タイトルへ";
			}
			
			//一時停止
			else if( StaticManager.errorScenesId == StaticManager.WWW_STATUS_TEMPORARY_BAN )
			{
				Err0.SetActive( false );
				Err1.SetActive( true );
				LabelTemporaryStop.gameObject.SetActive(true);
				LabelTemporaryStop.text = StaticManager.errorScenesMessage;
			}
			// ゲームがストップされています。
			else
			{
				Err0.SetActive( false );
				Err1.SetActive( true );
				labelStop.SetActive( true );
			}

			LoadingManager.Instance.FadeOut( null );
		}
		
		//*********************************
		//ボタンのイベント
		//*********************************
		public void OnClickEvent()
		{

			//-----------------------------------------
			
			//アセットが古い
			if( StaticManager.errorScenesId == StaticManager.WWW_STATUS_ERR_VERSION )
			{
				//アンドロイドなら
				if( StaticManager.platform == "android" )
				{
					// The Android store page opens only when platform is exactly "android"; any
					// other value opens the iOS store page.
					Application.OpenURL( "https://play.google.com/store/apps/details?id=example.sample.app" );
				}
				//ios
				else
				{
					Application.OpenURL( "https://itunes.apple.com/jp/app/sample-app/id0000000000?l=ja&ls=1&mt=8" );
				}
			}
			
			//メンテナンス中
			else if( StaticManager.errorScenesId == StaticManager.WWW_STATUS_MAINTENANCE )
			{
				//Titleへ
				LoadingManager.Instance.FadeIn( () => CLifeSceneManager.LoadScene( "Title" ) );
			}
		}
	}
}
