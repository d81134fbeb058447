/*
 * A selectable menu button that Show clones from a prefab, that callers size and label through
 * properties, and that raises Click when tapped while not selected. Each property setter stores
 * its backing field and calls the matching _RefreshUI_ method only when the value changes. Those
 * methods write into the serialized references held in _ui, and each one skips any reference that
 * is unassigned. The width and height refreshes also rerun the margin refreshes, because the outer
 * widget size combines both values. Start sends the button's clicks to _OnClickButton, which
 * forwards to Click only while IsPushed is false.
 */
using System;
using UnityEngine;

namespace Common
{
/// <summary>
/// メニューポップアップボタン
/// </summary>
public class MenuPopupButton : MonoBehaviour
{
    #region --------------- 定数 ---------------

    /// <summary>
    /// プレハブのファイルパス
    /// </summary>
    private const string _PREFAB_PATH = "Prefabs/Common/MenuPopupButton";

    /// <summary>
    /// 非選択時に使用するスプライト名
    /// </summary>
    private const string _SPRITE_NOT_PUSHED = "bt_white9";

    /// <summary>
    /// 選択時に使用するスプライト名
    /// </summary>
    private const string _SPRITE_PUSHED = "bt_oshiwhite9";

    #endregion

    #region --------------- StaticFields ---------------

    /// <summary>
    /// 非選択時のボタンの色
    /// </summary>
    private readonly Color _PRESSED_COLOR_NOT_PUSHED = "707070".ToColor();

    /// <summary>
    /// 選択時のボタンの色(white)
    /// </summary>
    private readonly Color _PRESSED_COLOR_PUSHED = Color.white;

    #endregion


    #region --------------- Components ---------------

    /// <summary>
    /// Groups the prefab's UI references in one serialized object. Every refresh method null-checks
    /// the reference it touches, so a prefab with some of these left empty still works for the
    /// parts that are wired.
    /// </summary>
    [Serializable]
    private class UIComponents
    {
        /// <summary>
        /// ボタンウィジェット
        /// </summary>
        public UIWidget widget;

        /// <summary>
        /// ボタン
        /// </summary>
        public CommonButton button;

        /// <summary>
        /// ボタンのスプライト
        /// </summary>
        public UISprite buttonSprite;

        /// <summary>
        /// ボタンの効果音
        /// </summary>
        public UIPlaySound buttonSound;

        /// <summary>
        /// ボタンのラベル
        /// </summary>
        public UILabel label;
    }

    /// <summary>
    /// UI参照コンポーネント群
    /// </summary>
    [SerializeField]
    private UIComponents _ui;

    #endregion


    #region --------------- Inspectorフィールド ---------------

    /// <summary>
    /// 選択状態
    /// </summary>
    [SerializeField]
    private bool _IsPushed;

    /// <summary>
    /// 横幅のマージン
    /// </summary>
    [SerializeField]
    private int _MarginX;

    /// <summary>
    /// 高さのマージン
    /// </summary>
    [SerializeField]
    private int _MarginY;

    /// <summary>
    /// 横幅
    /// </summary>
    [SerializeField]
    private int _Width;

    /// <summary>
    /// 高さ
    /// </summary>
    [SerializeField]
    private int _Height;

    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField]
    private string _Text;

    #endregion


    #region --------------- Events ---------------

    /// <summary>
    /// クリック時に発火するイベント
    /// </summary>
    public event EventHandler Click = delegate { };

    #endregion


    #region --------------- プロパティ群 ---------------

    public bool     IsPushed    
    {
        get
        {
            return _IsPushed;
        }
        set
        {
            // An equal value returns here, so assigning the current value never reaches the UI
            // refresh. Every setter below uses the same guard.
            if (_IsPushed == value)
            {
                return;
            }

            _IsPushed = value;
            // Swaps the button's look and turns the click sound on or off so that it matches the
            // new state.
            _RefreshUI_IsPushed();
        }
    }
    public int      MarginX     
    {
        get
        {
            return _MarginX;
        }
        set
        {
            if (_MarginX == value)
            {
                return;
            }

            _MarginX = value;
            _RefreshUI_MarginX();
        }
    }
    public int      MarginY     
    {
        get
        {
            return _MarginY;
        }
        set
        {
            if (_MarginY == value)
            {
                return;
            }

            _MarginY = value;
            _RefreshUI_MarginY();
        }
    }
    /// <summary>
    /// Setting Width resizes three things together. For example, Width 200 with MarginX 10 gives an
    /// outer widget width of 220, a sprite width of 200 and a label width of 170.
    /// </summary>
    public int      Width       
    {
        get
        {
            return _Width;
        }
        set
        {
            if (_Width == value)
            {
                return;
            }

            _Width = value;
            _RefreshUI_Width();
        }
    }
    /// <summary>
    /// Setting Height resizes three things together. For example, Height 80 with MarginY 5 gives an
    /// outer widget height of 90, a sprite height of 80 and a label height of 52.
    /// </summary>
    public int      Height      
    {
        get
        {
            return _Height;
        }
        set
        {
            if (_Height == value)
            {
                return;
            }

            _Height = value;
            _RefreshUI_Height();
        }
    }
    public string   Text        
    {
        get
        {
            return _Text;
        }
        set
        {
            if (_Text == value)
            {
                return;
            }

            _Text = value;
            _RefreshUI_Text();
        }
    }

    #endregion


    #region --------------- MonoBehaviourメソッド群 ---------------

    void Start()
    {
        if (_ui.button != null)
        {
            // Clearing first drops any handlers assigned in the prefab, so a click reaches outside
            // code only through _OnClickButton and the Click event.
            _ui.button.onClick.Clear();
            // The delegate finds its target by the method name string. Renaming _OnClickButton
            // without changing this string stops clicks from being forwarded, with no compile
            // error.
            _ui.button.onClick.Add(new EventDelegate
            (
                this,
                "_OnClickButton"
            ));
        }
    }

    #endregion


    #region --------------- イベントハンドラ群 ---------------

    private void _OnClickButton()
    {
        // A pushed button swallows its clicks, so Click fires only for a button that is not
        // currently selected.
        if (_IsPushed)
        {
            return;
        }

        // Click starts out holding an empty delegate, so this call needs no null check even when
        // nothing has subscribed.
        Click(this, EventArgs.Empty);
    }

    #endregion


    #region --------------- パブリックメソッド群 ---------------

    /// <summary>
    /// 表示する
    /// </summary>
    public static MenuPopupButton Show(Transform parent)
    {
        // Loads the prefab and clones it. Passing false to SetParent keeps the prefab's local
        // position, rotation and scale under the new parent. Callers then set Text, Width, Height
        // and the other properties on the returned instance.
        var preb    = Resources.Load<MenuPopupButton>(_PREFAB_PATH);
        var popup   = Instantiate<MenuPopupButton>(preb);
        popup.transform.SetParent(parent, false);
        return popup;
    }

    /// <summary>
    /// サウンドを再生する
    /// </summary>
    public void PlaySound()
    {
        // Lets callers play the click sound from code. It does nothing when no sound component is
        // assigned.
        if (_ui.buttonSound != null)
        {
            _ui.buttonSound.Play();
        }
    }

    #endregion
    
    
    #region --------------- プライベートメソッド群 ---------------

    /// <summary>
    /// [UI更新] 選択状態
    /// </summary>
    private void _RefreshUI_IsPushed()
    {
        // In the pushed state the button gets the pushed sprite and a white pressed tint, and its
        // click sound is disabled. This matches _OnClickButton, which ignores clicks while the
        // button is pushed. The else branch restores the normal sprite, the grey tint and the
        // sound.
        if (_IsPushed)
        {
            if (_ui.button != null)
            {
                _ui.button.normalSprite = _SPRITE_PUSHED;
                _ui.button.pressed      = _PRESSED_COLOR_PUSHED;
            }
            if (_ui.buttonSound != null)
            {
                _ui.buttonSound.enabled = false;
            }
        }
        else
        {
            if (_ui.button != null)
            {
                _ui.button.normalSprite = _SPRITE_NOT_PUSHED;
                _ui.button.pressed      = _PRESSED_COLOR_NOT_PUSHED;
            }
            if (_ui.buttonSound != null)
            {
                _ui.buttonSound.enabled = true;
            }
        }
    }

    /// <summary>
    /// [UI更新] 横幅のマージン
    /// </summary>
    private void _RefreshUI_MarginX()
    {
        if (_ui.widget != null)
        {
            // The outer widget is the content width plus the margin on both sides.
            _ui.widget.width    = _Width + (_MarginX * 2);
        }
    }

    /// <summary>
    /// [UI更新] 高さのマージン
    /// </summary>
    private void _RefreshUI_MarginY()
    {
        if (_ui.widget != null)
        {
            _ui.widget.height   = _Height + (_MarginY * 2);
        }
    }

    /// <summary>
    /// [UI更新] 横幅
    /// </summary>
    private void _RefreshUI_Width()
    {
        // The outer widget width depends on _Width as well as _MarginX, so it is recomputed here
        // first.
        _RefreshUI_MarginX();

        if (_ui.buttonSprite != null)
        {
            _ui.buttonSprite.width  = _Width;
        }
        if (_ui.label != null)
        {
            // The label is kept 30 units narrower than the sprite. A Width under 30 yields a
            // negative value, which is passed on as it is.
            _ui.label.width         = _Width - 30;
        }
    }

    /// <summary>
    /// [UI更新] 高さ
    /// </summary>
    private void _RefreshUI_Height()
    {
        // The outer widget height depends on _Height as well as _MarginY, so it is recomputed here
        // first.
        _RefreshUI_MarginY();

        if (_ui.buttonSprite != null)
        {
            _ui.buttonSprite.height = _Height;
        }
        if (_ui.label != null)
        {
            // The label is kept 28 units shorter than the sprite.
            _ui.label.height        = _Height - 28;
        }
    }

    /// <summary>
    /// [UI更新] テキスト
    /// </summary>
    private void _RefreshUI_Text()
    {
        if (_ui.label != null)
        {
            _ui.label.text          = _Text;
        }
    }

    #endregion
}
}
