/*
 * Builds two scrollable lists of watering history: trees that others watered on the player's
 * garden (grid0), and trees the player watered (grid1). Start requests the received list, its
 * callback requests the given list, and that second callback selects the grid0 tab and fades the
 * loading screen out, so the lists load in a fixed chain. Every row is recorded in tmpListData so
 * that the filter checkboxes can hide or restore it later, and in btnWaterDic so that watering one
 * user disables every button for that user. Any server result that isn't handled shows an error
 * popup that leads back to the Title scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using Common;
using Common.Purchase;

namespace WaterHistory {
	/// <summary>
	/// One row of either list, with the flags the filters test and the grid to which the row
	/// returns when it is shown again.
	/// </summary>
	public class TmpListData {
		public uint interactFlag;
		public uint friendFlag;
		public GameObject gm;
		public UIGrid targetGrid;
	}

	/// <summary>
	/// Scene controller for the watering history screen; it owns the row bookkeeping and runs the
	/// server requests in sequence.
	/// </summary>
	public class WaterHistory : MonoBehaviour {
	
		/// <summary>
		/// 0 while grid0's scroll view is shown, 1 while grid1's is shown; ChangeTab flips it.
		/// </summary>
		public int tabStatus;

		public CommonButton btnTab1;
		public CommonButton btnTab2;
		public UISprite spriteTab1;
		public UISprite spriteTab2;

		public GameObject listContent;

		public UIScrollView scrollView0;
		public UIScrollView scrollView1;
		public UIGrid grid0;
		public UIGrid grid1;
		public UILabel labelNotFpund0;
		public UILabel labelNotFpund1;

		public CommonButton btnCheck;
		public CommonButton btnCheckFriend;

		public GameObject archive;
	
		/// <summary>
		/// Maps a user id to every water button for that user across both lists, because the same
		/// user can appear in several rows.
		/// </summary>
		private Dictionary<uint, List<CommonButton>> btnWaterDic;

		/// <summary>
		/// Checkbox states, each 0 or 1; UpdateList reads the pair to decide which rows stay
		/// visible.
		/// </summary>
		private int interactFlag;
		private int friendFlag;

		/// <summary>
		/// Every row created, from both grids and from watering, kept in creation order.
		/// </summary>
		private List<TmpListData> tmpListData;

		/// <summary>
		/// The row whose water request is in flight; GardenWaterExecuteDone reads it when the
		/// response arrives.
		/// </summary>
		private ListContent tmpListContent;

		/// <summary>
		/// Name counter for rows added by watering. It counts down from 400, so the first such row
		/// is "400", the next "399", all below the "500"-and-up names of loaded rows.
		/// </summary>
		private int createListCnt;

		public GameObject modal;
		public UISprite spriteModal;
		public TweenAlpha tweenAlphaModal;


		/// <summary>
		/// Page size requested from the server; it is also passed as the third argument to every
		/// Popup.Show call.
		/// </summary>
		private const int LIST_POST_CNT = 100;
		private const int LIST_START_IDX = 500;
		private const int LIST_START_IDX2 = 400;
		private const uint WATERING_DONE = 108;


		// Use this for initialization
		void Start () {
			// The currency bar is hidden on this screen.
			CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;
			interactFlag = 0;
			friendFlag = 0;
			tmpListData = new List<TmpListData>();
			createListCnt = LIST_START_IDX2;

			btnWaterDic = new Dictionary<uint, List<CommonButton>>();
			
			// Adds the loading rings under the modal object, ready for EnableModal.
			NGUITools.AddChild(modal, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);

			// 水やりをしてきたユーザー一覧の取得
			var www = new WWWClient(this, StaticManager.URL_GARDEN_GET_WATER_RECEIVED_LIST);
			var param = new GardenGetWaterReceivedListSend();
			param.hide_interact_flag = 0;
			param.from = 0;
			param.count = LIST_POST_CNT;
			www.AddData("crypt", WWWEncryption.EncryptWWW(param));
			www.OnDone = GardenGetWaterReceivedListDone;
			www.Request();
		}

		public void GardenGetWaterReceivedListDone(WWW www){
			var receive = WWWEncryption.DecryptWWW<GardenGetWaterReceivedListReceive>(www.text, true);
			if(receive.result == StaticManager.WWW_STATUS_SUCCESS){
				if(receive.total_count == 0){
					labelNotFpund0.gameObject.SetActive(true);
				}else{
					for (int i=0; i < receive.water_history_list.Length; i++) {
						GameObject gm = NGUITools.AddChild(grid0.gameObject, this.listContent);
						gm.SetActive(true);
						gm.name = (i + (LIST_START_IDX)).ToString("000");
						ListContent listContent = gm.GetComponent<ListContent>();

						if(i == 0){
							listContent.spriteLineUp.SetActive(true);
						}
						// All three drag handlers on the row scroll the tab's own view, so
						// dragging anywhere on the row moves the list.
						listContent.dragScrollView.scrollView = 
							listContent.dragScrollView1.scrollView = 
							listContent.dragScrollView2.scrollView = scrollView0;
						// Rows are named "500", "501", ... by list index, with the top line sprite
						// shown only on the first row.
						listContent.InitContent(receive.water_history_list[i]);
						TmpListData tmp = new TmpListData();
						tmp.interactFlag = receive.water_history_list[i].interact_flag;
						tmp.friendFlag = receive.water_history_list[i].user_data.friend_flag;
						tmp.gm = gm;
						tmp.targetGrid = grid0;
						tmpListData.Add(tmp);

						// The id is added once, and later rows for the same user add their buttons
						// to its existing list.
						if(!btnWaterDic.ContainsKey(receive.water_history_list[i].user_id)){
							btnWaterDic[receive.water_history_list[i].user_id] = new List<CommonButton>();
						}
						btnWaterDic[receive.water_history_list[i].user_id].Add(listContent.btnWater);
					}

					grid0.Reposition();
					scrollView0.ResetPosition();
				}


				// 水やりをされたユーザー一覧の取得
				var www2 = new WWWClient(this, StaticManager.URL_GARDEN_GET_WATER_LIST);
				var param = new GardenGetWaterListSend();
				param.hide_interact_flag = 0;
				param.from = 0;
				param.count = LIST_POST_CNT;
				www2.AddData("crypt", WWWEncryption.EncryptWWW(param));
				www2.OnDone = GardenGetWaterListDone;
				www2.Request();

			}else{
				GoToTitle(receive.result, receive.message);
			}
		}

		public void GardenGetWaterListDone(WWW www){
			var receive = WWWEncryption.DecryptWWW<GardenGetWaterReceivedListReceive>(www.text, true);
			if(receive.result == StaticManager.WWW_STATUS_SUCCESS){
				if(receive.total_count == 0){
					labelNotFpund1.gameObject.SetActive(true);
				}else{
					for (int i=0; i < receive.water_history_list.Length; i++) {
						GameObject gm = NGUITools.AddChild(grid1.gameObject, this.listContent);
						gm.SetActive(true);
						gm.name = (i + (LIST_START_IDX)).ToString("000");
						ListContent listContent = gm.GetComponent<ListContent>();

						if(i == 0){
							listContent.spriteLineUp.SetActive(true);
						}
						listContent.dragScrollView.scrollView = 
							listContent.dragScrollView1.scrollView = 
							listContent.dragScrollView2.scrollView = scrollView1;
						listContent.InitContent(receive.water_history_list[i]);
						TmpListData tmp = new TmpListData();
						tmp.interactFlag = receive.water_history_list[i].interact_flag;
						tmp.friendFlag = receive.water_history_list[i].user_data.friend_flag;
						tmp.gm = gm;
						tmp.targetGrid = grid1;
						tmpListData.Add(tmp);

						if(!btnWaterDic.ContainsKey(receive.water_history_list[i].user_id)){
							btnWaterDic[receive.water_history_list[i].user_id] = new List<CommonButton>();
						}
						btnWaterDic[receive.water_history_list[i].user_id].Add(listContent.btnWater);
					}

					grid1.Reposition();
					scrollView1.ResetPosition();
				}

				// Setting 1 and then calling ChangeTab takes the else branch, which shows grid0's
				// view and leaves tabStatus at 0, so the screen opens on the received list.
				tabStatus = 1;
				ChangeTab();

				LoadingManager.Instance.FadeOut();
			}else{
				GoToTitle(receive.result, receive.message);
			}
		}

		/// <summary>
		/// Toggles between the two views; the enabled button is the one that switches away, and the
		/// sprites swap to match.
		/// </summary>
		public void ChangeTab(){
			if(tabStatus == 0){
				btnTab1.isEnabled = true;
				spriteTab1.spriteName = "txt_tab_w02";
				btnTab2.isEnabled = false;
				spriteTab2.spriteName = "txt_tab_w03";

				scrollView0.gameObject.SetActive(false);
				scrollView1.gameObject.SetActive(true);
				scrollView1.ResetPosition();
				tabStatus = 1;
			}else{
				btnTab1.isEnabled = false;
				spriteTab1.spriteName = "txt_tab_w01";
				btnTab2.isEnabled = true;
				spriteTab2.spriteName = "txt_tab_w04";

				scrollView0.gameObject.SetActive(true);
				scrollView1.gameObject.SetActive(false);
				scrollView0.ResetPosition();
				tabStatus = 0;
			}
		}

		public void OnClickHelp(){
			Popup popup = Popup.Show("「水やりをされた/水やりをした」\nそれぞれ過去7日間\n最大50件まで表示されます。\n\n同じ日にお互いで水やりをすると\n相互マークがニックネーム横に\n表示されます。", PopupType.OK, LIST_POST_CNT);
			popup.label_ok.text = "閉じる";
		}

		/// <summary>
		/// Each click flips the flag and its checkbox sprite, then filters the rows again.
		/// </summary>
		public void OnClickCheck(){
			if(interactFlag == 0){
				btnCheck.normalSprite = "img_neo_check01";
				interactFlag = 1;

			}else{
				btnCheck.normalSprite = "img_neo_check02";
				interactFlag = 0;
			}
			UpdateList();
		}

		public void OnClickCheckFriend(){
			if(friendFlag == 0){
				btnCheckFriend.normalSprite = "img_neo_check01";
				friendFlag = 1;
			}else{
				btnCheckFriend.normalSprite = "img_neo_check02";
				friendFlag = 0;
			}
			UpdateList();
		}

		/// <summary>
		/// With neither flag set, every row is shown. With only the interact flag set, rows whose
		/// interactFlag is 1 are hidden. With only the friend flag set, only rows whose friendFlag
		/// is 1 are kept. With both set, only rows with interactFlag 0 and friendFlag 1 are kept.
		/// Hidden rows are moved under archive, which takes them out of the grid's children, and
		/// shown rows are moved back to their own targetGrid.
		/// </summary>
		private void UpdateList(){
			for(int i=0; i<tmpListData.Count; i++){
				if(interactFlag == 0 && friendFlag == 0){
					tmpListData[i].gm.transform.parent = tmpListData[i].targetGrid.transform;
					tmpListData[i].gm.SetActive(true);

				}else if(interactFlag == 1 && friendFlag == 0){
					if(tmpListData[i].interactFlag == 1){
						tmpListData[i].gm.transform.parent = archive.transform;
						tmpListData[i].gm.SetActive(false);
					}else{
						tmpListData[i].gm.transform.parent = tmpListData[i].targetGrid.transform;
						tmpListData[i].gm.SetActive(true);
					}

				}else if(interactFlag == 0 && friendFlag == 1){
					if(tmpListData[i].friendFlag == 1){
						tmpListData[i].gm.transform.parent = tmpListData[i].targetGrid.transform;
						tmpListData[i].gm.SetActive(true);
					}else{
						tmpListData[i].gm.transform.parent = archive.transform;
						tmpListData[i].gm.SetActive(false);
					}
				}else{
					if(tmpListData[i].interactFlag == 0 && tmpListData[i].friendFlag == 1){
						tmpListData[i].gm.transform.parent = tmpListData[i].targetGrid.transform;
						tmpListData[i].gm.SetActive(true);
					}else{
						tmpListData[i].gm.transform.parent = archive.transform;
						tmpListData[i].gm.SetActive(false);
					}
				}
			}
			// Both grids are repositioned because tmpListData mixes rows from both lists.
			grid0.Reposition();
			scrollView0.ResetPosition();
			grid1.Reposition();
			scrollView1.ResetPosition();
		}
		
		/// <summary>
		/// Shows the modal and stores the clicked row, then sends that row's user id.
		/// </summary>
		public void GardenWaterExecute(ListContent listContent){
			EnableModal();
			tmpListContent = listContent;
			var www = new WWWClient(this, StaticManager.URL_GARDEN_WATER_EXECUTE);
			GardenWaterExecuteSend param = new GardenWaterExecuteSend();
			param.user_id = tmpListContent.userId;
			www.AddData("crypt", WWWEncryption.EncryptWWW(param));
			www.OnDone = GardenWaterExecuteDone;
			www.Request();
		}

		public void GardenWaterExecuteDone(WWW www){
			var receive = WWWEncryption.DecryptWWW<GardenWaterExecuteReceive>(www.text, true);
			if (receive.result == StaticManager.WWW_STATUS_SUCCESS) {
				// On success, every water button for this user in either list is disabled.
				for(int i=0; i<btnWaterDic[tmpListContent.userId].Count; i++){
					btnWaterDic[tmpListContent.userId][i].isEnabled = false;
				}

				// A copy of the clicked row is added to grid1, the list of trees the player
				// watered. It is kept inactive while it is edited and is shown once it is ready.
				GameObject gm = NGUITools.AddChild(grid1.gameObject, tmpListContent.gameObject);
				gm.SetActive(false);
				gm.name = (createListCnt).ToString("000");
				createListCnt -= 1;

				ListContent listContent = gm.GetComponent<ListContent>();
				// Its water button is disabled, its date is set to "seconds ago" in red, and its
				// drag handlers point at grid1's view.
				listContent.spriteLineUp.SetActive(true);

				listContent.btnWater.isEnabled = false;
				listContent.spriteWater.SetActive(false);
				listContent.labelDate.text = "数秒前";
				listContent.labelDate.color = "EB5F5F".ToColor();
				listContent.dragScrollView.scrollView = scrollView1;
				listContent.dragScrollView1.scrollView = scrollView1;
				listContent.dragScrollView2.scrollView = scrollView1;
				gm.SetActive(true);

				// Registered so that the filters handle the new row too. Its button is not added
				// to btnWaterDic because it was disabled above.
				TmpListData tmp = new TmpListData();
				tmp.interactFlag = listContent.interactFlag;
				tmp.friendFlag = listContent.friendFlag;
				tmp.gm = gm;
				tmp.targetGrid = grid1;
				tmpListData.Add(tmp);

				grid1.Reposition();

				// grid1 now has at least one row, so its empty label is hidden.
				labelNotFpund1.gameObject.SetActive(false);
				Popup.Show(tmpListContent.userName + "さんのお庭の木に\n水やりをしました。", PopupType.OK, LIST_POST_CNT);
				DisableModal();
			}else if(receive.result == WATERING_DONE){
				DisableModal();
				Popup popup = Popup.Show("既に水やり済みです。\n\n※同じ人への水やりは\n1日1回までです。", PopupType.OK, LIST_POST_CNT);
				// This popup alone is reset to the origin and unit scale after being shown.
				popup.transform.localPosition = Vector3.zero;
				popup.transform.localScale = Vector3.one;
				for(int i=0; i<btnWaterDic[tmpListContent.userId].Count; i++){
					btnWaterDic[tmpListContent.userId][i].isEnabled = false;
				}
				tmpListContent.btnWater.isEnabled = false;
			} else {
				// Any other result ends the screen through GoToTitle.
				GoToTitle(receive.result, receive.message);
			}

		}

		/// <summary>
		/// Activates the modal and fades it in; DisableModal only reverses the fade.
		/// </summary>
		public void EnableModal()
		{
			modal.gameObject.SetActive(true);
			tweenAlphaModal.PlayForward();
		}

		public void DisableModal()
		{
			tweenAlphaModal.PlayReverse();
		}

		public void OnFinishedModal()
		{
			// The modal is deactivated only when it is mostly transparent, which is after the
			// reverse fade; a call while its alpha is 0.5 or above leaves it active.
			if(spriteModal.alpha < 0.5f){
				modal.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Both exits fade in first and load the next scene only when the fade completes.
		/// </summary>
		public void BackSean() {
			LoadingManager.Instance.FadeIn(
				() => {
					CLifeSceneManager.LoadPrevScene();
				}
			);
		}
		
		public void CloseSean() {
			LoadingManager.Instance.FadeIn(
				() => {
					CLifeSceneManager.LoadTopScene();
				}
			);
		}


		/// <summary>
		/// The popup shows the message followed by the code, for example "X\n\n[error_code=5]", and
		/// the scene changes to Title only after OK is pressed.
		/// </summary>
		private void GoToTitle(uint result, string message)
		{
			Popup popop = Popup.Show(message + "\n\n[error_code="+result.ToString()+"]", PopupType.OK, LIST_POST_CNT);
			popop.OnClickOk += () =>
			{
				LoadingManager.Instance.FadeIn(
					() => { 
					CLifeSceneManager.LoadScene("Title");
				});
			};
		}
	}
}
