/*
 * Runs a shop screen where the player tries avatar items on and buys them with gems. Start builds
 * a table of display areas keyed by subcategory id and loads the avatar; when that first load
 * finishes, the shop list is requested and the reply fills each area and the two item lookups.
 * Taps go through CheckItem, which keeps itemCart in step with what the avatar wears (either one
 * set or loose items) and updates the gem total. DispBuyWindow turns the cart into a checkout
 * list, where unchecked rows gather in delShopIds, and ExecBuy sends the remaining shop item ids.
 * avatarLoadable blocks avatar changes until the avatar manager reports through AvatarLoaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Data;
using Common;
using Common.Purchase;

namespace Shop
{
	public class Shop : ViewBase
	{
		
		public SmileAvatar.SmileAvatarManager smileAvatarManager;
		/// <summary>
		/// False until Start ends. Each avatar change sets it false, and it goes back to true in
		/// AvatarLoaded or when a try-on is refused, so taps made while the avatar reloads are
		/// ignored.
		/// </summary>
		private bool avatarLoadable = false;
		
		public GameObject ContentsSelect;
		public GameObject ContentsBuy;
		public UILabel labelTitle;
		
		// モーダル.
		public GameObject modal;
		public UISprite spriteModal;
		public TweenAlpha tweenAlphaModal;
		
		// 衣装カテゴリ.
		public BtnCategory defaultBtnCategory;
		private BtnCategory activeBtnCategory;
		public UIScrollView uIScrollItemCategory;
		public UICenterOnChild uICenterOnItemCategory;
		public GameObject spriteLeft;
		public GameObject spriteRight;
		
		// エリア.
		public GameObject panelBottom;
		private Dictionary<string, DispAreaManager> dispAreaManagers;
		public DispAreaManager dispAreaManager0;	//	装備中エリア
		public DispAreaManager dispAreaManager1;	//	着こなし１枚
		public DispAreaManager dispAreaManager3_1;	//	着こなし３枚（左）
		public DispAreaManager dispAreaManager3_2;	//	着こなし３枚（右）
		
		// アイテム一覧.
		public int shopStatus;
		/// <summary>
		/// Only item_type 11 entries go into this lookup and tmpShopItemData. Set members are
		/// resolved through tmpShopItemData by shop_item_id, so every member of a listed set must
		/// also be listed as a type 11 item, or the lookups in ClearCart, CheckItem and
		/// DispBuyWindow throw.
		/// </summary>
		private Dictionary<string, ShopItemData> tmpItemData;		//	itemId がキー
		private Dictionary<string, ShopItemData> tmpShopItemData;	//	shopItemId がキー
		
		// 購入.
		public UILabel labelSumGem;
		/// <summary>
		/// Keyed by shop_item_id. It holds either one set entry (setSelect true) or any number of
		/// single items, never both.
		/// </summary>
		private Dictionary<string, ShopItem> itemCart;
		/// <summary>
		/// Decides how ClearCart, DispBuyWindow, SelectItemCartExec and ExecBuy read itemCart: as
		/// one set whose members are listed in set_item_list, or as loose items.
		/// </summary>
		private bool setSelect = false;
		public UIGrid gridBuy;
		public GameObject batch;
		public UILabel labelBatch;
		public CommonButton btnBuy;
		
		// アイテム名.
		public UILabel labelItemName;	
		public TweenAlpha tweenAlphaItemName;
		/// <summary>
		/// BeginingItemNameTween sets 1. ItemNameTweenComp moves 1 to 2 and schedules the fade-out,
		/// then moves 2 to 0. ReverseItemNameTween forces 0 so its own reverse finish does nothing.
		/// </summary>
		private int tweenStatus = 0;	//	0:off 1:tween～表示 2:表示
		
		// 購入画面.
		public GameObject shopItemBuy;
		public UIScrollView uIScrollViewBuy;
		private List<GameObject> tmpShopItemBuy = new List<GameObject>();
		
		// 支払い.
		public GameObject buyMoney1;
		public UILabel labelBuyMoney1;
		public GameObject buyMoney2;	//	セット割引時はこのオブジェクトを有効化する
		public UILabel labelBuyMoney21;
		public UILabel labelBuyMoney22;
		public UILabel labelBuyMoney23;
		/// <summary>
		/// tmpBuyMony is the sum of list prices of checked rows, tmpRealBuyMony is what is actually
		/// charged and compared with the gem balance, and tmpBuyCnt is the number of checked rows.
		/// </summary>
		private int tmpBuyMony = 0;
		private int tmpRealBuyMony = 0;
		private int tmpBuyCnt = 0;
		
		// 解除.
		private Dictionary<string, bool> delShopIds = new Dictionary<string, bool>();	//	削除するshop_item_idを保持する
		public CommonButton btnBuy2;
		public GameObject batch2;
		public UILabel labelBatch2;
		
		// 委譲用.
		public int readyFlag = 0;
		
		/// <summary>
		/// Sets isEnabled on every UIButton on this object and its children. Names containing
		/// BtnCategory or BtnBuy are skipped, so category buttons and the buy buttons keep the
		/// state the shop gives them.
		/// </summary>
		public override bool IsEnableButton {
			set {
				foreach( UIButton uibutton in GameObjectEx.GetComponentsInChildrenAndMyself<UIButton>(gameObject)) {
					if (uibutton.gameObject.name.Contains("BtnCategory")) continue;	//	何もできないボタンは除く
					if (uibutton.gameObject.name.Contains("BtnBuy")) continue;	//	何もできないボタンは除く
					uibutton.isEnabled = value;
				}
			}
		}
		
		// Use this for initialization
		void Start ()
		{
			
			// CurrencyBar
			CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
			CurrencyBar.SharedInstance.SetEnabledButtonEvent += delegate(bool bActive) {	//	ジェムショップのOn Off（バー下のボタン）をこのシーンのOn Offに代理させる
				IsEnableButton = bActive;
			};
			
			// BGM.
			SingletonMonoBehaviour<BgmManager>.Instance.Play(5, true, null);
		
			// These are reset before the avatar load starts, because the server reply and later
			// taps write into them.
			shopStatus = 0;
			itemCart = new Dictionary<string, ShopItem>();
			setSelect = false;
			tmpItemData = new Dictionary<string, ShopItemData>();
			tmpShopItemData = new Dictionary<string, ShopItemData>();
			
			// The modal and loading rings stay up until ShopAvatarGetListDone calls DisableModal.
			EnableModal();
			NGUITools.AddChild(modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);
			
			// SCROLL CENTER ON CHILD.
			uIScrollItemCategory.onDragStarted = UnsetRightLeft;
			// Arrows hide while the category strip is dragged, and CheckRightLeft shows the right
			// one again once a page is centred.
			uICenterOnItemCategory.onCenter = CheckRightLeft;  
			
			tmpShopItemBuy = new List<GameObject>();
			delShopIds = new Dictionary<string, bool>();
			batch.SetActive(false);
			btnBuy.isEnabled = false;
			labelSumGem.text = "0";
			
			// AREA Initialize.
			GameObject copyArea;copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager1_1 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager3_1.gameObject); copyArea.transform.SetLocalPositionY(dispAreaManager3_1.transform.localPosition.y); var dispAreaManager2_1 = copyArea.GetComponent<DispAreaManager>();	//	着こなし３枚（左）
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager3_2.gameObject); copyArea.transform.SetLocalPositionY(dispAreaManager3_2.transform.localPosition.y); var dispAreaManager2_2 = copyArea.GetComponent<DispAreaManager>();	//	着こなし３枚（右）
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager2_3 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager2_4 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager2_5 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager2_6 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager4_1 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager3_1.gameObject); copyArea.transform.SetLocalPositionY(dispAreaManager3_1.transform.localPosition.y); var dispAreaManager5_1 = copyArea.GetComponent<DispAreaManager>();	//	着こなし３枚（左）
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager3_2.gameObject); copyArea.transform.SetLocalPositionY(dispAreaManager3_2.transform.localPosition.y); var dispAreaManager5_2 = copyArea.GetComponent<DispAreaManager>();	//	着こなし３枚（右）
			copyArea = NGUITools.AddChild(panelBottom, dispAreaManager1.gameObject); var dispAreaManager6_1 = copyArea.GetComponent<DispAreaManager>();	//	着こなし1枚(装備不可カテゴリ)
			
			// Keys are matched against item_data.subcategory_id and BtnCategory.subCategoryId1/2;
			// "0" holds sets. An id missing here makes the indexer throw KeyNotFoundException in
			// ShopAvatarGetListDone or CategoryChange.
			dispAreaManagers = new Dictionary<string, DispAreaManager>() {
				{"0", dispAreaManager0},
				{"0101", dispAreaManager1},
				{"0201", dispAreaManager1_1},
				{"0301", dispAreaManager3_1},
				{"0302", dispAreaManager3_2},
				{"0401", dispAreaManager2_1},
				{"0402", dispAreaManager2_2},
				{"0501", dispAreaManager2_3},
				{"0601", dispAreaManager2_4},
				{"0701", dispAreaManager2_5},
				{"0801", dispAreaManager2_6},
				{"0901", dispAreaManager4_1},
				{"1001", dispAreaManager5_1},
				{"1002", dispAreaManager5_2},
				{"1101", dispAreaManager6_1},
			};
			
			// The tween's finish callback drives the tweenStatus cycle.
			EventDelegate.Set(tweenAlphaItemName.onFinished, new EventDelegate.Callback(ItemNameTweenComp));
			tweenStatus = 0;
			
			avatarLoadable = true;
			
			// AVATAR
			smileAvatarManager.AvatarLoadComp = ShopAvatarGetList;
			smileAvatarManager.InitSmileAvatar((int)CLifeDressType.Normal, 1, 4, 0);	
		}
		
		private void ShopAvatarGetList()
		{
			// Sends the encrypted request; the reply is handled in ShopAvatarGetListDone.
			WWWClient client = new WWWClient(this, StaticManager.URL_SHOP_AVATAR_GET_LIST, false);
			ShopAvatarGetListSend send = new ShopAvatarGetListSend();
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = ShopAvatarGetListDone;
			client.Request();
		}
		
		public void ShopAvatarGetListDone(WWW www)
		{
			ShopAvatarGetListReceive receive = WWWEncryption.DecryptWWW<ShopAvatarGetListReceive>(www.text, true);
			
			if (receive.result == StaticManager.WWW_STATUS_SUCCESS) {
				
				// Lists are replaced before filling, so each area holds only items from this
				// reply.
				foreach(KeyValuePair<string, DispAreaManager> pair in dispAreaManagers) {
					pair.Value.shopItemDatas = new List<ShopItemData>();
				}
				for (int i = 0; i < receive.shop_item_list.Length; i++) {
					// Type 11 entries are single items placed by subcategory. Every other type
					// goes to area "0" as a set and is kept out of the lookups. Dictionary.Add
					// throws on a repeated item_id or shop_item_id.
					if (receive.shop_item_list[i].item_type == 11u) {
						dispAreaManagers[receive.shop_item_list[i].item_data.subcategory_id].shopItemDatas.Add(receive.shop_item_list[i]);
						tmpItemData.Add(receive.shop_item_list[i].item_data.item_id, receive.shop_item_list[i]);
						tmpShopItemData.Add(receive.shop_item_list[i].shop_item_id, receive.shop_item_list[i]);
					} else {
						dispAreaManagers["0"].shopItemDatas.Add(receive.shop_item_list[i]);	//	SET
					}
				}
				// InitArea runs only after every area has its full list.
				foreach(KeyValuePair<string, DispAreaManager> pair in dispAreaManagers) {
					pair.Value.InitArea();
				}
				
				// Pointing activeBtnCategory at the default first makes CategoryChange hide and
				// then show the default areas, instead of reading a null previous button.
				activeBtnCategory = defaultBtnCategory;
				CategoryChange(defaultBtnCategory);
				DisableModal();
				
				// シーン遷移開始.
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeOut(null);
				
			} else {
				// Any failed result shows the server message and returns to the title scene.
				GoToTitle(receive.result, receive.message);
			}
		}
		
		/// <summary>
		/// Re-enables the previous button and hides its one or two areas, then activates the new
		/// areas and disables the new button so it cannot be tapped again. An empty subCategoryId2
		/// means a single area. Example: moving from a 0301/0302 category to 0101 hides both
		/// three-panel areas and shows 0101.
		/// </summary>
		public void CategoryChange(BtnCategory btnCategory)
		{
			readyFlag++;
			activeBtnCategory.SetEnabled(true);
			dispAreaManagers[activeBtnCategory.subCategoryId1].gameObject.SetActive(false);
			if (activeBtnCategory.subCategoryId2 != string.Empty) {
				dispAreaManagers[activeBtnCategory.subCategoryId2].gameObject.SetActive(false);
			}
			dispAreaManagers[btnCategory.subCategoryId1].ActiveArea(this);
			if (btnCategory.subCategoryId2 != string.Empty) {
				readyFlag++;
				dispAreaManagers[btnCategory.subCategoryId2].ActiveArea(this);
			}
			activeBtnCategory = btnCategory;
			btnCategory.SetEnabled(false);
		}
		
		public void UnsetRightLeft()
		{
			spriteLeft.SetActive(false);
			spriteRight.SetActive(false);
		}
		
		public void CheckRightLeft(GameObject centerObj)
		{
			// The last character of the centred object's name picks the arrows. A name ending in 1
			// shows only the right arrow, one ending in 2 shows only the left, and other digits
			// change nothing. A non-digit makes int.Parse throw FormatException.
			int number = int.Parse(centerObj.name.Substring(centerObj.name.Length-1, 1));
			switch(number) {
			case 1:
				spriteLeft.SetActive(false);
				spriteRight.SetActive(true);
				break;
			case 2:
				spriteLeft.SetActive(true);
				spriteRight.SetActive(false);
				break;
			}
		}
		
		/// <summary>
		/// Deselects every cart entry and takes its items off the avatar. Category "0100" goes back
		/// to default hair; others go through ChangeItem with false. It does not call ItemLoadAll,
		/// so callers reload the avatar themselves.
		/// </summary>
		private void ClearCart()
		{
			if (setSelect == true) {
				foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
					pair.Value.spriteSelect.gameObject.SetActive(false);
					for (int i = 0; i < pair.Value.shopItemData.set_item_list.Length; i++) {
						if (tmpShopItemData[pair.Value.shopItemData.set_item_list[i].shop_item_id].item_data.category_id == "0100") {
							smileAvatarManager.SetDefaultHair();
						} else {
							smileAvatarManager.ChangeItem(tmpShopItemData[pair.Value.shopItemData.set_item_list[i].shop_item_id].item_data, false);
						}
					}
				}
				itemCart.Clear();
				setSelect = false;
			} else {
				foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
					pair.Value.spriteSelect.gameObject.SetActive(false);
					if (pair.Value.shopItemData.item_data.category_id == "0100") {
						smileAvatarManager.SetDefaultHair();
					} else {
						smileAvatarManager.ChangeItem(pair.Value.shopItemData.item_data, false);
					}
				}
				itemCart.Clear();
			}	
		}
		
		public void CheckItem(ShopItem shopItem)
		{
			if (avatarLoadable == true) {
				avatarLoadable = false;
				smileAvatarManager.AvatarLoadComp = AvatarLoaded;
				// Becomes true only when the tapped set is the one already in the cart, which
				// means the tap removes the set.
				bool reload = false;
				// クリア.
				if(setSelect == true) {
					if(itemCart.ContainsKey(shopItem.shopItemData.shop_item_id)) {
						reload = true;	//	SETを解くとき
					}
					ClearCart();
				}
				if(reload) {
					// おまかせ状態
					smileAvatarManager.ItemLoadAll();
					batch.SetActive(false);
					btnBuy.isEnabled = false;
					labelSumGem.text = "0";
					ReverseItemNameTween();
					
				} else {
					// お買い物.
					int buyCnt = 0;
					uint sumMony = 0;
					// Type 2 is a set. The cart is emptied, the avatar is stripped with
					// AllOutItem(false), each member not already worn is put on, and a single
					// ItemLoadAll applies it. The count is the number of members, and the price is
					// the set's own sell_price, not the sum of its members.
					if (shopItem.shopItemData.item_type == 2u) {
						ClearCart();
						itemCart.Add(shopItem.shopItemData.shop_item_id, shopItem);
						shopItem.spriteSelect.gameObject.SetActive(true);
						smileAvatarManager.AllOutItem(false);
						for (int i = 0; i < shopItem.shopItemData.set_item_list.Length; i++) {
							if (smileAvatarManager.avatarItemData.ContainsKey(tmpShopItemData[shopItem.shopItemData.set_item_list[i].shop_item_id].item_data.item_id) == false) {
								smileAvatarManager.ChangeItem(tmpShopItemData[shopItem.shopItemData.set_item_list[i].shop_item_id].item_data, false);
							}
						}
						smileAvatarManager.ItemLoadAll();
						setSelect = true;
						buyCnt = shopItem.shopItemData.set_item_list.Length;
						sumMony = shopItem.shopItemData.sell_price;
						labelItemName.text = shopItem.shopItemData.name.Replace("<br>", string.Empty);
						BeginingItemNameTween();
					} else {
						// Tapping a single item already in the cart removes it. Hair reverts to
						// default and reloads explicitly; other categories go through ChangeItem
						// with true.
						if (itemCart.ContainsKey(shopItem.shopItemData.shop_item_id)) {
							shopItem.spriteSelect.gameObject.SetActive(false);
							if(shopItem.shopItemData.item_data.category_id == "0100") {
								smileAvatarManager.SetDefaultHair();
								smileAvatarManager.ItemLoadAll();
							} else {
								smileAvatarManager.ChangeItem(shopItem.shopItemData.item_data, true);
							}
							itemCart.Remove(shopItem.shopItemData.shop_item_id);
							ReverseItemNameTween();
						} else {
							// アイテム装着を試す.
							if (smileAvatarManager.avatarItemData.ContainsKey(shopItem.shopItemData.item_data.item_id) == false) {
								// "-1" and "-2" mean the accessory limit or the animated-item
								// limit was hit. Nothing loads then, so avatarLoadable is restored
								// directly. Null only reloads and adds nothing. Any other result
								// adds the item, and if the result is a known item_id, that item's
								// cart entry was displaced and is removed.
								string result = smileAvatarManager.ChangeItem(shopItem.shopItemData.item_data, true);
								if (result == "-1") {
									Popup.Show("アクセサリーの着用は\n最大３つまでです。", PopupType.OK, 100, -5f);
									avatarLoadable = true;
								} else if (result == "-2") {
									Popup.Show("アニメ付きアイテムの着用は\n最大３つまでです。", PopupType.OK, 100, -5f);
									avatarLoadable = true;
								} else if (result == null) {
									smileAvatarManager.ItemLoadAll();
								} else {
									shopItem.spriteSelect.gameObject.SetActive(true);
									itemCart.Add(shopItem.shopItemData.shop_item_id, shopItem);
									if (result != null) {
										if (tmpItemData.ContainsKey(result)) {	//	結果がitemIdで返ってくるここに入る
											if (itemCart.ContainsKey(tmpItemData[result].shop_item_id)) {
												itemCart[tmpItemData[result].shop_item_id].spriteSelect.gameObject.SetActive(false);
												itemCart.Remove(tmpItemData[result].shop_item_id);
											}
										}
									}
									labelItemName.text = shopItem.shopItemData.name.Replace("<br>", string.Empty);
									BeginingItemNameTween();
								}
							} else {
								// 重複.
								shopItem.spriteSelect.gameObject.SetActive(true);
								itemCart.Add(shopItem.shopItemData.shop_item_id, shopItem);
								smileAvatarManager.ItemLoadAll();
								labelItemName.text = shopItem.shopItemData.name.Replace("<br>", string.Empty);
								BeginingItemNameTween();
							}
						}
						// Example: cart items at 300 and 1,200 give buyCnt 2 and a label of
						// "1,500", because {0:#,0} inserts group separators.
						foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
							sumMony += pair.Value.shopItemData.sell_price;
						}
						buyCnt = itemCart.Count;
					}
					if (buyCnt == 0) {
						batch.SetActive(false);
						btnBuy.isEnabled = false;
						labelSumGem.text = "0";
					} else {
						batch.SetActive(true);
						btnBuy.isEnabled = true;
						labelBatch.text = buyCnt.ToString();
						labelSumGem.text = string.Format("{0:#,0}", sumMony);
					}
				}
			}
		}
		
		/// <summary>
		/// ResetToBeginning after PlayForward restarts the fade-in from the start, even if a fade
		/// was in progress.
		/// </summary>
		private void BeginingItemNameTween()
		{
			tweenStatus = 1;
			tweenAlphaItemName.enabled = true;
			tweenAlphaItemName.delay = 0f;
			tweenAlphaItemName.PlayForward();
			tweenAlphaItemName.ResetToBeginning();
		}
		
		private void ReverseItemNameTween()
		{
			tweenStatus = 0;
			tweenAlphaItemName.delay = 0f;
			tweenAlphaItemName.enabled = false;
			tweenAlphaItemName.PlayReverse();
		}
		
		/// <summary>
		/// After the fade-in, the label stays for the 3 second delay and then fades out. The
		/// fade-out's finish returns the cycle to 0.
		/// </summary>
		private void ItemNameTweenComp()
		{
			if (tweenStatus == 1) {
				tweenStatus = 2;
				tweenAlphaItemName.enabled = false;
				tweenAlphaItemName.delay = 3f;
				tweenAlphaItemName.PlayReverse();
			} else if (tweenStatus == 2) {
				tweenStatus = 0;
			}
		}
					
		/// <summary>
		/// Builds one ShopItemBuy row per item, sorted by subcategory_id, and sums their list
		/// prices into tmpBuyMony. It assumes CloseBuyWindow emptied tmpShopItemBuy since the last
		/// call.
		/// </summary>
		public void DispBuyWindow()
		{				
			ContentsBuy.SetActive(true);
			delShopIds.Clear();
			labelTitle.text = "お会計";
			tmpBuyCnt = 0;
			tmpBuyMony = 0;
			if (setSelect == true) {
				foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
					List<ShopItemData> items = new List<ShopItemData>();
					for (int i = 0; i < pair.Value.shopItemData.set_item_list.Length; i++) {
						items.Add(tmpShopItemData[pair.Value.shopItemData.set_item_list[i].shop_item_id]);
					}
					var viewItems = from a in items
						orderby a.item_data.subcategory_id
							select a;
					foreach (ShopItemData data in viewItems) {
						GameObject item = NGUITools.AddChild(gridBuy.gameObject, shopItemBuy);
						item.GetComponent<ShopItemBuy>().InitData(this, data, uIScrollViewBuy);
						tmpShopItemBuy.Add(item);
						tmpBuyMony += (int)data.sell_price;
					}
					tmpBuyCnt = pair.Value.shopItemData.set_item_list.Length;
					buyMoney1.SetActive(false);
					buyMoney2.SetActive(true);
					// For a set, the list total is struck through and followed by the set price.
					// Example: members at 400 and 600 with a set price of 800 and discount_rate 20
					// show "[s]1,000[/s] →", "800" and "20%OFF".
					labelBuyMoney21.text = "[s]" + string.Format("{0:#,0}", tmpBuyMony) + "[/s] →";
					labelBuyMoney22.text = string.Format("{0:#,0}", pair.Value.shopItemData.sell_price);
					labelBuyMoney23.text = pair.Value.shopItemData.discount_rate + "%OFF";
					tmpRealBuyMony = (int)pair.Value.shopItemData.sell_price;
				}
			} else {
				List<ShopItem> items = new List<ShopItem>(itemCart.Values);
				var viewItems = from a in items
					orderby a.shopItemData.item_data.subcategory_id
						select a;
				foreach (ShopItem item in viewItems) {
					GameObject it = NGUITools.AddChild(gridBuy.gameObject, shopItemBuy);
					it.GetComponent<ShopItemBuy>().InitData(this, item.shopItemData, uIScrollViewBuy);
					tmpShopItemBuy.Add(it);
					tmpBuyMony += (int)item.shopItemData.sell_price;	
				}
				tmpBuyCnt = itemCart.Count;
				buyMoney1.SetActive(true);
				buyMoney2.SetActive(false);
				labelBuyMoney1.text = string.Format("{0:#,0}", tmpBuyMony);
				tmpRealBuyMony = tmpBuyMony;
			}
			batch2.SetActive(true);
			btnBuy2.isEnabled = true;
			labelBatch2.text = tmpBuyCnt.ToString();
			gridBuy.Reposition();
			uIScrollViewBuy.ResetPosition();
			// Scrolling turns on only when the rows are taller than 870. Example: cellHeight 200
			// with 5 rows gives 1000 and scrolls; 4 rows give 800 and do not.
			if (gridBuy.cellHeight * (float)tmpBuyCnt > 870f) {
				uIScrollViewBuy.enabled = true;
			} else {
				uIScrollViewBuy.enabled = false;	//	止まらないならスクロールなしでおわる
			}
			// 1 marks the checkout window as open, which OnClickBack uses to close it instead of
			// leaving the scene.
			shopStatus = 1;
		}
		
		/// <summary>
		/// Destroys the checkout rows but keeps itemCart, so the try-on state survives.
		/// </summary>
		public void CloseBuyWindow()
		{
			labelTitle.text = "初心者ショップ";
			ContentsBuy.SetActive(false);
			for (int i = 0; i < tmpShopItemBuy.Count; i++) {
				Destroy(tmpShopItemBuy[i].gameObject);
			}
			tmpShopItemBuy.Clear();
			shopStatus = 0;
		}
		
		public void SelectItemCart(ShopItemBuy shopItemBuy, bool selected)
		{
			// Only the first uncheck of an intact set asks for confirmation, because it drops the
			// set price. The row sprite changes before the popup and again only after OK. On
			// cancel, SelectItemCartExec never runs and the totals stay as they were.
			if (selected == false && setSelect == true && delShopIds.Count == 0) {
				shopItemBuy.btnCheck.normalSprite = "img_neo_check01";
				Popup popup = Popup.Show("商品のチェックを外すと\nセット割引価格は適用されません。\nよろしいですか？", PopupType.OK_Cancel, 100, -5f);
				popup.OnClickOk += () => {
					SelectItemCartExec(shopItemBuy, selected);
					shopItemBuy.btnCheck.normalSprite = "img_neo_check02";
				};
			} else {
				SelectItemCartExec(shopItemBuy, selected);
			}
		}
		
		/// <summary>
		/// Each uncheck is recorded in delShopIds, and each re-check removes it. Example: a set at
		/// 800 with members at 400 and 600. Unchecking the 400 item gives a count of 1 and a charge
		/// of 600; checking it again gives a list total of 1,000, an empty delShopIds and a charge
		/// of 800 again.
		/// </summary>
		private void SelectItemCartExec(ShopItemBuy shopItemBuy, bool selected)
		{
			if (selected) {
				tmpBuyCnt++;
				tmpBuyMony += (int)shopItemBuy.shopItemData.sell_price;
				delShopIds.Remove(shopItemBuy.shopItemData.shop_item_id);
			} else {
				tmpBuyCnt--;
				tmpBuyMony -= (int)shopItemBuy.shopItemData.sell_price;
				delShopIds.Add(shopItemBuy.shopItemData.shop_item_id, true);
			}
			if (tmpBuyCnt <= 0) {
				btnBuy2.isEnabled = false;
				batch2.SetActive(false);
			} else {
				btnBuy2.isEnabled = true;
				batch2.SetActive(true);
				labelBatch2.text = tmpBuyCnt.ToString();
			}
			if (setSelect == true) {
				if (delShopIds.Count == 0) {
					buyMoney1.SetActive(false);
					buyMoney2.SetActive(true);
					foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
						tmpRealBuyMony = (int)pair.Value.shopItemData.sell_price;
					}
				} else {
					buyMoney1.SetActive(true);
					buyMoney2.SetActive(false);
					labelBuyMoney1.text = string.Format("{0:#,0}", tmpBuyMony);
					tmpRealBuyMony = tmpBuyMony;
				}
			} else {
				labelBuyMoney1.text = string.Format("{0:#,0}", tmpBuyMony);
				tmpRealBuyMony = tmpBuyMony;
			}
		}
		
		public void ExecBuy()
		{			
			// The charge is compared with the gem balance shown in the currency bar. If the player
			// is short, they are offered the gem shop instead of a purchase.
			if (tmpRealBuyMony > CurrencyBar.SharedInstance.Gem) {
				Popup popup = Popup.Show("所持ジェムが不足しています。\n\nジェムショップへ\n移動しますか？", PopupType.OK_Cancel, 100, -5f);
				popup.OnClickOk += () => {
					CurrencyBar.SharedInstance.OpenGemShop();
				};
			} else {
				Popup popup = Popup.Show("選択したアイテムを\n購入しますか？", PopupType.OK_Cancel, 100, -5f);
				popup.OnClickOk += () => {
					// The modal blocks input until ShopAvatarPurchaseExecuteDone hides it.
					EnableModal();
					WWWClient client = new WWWClient(this, StaticManager.URL_SHOP_AVATAR_PURCHASE_EXECUTE, false);
					ShopAvatarPurchaseExecuteSend send = new ShopAvatarPurchaseExecuteSend();
					// An intact set sends only the set's own shop_item_id, so the set price
					// applies. A set with unchecked members sends the remaining member ids. Single
					// items send every cart id not in delShopIds.
					if (setSelect == true) {
						if (delShopIds.Count == 0) {
							foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
								send.shop_item_id_list = new string[]{pair.Value.shopItemData.shop_item_id};
							}
						} else {
							List<string> li = new List<string>();
							foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
								for (int i = 0; i < pair.Value.shopItemData.set_item_list.Length; i++) {
									if (delShopIds.ContainsKey(pair.Value.shopItemData.set_item_list[i].shop_item_id) == false) {
										li.Add(pair.Value.shopItemData.set_item_list[i].shop_item_id);
									}
								}	
							}
							send.shop_item_id_list = li.ToArray();
						}
					} else {
						List<string> li = new List<string>();
						foreach (KeyValuePair<string, ShopItem> pair in itemCart) {
							if (delShopIds.ContainsKey(pair.Value.shopItemData.shop_item_id) == false) {
								li.Add(pair.Value.shopItemData.shop_item_id);
							}
						}
						send.shop_item_id_list = li.ToArray();
					}
					client.AddData("crypt", WWWEncryption.EncryptWWW(send));
					client.OnDone = ShopAvatarPurchaseExecuteDone;
					client.Request();
				};
			}
		}
		
		/// <summary>
		/// Clears the cart, strips the avatar with AllOutItem(true) and zeroes the totals. Like
		/// CheckItem, it is ignored while a load is pending.
		/// </summary>
		public void AllOutItem()
		{
			if (avatarLoadable == true) {
				avatarLoadable = false;
				ClearCart();
				smileAvatarManager.AvatarLoadComp = AvatarLoaded;
				smileAvatarManager.AllOutItem(true);
				batch.SetActive(false);
				btnBuy.isEnabled = false;
				labelSumGem.text = "0";
				ReverseItemNameTween();
			}
		}
		
		public void ShopAvatarPurchaseExecuteDone (WWW www)
		{
			ShopAvatarPurchaseExecuteReceive receive = WWWEncryption.DecryptWWW<ShopAvatarPurchaseExecuteReceive>(www.text, true);
			// Response Processing.
			if ((long)receive.result == StaticManager.WWW_STATUS_SUCCESS) {
				// The wallet is refreshed from the reply before the popup. Both choices leave
				// through a fade: one goes to the closet, the other reloads the shop scene from
				// the start.
				CurrencyBar.SharedInstance.UpdateFrom(receive.wallet_data, false, null);
				DisableModal();
				Popup popup = Popup.Show("購入しました。\nクローゼットへ行って\n着替えますか？", PopupType.OK_Cancel, 100, -5f);
				popup.OnClickOk += () => {
					// シーン遷移開始.
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
						CLifeSceneManager.LoadScene("Closet");
					});
				};
				popup.OnClickCancel += () => {
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
						CLifeSceneManager.LoadScene("Shop");
					});
				};
				popup.label_ok.text = "クローゼットへ";
				popup.label_cancel.text = "ショップに戻る";
			} else {
				GoToTitle(receive.result, receive.message);
			}
		}
		
		/// <summary>
		/// Works like AllOutItem but dresses the avatar in its default outfit instead of stripping
		/// it.
		/// </summary>
		public void SetDefault()
		{
			if (avatarLoadable == true) {
				avatarLoadable = false;
				ClearCart();
				smileAvatarManager.AvatarLoadComp = AvatarLoaded;
				smileAvatarManager.SetDefault();
				batch.SetActive(false);
				btnBuy.isEnabled = false;
				labelSumGem.text = "0";
				ReverseItemNameTween();
			} 			
		}
		
		/// <summary>
		/// Installed as AvatarLoadComp before each avatar change; it lets the next tap through.
		/// </summary>
		public void AvatarLoaded()
		{
			avatarLoadable = true; 
		}
		
		public void OnClickBack()
		{
			// With the checkout open, back only closes it. Otherwise an empty cart leaves at once.
			// With items in the cart, only the cancel choice leaves, and OK just closes the popup.
			if (shopStatus == 0) {
				if (itemCart.Count == 0) {
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(()=> {
						CLifeSceneManager.LoadScene("ShopPortal");
					});
				} else {
					Popup popup = Popup.Show("試着の途中です。\nショップに戻って購入しますか？", PopupType.OK_Cancel, 100, -5f);
					popup.label_ok.text = "ショップに戻る";
					popup.label_cancel.text = "購入せずに終了";
					popup.OnClickCancel += () => {
						SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(()=> {
							CLifeSceneManager.LoadScene("ShopPortal");
						});
					};
				}
			} else {
				CloseBuyWindow();
			}
		}
		
		private void GoToTitle(uint result, string message)
		{
			// The result code is appended to the server message, and OK returns to the title
			// scene.
			Popup popup = Popup.Show(message + "\n\n[error_code=" + result.ToString() + "]", PopupType.OK, 100, -5f);
			popup.OnClickOk += () => {
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(()=>{
					CLifeSceneManager.LoadScene("Title");
				});
			};
		}
		
		public void EnableModal()
		{
			modal.gameObject.SetActive(true);
			tweenAlphaModal.PlayForward();
		}
		
		public void DisableModal()
		{
			tweenAlphaModal.PlayReverse();	//	Tween完了時,OnFinishedModalが呼ばれる
		}
		
		/// <summary>
		/// Called when the modal fade finishes in either direction. The alpha check deactivates the
		/// modal only after the fade-out, not after the fade-in.
		/// </summary>
		public void OnFinishedModal()
		{
			if (0.5f > spriteModal.alpha) {
				modal.gameObject.SetActive(false);
			}
		}
	}
}
