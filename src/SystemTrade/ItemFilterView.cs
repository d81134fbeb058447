/*
 * Lets the user edit a trade item filter (sort order, rarity toggles, category toggles and a
 * hide-untradeable toggle), then either confirm or dismiss it. Show instantiates the prefab, and
 * the caller then calls Setup with an item type and the current filter. Start wires the buttons,
 * and if Setup has not run by then, it builds a default Avatar filter. Each toggle click writes
 * straight into the view's ItemFilter, routed by the button's Id range, while the _RefreshUI_
 * methods push filter state back onto the widgets. OK checks that at least one rarity and one
 * category are selected, raises Decide, and then Close raises Closed and destroys the view.
 */
using Common;
using Data;
using UnityEngine;

namespace SystemTrade
{
	/// <summary>
	///	取引アイテムフィルター
	/// </summary>
	public class ItemFilterView : Common.BaseBehaviour
	{
		//===================================================================================
		// UIComponents
		//===================================================================================
		[System.Serializable]
		private class UIComponents
		{
			public UIPanel panel;
			
			public UIButton headerBackButton;
			public UIButton headerCloseButton;
			
			public UIButton footerResetButton;
			public UIButton footerOkButton;

			public UIButton allSelectRarityButton;
			public UIButton allUnselectRarityButton;

			public UIButton allSelectCategoryButton;
			public UIButton allUnselectCategoryButton;
			
			public UITable bodyTable;

			public Common.RadioButtonGroup sortButtonGroup;

			public GameObject rarityGroup;
			
			public UITable categoryGroup;

			public Common.ToggleButton hideCannotTradeItemButton;
		}
		//===================================================================================
		// const
		//===================================================================================
		private const string _PREFAB_PATH = "Prefabs/SystemTrade/ItemFilterView";
		/// <summary>
		/// Setup instantiates category buttons from this prefab, one per category of the current
		/// item type.
		/// </summary>
		private const string _PREFAB_PATH_CATEGORY_TOGGLE_BUTTON = "Prefabs/SystemTrade/Parts/CategoryToggleButton";

		//===================================================================================
		// event / delegate
		//===================================================================================
		// 閉じた
		public event System.EventHandler Closed = (sender, e) => { };
		// 決定した
		public event System.EventHandler Decide = (sender, e) => { };
		//===================================================================================
		// プロパティ
		//===================================================================================
		//アイテムタイプ
		public ItemType ItemType { get; private set; }
		//アイテムフィルター
		public ItemFilter ItemFilter {get; private set;}
		//深度
		[SerializeField]
		private int _Depth;
		/// <summary>
		/// A new value is applied to the root panel's depth; assigning the current value does
		/// nothing.
		/// </summary>
		public int Depth
		{
			get
			{
				return _Depth;
			}
			set
			{
				if(_Depth == value)
				{
					return;
				}

				_Depth = value;
				_RefreshUI_Depth();
			}
		}
		/// <summary>
		/// Widget references are assigned in the prefab, and the code guards its uses with null
		/// checks, so a missing widget just skips its part.
		/// </summary>
		[SerializeField]
		private UIComponents _ui;

		//===================================================================================
		// public メソッド
		//===================================================================================
		/// <summary>
		/// 表示
		/// </summary>
		/// <param name="parent"></param>
		public static ItemFilterView Show(Transform parent)
		{
			// The prefab is parented without keeping its world position, so it takes the parent's
			// local layout; the caller still has to call Setup.
			var prefab = Resources.Load<ItemFilterView>(_PREFAB_PATH);
			var view = Instantiate(prefab) as ItemFilterView;
			view.transform.SetParent(parent, false);
			return view;
		}
		
		/// <summary>
		/// 削除
		/// </summary>
		public void Close()
		{
			// Closed is raised before Destroy so listeners still see a live view; both events
			// start with an empty handler, so invoking them never needs a null check.
			Closed(this, System.EventArgs.Empty);

			Destroy(gameObject);
		}

		/// <summary>
		/// セットアップ
		/// </summary>
		/// <param name="itemType"></param>
		/// <param name="itemFilter"></param>
		public void Setup(ItemType itemType, ItemFilter itemFilter)
		{
			//アイテムタイプ
			ItemType = itemType;

			//アイテムフィルター
			if (itemFilter == null)
			{
				// A null filter falls back to a fresh filter for the item type, with a warning.
				_DebugLogWarning("itemFilter is null.");

				ItemFilter = new ItemFilter(itemType);
			}
			else
			{
				// The view edits a new ItemFilter constructed from the given one; callers read the
				// edited values through the ItemFilter property.
				ItemFilter = new ItemFilter(itemFilter);
			}

			// Sort and rarity widgets already exist in the prefab, so only their states are
			// refreshed here; category buttons are rebuilt below because how many there are
			// depends on the item type.
			_RefreshUI_Sort();
			_RefreshUI_Rarity();

			//カテゴリーのボタン群を削除する
			if(_ui.categoryGroup != null)
			{
				// Buttons from a previous Setup are removed. Destroy only takes effect at frame
				// end, so each button is also deactivated at once, which keeps it out of the
				// GetComponentsInChildren lookup in _RefreshUI_Category.
				for (var i = 0; i < _ui.categoryGroup.transform.childCount; i++)
				{
					var childTransform = _ui.categoryGroup.transform.GetChild(i);
					childTransform.gameObject.SetActive(false);
					Destroy(childTransform.gameObject);
				}

				//カテゴリー ボタンのプレハブ
				var prefab = Resources.Load<Common.ToggleButton>(_PREFAB_PATH_CATEGORY_TOGGLE_BUTTON);
				// spriteIdOffset places each type's icons in one shared sprite numbering: Avatar
				// uses sprite ids 01 to 13 and Room uses 14 to 25. Any other item type leaves
				// itemCount at 0 and builds no category buttons.
				var spriteIdOffset = 0;
				var itemCount = 0;

				switch (ItemType)
				{
				//アバター
				case ItemType.Avatar:
					spriteIdOffset = 1;
					itemCount = 13;
					break;
				//インテリア
				case ItemType.Room:
					spriteIdOffset = 14;
					itemCount = 12;
					break;
				}

				var temporaryCategoryList = ItemFilter.categoryList;

				//カテゴリーリストを作る
				for (var i = 0; i < itemCount; ++i)
				{
					// The button Id is the category index plus 100, which _ToggleButton_Click uses
					// to tell category buttons from rarity buttons; e.g. for Room, index 2 gets Id
					// 102 and sprite id 16. The initial state comes from categoryList, which must
					// have at least itemCount entries.
					_AddCategoryToggleButton(prefab, i + 100, i + spriteIdOffset, temporaryCategoryList[i]);
				}
			}

			_RefreshUI_HideCannotTradeItem();

			//カテゴリーグループを再配置する
			if(_ui.categoryGroup != null)
			{
				// Repositioning runs after every button has been added, so the new set is laid out
				// together.
				_ui.categoryGroup.Reposition();
			}
			
			//テーブルを再配置する
			if(_ui.bodyTable != null)
			{
				_ui.bodyTable.Reposition();
			}
		}

		//===================================================================================
		// MonoBehaviour メソッド
		//===================================================================================
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{	
			IsStart = true;

			//Itemが指定されていない場合デバッグ用仮ItemをSetUpする
			if (ItemFilter == null)
			{
				// Setup is normally called right after Show, before Start runs; if it was not, a
				// default Avatar filter is built so the view still has state to display.
				_DebugLogWarning("Param is null.");
				Setup(ItemType.Avatar, null);
			}

			//ヘッダー:戻るボタンをタップ
			if (_ui.headerBackButton != null)
			{
				// Handlers are registered here rather than in Setup, so calling Setup again does
				// not add duplicate handlers to these buttons.
				_ui.headerBackButton.SetOnClickMethod(_OnClickBackButton);
			}
			//ヘッダーX:閉じるボタンをタップ
			if (_ui.headerCloseButton != null)
			{
				_ui.headerCloseButton.SetOnClickMethod(_OnClickCloseButton);
			}
			
			//フッター:もどすボタンをタップ
			if (_ui.footerResetButton != null)
			{
				_ui.footerResetButton.SetOnClickMethod(_OnClickResetButton);
			}
			//フッター:OKボタンをタップ
			if (_ui.footerOkButton != null)
			{
				_ui.footerOkButton.SetOnClickMethod(_OnClickOkButton);
			}

			//すべて選択ボタンをタップ : レアリティ
			if (_ui.allSelectRarityButton != null)
			{
				_ui.allSelectRarityButton.SetOnClickMethod(_OnClickAllSelectRarityButton);
			}
			//すべて未選択ボタンをタップ : レアリティ
			if (_ui.allUnselectRarityButton != null)
			{
				_ui.allUnselectRarityButton.SetOnClickMethod(_OnClickAllUnselectRarityButton);
			}
			//すべて選択ボタンをタップ : カテゴリー
			if (_ui.allSelectCategoryButton != null)
			{
				_ui.allSelectCategoryButton.SetOnClickMethod(_OnClickAllSelectCategoryButton);
			}
			//すべて未選択ボタンをタップ : カテゴリー
			if (_ui.allUnselectCategoryButton != null)
			{
				_ui.allUnselectCategoryButton.SetOnClickMethod(_OnClickAllUnselectCategoryButton);
			}

			//ラジオボタングループ : ソート
			if (_ui.sortButtonGroup != null)
			{
				// Sort changes are written to the filter as soon as the radio group's selection
				// changes.
				_ui.sortButtonGroup.ChangedSelectId += _RadioButtonGroup_ChangedSelectId;
			}
			//トグルボタングループ : レアリティ
			if (_ui.rarityGroup != null)
			{
				// Rarity toggles are found among the prefab's existing children, and their Ids
				// must be indexes into ItemFilter.rarityList. The lookup skips inactive objects,
				// so a rarity button that is inactive at Start gets no handler.
				var buttonList = _ui.rarityGroup.GetComponentsInChildren<Common.ToggleButton>();

				foreach (var button in buttonList)
				{
					button.Click += _ToggleButton_Click;
				}
			}
			//トグルボタン : 取引不可能アイテムを表示しない
			if (_ui.hideCannotTradeItemButton != null)
			{
				// The hide-untradeable toggle shares the click handler; its Id must fall outside 0
				// to 199 so the handler takes its last branch.
				_ui.hideCannotTradeItemButton.Click += _ToggleButton_Click;
			}
       }
	
		//===================================================================================
		// private メソッド
		//===================================================================================
		/// <summary>
		/// ヘッダー : 戻るボタン : タップ
		/// </summary>
		private void _OnClickBackButton()
		{
			//閉じる
			Close();
 		}
		/// <summary>
		/// ヘッダー : 閉じるボタン : タップ
		/// </summary>
		private void _OnClickCloseButton()
		{
			//閉じる
			Close();
 		}
		/// <summary>
		/// フッター : もどすボタン : タップ
		/// </summary>
		private void _OnClickResetButton()
		{
			// After the filter resets itself, every widget group is refreshed so the toggles match
			// the reset values.
			ItemFilter.Reset();
			
			_RefreshUI_Sort();
			_RefreshUI_Rarity();
			_RefreshUI_Category();
			_RefreshUI_HideCannotTradeItem();
		}
		/// <summary>
		/// フッター : OKボタン : タップ
		/// </summary>
		private void _OnClickOkButton()
		{
			//レアリティの選択をチェックする
			if (!ItemFilter.IsSelectRarity())
			{
				//レアリティの選択が０のときはポップアップを出して決定できないようにする
				var popup = Common.Popup.Show("レアリティが\n選択されていません", Common.PopupType.OK, 100, -5f);
				// The popup is parented to this view, and the early return keeps the view open
				// without raising Decide or Closed.
				popup.transform.SetParent(transform, false);
				return;
			}
			
			//カテゴリーの選択をチェックする
			if (!ItemFilter.IsSelectCategory())
			{
				//カテゴリーの選択が０のときはポップアップを出して決定できないようにする
				var popup = Common.Popup.Show("カテゴリーが\n選択されていません", Common.PopupType.OK, 100, -5f);
				popup.transform.SetParent(transform, false);
				return;
			}

			//決定を通知する
			Decide(this, System.EventArgs.Empty);

			//閉じる
			Close();
 		}
		/// <summary>
		/// すべて選択ボタン : レアリティ : タップ
		/// </summary>
		private void _OnClickAllSelectRarityButton()
		{
			_SetAllSelectRarity(true);
		}
		/// <summary>
		/// すべて未選択ボタン : レアリティ : タップ
		/// </summary>
		private void _OnClickAllUnselectRarityButton()
		{
			_SetAllSelectRarity(false);
		}
		/// <summary>
		/// すべて選択ボタン : カテゴリー : タップ
		/// </summary>
		private void _OnClickAllSelectCategoryButton()
		{
			_SetAllSelectCategory(true);
		}
		/// <summary>
		/// すべて未選択ボタン : カテゴリー : タップ
		/// </summary>
		private void _OnClickAllUnselectCategoryButton()
		{
			_SetAllSelectCategory(false);
		}
		/// <summary>
		/// ラジオボタングループ : ソート : 選択ID変更イベント
		/// </summary>
		private void _RadioButtonGroup_ChangedSelectId(object sender, System.EventArgs e)
		{
			// The sender is expected to be the sort radio group, since only that group subscribes
			// to this handler.
			Common.RadioButtonGroup group = sender as Common.RadioButtonGroup;
			ItemFilter.sortId = group.SelectId;
		}
		/// <summary>
		/// トグルボタン : クリック
		/// </summary>
		private void _ToggleButton_Click(object sender, System.EventArgs e)
		{
			Common.ToggleButton button = sender as Common.ToggleButton;
			// After logging, the Id range decides the target: 0 to 99 indexes rarityList directly,
			// and 100 to 199 indexes categoryList after subtracting 100 (Id 105 sets
			// categoryList[5]). Any other Id is the hide-untradeable toggle.
			_DebugLog("_ToggleButton_Click : " + "button.Id = "+ button.Id + " button.IsSelect = " + button.IsSelect);

			//レアリティのボタン
			if (0 <= button.Id && button.Id < 100)
			{
				var rarity = button.Id - 0;
				// The button's state after the click is stored, so the filter follows whatever the
				// toggle now shows.
				ItemFilter.rarityList[rarity] = button.IsSelect;
			}
			//カテゴリーのボタン
			else if (100 <= button.Id && button.Id < 200)
			{
				var category = button.Id - 100;
				ItemFilter.categoryList[category] = button.IsSelect;
			}
			//取引不可能アイテムを表示しないボタン
			else
			{
				ItemFilter.isHideCannotTradeItem = button.IsSelect;
			}
		}

		/// <summary>
		/// カテゴリーボタンを追加する。
		/// </summary>
		/// <param name="prefab">アイテム カテゴリーのプレハブ</param>
		/// <param name="buttonId">ボタンのID</param>
		/// <param name="spriteId">スプライトのID</param>
		/// <param name="isSelect">選択状態</param>
		private void _AddCategoryToggleButton(Common.ToggleButton prefab, int buttonId, int spriteId, bool isSelect)
		{
			var toggleButton = Instantiate(prefab) as Common.ToggleButton;
			toggleButton.transform.SetParent(_ui.categoryGroup.transform, false);
			// Depth 1 is set relative to the button itself, and the Id lets the shared click
			// handler route the click to categoryList.
			toggleButton.Depth = 1;
			toggleButton.Id = buttonId;
			// The sprite id is zero-padded to two digits, so sprite id 4 becomes
			// bt_tcategory_04_off here and bt_tcategory_04_on on the next line.
			toggleButton.NormalSprite_Off = string.Format("bt_tcategory_{0:D2}_off", spriteId);
			toggleButton.NormalSprite_On = string.Format("bt_tcategory_{0:D2}_on", spriteId);
			toggleButton.IsSelect = isSelect;
			toggleButton.Click += _ToggleButton_Click;
		}

		/// <summary>
		/// すべて選択を設定する : レアリティ
		/// </summary>
		/// <param name="isSelect"></param>
		private void _SetAllSelectRarity(bool isSelect)
		{
			// Every rarity entry is set to the same value, and then the toggles are refreshed from
			// the list, so the buttons end up matching the filter rather than being set one by
			// one.
			var temporaryRarityList = ItemFilter.rarityList;

			for (var i = 0; i < temporaryRarityList.Count; ++i)
			{
				temporaryRarityList[i] = isSelect;
			}

			_RefreshUI_Rarity();
		}
		/// <summary>
		/// すべて選択を設定する : カテゴリー
		/// </summary>
		/// <param name="isSelect"></param>
		private void _SetAllSelectCategory(bool isSelect)
		{
			// Same approach as for rarity, applied to the category list; the toggles are then
			// refreshed through their Id-100 mapping.
			var temporaryCategoryList = ItemFilter.categoryList;
			
			for (var i = 0; i < temporaryCategoryList.Count; ++i)
			{
				temporaryCategoryList[i] = isSelect;
			}

			_RefreshUI_Category();
		}

		//-----------------------------------------------------------------------------------
		// UI更新
		//-----------------------------------------------------------------------------------	
		//深度
		private void _RefreshUI_Depth()
		{
			if (_ui.panel != null)
			{
				 _ui.panel.depth = _Depth;
			}
		}
		//ソート
		private void _RefreshUI_Sort()
		{
			//ラジオボタングループ
			if (_ui.sortButtonGroup != null)
			{
				_ui.sortButtonGroup.SelectId = ItemFilter.sortId;
			}
		}
		//レアリティ
		private void _RefreshUI_Rarity()
		{
			// レアリティのトグルボタン群
			if (_ui.rarityGroup != null)
			{
				//子を探索する
				var buttonList = _ui.rarityGroup.GetComponentsInChildren<Common.ToggleButton>();

				// A button's Id is its list index; a button whose Id is past the end of the list
				// is left unchanged.
				foreach (var button in buttonList)
				{
					//IDがリストの要素数の範囲外の場合はスキップ
					if (ItemFilter.rarityList.Count <= button.Id)
					{
						continue;
					}

					//選択状態を変更する
					button.IsSelect = ItemFilter.rarityList[button.Id];
				}
			}
		}
		//カテゴリー
		private void _RefreshUI_Category()
		{
			//カテゴリーのトグルボタン群
			if (_ui.categoryGroup != null)
			{
				//カテゴリー
				var temporaryCategoryList = ItemFilter.categoryList;
				
				//子を探索する
                var buttonList = _ui.categoryGroup.GetComponentsInChildren<Common.ToggleButton>();

                // Category buttons carry Id = index + 100, so Id 100 maps to entry 0 and buttons
                // beyond the list are skipped. Only active buttons are found, which leaves out
                // those deactivated in Setup while they wait for deferred destruction.
                foreach (var button in buttonList)
				{
					//IDがリストの要素数の範囲外の場合はスキップ
					if (temporaryCategoryList.Count <= button.Id - 100)
					{
						continue;
					}

					//選択状態を変更する
					button.IsSelect = temporaryCategoryList[button.Id - 100];
				}
			}
		}
		//取引不可能のアイテムを表示しない
		private void _RefreshUI_HideCannotTradeItem()
		{
			//取引不可能アイテムを表示しないトグルボタン
			if (_ui.hideCannotTradeItemButton != null)
			{
				//選択状態を更新する
				_ui.hideCannotTradeItemButton.IsSelect = ItemFilter.isHideCannotTradeItem;
			}
		}
	}
}
