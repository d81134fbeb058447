/*
 * Holds three reusable views: a gem reward pop-up, a full-screen dimming overlay faded with a
 * TweenAlpha, and a paged slideshow of downloaded images. The gem pop-up works like the coin
 * pop-up and also sets its panel depth. The overlay shows by activating and fading in, and hides
 * by fading out and deactivating when the fade ends. The slideshow downloads its URLs one at a
 * time, builds a page per image under a UIWrapContent, adds one indicator light per page, and
 * keeps the lights in step with the centred page.
 */
namespace Common
{
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/**
 * @brief	ジェム獲得ポップアップView
 * 			使用用途は増えるかねー
 */
public class View_GainGemPopup : ViewBase
{
	Action	m_didClose;

	/**
	 * @brief	生成
	 */
	public static View_GainGemPopup
	Create( string caution, int gem, int depth = 55, Action didClose = null )
	{
		GameObject obj	= GameObjectEx.LoadAndCreateObject( "Prefabs/Common/View_GainGemPopup" );
		// Unlike the coin pop-up, this uses GetComponent, so the prefab must already carry this
		// script.
		View_GainGemPopup script	= obj.GetComponent<View_GainGemPopup>();
		script.InitInternal( caution, gem, depth, didClose );
		return script;
	}

	/**
	 * @brief	初期化
	 */
	void
	InitInternal( string caution, int gem, int depth, Action didClose )
	{
		// depth is written to this object's own UIPanel; it is 55 unless the caller passes another
		// value.
		m_didClose	= didClose;

		// 獲得できる、やな
		this.GetScript<UILabel>("CautionLabel").text	= caution;
		// A gem count of 0 shows a generic quest-complete message; any other count is printed in
		// front of the gained text, for example "30ジェム獲得したよ♪".
		this.GetScript<UILabel>("GainGemLabel").text	= ( gem == 0 ) ? "クエスト達成！\nジェムが貰えるよ♪" : gem.ToString () + "ジェム獲得したよ♪";

		// おｋ
		this.GetScript<UIButton>("BtnClose").SetOnClickMethod( DidTapClose );
		
		// 深さ
		this.GetComponent<UIPanel>().depth	= depth;

		// アニメ再生
		this.IsEnableButton	= false;
		this.PlayAnimation( "anim_pop_open", delegate(){
			this.IsEnableButton	= true;
		});
	}

	/**
	 * @brief	閉じるされた
	 */
	void
	DidTapClose()
	{
		this.PlayAnimation( "anim_close_pop", delegate(){
			if( m_didClose != null ){
				m_didClose();
			}
		});
	}

	void
	PlayAnimation( string animName, Action didEnd )
	{
		this.StartCoroutine( PlayAnimationProc( animName, didEnd ) );
	}

	/**
	 * @brief	アニメを再生させます
	 */
	IEnumerator
	PlayAnimationProc( string animName, Action didEnd )
	{
		var anim	= this.GetComponent<Animation>();
		anim.Play( animName );

		yield return null;

		while( anim.isPlaying ){
			yield return null;
		}

		// Every caller in this class passes a delegate, so didEnd is invoked without a null check.
		didEnd();
	}
}
}

/**
 * とぅいーんアルファ忘れず使ってねー
 */
public class View_PanelModal : ViewBase
{
	TweenAlpha	m_tween;
	UISprite	m_sptBG;

	/** 表示判定 */
	public bool IsEnable
	{
		set
		{
			// The object is activated before the fade-in, since the tween cannot run on an
			// inactive object. Hiding only reverses the tween, and OnFinishedModal does the
			// deactivation.
			if( value ){
				
				this.gameObject.SetActive( true );
				m_tween.PlayForward();
			}else{
				m_tween.PlayReverse();
			}
		}	
		
		// This reports the active state, which stays true while the fade-out is still running.
		get{ return this.gameObject.activeSelf; }
	}

	/** 生成 */
	public static View_PanelModal Create()
	{
		UnityEngine.GameObject obj	= GameObjectEx.LoadAndCreateObject( "Prefabs/Common/PanelModal" );
		View_PanelModal script	= obj.GetOrAddComponent<View_PanelModal>();
		script.InitInternal();

		return script;
	}

	/** 初期化 */
	void
	InitInternal()
	{
		m_tween		= this.GetScript<TweenAlpha>( "SpriteModal" );
		m_sptBG		= this.GetScript<UISprite>( "SpriteModal" );
		// The overlay starts transparent and inactive, so the first show fades in from nothing.
		m_sptBG.alpha	= 0;
		this.gameObject.SetActive( false );

		// トゥイーンのコールバックをhookします
		EventDelegate.Add( m_tween.onFinished, OnFinishedModal );
	}

	void
	OnFinishedModal()
	{
		// The finish callback runs after both directions. A low alpha means a fade-out just ended,
		// so the overlay is deactivated; after a fade-in it stays active.
		if( m_sptBG.alpha < 0.5f ){
			this.gameObject.SetActive( false );
		}
	}
}
namespace Common
{
using System;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;



//========================================
// 
//----------------------------------------
/**
 * @brief	スライドスクロールウィンドウView
 */
public class
View_SlideScrollPop : ViewBase
{
	string[]		m_urlList;						//!< URLリスト

	UICenterOnChild	m_centerOnChild;
	UIWrapContent	m_wrapContent;

	Action			m_didClose;
	bool			m_bCloseDestroy;				//!< クローズ時に破棄するか

	/// <summary>
	/// Both lists follow URL order with failed downloads skipped, so an index into m_panelObjList
	/// is the page number used by the lights.
	/// </summary>
	List<Sprite>	m_sptList	= new List<Sprite>();
	List<GameObject>	m_panelObjList	= new List<GameObject>();	

//========================================
//	
//----------------------------------------
	/**
	 * @brief	生成
	 */
	public static View_SlideScrollPop
	Create( string headerText, string[] urls, System.Action didClose = null, bool bCloseDestroy = true )
	{
		GameObject obj	= GameObjectEx.LoadAndCreateObject( "Prefabs/Common/View_SlideScrollPop", null );
		View_SlideScrollPop script	= obj.GetOrAddComponent<View_SlideScrollPop>();
		
		script.InitInternal( headerText, urls, didClose, bCloseDestroy );

		return script;
	}
	
	/**
	 * @brief	初期化
	 */
	void
	InitInternal( string headerText, string[] urls, System.Action didClose, bool bCloseDestroy )
	{
		m_didClose		= didClose;
		m_bCloseDestroy	= bCloseDestroy;

		m_wrapContent	= this.GetScript<UIWrapContent>("WrapContent");

		this.GetScript<UILabel>("LabelHeadar").text	= headerText;
		EventDelegate.Add(this.GetScript<CommonButton>("BtnlClose").onClick,	DidTapClose	);
		
		m_urlList	= urls;		//!< url記憶
		// The download starts right away from Create; pages appear only once every URL has been
		// tried.
		CreateSpritePanels();	//!< パネルの生成	
	}
//========================================
//	
//----------------------------------------
	/**
	 * @brief	ダウンロードしてpanelを作成
	 */
	void
	CreateSpritePanels()
	{
		// OnEnable also calls this when the pages have not been built yet.
		this.StartCoroutine("CreateListProc");
	}

	/**
	 * @brief	ダウンロードしてpanelを作成するproc
	 */
	IEnumerator
	CreateListProc()
	{		
		yield return DownloadSpriteList();

		// If no image was obtained, no pages, lights or centring are set up.
		if( m_sptList.Count <= 0 ){
			Debug.LogError("[View_SlideScrollPop] CreateListProc Error!! : not found page.");
			yield break;
		}
		
		// リストアイテムを作成
		for( int i = 0; i < m_sptList.Count; i++ ){

			// リストアイテムを生成
			GameObject panelObj	= GameObjectEx.LoadAndCreateObject( "Prefabs/Common/ListItem_SlideScroll", m_wrapContent.gameObject );

			panelObj.GetComponent<UI2DSprite>().sprite2D	= m_sptList[i];
			
			// Appending the sibling index gives each page a distinct name, which
			// SortAlphabetically orders and CallbackCenterOnChild matches to find the page number.
			panelObj.name	+= panelObj.transform.GetSiblingIndex();	

			// 記憶しておく
			m_panelObjList.Add( panelObj );
		}

		// ソートしておく
		m_wrapContent.SortAlphabetically();

		m_centerOnChild	= this.GetScript<UICenterOnChild>( "WrapContent" );
		m_centerOnChild.onCenter	= CallbackCenterOnChild;


		CreateLightButtonList();

		// 先頭を合わせる
		Recenter();
	}

	/**
	 * @brief	ライトボタンの作成
	 */
	void
	CreateLightButtonList()
	{
		// Lights appear only for two or more pages; with a single page its collider is turned off
		// so it cannot be dragged.
		if( m_panelObjList.Count > 1 ){
			
			UIGrid gridLight	= this.GetScript<UIGrid>("GridLight");
		
			for( int i = 0; i < m_panelObjList.Count; i++ ){
			
				// 作成
				GameObject obj	= GameObjectEx.LoadAndCreateObject( "Prefabs/Common/ListItem_SlideScrollLight", gridLight.gameObject );
				ListItem_SlideScrollLight script	= obj.GetOrAddComponent<ListItem_SlideScrollLight>();
				// Each light receives its sibling index, which CallbackDidTapLight uses as an
				// index into m_panelObjList.
				script.Init( obj.transform.GetSiblingIndex(), CallbackDidTapLight );
			}
			
			gridLight.Reposition();
		}else{
			// sp1ページだったら押せないようにしておく
			BoxCollider[] cols	= m_wrapContent.gameObject.GetComponentsInChildren<BoxCollider>();
			cols[0].enabled	= false;
		}
	}

	/**
	 * @brief	棄却された
	 */
	void
	DidTapClose()
	{
		// With m_bCloseDestroy the view is disposed, otherwise only hidden so it can be shown
		// again; didClose runs after either.
		if( m_bCloseDestroy ){
			this.Dispose();
		}else{
			this.gameObject.SetActive( false );
		}

		if( m_didClose != null ){
			m_didClose();
		}
	}
//========================================
//	
//----------------------------------------
	/**
	 * @brief	センター位置のオブジェクトがきまったら起動してくれる
	 */
	void
	CallbackCenterOnChild( GameObject centeredObj )
	{
		// どのページを表示してるかを割り出し
		int		page	= 0;
		
		// The page is found by matching names and stays 0 when nothing matches.
		for( int i = 0; i < m_panelObjList.Count; i++ ){
			if( m_panelObjList[i].name == centeredObj.name ){
				page	= i;
				break;
			}
		}

		Debug.Log("[View_SlideScrollPop] CallbackCenterOnChild : page=" + page);

		// ライトボタンを更新
		var itemList	= this.GetScript<UIGrid>("GridLight").GetChildList();
		for( int i = 0; i < itemList.Count; i++ ){

			CommonButton script	= itemList[i].GetComponent<CommonButton>();
			// The current page's light is disabled and drawn in the Disabled state while the
			// others stay tappable; for example, on page 2 of 4, light 2 is greyed out and lights
			// 0, 1 and 3 are normal.
			UIButtonColor.State	st	= ( i == page ) ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal;
			script.isEnabled		= script.enabled	= ( i != page );
			script.SetState( st, false );
		}
	}

	/**
	 * @brief	ライトボタンが押された
	 */
	void
	CallbackDidTapLight( int index )
	{
		m_centerOnChild.CenterOn( m_panelObjList[ index ].transform );
	}
//========================================
//	
//----------------------------------------
	/**
	 * @brief	画像をリストにダウンロードしていく
	 */
	IEnumerator
	DownloadSpriteList()
	{
		m_sptList.Clear();		//!< 一応空にしておく

		bool	bLoad	= false;	//!< ダウンロード中判定
		
		// Downloads run one at a time: bLoad is set before each request and cleared by its
		// callback, so the next URL waits until the previous one reports.
		for( int i = 0; i < m_urlList.Length; i++ ){

			// ダウンロード中はフリーズさせておく
			while( bLoad ){
				yield return null;
			}

			bLoad			= true;
			this.StartCoroutine( DownloadSprite( m_urlList[i], delegate( Sprite spt ){
				if( spt != null ){
					m_sptList.Add( spt );
				}
				bLoad	= false;
			}) );
		}
		
		// 設定が完了するのを待ちます
		while( bLoad ){
			yield return null;
		}

		Debug.Log("[View_SlideScrollPop] DownloadSpriteList : Download Complete.");
	}
	
	/**
	 * @brief	ダウンロードしてくるproc
	 */
	IEnumerator
	DownloadSprite( string url, Action<Sprite> didLoad )
	{
		using( var www = new WWW(url) ){
			
			// Wait for download to complete
			while( !www.isDone && string.IsNullOrEmpty(www.error) ){
				yield return null;
			}
			
			// 404
			if( !string.IsNullOrEmpty(www.error)
			){
				// A 403, 404 or "not found" error passes null on, so that page is skipped. Any
				// other error shows a pop-up whose OK fades out and loads the Title scene.
				Debug.LogWarning ("[View_SlideScrollPop] DownloadSprite Warning!! : <WWW> url = " + www.url + "\n" + www.error );

				// とりあえずエラーにする
				if( www.error.Contains("403") || www.error.Contains("404") || www.error.Contains("not found") ){
					if( didLoad != null ){
						didLoad( null ); 	// spriteにnullが来ればスルー
					}
				}else{
					// IO errorを抜けたから、TITLE帰還
					Popup popup = Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", PopupType.OK, 250, -5f);
					popup.OnClickOk += () => {
						SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(delegate {
							CLifeSceneManager.LoadScene("Title");
						});
					};
				}
				yield break;
			}
			
			// できてたらSpriteを作って渡す
			Texture2D tex	= www.texture;
			Sprite spt	= Sprite.Create( tex, new Rect( 0f, 0f, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ) );


			if( didLoad != null ){
				didLoad( spt );
			}
		}

	}
//========================================
//	
//----------------------------------------
	/**
	 * @brief	先頭位置に戻しておきます
	 */
	void
	Recenter()
	{
		// 1ページしかないなら、このスコープチェックを入れる
		if( m_urlList == null || m_panelObjList.Count <= 1 ){ return; }
		
		// With one page or none there are no lights and nothing to page to, so the early return
		// above skips centring.
		Debug.Log( "[View_SlideScrollPop] Recenter : Center On First Child.");

		// 毎回一番上に合わせます
		m_centerOnChild.CenterOn( m_panelObjList[ 0 ].transform );
	}


	/**
	 * @brief	再表示したタイミングで再センタリングしていきます。
	 * 			ラベルの幅の関係でズレているのでその対応です
	 */
	void
	OnEnable()
	{
		// If OnEnable runs before InitInternal has stored the URLs, it does nothing.
		if( m_urlList == null ){ return; }

		// Without pages the download is started again. With more than one page, centring is
		// deferred through Invoke so it runs after the layout has changed.
		if( m_panelObjList.Count <= 0 ){
			// もしかしてstart開始まで終わってない

			Debug.Log( "[View_SlideScrollPop] OnEnable : Looks like sprite download done not yet.call CreateSpritePanels." );
			CreateSpritePanels();
			return;
		}else{

			// 1ページしかないなら、センタリングはしない
			if( m_panelObjList.Count > 1 ){
				// Invokeを使ってレイアウトを変更した後に先頭位置を合わせるようにします
				this.Invoke( "Recenter", 0.001f );
			}
		}
	}
}
}
