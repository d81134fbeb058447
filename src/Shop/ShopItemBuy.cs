using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shop
{
	/// <summary>
	/// ショップ購入アイテム.
	/// </summary>
	public class ShopItemBuy : MonoBehaviour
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
		public UI2DSprite spriteDisp;				//! 表示.

		/// <summary>
		/// The sprite get.
		/// </summary>
		public GameObject spriteGet ;					//! すでに持ってるよ.

		/// <summary>
		/// The label name.
		/// </summary>
		public UILabel labelName ;					//! 名前.

		/// <summary>
		/// The button check.
		/// </summary>
		public Common.CommonButton btnCheck ;		//! チェック.

		//! チェックのボタン名.
		private const string btnCheckName1 = "img_neo_check01" ;					// チェック.
		private const string btnCheckName2 = "img_neo_check02" ;					// チェックしてない.

		/// <summary>
		/// The button.
		/// </summary>
		public Common.CommonButton btn ;		//! ボタン.

		/// <summary>
		/// The label number.
		/// </summary>
		public UILabel labelPrice ;
		/// <summary>
		/// The ui drag scroll view check.
		/// </summary>
		public UIDragScrollView uIDragScrollViewCheck ;
		/// <summary>
		/// The ui drag scroll view bg.
		/// </summary>
		public UIDragScrollView uIDragScrollViewBg ;

		/// <summary>
		/// Inits the data.
		/// </summary>
		/// <param name="s">s.</param>
		/// <param name="si">Si.</param>
		public void InitData( Shop s , Data.ShopItemData si , UIScrollView sv )
		{
			shop = s ;
			shopItemData = si ;

			// ドラッグ対象の再設定.
			uIDragScrollViewCheck.scrollView = uIDragScrollViewBg.scrollView = sv ;

			// 同一アイテムを取得済みである場合.
			if( si.item_data.total_count > 0 )
			{
				spriteGet.SetActive( true ) ;
			}
			else
			{
				spriteGet.SetActive( false ) ;
			}

			// 表示.
			labelName.text = si.name.Replace( "<br>" , "\n" ) ;
			labelPrice.text = si.sell_price.ToString( "N0" ) ;

			// ローディングリング生成.
			loadingRings = NGUITools.AddChild( gameObject , Resources.Load( "Prefabs/Common/LoadingRings" ) as GameObject );
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			StartCoroutine( LoadDisp() ) ;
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

			using( WWW www = WWW.LoadFromCacheOrDownload(url,ver) )
			{
				yield return www;

				if ( www.error == null ) 
				{
					//アセットボンドル作成
					AssetBundle bundle = www.assetBundle;

					//アセットボンドルからアセット取得
					Texture2D tex = bundle.LoadAsset( bundleName ) as Texture2D;
					Rect rect = new Rect(0,0,tex.width,tex.height);

					tex.filterMode = FilterMode.Bilinear;
					spriteDisp.sprite2D = Sprite.Create( tex, rect, new Vector2(0.5f,0.5f), 1, 1, SpriteMeshType.FullRect );


					spriteDisp.MakePixelPerfect();
					spriteDisp.depth = 1 ;

					//ロードしたアセットバンドルをすべて開放する２つ目のメソッド
					bundle.Unload( false ) ;

					loadingRings.SetActive( false ) ;
				}
				else
				{
					// 画像が取れなかったので、警告を出して終了.
					Debug.Log( "ネットワークエラー　：" + bundleName + " not found" ) ;
				}
			}
		}

		/// <summary>
		/// Ons the clic event.
		/// </summary>
		public void OnClicCheck()
		{
			// 選択されていた場合.
			if( btnCheck.normalSprite == btnCheckName1 )
			{
				btnCheck.normalSprite = btnCheckName2 ;

				shop.SelectItemCart( this , false ) ;
			}
			// 未選択だった場合.
			else
			{
				btnCheck.normalSprite = btnCheckName1 ;

				shop.SelectItemCart( this , true ) ;
			}
		}
	}
}
