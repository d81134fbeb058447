using UnityEngine;
using System.Collections;

namespace Shop
{
	/// <summary>
	/// ショップアイテム.
	/// </summary>
	public class ShopItem : MonoBehaviour
	{
		/// <summary>
		/// The shop.
		/// </summary>
		public Shop shop ;			//! ショップ.

		/// <summary>
		/// The shop item data.
		/// </summary>
		public Data.ShopItemData shopItemData ;					//! データ.

		/// <summary>
		/// The loading rings.
		/// </summary>
		private GameObject loadingRings ;			//! ローディングリング.

		/// <summary>
		/// The disp sp.
		/// </summary>
		public UI2DSprite dispSp ;					//! 表示.

		/// <summary>
		/// The price.
		/// </summary>
		public GameObject price ;					//! 説明.

		/// <summary>
		/// The label price.
		/// </summary>
		public UILabel labelPrice ;				//! 値段.

		/// <summary>
		/// The sprite new.
		/// </summary>
		public UISprite spriteNew ;				//! あたらしいアイテムだよ.

		/// <summary>
		/// The sprite select.
		/// </summary>
		public UISprite spriteSelect ;				//! たべちゃいだよ.

		//! set.
		public UILabel labelPrice2 ;				//! 値段.
		public UISprite SpriteDiscount ;			//! 割引.

		/// <summary>
		/// The routine.
		/// </summary>
		private IEnumerator routine ;			//! 表示用ルーチン.

		/// <summary>
		/// The www.
		/// </summary>
		private WWW www ;

		/// <summary>
		/// Inits the data.
		/// </summary>
		/// <param name="sData">S data.</param>
		public void InitData( Data.ShopItemData sData )
		{
			shopItemData = sData ;

			loadingRings = NGUITools.AddChild( gameObject , Resources.Load( "Prefabs/Common/LoadingRings" ) as GameObject );

			// 表示していない.
			price.SetActive( false ) ;
			spriteNew.gameObject.SetActive( false ) ;
			spriteSelect.gameObject.SetActive( false ) ;

			routine = LoadDisp() ;
			StartCoroutine( routine ) ;
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		void OnEnable()
		{
			// 表示実行中のルーチンがあったらリトライ.
			if( routine != null )
			{
				StartCoroutine( ReTry() ) ;
			}
		}

		/// <summary>
		/// Res the try.
		/// </summary>
		/// <returns>The try.</returns>
		IEnumerator ReTry()
		{
			// DLが終わるまで待つ.
			yield return www;

			// ルーチン起動
			StartCoroutine( routine ) ;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy()
		{
			// ルーチンが止まっていたら、DLしたアセットバンドルを解放.
			if( routine != null && www != null && www.isDone && www.error == null && www.assetBundle != null )
			{
				www.assetBundle.Unload( true ) ;
			}
		}

		/// <summary>
		/// ディスプレイの表示.
		/// </summary>
		/// <returns>The disp.</returns>
		IEnumerator LoadDisp()
		{
			// キャッシュ機能の起動待ち（ここで待たせるとDLする時に待たされるので、例外対応）
			while ( false == Caching.ready )
			{
				yield return null;
			}

			// 各バージョンの格納.
			int ver = 0;
			string bundleName = string.Empty;
			string url;

			// アバターアイテムの場合.
			if( shopItemData.item_type == (uint)Common.GachaItemType.AVATAR_ITEM )
			{
				// 取得バンドル名を作る.
				bundleName = shopItemData.item_data.item_id + "_disp" ;
				url = Common.StaticManager.bundleURL + "avatar/v" + shopItemData.item_data.bundle_version + "/avatar_" + bundleName;

				// バンドルバージョンの設定
				ver = (int)shopItemData.item_data.bundle_version ;
			}
			// それ以外の場合.
			else
			{
				// 取得バンドル名を作る.
				bundleName = shopItemData.shop_item_id + "_disp" ;
				url = Common.StaticManager.bundleURL + "shop/v" + shopItemData.bundle_version + "/shop_" + bundleName;

				// バンドルバージョンの設定
				ver = (int)shopItemData.bundle_version ;
			}

			using( www = WWW.LoadFromCacheOrDownload(url,ver) )
			{
				while ( !www.isDone )
				{
					yield return www;
				}

				if ( www.error == null ) 
				{
					//アセットボンドル作成
					AssetBundle bundle = www.assetBundle;

					//アセットボンドルからアセット取得
					Texture2D tex = bundle.LoadAsset( bundleName ) as Texture2D;
					Rect rect = new Rect(0,0,tex.width,tex.height);

					tex.filterMode = FilterMode.Bilinear;
					dispSp.sprite2D = Sprite.Create( tex, rect, new Vector2(0.5f,0.5f), 1, 1, SpriteMeshType.FullRect );


					dispSp.MakePixelPerfect();
					dispSp.depth = 0 ;

					//ロードしたアセットバンドルをすべて開放する２つ目のメソッド
					bundle.Unload( false ) ;

					loadingRings.SetActive( false ) ;

					// ためしにぬりえの場合.
					if( shopItemData.item_type == (uint)Common.GachaItemType.TEMPOTEST )
					{
						labelPrice2.text = shopItemData.sell_price.ToString() ;
						SpriteDiscount.spriteName = "img_setdiscount_" + shopItemData.discount_rate.ToString() ;
						labelPrice.text = "[s]"+shopItemData.normal_price.ToString()+"[/s]" ;
						Common.TransformExt.SetLocalPositionY( price.transform ,  -120.0f ) ;
					}
					else
					{
						labelPrice.text = shopItemData.normal_price.ToString() ;
						Common.TransformExt.SetLocalPositionY( price.transform ,  -5.0f ) ;
					}

					// 説明表示.
					price.SetActive( true ) ;

					// 最近追加.
					// もしくはアバターアイテム.
					if( shopItemData.new_arrival_flag == 1 )
					{
						spriteNew.gameObject.SetActive( true ) ;
						spriteNew.spriteName = "img_thum_new" ;
					}
					else if( shopItemData.item_type == (uint)Common.GachaItemType.AVATAR_ITEM )
					{
						spriteNew.gameObject.SetActive( false ) ;
					}
					else
					{
						// セール画像を表示.
						spriteNew.gameObject.SetActive( true ) ;
						spriteNew.spriteName = "img_thum_sale" ;
					}

					spriteSelect.gameObject.SetActive( false ) ;
					gameObject.SetActive( true ) ;
				}
				else
				{
					// 画像が取れなかったので、警告を出して終了.
					Debug.Log( "ネットワークエラー　：" + bundleName + " not found" ) ;
				}
			}

			// ルーチンの掃除
			routine = null ;
		}

		/// <summary>
		/// Ons the clic event.
		/// </summary>
		public void OnClicEvent()
		{
			shop.CheckItem( this ) ;
		}
	}
}
