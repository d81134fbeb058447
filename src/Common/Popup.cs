/*
 * A modal message box with one button or two, which fades in and out. Show clones the prefab, sets
 * the button layout, depth and text, activates the popup and sets its z, and then disables the
 * buttons. OnFinishedFade counts calls: the first turns the buttons on and any later call destroys
 * the popup. A button press invokes its event, plays its sound and starts the reversed tweens
 * through _StartFadeOut, which disables the buttons again. Setting Text resizes the background
 * when the label is tall enough for three lines.
 */
using System;
using UnityEngine;

namespace Common
{
/// <summary>
/// ポップアップ
/// </summary>
public class Popup : MonoBehaviour
{
    #region --------------- 定数 ---------------

    /// <summary>
    /// デフォルトのボタンのレイアウト
    /// </summary>
    private const PopupType DEFAULT_TYPE = PopupType.OK;

    /// <summary>
    /// デフォルトの深度
    /// </summary>
    private const int DEFAULT_DEPTH = 100;

    /// <summary>
    /// デフォルトのZ軸の値
    /// </summary>
    private const float DEFAULT_Z = -5f;

    /// <summary>
    /// プレハブのファイルパス
    /// </summary>
    private const string PREFAB_PATH = "Prefabs/Common/Popup";

    /// <summary>
    /// はいのデフォルトテキスト
    /// </summary>
    private const string DEFAULT_TEXT_OK = "OK";

    /// <summary>
    /// いいえのデフォルトテキスト
    /// </summary>
    private const string DEFAULT_TEXT_CANCEL = "キャンセル";

    #endregion


    #region --------------- GUIコンポーネント群 ---------------

    /// <summary>
    /// The panel whose draw depth and local z are set by SetDepth and SetZ.
    /// </summary>
    public UIPanel root;

    /// <summary>
    /// 背景スプライト(暗幕)
    /// </summary>
    public UISprite sprite_fade;

    /// <summary>
    /// 背景スプライト
    /// </summary>
    public UISprite sprite_bg;

    /// <summary>
    /// Okボタンスプライト
    /// </summary>
    public UISprite sprite_ok;

    /// <summary>
    /// cancelボタンスプライト
    /// </summary>
    public UISprite sprite_cancel;

    /// <summary>
    /// okボタンのラベル
    /// </summary>
    public UILabel label_ok;

    /// <summary>
    /// cancelボタンのラベル
    /// </summary>
    public UILabel label_cancel;

    /// <summary>
    /// ラベル
    /// </summary>
    public UILabel label;

    /// <summary>
    /// okボタンの効果音
    /// </summary>
    public UIPlaySound sound_ok;

    /// <summary>
    /// cancelボタンの効果音
    /// </summary>
    public UIPlaySound sound_cancel;

    #endregion


    #region --------------- Inspectorフィールド群 ---------------

    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField] [Multiline]
    private string _Text;

    #endregion


    #region --------------- プロパティ群 ---------------

    /// <summary>
    /// 文字列
    /// </summary>
    public string Text 
    {
        get
        {
            return _Text;
        }
        set
        {
            // An equal value returns early, so setting the same text again does not rerun the
            // background sizing in _RefreshUI_Text.
            if (_Text == value)
            {
                return;
            }

            _Text = value;
            _RefreshUI_Text();
        }
    }

    /// <summary>
    /// Reads and writes the label's font size directly. The background height is not recalculated
    /// here; it is recalculated only when Text changes.
    /// </summary>
    public int LabelFontSize
    {
        get
        {
            return label.fontSize;
        }
        set
        {
            label.fontSize = value;
        }
    }

    #endregion


    #region --------------- Events ---------------

    /// <summary>
    /// ボタンが押されたときに発火するイベントハンドラ
    /// </summary>
    public event Action OnClickOk = delegate { };

    /// <summary>
    /// キャンセルボタンが押されたときに発火するイベントハンドラ
    /// </summary>
    public event Action OnClickCancel = delegate { };

    #endregion
    

    #region --------------- privateフィールド ---------------

    /// <summary>
    /// フェード処理の終了回数
    /// </summary>
    private int fadeCount;

    #endregion


    #region --------------- Staticメソッド群 ---------------

    /// <summary>
    /// ポップアップを表示する
    /// </summary>
    /// <param name="text"> 表示する文字列 </param>
    /// <param name="type"> ボタンのレイアウト </param>
    /// <param name="depth"> 深度 </param>
    /// <param name="z"> Z軸の値 </param>
    public static Popup Show(
        string      text, 
        PopupType   type    = DEFAULT_TYPE, 
        int         depth   = DEFAULT_DEPTH, 
        float       z       = DEFAULT_Z)
    {
        // Show does not parent the clone; it is placed at the root of the scene.
        var preb    = Resources.Load<Popup>(PREFAB_PATH);
        var popup   = Instantiate<Popup>(preb);

        popup.SetupButtonLayout(type);
        popup.SetDepth(depth);
        popup.SetText(text);

        // Activation comes before the button disabling below, because _SetButtonEnable only finds
        // buttons on active objects.
        popup.gameObject.SetActive(true);

        popup.SetZ(z);

        // The buttons stay off until the first OnFinishedFade call, so a tap during the opening
        // animation is ignored.
        popup._SetButtonEnable(false);

        return popup;
    }

    #endregion


    #region --------------- MonoBehaviourメソッド群 ---------------

    private void Start()
    {
        // Resets the call counter used by OnFinishedFade, so the next call is treated as the first
        // one.
        fadeCount = 0;

        sprite_fade.gameObject.SetActive(true);
        sprite_bg.gameObject.SetActive(true);        
    }

    #endregion


    #region --------------- privateメソッド群 ---------------

    private void _SetButtonEnable(bool isEnable)
    {
        // Passing false skips inactive children. A cancel button hidden by the OK layout is
        // therefore left untouched.
        var buttons = sprite_bg.GetComponentsInChildren<UIButton>(false);
        foreach (var button in buttons)
        {
            button.isEnabled = isEnable;
        }
    }

    private void _StartFadeOut()
    {
        // Disabling the buttons first stops a second tap from firing another event while the popup
        // is closing.
        _SetButtonEnable(false);
        sprite_fade.GetComponent<TweenAlpha>().PlayReverse();
        sprite_bg.GetComponent<TweenAlpha>().PlayReverse();
        sprite_bg.GetComponent<TweenScale>().PlayReverse();
    }

    #endregion

    
    #region --------------- publicメソッド群 ---------------

    /// <summary>
    /// The first call enables the buttons that Show disabled. Every later call destroys the popup's
    /// GameObject.
    /// </summary>
    public void OnFinishedFade()
    {
        if (fadeCount == 0)
        {
            fadeCount = 1;
            _SetButtonEnable(true);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Okボタンが押されたとき
    /// </summary>
    public void UIButton_OnClickOk()
    {
        // Handlers run first, before the sound plays and the popup fades. OnClickOk starts as an
        // empty delegate, so this call needs no null check.
        OnClickOk();
        sound_ok.Play();
        _StartFadeOut();
    }

    /// <summary>
    /// キャンセルボタンが押されたとき
    /// </summary>
    public void UIButton_OnClickCancel()
    {
        // Same order as the OK handler: event, sound, then fade out.
        OnClickCancel();
        sound_cancel.Play();
        _StartFadeOut();
    }        

    /// <summary>
    /// ポップアップ表示の描画優先度
    /// </summary>
    /// <param name="depth"></param>
    public void SetDepth(int depth)
    {
        root.depth = depth;
    }

    /// <summary>
    /// z軸を調整する
    /// </summary>
    /// <param name="z"></param>
    public void SetZ(float z)
    {
        root.transform.SetLocalPositionZ(z);
    }

    /// <summary>
    /// 表示文字列を設定する
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        Text = text;
    }

    /// <summary>
    /// Okボタンの表示文字列を設定する
    /// </summary>
    /// <param name="text"></param>
    public void SetButtonTextOk(string text)
    {
        label_ok.text = text;
    }

    /// <summary>
    /// キャンセルボタンの表示文字列を設定する
    /// </summary>
    /// <param name="text"></param>
    public void SetButtonTextCancel(string text)
    {
        label_cancel.text = text;
    }

    /// <summary>
    /// ボタンのレイアウトを設定する
    /// </summary>
    /// <param name="type">ボタンのレイアウトタイプ</param>
    public void SetupButtonLayout(PopupType type)
    {
        // Any PopupType value other than these two cases leaves the button layout unchanged.
        switch (type)
        {
            // OKのみスプライトを真ん中にもっていく
            case PopupType.OK:
                // Anchors both edges of the OK sprite to the horizontal centre, so the button is
                // centred at its current width. For example, width 120 gives edges at -60 and +60.
                // An odd width is rounded by integer division: 121 gives -60 and +60.
                sprite_ok.leftAnchor.relative   = 0.5f;
                sprite_ok.leftAnchor.absolute   = -(sprite_ok.width / 2);
                sprite_ok.rightAnchor.relative  = 0.5f;
                sprite_ok.rightAnchor.absolute  = sprite_ok.width / 2;
                sprite_ok.gameObject.SetActive(true);
                sprite_cancel.gameObject.SetActive(false);
                break;
            // 通常レイアウトに戻す
            case PopupType.OK_Cancel:
                // Places the two buttons symmetrically, OK on the right and cancel on the left.
                // This layout also replaces both button labels with fixed texts, overriding any
                // earlier SetButtonText calls.
                sprite_ok.transform.SetLocalPositionXY(122f, -110f);
                sprite_cancel.transform.SetLocalPositionXY(-122f, -110f);
                sprite_ok.gameObject.SetActive(true);
                sprite_cancel.gameObject.SetActive(true);
                // ついでに画面全体統一のボタン表記に
				label_ok.text = "はい";
				label_cancel.text = "いいえ";
                break;
        }
    }

    
    #endregion

    #region --------------- プライベートメソッド群 ---------------

    /// <summary>
    /// [UI更新] テキスト
    /// </summary>
    private void _RefreshUI_Text()
    {
        label.text = _Text;

        // The background grows only when the label is at least three lines tall. For example, font
        // size 24 with spacingY 4 gives 84; a label height of 100 passes this test and the
        // background becomes 308, while a label height of 80 leaves the background as it is.
        var y = (label.fontSize + label.spacingY) * 3;
        if (y <= label.height)
        {
            sprite_bg.height = label.height + 208;
        }

    }

    #endregion
    
    
}
}
