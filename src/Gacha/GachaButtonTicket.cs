/*
 * Shows a ticket-based gacha draw button whose ticket icon is fetched at run time. Show
 * instantiates the Normal or Rarity3 prefab under a parent and attaches a loading spinner under
 * the icon. Setup writes the description and ticket count, then starts the _Setup coroutine; when
 * the component is not active and enabled, it stores the ticket id and bundle version so OnEnable
 * starts the coroutine later. _Setup waits while another load shows the spinner, then requests a
 * sprite pool from SpritePoolManager. In the callback it swaps pools, sets Icon and hides the
 * spinner. The setters push only changed values into the NGUI widgets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common;


namespace Gacha
{
    /// <summary>
    /// ガチャボタン（チケット）
    /// </summary>
    public class GachaButtonTicket : BaseBehaviour, IPoolReceiver
    {
        /// <summary>
        /// Loading Prefab パス
        /// </summary>
        const string _PREFAB_PATH_NORMAL    = "Prefabs/Gacha/GachaButtonTicketNormal";
        const string _PREFAB_PATH_RARITY_3  = "Prefabs/Gacha/GachaButtonTicketRarity3";
        const string _PREFAB_PATH_LOADING   = "Prefabs/Common/LoadingRings";
        /// <summary>
        /// ガチャタイプ
        /// </summary>
        public enum Type
        {
            Normal,
            Rarity3
        }
        /// <summary>
        /// UI パーツ
        /// </summary>
        [Serializable]
        class UIComponents
        {
            public UIWidget     widget;
            public UISprite     spriteBg;
            public UISprite     spriteButtonBg;
            public UI2DSprite   spriteIcon;
            public UILabel      labelDescription;
            public UILabel      labelExecute;
            public UILabel      labelTicketCount;
            public UILabel      labelBuyTicket;
            /// <summary>
            /// A property, which Unity does not serialize, so it starts null on every instance and
            /// is filled in at run time by LoadLoadingRings, while the fields around it come from
            /// the prefab.
            /// </summary>
            public UISprite     LoadingRings {get; set;}
            public UIButton     button;
            public GameObject   labelGroup1;
            public GameObject   labelGroup2;
        }

        /// <summary>
        /// クリック時
        /// </summary>
        public System.EventHandler Click;

        /// <summary>表示深度</summary>
        public int Depth
        {
            get {
                return _Depth;
            }
            set {
                if (_Depth == value) {
                    return;
                }
                _Depth = value;
                _RefreshUI_Depth();
            }
        }
        /// <summary>表示深度</summary>
        [SerializeField] int _Depth;

        /// <summary>ロード中の表示</summary>
        public bool IsShowLoading
        {
            get {
                return _IsShowLoading;
            }
            set {
                if (_IsShowLoading == value) {
                    return;
                }
                _IsShowLoading = value;
                _RefreshUI_IsShowLoading();
            }
        }
        /// <summary>ロード中の表示</summary>
        [SerializeField] bool _IsShowLoading;

        /// <summary>アイコン画像幅（最大のもの）</summary>
        [SerializeField] int _IconWidthMax = 90;
        /// <summary>アイコン画像高（最大のもの）</summary>
        [SerializeField] int _IconHeightMax = 62;

        /// <summary>アイコン</summary>
        public Sprite Icon
        {
            get {
                return _Icon;
            }
            set {
                if (_Icon == value) {
                    return;
                }
                _Icon = value;
                _RefreshUI_Icon();
            }
        }
        /// <summary>アイコン</summary>
        [SerializeField] Sprite _Icon;

        /// <summary>アイコン画像幅（最大のもの）</summary>
        public int IconWidthMax
        {
            get {
                return _IconWidthMax;
            }
            set {
                if (_IconWidthMax == value) {
                    return;
                }
                // Clamped to at least 1 so the divisions in _RefreshUI_Icon never divide by zero;
                // assigning 0 or -5 stores 1.
                _IconWidthMax = Mathf.Max(1, value);
                _RefreshUI_Icon();
            }
        }
        /// <summary>アイコン画像高（最大のもの）</summary>
        public int IconHeightMax
        {
            get {
                return _IconHeightMax;
            }
            set {
                if (_IconHeightMax == value) {
                    return;
                }
                _IconHeightMax = Mathf.Max(1, value);
                _RefreshUI_Icon();
            }
        }
        /// <summary>説明文</summary>
        public string Description
        {
            get {
                return _Description;
            }
            set {
                if (_Description == value) {
                    return;
                }
                _Description = value;
                _RefreshUI_Description();
            }
        }
        /// <summary>説明文</summary>
        [SerializeField] string _Description;
        /// <summary>獲得枚数文字列</summary>
        public int TicketCount
        {
            get {
                return _TicketCount;
            }
            set {
                if (_TicketCount == value) {
                    return;
                }
                _TicketCount = value;
                _RefreshUI_TicketCount();
            }
        }
        /// <summary>獲得枚数文字列</summary>
        [SerializeField] int _TicketCount;

        /// <summary>
        /// Pool from the most recent finished icon load; it is released when a newer pool replaces
        /// it and when the object is destroyed.
        /// </summary>
        SpritePool _SpritePool {
            get; set;
        }

        [SerializeField] UIComponents _ui;

        /// <summary>
        /// Pending setup: Setup fills these when it cannot start a coroutine, OnEnable reads them,
        /// and _Setup clears them as its first step.
        /// </summary>
        bool   _IsSetup        {get;set;}
        string _SetupTicketId  {get;set;}
        int    _SetupBundleVersion {get;set;}

        /// <summary>
        /// True while _Setup is waiting for an earlier load on this button to finish, and false
        /// again once the load callback runs.
        /// </summary>
        public bool IsSuspended {
            get; set;
        }

        /****************************************
         * Mono
         ****************************************/
        /// <summary>
        /// 開始時
        /// </summary>
        void Start()
        {
            // Marks startup as done through the inherited IsStart flag before wiring the button.
            IsStart = true;
            if (_ui.button != null) {
                _ui.button.SetOnClickMethod(_OnClickButton);
            }
        }

        void OnDestroy()
        {
            // Gives back the pool holding the current icon sprite before the object goes away.
            if (_SpritePool != null) {
                _SpritePool.Release();
            }
            _SpritePool = null;
        }

        /// <summary>
        /// 有効化された時
        /// </summary>
        void OnEnable()
        {
            //  OnEnable() 的なもの
            if (_IsSetup) {
                // Unity cannot start coroutines on an inactive object, so a setup requested while
                // inactive is resumed here with the stored ticket id and bundle version.
                base.StartCoroutine(_Setup(_SetupTicketId, _SetupBundleVersion));
            }
        }

        /****************************************
         * private
         ****************************************/
        /// <summary>
        /// ボタンを押した
        /// </summary>
        void _OnClickButton()
        {
            if (this.Click == null) {
                return;
            }
            // Click is a plain delegate field rather than an event; it is invoked with this button
            // as sender, and ScrollArea attaches its handlers with +=.
            this.Click(this, System.EventArgs.Empty);
        }

        /****************************************
         * public
         ****************************************/
        /// <summary>
        /// ガチャボタン（チケット）を表示
        /// </summary>
        /// <param name="parent">親オブジェクトの Transform</param>
        public static GachaButtonTicket Show(Transform parent, Type type)
        {
            var path = default(string);
            switch (type) {
            case Type.Normal:
                path = _PREFAB_PATH_NORMAL;
                break;
            case Type.Rarity3:
                path = _PREFAB_PATH_RARITY_3;
                break;
            default:
                return null;
            }
            // ガチャボタンをロード
            var button  = Resources.Load<GachaButtonTicket>(path);
            // The spinner is attached right after instantiation so that IsShowLoading has
            // something to toggle once _Setup runs.
            var button2 = GameObject.Instantiate(button);
            button2.transform.SetParent(parent, false);
            button2.LoadLoadingRings();
            // 戻り値用コンポーネントを宣言
            return button2;
        }

        /// <summary>
        /// Loading画面をロード
        /// </summary>
        public void LoadLoadingRings()
        {
            // LoadingRingsがnullだったら
            if (_ui.LoadingRings == null) {
                // LoadingRingsをロード
                var _UIObject = Resources.Load<UISprite>(_PREFAB_PATH_LOADING);
                // The spinner is parented to the icon sprite so it appears where the icon will;
                // with no icon widget assigned, the null-conditional passes null and the spinner
                // is placed at the scene root.
                var _UIObject2 = GameObject.Instantiate(_UIObject);
                // 親を設定
                _UIObject2.transform.SetParent(_ui.spriteIcon?.transform, false);

                // Storing the instance makes later calls skip creation, so each button gets a
                // single spinner.
                _ui.LoadingRings = _UIObject2;
            }
        }

        /// <summary>
        /// ガチャボタン（チケット）をセットアップ
		/// 引数：表示に関するデータ
		/// チケットのアイコンは、ダウンロードが終了したら設定する
        /// </summary>
        /// <param name="description">説明文</param>
        /// <param name="ticketCount">持ってるチケット数</param>
        public void Setup(string description, int ticketCount, string ticketId, int bundleVersion)
        {
            Description = description;
            TicketCount = ticketCount;

            // If Setup is called repeatedly while the component is inactive, only the last ticket
            // id and version are kept for OnEnable.
            if (this.isActiveAndEnabled) {
                base.StartCoroutine(_Setup(ticketId, bundleVersion));
            } else {
                _IsSetup            = true;
                _SetupTicketId      = ticketId;
                _SetupBundleVersion = bundleVersion;
            }
        }

        IEnumerator _Setup(string ticketId, int bundleVersion)
        {
            // いなくなったフラグクリア
            _IsSetup            = false;
            // The pending values are cleared before any waiting so that a later OnEnable does not
            // start the same load a second time.
            _SetupTicketId      = null;
            _SetupBundleVersion = 0;

            // アイコン画像をダウンロード
            while (IsShowLoading) {
                // Each frame the coroutine yields while another load has the spinner visible, so
                // loads on one button run one after another.
                IsSuspended = true;

                yield return null;
            }
            // Claiming the spinner before the request is also what makes any other running _Setup
            // wait in the loop above.
            IsShowLoading = true;

            // With bundleVersion 1 and ticketId "5", the URL is StaticManager.bundleURL followed
            // by "ticket/v1/ticket_5", and the sprite picked from the pool is "ticket_5"; the
            // version is also passed as the hash.
            var url    = string.Format("{0}ticket/v{1}/ticket_{2}", StaticManager.bundleURL, bundleVersion, ticketId);
            var hash   = bundleVersion;
            var spm    = SingletonMonoBehaviour<SpritePoolManager>.Instance;
            // When Load invokes the callback, the callback releases any previous pool, keeps the
            // new one, and sets Icon, which also resizes the icon widget. It then clears
            // IsSuspended and IsShowLoading so that waiting runs can continue.
            spm.Load(this, url, hash, FilterMode.Bilinear, (spritePool) =>
            {
                if (_SpritePool != null) {
                    _SpritePool.Release();
                }
                _SpritePool = spritePool;
                Icon = spritePool[string.Format ("ticket_{0}",ticketId)];
                IsSuspended = false;
                IsShowLoading = false;
            });
        }

        /// <summary>
        /// 表示深度を設定
        /// </summary>
        /// <param name="widget"></param>
        /// <param name="depth"></param>
        void _SetDepth(UIWidget widget, int depth)
        {
            if (widget == null) {
                return;
            }
            widget.depth = _Depth + depth;
        }

        /// <summary>
        /// 表示深度を更新
        /// </summary>
        void _RefreshUI_Depth()
        {
            // With _Depth 10, the background gets 10, the button background 11, the icon 12 and
            // the four labels 13, so the labels draw over the icon.
            _SetDepth(_ui.widget, 0);
            _SetDepth(_ui.spriteBg, 0);
            _SetDepth(_ui.spriteButtonBg, 1);
            _SetDepth(_ui.spriteIcon, 2);
            _SetDepth(_ui.labelDescription, 3);
            _SetDepth(_ui.labelExecute, 3);
            _SetDepth(_ui.labelTicketCount, 3);
            _SetDepth(_ui.labelBuyTicket, 3);
        }

        /// <summary>
        /// ロード中の表示を更新
        /// </summary>
        void _RefreshUI_IsShowLoading()
        {
            if (_ui.LoadingRings != null) {
                // Before LoadLoadingRings has created the spinner, the flag is only stored and
                // nothing is shown.
                _ui.LoadingRings.gameObject.SetActive(_IsShowLoading);
            }
        }

        /// <summary>
        /// アイコンを更新
        /// </summary>
        void _RefreshUI_Icon()
        {
            if (_ui.spriteIcon != null) {
                _ui.spriteIcon.sprite2D = _Icon;
                if (_Icon != null) {
                    // MakePixelPerfect first sets the widget to the sprite's native size, so the
                    // scaling below starts from the real pixel size.
                    _ui.spriteIcon.MakePixelPerfect();
                    // アイコン画像サイズ調整
                    float w = _ui.spriteIcon.width  / (float)IconWidthMax;
                    float h = _ui.spriteIcon.height / (float)IconHeightMax;
                    // s is the larger size-to-box ratio, but never below 1, so icons only shrink
                    // and keep their aspect ratio: 180x62 in the default 90x62 box gives s 2 and a
                    // 90x31 widget, while 60x40 keeps s 1 and stays 60x40.
                    float s = Mathf.Max(1, Mathf.Max(w, h));
                    _ui.spriteIcon.width  = Mathf.RoundToInt(_ui.spriteIcon.width  / s);
                    _ui.spriteIcon.height = Mathf.RoundToInt(_ui.spriteIcon.height / s);
                } else {
                    // スプライトが無い場合、1x1しか大きさがないと警告が出るので、2x2。
                    _ui.spriteIcon.width  = 2;
                    _ui.spriteIcon.height = 2;
                }
            }
        }

        /// <summary>
        /// 説明文を更新
        /// </summary>
        void _RefreshUI_Description()
        {
            if (_ui.labelDescription != null) {
                _ui.labelDescription.text = _Description;
            }
        }

        /// <summary>
        /// 獲得枚数文字列を更新
        /// </summary>
        void _RefreshUI_TicketCount()
        {
            if (_ui.labelTicketCount != null) {
                // A count of 3 shows "(所持数 3枚)".
                _ui.labelTicketCount.text = string.Format("(所持数 {0}枚)", _TicketCount);
            }

            // プラスボタンを表示するか否
            if (_ui.labelGroup1 != null && _ui.labelGroup2 != null) {
                // Both groups must be assigned; labelGroup1 is shown for a zero or negative count
                // and labelGroup2 for any positive count, so exactly one of them is visible.
                var isZero = _TicketCount <= 0;
                _ui.labelGroup1.SetActive(isZero);
                _ui.labelGroup2.SetActive(!isZero);
            }
        }
    }
}
