/*
 * The FriendList scene's root. Four tabs (ChangeMenu): friends (row component 0), received
 * requests (1, a tapped one opens in applyComponent as component 3), sent requests (2) and the
 * delete list (4). The rows are ListComponentManager copies of listComponent in grid; the panels
 * (memo, sort, search mode) call back into this class.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Data;

namespace FriendList {
	public class FriendList : MonoBehaviour {
		public Dictionary<string, Sprite> largeThumbnailSprite = new Dictionary<string, Sprite>();

		public UIScrollView			scrollView;
		public UIGrid				grid;
		public ListComponentManager	listComponent;				//行のひな形
		public ListComponentManager	applyComponent;				//申請の詳細
		public PanelMemo			panelMemo;
		public PanelSort			panelSort;
		public PanelNameId			panelNameId;
		public GameObject			modal;
		public UILabel				labelFriendCount;
		public UILabel				labelReceivedCount;
		public UILabel				labelSentCount;
		public CommonButton			btnDelete;

		private int menu;
		private UserData[] userList = new UserData[0];
		private FriendRequestData[] requestList = new FriendRequestData[0];
		private List<ListComponentManager> rows = new List<ListComponentManager>();
		private List<uint> deleteList = new List<uint>();

		void Start() {
			listComponent.gameObject.SetActive(false);
			applyComponent.Init(this);
			applyComponent.gameObject.SetActive(false);
			panelSort.Init();
			panelNameId.Init();
			ChangeMenu(0, true);
		}

		void Send<T>(string url, BaseSend send, System.Action<T> done) where T : BaseReceive {
			var client = new WWWClient(this, url);
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = (www) => {
				T res = WWWEncryption.DecryptWWW<T>(www.text, true);
				if (res.result == StaticManager.WWW_STATUS_SUCCESS) {
					done(res);
				} else {
					Popup.Show(res.message, PopupType.OK);
				}
			};
			client.Request();
		}

		/// <summary>
		/// Shows tab idx (0 friends, 1 received, 2 sent, 3 delete) and the counts on the tabs.
		/// </summary>
		public void ChangeMenu(int idx, bool fade) {
			menu = idx;
			deleteList.Clear();
			btnDelete.isEnabled = false;
			applyComponent.gameObject.SetActive(false);
			Send<FriendGetSummaryReceive>(StaticManager.URL_FRIEND_GET_SUMMARY, new FriendGetSummarySend(), (res) => {
				labelFriendCount.text = res.friend_count + "/" + res.friend_max;
				labelReceivedCount.text = res.received_request_count.ToString();
				labelSentCount.text = res.sent_request_count.ToString();
			});
			if (idx == 1 || idx == 2) {
				string url = idx == 1 ? StaticManager.URL_FRIEND_REQUEST_GET_RECEIVED_LIST : StaticManager.URL_FRIEND_REQUEST_GET_SENT_LIST;
				System.Action<FriendRequestData[]> show = (list) => {
					requestList = list ?? new FriendRequestData[0];
					ShowRows(System.Array.ConvertAll(requestList, r => r.user_data));
					if (fade) LoadingManager.Instance.FadeOut(null);
				};
				if (idx == 1) Send<FriendRequestGetReceivedListReceive>(url, new FriendRequestGetListSend(), (res) => show(res.request_list));
				else Send<FriendRequestGetSentListReceive>(url, new FriendRequestGetListSend(), (res) => show(res.request_list));
				return;
			}
			FriendGetListSend send = new FriendGetListSend();
			send.user_id = StaticManager.userID;
			send.count = 100;
			send.sort_key = "created";
			send.sort_direction = panelSort.status == 0 ? "desc" : "asc";
			Send<FriendGetListReceive>(StaticManager.URL_FRIEND_GET_LIST, send, (res) => {
				ShowRows(res.user_list);
				if (fade) LoadingManager.Instance.FadeOut(null);
			});
		}

		/// <summary>
		/// Searches the friends by nickname, or opens the profile of the user with the friend code.
		/// </summary>
		public void SearchExec() {
			string keyword = panelNameId.targetInput.value;
			if (string.IsNullOrEmpty(keyword)) {
				ChangeMenu(menu == 3 ? 3 : 0, false);
				return;
			}
			if (panelNameId.status == 1) {
				UserGetUserByUidSend byUid = new UserGetUserByUidSend();
				byUid.uid = keyword;
				Send<UserGetUserByUidReceive>(StaticManager.URL_USER_GET_USER_BY_UID, byUid, (res) => {
					Profile.ProfileAvatar.Show(res.user_data.user_id, 50, -4f).transform.parent = transform;
				});
				return;
			}
			FriendSearchUserSend send = new FriendSearchUserSend();
			send.keyword = keyword;
			send.count = 100;
			Send<FriendSearchUserReceive>(StaticManager.URL_FRIEND_SEARCH_USER, send, (res) => ShowRows(res.user_list));
		}

		void ShowRows(UserData[] list) {
			userList = list ?? new UserData[0];
			int kind = menu == 3 ? 4 : menu;
			for (int i = 0; i < userList.Length; i++) {
				if (rows.Count <= i) {
					GameObject go = NGUITools.AddChild(grid.gameObject, listComponent.gameObject);
					go.name = i.ToString();
					rows.Add(go.GetComponent<ListComponentManager>());
					rows[i].Init(this);
				}
				UserData user = userList[i];
				ListComponentManager row = rows[i];
				row.InitDisp(kind, scrollView, i, user.user_id);
				switch (kind) {
				case 0:
					row.labelName0.text = user.name;
					row.labelMemo0.text = user.note;
					row.labelTweet0.text = user.tweet;
					row.spriteNew0.SetActive(user.new_flag == 1);
					row.labelLogin0.SetActive(user.login_flag == 1);
					row.btnFav0.normalSprite = user.favorite_flag == 1 ? "bt_fav02" : "bt_fav01";
					row.btnWater.isEnabled = user.water_flag == 0;
					break;
				case 1:
				case 2:
					row.labelName1.text = row.labelName2.text = user.name;
					row.labelDay1.text = row.labelDay2.text = requestList[i].created.UnixToDateTime().ToString("yyyy/MM/dd");
					row.labelApply1.text = requestList[i].request_comment;
					row.spriteNew1.SetActive(requestList[i].new_flag == 1);
					break;
				case 4:
					row.labelName4.text = user.name;
					row.labelMemo4.text = user.note;
					row.spriteNew4.SetActive(user.new_flag == 1);
					row.labelLogin4.SetActive(user.login_flag == 1);
					break;
				}
				StartCoroutine(row.SetThumbnail(user.right_image_filename));
			}
			for (int i = userList.Length; i < rows.Count; i++) {
				rows[i].gameObject.SetActive(false);
			}
			grid.Reposition();
		}

		public void OpenMemo(int idx) {
			modal.SetActive(true);
			panelMemo.Init(userList[idx].note, idx);
			panelMemo.Open();
		}

		public void FriendNoteUpdateExecute(int idx) {
			FriendNoteUpdateExecuteSend send = new FriendNoteUpdateExecuteSend();
			send.user_id = userList[idx].user_id;
			send.note = panelMemo.uiInput.value;
			Send<FriendNoteUpdateExecuteReceive>(StaticManager.URL_FRIEND_NOTE_UPDATE_EXECUTE, send, (res) => {
				userList[idx].note = send.note;
				rows[idx].labelMemo0.text = send.note;
			});
		}

		public void FriendFavoriteUpdateExecute(int idx) {
			FriendFavoriteUpdateExecuteSend send = new FriendFavoriteUpdateExecuteSend();
			send.user_id = userList[idx].user_id;
			send.favorite_flag = userList[idx].favorite_flag == 1 ? 0u : 1u;
			Send<FriendFavoriteUpdateExecuteReceive>(StaticManager.URL_FRIEND_FAVORITE_UPDATE_EXECUTE, send, (res) => {
				userList[idx].favorite_flag = send.favorite_flag;
				rows[idx].btnFav0.normalSprite = send.favorite_flag == 1 ? "bt_fav02" : "bt_fav01";
			});
		}

		public void GardenWaterExecute(ListComponentManager row) {
			GardenWaterExecuteSend send = new GardenWaterExecuteSend();
			send.user_id = row.userID;
			Send<GardenWaterExecuteReceive>(StaticManager.URL_GARDEN_WATER_EXECUTE, send, (res) => {
				row.btnWater.isEnabled = false;
				Popup.Show(row.labelName0.text + "さんのお庭の木に\n水やりをしました。", PopupType.OK);
			});
		}

		public void ShowFriendApply(int idx) {
			applyComponent.InitDisp(3, scrollView, idx, userList[idx].user_id);
			applyComponent.labelName3.text = userList[idx].name;
			applyComponent.labelTweet3.text = requestList[idx].request_comment;
			StartCoroutine(applyComponent.SetThumbnail(userList[idx].right_image_filename));
		}

		public void ApplyAccept(int idx) {
			RequestAction<FriendRequestAcceptExecuteReceive>(StaticManager.URL_FRIEND_REQUEST_ACCEPT_EXECUTE, idx, "さんと友だちになりました。");
		}

		public void ApplyReject(int idx) {
			RequestAction<FriendRequestRejectExecuteReceive>(StaticManager.URL_FRIEND_REQUEST_REJECT_EXECUTE, idx, "さんの申請を却下しました。");
		}

		public void CancelApply(int idx) {
			RequestAction<FriendRequestCancelExecuteReceive>(StaticManager.URL_FRIEND_REQUEST_CANCEL_EXECUTE, idx, "さんへの申請をキャンセルしました。");
		}

		void RequestAction<T>(string url, int idx, string done) where T : BaseReceive {
			FriendUserExecuteSend send = new FriendUserExecuteSend();
			send.user_id = userList[idx].user_id;
			string name = userList[idx].name;
			Send<T>(url, send, (res) => {
				Popup.Show(name + done, PopupType.OK);
				ChangeMenu(menu, false);
			});
		}

		public void CountFriendDelete(int idx, bool check) {
			if (check) deleteList.Add(userList[idx].user_id);
			else deleteList.Remove(userList[idx].user_id);
			btnDelete.isEnabled = deleteList.Count > 0;
		}

		/// <summary>
		/// The delete tab's button: ends the checked friendships after a confirmation.
		/// </summary>
		public void FriendDeleteExec() {
			Popup popup = Popup.Show(deleteList.Count + "人の友だちを削除します。\nよろしいですか？", PopupType.OK_Cancel);
			popup.OnClickOk += () => {
				FriendBatchCancelExecuteSend send = new FriendBatchCancelExecuteSend();
				send.user_id_list = deleteList.ToArray();
				Send<FriendBatchCancelExecuteReceive>(StaticManager.URL_FRIEND_BATCH_CANCEL_EXECUTE, send, (res) => ChangeMenu(3, false));
			};
		}

		public void DisableModal() {
			modal.SetActive(false);
		}

		public void OnClickBack() {
			LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadPrevScene());
		}

		public void OnClickExit() {
			LoadingManager.Instance.FadeIn(() => CLifeSceneManager.LoadTopScene());
		}
	}
}
