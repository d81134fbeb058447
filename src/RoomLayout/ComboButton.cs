/*
 * A thumbnail button for one saved combo inside a scroll view. It downloads the combo's image from
 * its URL, shows a loading ring meanwhile, and destroys the resulting texture and sprite when
 * replaced or destroyed. Depending on Toggle, a tap either flips the selection or only selects,
 * and ChangeSelected is raised whenever the state changes. DownloadThumbnail may be called before
 * Start: it stores the data, and Start then launches the download.
 */
using Common;
using UnityEngine;
using System;
using System.Collections;

namespace RoomLayout {

 /// <summary>
 /// コンボ保存/読込ボタン
 /// </summary>
 public class ComboButton : MonoBehaviour {
  
  const string _PREFAB_PATH               = "Prefabs/RoomLayout/ComboButton";
  const string _PREFAB_PATH_LOADING       = "Prefabs/Common/LoadingRings";

  [SerializeField] UISprite               _bgSprite;
  [SerializeField] UI2DSprite             _dispSprite;
  [SerializeField] CommonButton           _button;
  [SerializeField] UIDragScrollView       _dragScrollView;
  [SerializeField] UISprite               _whiteFrameSprite;
  [SerializeField] UISprite               _redFrameSprite;
  
  public event EventHandler               ChangeSelected = delegate {};

  /// <summary>
  /// 選択中か？
  /// </summary>
  public bool IsSelected {
   // Selection state lives only in whether the red frame object is active; there is no separate
   // flag.
   get { return _redFrameSprite.gameObject.activeSelf; }
   set { _redFrameSprite.gameObject.SetActive( value ); }
  }

  /// <summary>
  /// トグル選択モードになっているか？
  /// </summary>
  public bool Toggle { get; set; }

  /// <summary>
  /// コンボのデータ
  /// </summary>
  Data.ComboData _ComboData { get; set; }

  /// <summary>
  /// Start済みか？
  /// </summary>
  bool _IsStarted { get; set; }

  /// <summary>
  /// Start
  /// </summary>
  void Start() {
   
   // ボタン背景
   UIButton button = GetComponent<UIButton>();
   button.pressed  = Color.white;

   // ドラッグスクロールビュー
   UIDragScrollView dragScroll = GetComponent<UIDragScrollView>();
   dragScroll.scrollView       = transform.GetComponentInParent<UIScrollView>();
   if ( dragScroll.scrollView == null ) {
    Debug.LogError( "[ComboButton] ScrollViewが親階層に存在しない" );
   }

   // スタートフラグ
   _IsStarted = true;

   // サムネ画像のダウンロード
   StartCoroutine( _Download() );
  }

  /// <summary>
  /// Reset
  /// </summary>
  void Reset() {
   
   // ボタン背景
   UIButton button = GetComponent<UIButton>();
   // Reset runs in the editor, so the click handler is registered by method name on the UIButton
   // there rather than at runtime.
   button.onClick.Add( new EventDelegate( this, "_OnClickButton" ) );
  }

  /// <summary>
  /// 表示された時
  /// </summary>
  void OnBecameVisible() {
   Debug.Log( "[ComboButton] OnBecameVisible\n" );
  }

  /// <summary>
  /// ページから外れた時
  /// </summary>
  void OnBecameInvisible() {
   Debug.Log( "[ComboButton] OnBecameInvisible\n" );
  }

  /// <summary>
  /// 破棄された時
  /// </summary>
  void OnDestroy() {
   if ( _dispSprite.sprite2D != null ) {
    // The texture came from WWW and the sprite from Sprite.Create, so both are destroyed
    // explicitly here.
    GameObject.Destroy( _dispSprite.sprite2D.texture );
    GameObject.Destroy( _dispSprite.sprite2D );
    _dispSprite.sprite2D = null;
   }
  }

  /// <summary>
  /// ボタンのタップ後のイベント
  /// </summary>
  void _OnClickButton() {
   // In toggle mode every tap flips the state. Otherwise a tap only selects, and tapping an
   // already selected button does nothing and raises no event.
   if ( Toggle ) {
    IsSelected = !IsSelected;
    ChangeSelected( this, EventArgs.Empty );
   }
   else if ( !IsSelected ) {
    IsSelected = true;
    ChangeSelected( this, EventArgs.Empty );
   }
  }

  /// <summary>
  /// ゲームオブジェクトを出現させる
  /// </summary>
  public static ComboButton Show() {
   ComboButton blueprint  = Resources.Load<ComboButton>( _PREFAB_PATH );
   ComboButton comboButton = Instantiate( blueprint ) as ComboButton;
   return comboButton;
  }

  /// <summary>
  /// サムネ画像のダウンロードを開始
  /// </summary>
  public void DownloadThumbnail( Data.ComboData comboData ) {

   // ダウンロードするデータのセット
   _ComboData = comboData;

   // 画像が設定されていたら一旦破棄
   if ( _dispSprite.sprite2D != null ) {
    GameObject.Destroy( _dispSprite.sprite2D.texture );
    GameObject.Destroy( _dispSprite.sprite2D );
    _dispSprite.sprite2D = null;
   }

   // Before Start, the coroutine is not launched here; Start will run _Download with the stored
   // data.
   if ( !_IsStarted ) {
    return;
   }

   // サムネ画像のダウンロードを開始
   StartCoroutine( _Download() );
  }

  /// <summary>
  /// サムネイル画像をダウンロード
  /// </summary>
  IEnumerator  _Download() {
   
   // Null data or an empty URL leaves the button blank, and no loading ring is created.
   if ( _ComboData == null || string.IsNullOrEmpty( _ComboData.combo_image_url ) ) {
    yield break;
   }

   // ローディング表示
   UISprite loadingPrefab = Resources.Load<UISprite>( _PREFAB_PATH_LOADING );
   UISprite loadingSprite = Instantiate( loadingPrefab ) as UISprite;
   loadingSprite.transform.SetParent( transform, false );
   loadingSprite.depth    = 1;

   using ( var www = new WWW( _ComboData.combo_image_url ) ) {

    // ダウンロード完了まで待機
    yield return www;

    // エラーチェック
    Texture2D texture = null;
    if ( !string.IsNullOrEmpty( www.error ) ) {
     Debug.LogError( "[ComboButton] www.error : " + www.error + "\n" );
    }
    else if ( ( texture = www.texture ) == null ) {
     Debug.LogError( "[ComboButton] www.texture = null\n" );
    }
    else {
     // ボタンに表示
     Sprite sprite          = Sprite.Create( texture, new Rect( 0, 0, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
     _dispSprite.sprite2D   = sprite;
    }

    // ローディング表示を消す
    GameObject.Destroy( loadingSprite.gameObject );
   }
  }
 }
}
