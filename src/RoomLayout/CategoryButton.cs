/*
 * Category tab button that encodes its selected state in the sprite name suffix, "_0" for selected
 * and "_1" otherwise. Volume forwards to the attached UIPlaySound.
 */
using UnityEngine;

using Common;

namespace RoomLayout {
 [RequireComponent( typeof( CommonButton ) )]
 [RequireComponent( typeof( UIDragScrollView ) )]
 public class CategoryButton : MonoBehaviour {
  public int buttonId;
  
  CommonButton _Button { get; set; }

  UIPlaySound _ButtonSound { get; set; }
  
  public bool IsSelected {
   get { return _Button.normalSprite.EndsWith( "_0" ); }

   set {
    // Cuts the name at its last underscore and appends the new suffix, so "tab_1" becomes "tab_0".
    // The pressed tint is white when selected and gray otherwise.
    _Button.normalSprite = _Button.normalSprite.Remove( _Button.normalSprite.LastIndexOf( '_' ) ) + ( value ? "_0" : "_1" );
    _Button.pressed      = value ? StringExt.ToColor( "FFFFFF" ) : StringExt.ToColor( "808080" );
   }
  }
  
  public float Volume {
   get { return _ButtonSound.volume; }
   set { _ButtonSound.volume  = value; }
  }

  void Awake() {
   _Button       = GetComponent<CommonButton>();
   _ButtonSound  = GetComponent<UIPlaySound>();
  }

  void Reset() {
   UIDragScrollView dragSV = GetComponent<UIDragScrollView>();
   if ( dragSV == null ) {
    dragSV = gameObject.AddComponent<UIDragScrollView>();
   }
   dragSV.scrollView = transform.GetComponentInParent<UIScrollView>();
  }
 }
}
