/*
 * Displays one of the player's items as a tappable tile: an item image with a loading indicator,
 * rarity icons, a count over a maximum, and an optional cover. Show instantiates the prefab under
 * a parent, and the caller then sets the properties. Each setter redraws only its own part and
 * does nothing when the value is unchanged, so assigning the value already serialized in the
 * prefab triggers no refresh. Taps are forwarded as the Click event, and while an item image is
 * assigned, Update copies the background sprite's color onto it every frame.
 */
using Common;
using UnityEngine;

namespace SystemTrade
{
	/// <summary>
	/// トレードマイアイテム ボタン
	/// </summary>
	public class TradeMyItemButton : Common.BaseBehaviour
	{
		//===================================================================================
		// UIComponents
		//===================================================================================
		[System.Serializable]
		private class UIComponents
		{
			public UIWidget widget;

			public UIButton button;

			public UIGrid rarityGrid;

			public UISprite spriteBg;

			public UISprite loadingRings;

			public UI2DSprite itemSprite;

			public UILabel labelCount;

			public UILabel labelCountSlash;

			public UILabel labelCountMax;

			public GameObject cover;

			public UISprite coverSprite;

			public UILabel coverLabel;
		}
		
		//===================================================================================
		// event / delegate
		//===================================================================================
		// イベント : クリック
		public event System.EventHandler Click = (sender, e) => { };
		//===================================================================================
		// プロパティ
		//===================================================================================
		[SerializeField]
		private UIComponents _ui;
		
		//===================================================================================
		// const
		//===================================================================================
		private const string _PREFAB_PATH = "Prefabs/SystemTrade/Parts/TradeMyItemButton";

		//深度
		[SerializeField]
		private int _Depth;
		/// <summary>
		/// A new value relayers the whole tile through _RefreshUI_Depth.
		/// </summary>
		public int Depth
		{
			get
			{
				return _Depth;
			}
			set
			{
				if (_Depth == value)
				{
					return;
				}
				_Depth = value;
				_RefreshUI_Depth();
			}
		}
		
		//レアリティ
		[SerializeField]
		private int _Rarity;
		/// <summary>
		/// The value is how many rarity icons are shown, starting from the grid's first child.
		/// </summary>
		public int Rarity
		{
			get
			{
				return _Rarity;
			}
			set
			{
				if (_Rarity == value)
				{
					return;
				}
				_Rarity = value;
				_RefreshUI_Rarity();
			}
		}

		//アイテム画像
		[SerializeField]
		private Sprite _ItemSprite;
		public Sprite ItemSprite
		{
			get
			{
				return _ItemSprite;
			}
			set
			{
				if (_ItemSprite == value)
				{
					return;
				}
				_ItemSprite = value;
				_RefreshUI_ItemSprite();

				// A new image also reselects the per-frame action, since color syncing only runs
				// while an image is assigned.
				_SetUpdateAction();
			}
		}
		/// <summary>
		/// Per-frame action run by Update; it is either the color copy or an empty action.
		/// </summary>
		private System.Action _Update { get; set; }

		//数
		[SerializeField]
		private int _Count;
		public int Count
		{
			get
			{
				return _Count;
			}
			set
			{
				if (_Count == value)
				{
					return;
				}
				_Count = value;
				_RefreshUI_Count();
			}
		}
		
		//所持上限
		[SerializeField]
		private int _CountMax;
		public int CountMax
		{
			get
			{
				return _CountMax;
			}
			set
			{
				if (_CountMax == value)
				{
					return;
				}

				_CountMax = value;
				_RefreshUI_CountMax();
			}
		}
		
		//カバーを表示するか
		[SerializeField]
		private bool _IsShowCover;
		public bool IsShowCover
		{
			get
			{
				return _IsShowCover;
			}
			set
			{
				if (_IsShowCover == value)
				{
					return;
				}
				_IsShowCover = value;

				_RefreshUI_IsShowCover();
			}
		}

		//===================================================================================
		// public メソッド
		//===================================================================================
		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="parent"></param>
		public static TradeMyItemButton Show(Transform parent)
		{
			// The prefab is parented without keeping its world position; the caller sets the
			// display properties afterwards.
			var prefab = Resources.Load<TradeMyItemButton>(_PREFAB_PATH);
			var button = Instantiate(prefab) as TradeMyItemButton;
			button.transform.SetParent(parent, false);
			return button;
		}

		//===================================================================================
		// MonoBehaviour
		//===================================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			IsStart = true;

			if (_ui.button != null)
			{
				_ui.button.SetOnClickMethod(_OnClickButton);
			}

			// Called here as well as in the ItemSprite setter, so _Update is assigned before the
			// first Update runs.
			_SetUpdateAction();
        }

		/// <summary>
		/// 更新
		/// </summary>
		private void Update()
		{
			_Update();
		}

		//===================================================================================
		// private メソッド
		//===================================================================================
		/// <summary>
		/// ボタンをタップされたときに呼ばれる
		/// </summary>
		private void _OnClickButton()
		{
			Click(this, System.EventArgs.Empty);
		}

		//-----------------------------------------------------------------------------------
		// Common部分
		//-----------------------------------------------------------------------------------
		private void _SetUpdateAction()
		{
			// Color syncing needs both the image component and an assigned sprite; otherwise
			// Update runs an empty action.
			if (_ui.itemSprite != null && _ui.itemSprite.sprite2D != null)
			{
				_Update = () =>
				{
					// The item image takes the background's color each frame, so a tint or fade on
					// the background also shows on the image.
					_ui.itemSprite.color = _ui.spriteBg.color;
				};
			}
			else
			{
				_Update = () =>
				{
				};
			}
		}

		//深度
		private void _RefreshUI_Depth()
		{
			//全体
			if(_ui.widget != null)
			{
				// Child widgets sit at fixed offsets above the base: e.g. Depth 10 gives the
				// rarity icons and background 11, loading rings 12, item image 13, count labels
				// 21, cover sprite 30 and cover label 40. The cover therefore draws above
				// everything else.
				_ui.widget.depth = _Depth;
			}

			//レアリティの背景
			//レアリティ
			if(_ui.rarityGrid != null)
			{
				var children = _ui.rarityGrid.transform.GetComponentsInChildren<UISprite>();

				foreach (var child in children)
				{
					child.depth = _Depth + 1;
				}
			}

			//アイテムスプライトの背景
			if(_ui.spriteBg != null)
			{
				_ui.spriteBg.depth = _Depth + 1;
			}

			//ロード中の波紋
			if(_ui.loadingRings != null)
			{
				_ui.loadingRings.depth = _Depth + 2;
			}

			//アイテムスプライト
			if (_ui.itemSprite != null)
			{
				_ui.itemSprite.depth = _Depth + 3;
			}

			//数
			if (_ui.labelCount != null)
			{
				_ui.labelCount.depth = _Depth + 11;
			}
			//数の区切り
			if (_ui.labelCountSlash != null)
			{
				_ui.labelCountSlash.depth = _Depth + 11;
			}
			//所持上限数
			if (_ui.labelCountMax != null)
			{
				_ui.labelCountMax.depth = _Depth + 11;
			}

			//カバーのスプライト
			if(_ui.coverSprite != null)
			{
				_ui.coverSprite.depth = _Depth + 20;
			}
			//カバーのラベル
			if(_ui.coverLabel != null)
			{
				_ui.coverLabel.depth = _Depth + 30;
			}
		}

		//レアリティアイコンの数
		private void _RefreshUI_Rarity()
		{
			if (_ui.rarityGrid != null)
			{
				for (var i = 0; i < _ui.rarityGrid.transform.childCount; i++)
				{
					var childTransform = _ui.rarityGrid.transform.GetChild(i);
					// The first _Rarity children are shown and the rest hidden; e.g. Rarity 3 with
					// 5 icons leaves icons 0 to 2 active, and the grid is then repositioned after
					// the change.
					childTransform.gameObject.SetActive(i < _Rarity);
				}
				
				_ui.rarityGrid.Reposition();
			}
		}

		//アイテム画像
		private void _RefreshUI_ItemSprite()
		{
			if (_ui.itemSprite != null)
			{
				_ui.itemSprite.sprite2D = _ItemSprite;
			}

			if (_ui.loadingRings != null)
			{
				// The loading rings stay visible while no item image is assigned and hide once one
				// is set.
				_ui.loadingRings.gameObject.SetActive(_ItemSprite == null);
			}
		}
		
		//数
		private void _RefreshUI_Count()
		{
			if (_ui.labelCount != null)
			{
				// N0 adds group separators and no decimals; e.g. 12345 becomes 12,345 under an
				// English culture.
				_ui.labelCount.text = _Count.ToString("N0");
			}
		}
		//所持上限数
		private void _RefreshUI_CountMax()
		{
			if (_ui.labelCountMax != null)
			{
				_ui.labelCountMax.text = _CountMax.ToString("N0");
			}
		}

		//カバーを表示するか
		private void _RefreshUI_IsShowCover()
		{
			if(_ui.cover != null)
			{
				// The cover object is shown or hidden as a whole, together with its sprite and
				// label.
				_ui.cover.SetActive(_IsShowCover);
			}
		}
	}
}
