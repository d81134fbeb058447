/*
 * Scrollable strip of category buttons that moves the selection to a tapped button and raises
 * Selected with its buttonId. Start routes every button's click to _OnClickCategoryButton and
 * selects the first button. Reset finds the child parts and numbers the buttons in hierarchy
 * order. The left and right arrows hide during a drag and reappear according to which child ends
 * up centered.
 */
using UnityEngine;
using System.Collections.Generic;

using Common;

namespace RoomLayout {
 public class CategoryScrollView : MonoBehaviour {
  public delegate void SelectedDelegate( int id );
  public event SelectedDelegate Selected = delegate( int id ) { };
  
  [SerializeField]
  int _Depth;

  [SerializeField]
  UIScrollView _scrollView;
  
  [SerializeField]
  UICenterOnChild _scrollViewCOC;

  [SerializeField]
  List<CategoryButton> _buttonList;
  
  [SerializeField]
  UIPanel _trianglePanel;
  
  [SerializeField]
  UISprite _triangleL, _triangleR;

  public int Depth {
   get { return _Depth; }
   set {
    _Depth                  = value;
    _scrollView.panel.depth = value;
    _trianglePanel.depth    = value;
   }
  }
  
  public bool IsAllowSelect { get; set; }

  void Start() {
   IsAllowSelect              = true;
   
   _scrollView.onDragStarted  = _ScrollView_OnDragStarted;
   _scrollViewCOC.onCenter    = _ScrollViewCOC_OnCenter;

   foreach ( CategoryButton button in _buttonList ) {
    var btn  = button.GetComponent<UIButton>();
    // The EventDelegate binds the private handler by name, and parameters[0] is its CategoryButton
    // argument, so each click passes in its own button.
    var d    = new EventDelegate( this, "_OnClickCategoryButton" );
    d.parameters[ 0 ].obj     = button;
    btn.onClick.Add( d );
   }
   _buttonList[ 0 ].IsSelected = true;
  }

  void Reset() {
   _scrollView = transform.Find( "ScrollView" ).GetComponent<UIScrollView>();
   _scrollViewCOC = _scrollView.GetComponent<UICenterOnChild>();

   _trianglePanel = transform.Find( "TrianglePanel" ).GetComponent<UIPanel>();
   _triangleL     = _trianglePanel.transform.Find( "TriangleL" ).GetComponent<UISprite>();
   _triangleR     = _trianglePanel.transform.Find( "TriangleR" ).GetComponent<UISprite>();

   _buttonList.AddRange( _scrollView.GetComponentsInChildren<CategoryButton>() );
   for ( int i = 0 ; i < _buttonList.Count ; i++ ) {
    _buttonList[ i ].buttonId    = i;
    _buttonList[ i ].IsSelected  = false;
   }
   _buttonList[ 0 ].IsSelected = true;
  }

  void OnValidate() {
   _scrollView.GetComponent<UIPanel>().depth = _Depth;
   _trianglePanel.depth                      = _Depth + 1;
  }
  
  void _ScrollView_OnDragStarted() {
   _triangleL.gameObject.SetActive( false );
   _triangleR.gameObject.SetActive( false );
  }

  void _ScrollViewCOC_OnCenter( GameObject obj ) {
   int count  = _scrollView.transform.childCount;
   // Drops the first eight characters of the centered object's name and parses the rest as an
   // integer, so child names must end in a number after that prefix.
   int id     = int.Parse( _scrollViewCOC.centeredObject.name.Remove( 0, 8 ) );

   // With count children, an id of 1 or less hides the left arrow, ids below count show both
   // arrows, and larger ids hide the right arrow. For example, with count 5, id 5 shows only the
   // left arrow.
   if ( id <= 1 ) {
    _triangleL.gameObject.SetActive( false );
    _triangleR.gameObject.SetActive( true );
   }
   else if ( id < count ) {
    _triangleL.gameObject.SetActive( true );
    _triangleR.gameObject.SetActive( true );
   }
   else {
    _triangleL.gameObject.SetActive( true );
    _triangleR.gameObject.SetActive( false );
   }
  }

  void _OnClickCategoryButton( CategoryButton button ) {
   // A tap changes the selection only when the button is not already selected and selection is
   // allowed. The previous selection is cleared first so just one button stays marked.
   if ( !button.IsSelected && IsAllowSelect ) {
    button.Volume = PlayerPrefs.GetFloat( "SEVolume" );
    foreach ( CategoryButton btn in _buttonList ) {
     btn.IsSelected  = false;
    }
    button.IsSelected = true;
    Selected( button.buttonId );
   } 
   else {
    // Volume is set on every tap: the saved SE level when the selection changes, zero otherwise.
    button.Volume = 0.0f;
   }
  }
 }
}
