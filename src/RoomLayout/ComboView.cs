/*
 * Paged list of combo buttons, used either to load or to delete combos. Initialize tears down
 * earlier pages, sets the mode and header, and builds pages of four buttons placed 640 units
 * apart. It wires each button's ChangeSelected into _SelectedButtonList. In Load mode the list
 * holds at most one button and the previous one is deselected. In Delete mode buttons are toggles
 * and every selected button is kept. Start must run before Initialize because Start creates the
 * lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

namespace RoomLayout {

 /// <summary>
 /// 家具コンボ一覧ビュー
 /// </summary>
 public class ComboView : MonoBehaviour {

  [SerializeField] UISprite               _headerTitleSprite;
  [SerializeField] UIScrollView           _scrollView;

  public event EventHandler               Close = delegate {};

  public FooterComboViewMode              Mode { get; private set; }

  List<GameObject>                        _PageList { get; set; }
  List<ComboButton>                       _SelectedButtonList { get; set; }

  /// <summary>
  /// Start
  /// </summary>
  void Start() {
   // The lists exist only after this runs, so an Initialize call before Start would find them
   // null.
   _PageList           = new List<GameObject>();
   _SelectedButtonList = new List<ComboButton>();
  }

  /// <summary>
  /// Reset
  /// </summary>
  void Reset() {
    
   _scrollView       = transform.GetComponentInChildren<UIScrollView>();

   foreach ( UISprite sprite in transform.GetComponentsInChildren<UISprite>() ) {
    if ( sprite.name == "HeaderTitleSprite" ) {
     _headerTitleSprite = sprite;
     break;
    }
   }

   foreach ( CommonButton button in transform.GetComponentsInChildren<CommonButton>() ) {
    if ( button.name == "CloseButton" ) {

     button.onClick.Clear();
     button.onClick.Add( new EventDelegate( this, "_OnClickCloseButton" ) );

     break;
    }
   }
  }

  /// <summary>
  /// 閉じるボタンをタップ
  /// </summary>
  void _OnClickCloseButton() {
   Close( this, EventArgs.Empty );
  }

  /// <summary>
  /// ComboButtonの選択を切り替え時に呼ばれる
  /// </summary>
  void _ComboButton_ChangeSelected( object sender, EventArgs e ) {
   ComboButton sendButton = sender as ComboButton;

   if ( Mode == FooterComboViewMode.Load ) {
    // ロード時は無条件に前回選択した項目を解除
    if ( 0 < _SelectedButtonList.Count ) {
     // Load mode uses index 0 only: the earlier button is deselected and replaced, which keeps one
     // selection.
     _SelectedButtonList[0].IsSelected = false;
     _SelectedButtonList[0] = sendButton;
    }
    else {
     _SelectedButtonList.Add( sendButton );
    }
   }
   else {
    // 削除時は項目のON/OFFに応じてリストにコンボを追加/削除
    if ( sendButton.IsSelected ) {
     _SelectedButtonList.Add( sendButton );
    }
    else {
     _SelectedButtonList.Remove( sendButton );
    }
   }
  }

  /// <summary>
  /// パレットUIの初期化
  /// </summary>
  public void Initialize( Data.ComboData[] comboDatas, FooterComboViewMode mode ) {

   // 情報の破棄
   foreach ( GameObject page in _PageList ) {
    // Destroying a page also destroys its child ComboButtons, whose OnDestroy frees their
    // thumbnails.
    GameObject.Destroy( page );
   }
   _PageList.Clear();
   _SelectedButtonList.Clear();

   Mode = mode;

   // ロード/削除の表示に切り替え
   _ChangeHeaderTitleSprite( mode );

   if ( comboDatas == null || comboDatas.Length <= 0 ) {
    return;
   }

   // スクロールビュー内のページ作成
   int pageNum = ( comboDatas.Length - 1 ) / 4 + 1;
   for ( int i = 0; i < pageNum; i++ ) {
    
    GameObject page = new GameObject( "Page" );
    page.transform.SetParent( _scrollView.transform, false );
    page.transform.SetLocalPositionX( 640 * i );

    UIWidget widget = page.AddComponent<UIWidget>();
    widget.width    = 640;

    _PageList.Add( page );
   }

   // コンボデータの総数だけ配置
   for ( int dataIdx = 0; dataIdx < comboDatas.Length; dataIdx++ ) {
    
    Data.ComboData comboData = comboDatas[dataIdx];
    int pageIdx           = dataIdx / 4;

    ComboButton comboButton = ComboButton.Show();
    comboButton.transform.SetParent( _PageList[pageIdx].transform, false );
    // Four slots per page, spaced 150 apart and centered in the 640-wide page at offsets -225,
    // -75, 75 and 225.
    comboButton.transform.SetLocalPositionX( -225 + 150 * ( dataIdx % 4 ) );

    // 削除モードの時はトグルで選択可能にしておく
    if ( mode == FooterComboViewMode.Delete ) {
     comboButton.Toggle = true;
    }

    // 選択状態変更時
    comboButton.ChangeSelected += _ComboButton_ChangeSelected;

    // ダウンロードを開始
    comboButton.DownloadThumbnail( comboData );
   }
  }

  /// <summary>
  /// タイトル表示をモードによって変化
  /// </summary>
  void _ChangeHeaderTitleSprite( FooterComboViewMode mode ) {
   
   string spriteName = null;

   // Any mode other than Load or Delete leaves spriteName null.
   switch ( mode ) {
   case FooterComboViewMode.Load:
    spriteName = "txt_title_layoutl";
    break;
   case FooterComboViewMode.Delete:
    spriteName = "txt_title_layoutd";
    break;
   }
   Debug.Log( "spriteName = " + spriteName );

   _headerTitleSprite.spriteName = spriteName;
   // Resizes the header widget to fit the newly chosen sprite.
   _headerTitleSprite.MakePixelPerfect();
  }
 }
}
