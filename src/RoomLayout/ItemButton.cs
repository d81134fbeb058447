/*
 * Palette button for one item type. It shows the item's image loaded through SpritePoolManager, a
 * "free / total" count over every edit entry with that item id, a new badge, and a red frame while
 * any entry is placed. Setting ItemData clears the previous binding and, once Start has run, calls
 * _Setup; before that, Start performs the setup. _Setup subscribes to each entry's UpdateDisplay,
 * counts entries and starts the image load. _Clear reverses this by unsubscribing, releasing the
 * pool and zeroing the counts.
 */
using Common;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace RoomLayout {
 /// <summary>
 /// 配置家具ボタン
 /// </summary>
 public class ItemButton : MonoBehaviour, IPoolReceiver {

  const string _PREFAB_PATH = "Prefabs/RoomLayout/ItemButton";
 
  [SerializeField] UIComponents           _ui;

  [SerializeField] int                    _Depth;

  Data.ItemData                           _ItemData;

  int                                     _FreeCountValue;
  int                                     _TotalCountValue;

  public int Depth {
   get { return _Depth; }
   set {
    if ( _Depth == value ) {
     return;
    }

    _Depth = value;
    _RefreshUI_Depth();
   }
  }

  public Data.ItemData ItemData {
   get { return _ItemData; }
   set {
    // Null only clears the button, the same item is ignored, and a different item is cleared
    // before being bound.
    if ( value == null ) {
     _Clear();
    }
    else if ( _ItemData != value ) {
     _Clear();

     _ItemData = value;
     if ( _IsStart ) {
      _Setup();
     }
    }
   }
  }

  SpritePool          _SpritePool { get; set; }

  bool                _IsStart { get; set; }
  bool                _IsLoading { get; set; }
  /// <summary>
  /// Each count setter refreshes the label immediately, so assigning both counts runs _UpdateLabel
  /// twice.
  /// </summary>
  int _FreeCount {
   get { return _FreeCountValue; }
   set { _FreeCountValue = value; _UpdateLabel(); }
  }
  int _TotalCount {
   get { return _TotalCountValue; }
   set { _TotalCountValue = value; _UpdateLabel(); }
  }

  EditManager _EM {
   get { return EditManager.Instance; }
  }

  SpritePoolManager _SPM {
   get { return SpritePoolManager.Instance; }
  }

  /// <summary>
  /// 取得中断フラグ
  /// </summary>
  public bool IsSuspended { get; set; }

  /// <summary>
  /// 配置家具ボタンの機能はボタンをタップするとその家具を自動配置する
  /// </summary>
  void Start() {

   // ボタンタップ
   if ( _ui.button != null ) {
    _ui.button.pressed = Color.white;
    _ui.button.SetOnClickMethod( _OnClickButton );
   }

   _IsStart = true;
   
   if ( ItemData != null ) {
    _Setup();
   }
  }

  void OnDestroy() {
   _Clear();
  }

  /// <summary>
  /// ボタンをタップ後
  /// </summary>
  void _OnClickButton() {
   if ( ItemData.category_id == "0100" ) { // 壁紙・床紙カテゴリの場合
    _EM.TryChangeWallOrFloor( ItemData );
   }
   else {
    // 選ばれていない家具物EditDataを検索
    foreach ( EditData_Item editDataItem in _EM.GetItemList_ItemId( ItemData.item_id ) ) {
     // Only the first unplaced entry is moved before the loop stops; if every entry is already
     // placed, the tap does nothing.
     if ( !editDataItem.IsPlacing ) {
      // 配置を変えてしまう為、先に配置されている家具の重複を判定して、重複していたら位置をもとに戻す
      if ( _EM.IsOverlappedGridObjects() ) {
       _EM.Undo();
      }

      // The entry is put at the grid origin with direction 0. Its display is then refreshed, and
      // the manager is told it is the current entry.
      editDataItem.X              = 0;
      editDataItem.Y              = 0;
      editDataItem.Direction      = 0;
      editDataItem.IsPlacing      = true;
      editDataItem.NotifyUpdateDisplay();
      _EM.NotifyChangeCurrentEditData( editDataItem );
      break;
     }
    }
   }
  }

  void _EditData_UpdateDisplay( object sender, EventArgs e ) {
   Debug.Log( "[ItemButton._EditData_UpdateDisplay]" );
   
   EditData_Item editDataItem    = sender as EditData_Item;

   // 配置数と、持ち物数を取得
   int freeCount                 = 0;
   int totalCount                = 0;
   // Recounts from scratch on every event, so the totals stay correct whichever entry changed.
   foreach ( EditData_Item e1 in _EM.GetItemList_ItemId( editDataItem.Item.item_id ) ) {
    if ( !e1.IsPlacing ) {
     freeCount++;
    }
    totalCount++;
   }

   _FreeCount        = freeCount;
   _TotalCount       = totalCount;

   // The red frame shows once at least one entry is placed, for example at 1 / 3.
   _SetActive( _ui.spriteRedFrame, _FreeCount < _TotalCount );
  }

  /// <summary>
  /// 出現
  /// </summary>
  public static ItemButton Show( Transform parent ) {

   // インスタンス化
   ItemButton blueprint   = Resources.Load<ItemButton>( _PREFAB_PATH );
   ItemButton itemButton  = Instantiate( blueprint ) as ItemButton;
   itemButton.transform.SetParent( parent, false );

   return itemButton;
  }

  void _Setup( ) {

   _TotalCount           = 0;
   _FreeCount            = 0;

   IEnumerable<EditData_Item> editDataItemList = _EM.GetItemList_ItemId( ItemData.item_id );

   // イベント監視
   foreach ( EditData_Item edidtDataItem in editDataItemList ) {
    edidtDataItem.UpdateDisplay    += _EditData_UpdateDisplay;
   }

   _SetActive( _ui.spriteNew,    false );
   foreach ( EditData_Item editDataItem in editDataItemList ) {
    if ( editDataItem.IsNew ) {
     _SetActive( _ui.spriteNew,    true );
    }

    if ( !editDataItem.IsPlacing ) {
     _FreeCount++;
    }

    _TotalCount++;
   }

   _SetActive( _ui.spriteRedFrame,    _FreeCount < _TotalCount );

   // ローディング
   _SetActive( _ui.spriteLoadingRings, true );

   // テクスチャ取得
   StartCoroutine( _LoadSpritePool() );
  }
  
  void _Clear() {

   // テクスチャ破棄
   if ( _ui.spriteDisp != null ) {
    _ui.spriteDisp.sprite2D = null;
   }

   // 関連UIを非表示に
   _SetActive( _ui.spriteNew,      false );
   _SetActive( _ui.spriteRedFrame, false );

   _FreeCount       = 0;
   _TotalCount      = 0;

   // SpritePool破棄
   if ( _SpritePool != null ) {
    _SpritePool.Release();
    _SpritePool  = null;
   }

   if ( _ItemData != null ) {

    // イベント解除
    foreach ( EditData_Item edidtData in _EM.GetItemList_ItemId( _ItemData.item_id ) ) {
     edidtData.UpdateDisplay -= _EditData_UpdateDisplay;
    }

    _ItemData         = null;
   }
  }

  void _UpdateLabel() {

   // With no entries the label is hidden. Otherwise it reads free / total and turns red when
   // nothing is free, as in "0 / 2".
   if ( _TotalCount <= 0 ) {
    _SetActive( _ui.label, false );
   }
   else if ( _ui.label != null ) {

    _ui.label.text  = string.Format( "{0} / {1}", _FreeCount, _TotalCount );

    _ui.label.color = _FreeCount <= 0 ?
          "eb5f5f".ToColor()
         : "383c3c".ToColor();

    _ui.label.gameObject.SetActive( true );
   }
  }

  /// <summary>
  /// スプライトを取得
  /// </summary>
  IEnumerator _LoadSpritePool() {
   
   // Waits until an earlier load's callback has finished, so loads run one at a time per button.
   while ( _IsLoading ) { // ロード中の場合は終わるまで待機
    Debug.Log( "待機中" );
    yield return null;
   }
   // ItemData is captured so the callback can tell whether the button was rebound during the
   // download.
   Data.ItemData itemData = ItemData;
   if ( itemData == null ) {
    yield break;
   }
   _IsLoading = true;
   IsSuspended = false;

   // Spriteをダウンロード
   _SPM.Load( this, RoomLayoutUtil.GetUrl_InteriorDisp( itemData ), ( int )itemData.bundle_version, FilterMode.Bilinear, pool => {

    // If the item changed meanwhile, the new pool is released at once and nothing is shown.
    // Otherwise any older pool is released before the new one is kept.
    if ( pool != null && ItemData != itemData ) {
     pool.Release();
    }
    else if ( pool != null ) {
     if ( _SpritePool != null ) {
      _SpritePool.Release();
     }
     _SpritePool = pool;

     if ( _ui.spriteDisp != null ) {
      // The image is looked up in the pool under the item id followed by "_disp".
      _ui.spriteDisp.sprite2D = pool[ itemData.item_id + "_disp" ];
     }
     _SetActive( _ui.spriteLoadingRings, false );
    }
    
    IsSuspended   = false;
    _IsLoading    = false;

   });
  }

  /// <summary>
  /// Depthの反映
  /// </summary>
  void _RefreshUI_Depth() {
   // Draw order upward from the base depth is background, loading ring, image, new badge, red
   // frame, then label. For example, Depth 20 puts the label at 25.
   _SetDepth( _ui.spriteBg,            _Depth );
   _SetDepth( _ui.spriteLoadingRings,  _Depth + 1 );
   _SetDepth( _ui.spriteDisp,          _Depth + 2 );
   _SetDepth( _ui.spriteNew,           _Depth + 3 );
   _SetDepth( _ui.spriteRedFrame,      _Depth + 4 );
   _SetDepth( _ui.label,               _Depth + 5 );
  }

  void _SetDepth( UIWidget widget, int depth ) {
   if ( widget != null ) {
    widget.depth = depth;
   }
  }

  void _SetActive( UIWidget widget, bool isActive ) {
   if ( widget != null ) {
    widget.gameObject.SetActive( isActive );
   }
  }

  /// <summary>
  /// UI部品群
  /// </summary>
  [Serializable]
  class UIComponents {
   public UISprite         spriteBg;
   public UISprite         spriteLoadingRings;
   public UI2DSprite       spriteDisp;
   public UISprite         spriteNew;
   public UISprite         spriteRedFrame;
   public UILabel          label;

   public UIButton         button;
  }
 }
}
