/*
 * A button for one avatar, spawned from a Resources prefab under a given parent. It raises Click
 * when tapped and shows a red frame while its bound EditData_Avatar reports IsPlacing. Assigning
 * EditData moves the UpdateDisplay subscription from the old object to the new one and refreshes
 * the frame at once. Later UpdateDisplay events keep the frame in sync, and OnDestroy drops the
 * subscription. The Depth and Disp setters ignore unchanged values and push new ones into the
 * child widgets.
 */
using Common;
using UnityEngine;
using System;

namespace RoomLayout {
 /// <summary>
 /// アバターボタン
 /// </summary>
 public class AvatarButton : MonoBehaviour {

  const string _PREFAB_PATH = "Prefabs/RoomLayout/AvatarButton";
 
  [SerializeField] UIComponents           _ui;

  [SerializeField] int                    _Depth;

  [SerializeField] EditData_Avatar        _EditData;
  [SerializeField] Sprite                 _Disp;

  /// <summary>
  /// Starts as an empty delegate, so Click can be raised without a null check even when nobody has
  /// subscribed.
  /// </summary>
  public event EventHandler               Click = delegate {};

  EditManager _EM {
   get { return EditManager.Instance; }
  }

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

  public EditData_Avatar EditData {
   get { return _EditData; }
   set {
    if ( _EditData == value ) {
     return;
    }

    // Unsubscribing before the field is replaced keeps the previous EditData from still calling
    // this button after it is rebound.
    _UnregisterEditDataEvents();

    _EditData = value;
    
    _RegisterEditDataEvents();
    _RefreshUI_EditData();
   }
  }

  public Sprite Disp {
   get { return _Disp; }
   set {
    if ( _Disp == value ) {
     return;
    }

    _Disp = value;
    _RefreshUI_Disp();
   }
  }

  /// <summary>
  /// アバターボタンの機能はボタンをタップするとそのアバターを自動配置する
  /// </summary>
  void Start() {

   // ボタンタップ
   if ( _ui.button != null ) {
    _ui.button.pressed = Color.white;
    _ui.button.SetOnClickMethod( _OnClickButton );
   }
  }

  /// <summary>
  /// OnDestroy
  /// </summary>
  void OnDestroy() {
   _UnregisterEditDataEvents();
   _EditData = null;
  }

  /// <summary>
  /// ボタンをタップ後
  /// </summary>
  void _OnClickButton() {
   // イベント
   Click( this, EventArgs.Empty );
  }

  /// <summary>
  /// UpdateDisplayイベント
  /// </summary>
  void _EditData_UpdateDisplay( object sender, EventArgs e ) {

   if ( _ui.spriteRedFrame != null ) {
    EditData_Avatar avatar = sender as EditData_Avatar;
    // Reads IsPlacing from the sender rather than from _EditData, so the event must come from an
    // EditData_Avatar.
    _ui.spriteRedFrame.gameObject.SetActive( avatar.IsPlacing );
   }
  }

  /// <summary>
  /// 出現
  /// </summary>
  public static AvatarButton Show( Transform parent ) {

   // インスタンス化
   AvatarButton blueprint    = Resources.Load<AvatarButton>( _PREFAB_PATH );
   AvatarButton avatarButton = Instantiate( blueprint ) as AvatarButton;
   // Passing false keeps the prefab's local position, rotation and scale under the new parent
   // instead of preserving its world placement.
   avatarButton.transform.SetParent( parent, false );

   return avatarButton;
  }

  void _RegisterEditDataEvents() {
   if ( _EditData != null ) {
    _EditData.UpdateDisplay += _EditData_UpdateDisplay;
   }
  }

  void _UnregisterEditDataEvents() {
   if ( _EditData != null ) {
    _EditData.UpdateDisplay -= _EditData_UpdateDisplay;
   }
  }

  void _SetDepth( UIWidget widget, int depth ) {
   if ( widget != null ) {
    widget.depth = depth;
   }
  }

  void _RefreshUI_Depth() {
   // Layers stack upward from the base depth in this order: background, image, white frame, red
   // frame. For example, Depth 10 gives 10, 11, 12 and 13.
   _SetDepth( _ui.spriteBg,          _Depth );
   _SetDepth( _ui.spriteDisp,        _Depth + 1 );
   _SetDepth( _ui.spriteWhiteFrame,  _Depth + 2 );
   _SetDepth( _ui.spriteRedFrame,    _Depth + 3 );
  }

  void _RefreshUI_EditData() {
   
   if ( _ui.spriteRedFrame != null ) {
    bool isPlacing = _EditData != null ? _EditData.IsPlacing : false;
    _ui.spriteRedFrame.gameObject.SetActive( isPlacing );
   }
  }

  void _RefreshUI_Disp() {
   if ( _ui.spriteDisp != null ) {
    _ui.spriteDisp.sprite2D = _Disp;
   }
  }

  /// <summary>
  /// UI部品群
  /// </summary>
  [Serializable]
  class UIComponents {
   public UISprite         spriteBg;
   public UI2DSprite       spriteDisp;
   public UISprite         spriteWhiteFrame;
   public UISprite         spriteRedFrame;

   public UIButton         button;
  }
 }
}
