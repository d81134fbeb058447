/*
 * Shows a scrollable list of notices fetched from the server, with a filter for two categories,
 * and remembers on the device which notices have been seen or read. Start builds a pool of list
 * items under receiptPanel, then sends an encrypted request, and GetInfoGetList fills pool items
 * in order and moves them into the grid. The filter handlers and ShowAllCategory first park every
 * item back under receiptPanel and then refill from the cached infoList. Seen and read state live
 * in two dictionaries keyed by info_id, loaded from and saved to PlayerPrefs as slash-separated
 * text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Data;
using TimeStamp = Note.TimeStamp;

namespace Notice
{
	public class NoticeControlScript : MonoBehaviour {
		
		/// <summary>
		/// PlayerPrefs key for the read-state string that NoticeReadDictionaryLoad parses and
		/// NoticeReadDictionarySave writes.
		/// </summary>
		public const string NOTICE_READ_PPKEY = "NoticeReadData";
		
		/// <summary>
		/// Keyed by info_id; the value holds end_date, a zero and, when added in GetInfoGetList,
		/// the Unix time the notice was first listed. A key present here hides the new icon.
		/// </summary>
		public Dictionary<string, uint[]> noticeShowDictionary;
		/// <summary>
		/// Keyed by info_id; a key present here hides readSprite, and on save an entry is kept only
		/// while its value is later than now.
		/// </summary>
		public Dictionary<string, uint> noticeReadDictionary;
		
		// 패널
		public GameObject 		LoadingPanel;

		// 공지
		public UIScrollView 	noticeListScrollView;
		public UIGrid 			noticeListGrid;
		
		
		/// <summary>
		/// Pool of item wrappers where index i is item i of the list on screen, so the pool must be
		/// at least as long as the notices being shown.
		/// </summary>
		public List<NoticeContainer> noticeContainerList;
		
		/// <summary>
		/// noticeContainer counts pool items created so far; ReceiptMaker keeps it equal to
		/// noticeContainerList.Count.
		/// </summary>
		public ReceiptCount			receiptCount;
		public ReceiptCount 		takeOutCount;
		
		/// <summary>
		/// Pool growth step, and also the initial pool size made in Start.
		/// </summary>
		private int					receiptMakeNum = 100;
		
		// 화면에 프리팹 생성(NGUI용 Folder -> Geometry / Instantiate 제거)
		public GameObject 		receiptPanel;
		public GameObject 		noticeContainerPrefab;

		
		// 노티스 버튼
		public UIButton 		noticeButton;
		public UIButton 		maintenanceButton;
		
		public GameObject 		noticeSelect;
		public GameObject 		maintenanceSelect;
		
		/// <summary>
		/// 0 shows every notice, 1 only category "0001", 2 only "0002"; pressing the active filter
		/// again falls back to 0.
		/// </summary>
		public int				categorySelect;
		
		public GameObject 		noNoticeTips;

		/// <summary>
		/// Last list from the server; the filter handlers rebuild the view from it without sending
		/// a new request.
		/// </summary>
		private InfoData[]		infoList;
		
		void OnEnable()
		{
			// Refreshes each UIPanel returned for this object each time it is enabled, so NGUI
			// redraws them.
			foreach(UIPanel panel in gameObject.GetComponentsInChildrenAndMyself<UIPanel>())
			{
				panel.Refresh();
			}
		}
		// Use this for initialization
		void Start () {
			
			Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
	 
			noticeButton.pressed = Color.white;
			maintenanceButton.pressed = Color.white;
			// Order matters: ListNew creates the collections that ReceiptMaker fills, and the pool
			// must exist before the response handler indexes into it.
			ListNew();
			ReceiptMaker(receiptMakeNum);
			RequestInfoGetList();
		}

		public void ListNew()
		{
			// 해쉬테이블 생성
			noticeShowDictionary = new Dictionary<string, uint[]>(); 
			noticeReadDictionary = new Dictionary<string, uint>(); 
			noticeContainerList = new List<NoticeContainer>();
			
			receiptCount = new ReceiptCount();
			takeOutCount = new ReceiptCount();
			
		}

		//리스트 생성
		public void ReceiptMaker(int needNum)
		{
			// Grows in whole steps of receiptMakeNum until at least needNum items exist; e.g. with
			// 100 items and needNum 250, two passes add items 100 to 299, leaving 300. A needNum
			// at or below the count adds nothing.
			while(receiptCount.noticeContainer < needNum)
			{
				for(int i = receiptCount.noticeContainer; i < receiptCount.noticeContainer+receiptMakeNum; i++)
				{
					noticeContainerList.Add(new NoticeContainer());
					
					// i is the index of the item just added, because items are only ever appended
					// in this loop.
					noticeContainerList[i].nObject = NGUITools.AddChild(receiptPanel, noticeContainerPrefab);
					noticeContainerList[i].NameSet(i);
					noticeContainerList[i].nScript.nCS = this;
				}
				receiptCount.noticeContainer += receiptMakeNum;
			}
		}
		
		// 공지 리스트 소팅(패킷 받기 전)
		public void ReceiptReset()
		{
			// Moves every pooled item out of the grid so that only the items a caller reattaches
			// are laid out by Reposition; parked items keep their old data until overwritten.
			foreach(NoticeContainer container in noticeContainerList)
			{
				container.nObject.transform.parent = receiptPanel.transform;
			}
		}
		
		// 패킷 - 공지 리스트
		public void RequestInfoGetList()
		{
			// The loading panel stays up until the response or failure handler hides it.
			LoadingPanel.SetActive( true );
			InfoGetListSend packet = new InfoGetListSend();
			WWWClient www = new WWWClient (this, StaticManager.URL_INFO_GET_LIST, false);
			// The packet goes out encrypted as the single form field "crypt"; GetInfoGetList
			// decrypts the reply.
			www.AddData ("crypt", WWWEncryption.EncryptWWW (packet));
			www.OnDone = GetInfoGetList;
			www.OnFail = delegate(WWW wwwError)
			{
				LoadingPanel.SetActive( false );
				Popup.Show(wwwError.error, Common.PopupType.OK, 100, -5);
			};
			www.OnDisposed = delegate()
			{
			};
			
			www.Request ();
		}
		
		public void GetInfoGetList (WWW www)
		{
			InfoGetListReceive response = WWWEncryption.DecryptWWW<InfoGetListReceive>(www.text, true) as InfoGetListReceive;
			// A non-success result shows the server message and leaves the current list as it was.
			if(response.result != StaticManager.WWW_STATUS_SUCCESS)
			{
				LoadingPanel.SetActive( false );
				LoadingManager.Instance.FadeOut(null);
				Popup.Show(response.message, Common.PopupType.OK, 100, -5);
			}
			if(response.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				// 도감 로드
				NoticeShowDictionaryLoad();
				NoticeReadDictionaryLoad();
				
				infoList = response.info_list;
				// Ensures one pool item per notice before indexing by i.
				ReceiptMaker(infoList.Length);
				
				// 도감 숫자만큼 반복
				for(int i = 0; i < response.info_list.Length; i++)
				{
					noticeContainerList[i].nScript.infoData = response.info_list[i];
					noticeContainerList[i].nScript.NoticeDataSet();
					noticeContainerList[i].nObject.transform.parent = noticeListGrid.transform;
					noticeContainerList[i].nObject.transform.localScale = Vector3.one;
					
					//도감 데이터 추가
					if(noticeShowDictionary.ContainsKey(noticeContainerList[i].nScript.infoData.info_id))
					{
						noticeContainerList[i].nScript.newIcon.SetActive( false );
					}
					else
					{
						noticeContainerList[i].nScript.newIcon.SetActive( true );
						
						uint[] newIconDate = new uint[3];
						newIconDate[0] = noticeContainerList[i].nScript.infoData.end_date;
						newIconDate[1] = (uint)0;
						// Stores the first-listed time as a Unix timestamp in the third slot.
						newIconDate[2] = (uint)TimeStamp.GetUnixTime(System.DateTime.Now);
						
						noticeShowDictionary.Add(noticeContainerList[i].nScript.infoData.info_id, newIconDate);
					}
					
					// 확인 했는지 체크 도감 데이터
					if(noticeReadDictionary.ContainsKey(noticeContainerList[i].nScript.infoData.info_id))
					{
						noticeContainerList[i].nScript.readSprite.SetActive( false );
					}
					else
					{
						noticeContainerList[i].nScript.readSprite.SetActive( true );
					}
				}
				
				// 도감 데이터 저장
				NoticeShowDictionarySave();
				
				// Layout and scroll reset come after reparenting so the new children are
				// positioned and the view starts at the top.
				noticeListGrid.Reposition();
				noticeListScrollView.ResetPosition();
				
				LoadingPanel.SetActive( false );
				LoadingManager.Instance.FadeOut(null);
				
				// Shows the empty tip when the server returns no notices.
				if(infoList.Length == 0)
				{	
					noNoticeTips.SetActive(true);
				}
				else
				{
					noNoticeTips.SetActive(false);
				}

				
			}
			else
			{
				//작업 실패
			}
		}
		
		// 패킷 - 팝업 리스트 (홈 화면 뜨는 용: 함수 위치는 여기가 아님!)
		public void RequestInfoGetPopupList()
		{
			// Fetches the popup notices for the home screen; GetInfoGetPopupList handles the
			// reply.
			LoadingPanel.SetActive( true );
			InfoGetPopupListSend packet = new InfoGetPopupListSend();
			WWWClient www = new WWWClient (this, StaticManager.URL_INFO_GET_POPUP_LIST, false);
			www.AddData ("crypt", WWWEncryption.EncryptWWW (packet));
			www.OnDone = GetInfoGetPopupList;
			www.OnFail = delegate(WWW wwwError)
			{
				Popup.Show(wwwError.error, Common.PopupType.OK, 100, -5);
			};
			www.OnDisposed = delegate()
			{
			};
			
			www.Request ();
		}
		
		// 팝업패킷 리시브
		public void GetInfoGetPopupList (WWW www)
		{
			InfoGetPopupListReceive response = WWWEncryption.DecryptWWW<InfoGetPopupListReceive>(www.text, true) as InfoGetPopupListReceive;
			LoadingPanel.SetActive( false );
			if(response.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				LoadingPanel.SetActive( false );
				// An empty popup list opens nothing.
				if(response.info_list.Length > 0)
				{
					NoticePopup.Show(response.info_list, ShowIn.home, 50, -5);
				}
			}
			else
			{
				//작업 실패
			}
		}
		
		public void NoticeShowDictionaryLoad()
		{
			// The stored form is "id:end,zero,time/" repeated; e.g. "a:500,0,300/" yields key "a"
			// with {500,0,300}. RemoveEmptyEntries skips the trailing slash, and an empty string
			// yields no entries.
			string load = PlayerPrefs.GetString("NoticeShowData",string.Empty);
			
			string[] data = load.Split(new char[]{'/'},StringSplitOptions.RemoveEmptyEntries);
			
			for(int i=0; i < data.Length; i++)
			{
				string[] key_data = data[i].Split(new char[]{':'},StringSplitOptions.None);
				// An entry without a colon or with fewer than three comma parts throws here or
				// below, as does uint.Parse on a non-number.
				string[] date_data = key_data[1].Split(new char[]{','},StringSplitOptions.None);
				uint[] readDate = new uint[3];
				readDate[0] = uint.Parse(date_data[0]);
				readDate[1] = uint.Parse(date_data[1]);
				readDate[2] = uint.Parse(date_data[2]);
				noticeShowDictionary.Add(key_data[0], readDate);
			}
		}
		
		public void NoticeShowDictionarySave()
		{
			string save = string.Empty;
			
			foreach(string key in noticeShowDictionary.Keys)
			{
				// Keeps an entry only while its end value is after the current Unix time; e.g.
				// with now at 400, an entry ending at 500 is written and one ending at 400 is
				// dropped.
				if(noticeShowDictionary[key][0] > (uint)TimeStamp.UnixTimeStamp())
				{
					// Reads slots 0 to 2 of each entry.
					save += key + ":" + noticeShowDictionary[key][0] +","+ noticeShowDictionary[key][1] +","+ noticeShowDictionary[key][2] +"/";
				}
				else
				{}
			}
			PlayerPrefs.SetString("NoticeShowData", save);
		}
		
		public void NoticeReadDictionaryLoad()
		{
			// The stored form is "id:value/" repeated, one uint per id; a missing colon or
			// non-numeric value throws.
			string load = PlayerPrefs.GetString(NOTICE_READ_PPKEY,string.Empty);
			
			string[] data = load.Split(new char[]{'/'},StringSplitOptions.RemoveEmptyEntries);
			
			for (int i=0; i < data.Length; i++)
			{
				string[] key_data = data[i].Split (new char[]{':'}, StringSplitOptions.None);
				uint readDate = uint.Parse (key_data [1]);
				noticeReadDictionary.Add (key_data [0], readDate);
			}
		}
		
		public void NoticeReadDictionarySave()
		{
			string save = string.Empty;
			
			foreach(string key in noticeReadDictionary.Keys)
			{
				// Same expiry rule as the show data: only values later than now are written back.
				if(noticeReadDictionary[key] > (uint)TimeStamp.UnixTimeStamp())
				{
					save += key + ":" + noticeReadDictionary[key].ToString() + "/";
				}
				else
				{}
			}
			PlayerPrefs.SetString(NOTICE_READ_PPKEY, save);
		}
		
		public void BackButtonOnClick()
		{
			// Fades out, then loads the previous scene from the fade callback.
			LoadingManager.Instance.FadeIn (()=>CLifeSceneManager.LoadPrevScene ());
		}
		
		public void ExitButtonOnClick()
		{
			// Fades out, then loads the top scene from the fade callback.
			LoadingManager.Instance.FadeIn (()=>CLifeSceneManager.LoadTopScene ());
		}
		
		public void NoticeButtonOnClick()
		{	
			// Choosing a new filter rebuilds the list; pressing the active one again shows all.
			if(categorySelect != 1)
			{
				categorySelect = 1;
				
				noticeSelect.SetActive(true);
				maintenanceSelect.SetActive(false);
				
				int receaptNum = 0;
				
				ReceiptReset();
				
				// receaptNum packs matching notices into pool items 0, 1, 2 and so on, so the grid
				// has no gaps; e.g. with categories 0001, 0002, 0001 the two matches fill items 0
				// and 1.
				for(int i = 0; i < infoList.Length; i++)
				{
					if(infoList[i].category_id == "0001")
					{
						noticeContainerList[receaptNum].nScript.infoData = infoList[i];
						noticeContainerList[receaptNum].nScript.NoticeDataSet();
						noticeContainerList[receaptNum].nObject.transform.parent = noticeListGrid.transform;
						noticeContainerList[receaptNum].nObject.transform.localScale = Vector3.one;
						
						
						if(noticeShowDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
						{
							noticeContainerList[receaptNum].nScript.newIcon.SetActive( false );
						}
						else
						{
							noticeContainerList[receaptNum].nScript.newIcon.SetActive( true );
							
							// Entries added here hold two values, end_date and zero.
							uint[] newIconDate = new uint[2];
							newIconDate[0] = noticeContainerList[receaptNum].nScript.infoData.end_date;
							newIconDate[1] = (uint)0;
							
							noticeShowDictionary.Add(noticeContainerList[receaptNum].nScript.infoData.info_id, newIconDate);
						}
						
						if(noticeReadDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
						{
							noticeContainerList[receaptNum].nScript.readSprite.SetActive( false );
						}
						else
						{
							noticeContainerList[receaptNum].nScript.readSprite.SetActive( true );
						}
						receaptNum++;
					}
					else
					{}
					
				}
				
				NoticeShowDictionarySave();
				
				noticeListGrid.Reposition();
				noticeListScrollView.ResetPosition();
				
				LoadingPanel.SetActive( false );	
				
				// The empty tip reflects matches in this category, not the whole list.
				if(receaptNum == 0)
				{
					noNoticeTips.SetActive(true);
				}
				else
				{
					noNoticeTips.SetActive(false);
				}
			}
			else
			{		
				ShowAllCategory();
			}
		}
		
		public void MaintenanceButtonOnClick()
		{
			if(categorySelect != 2)
			{
				categorySelect = 2;
				
				noticeSelect.SetActive(false);
				maintenanceSelect.SetActive(true);
				
				int receaptNum = 0;
				ReceiptReset();
	
				for(int i = 0; i < infoList.Length; i++)
				{
					// Same rebuild as NoticeButtonOnClick, but keeping only category "0002".
					if(infoList[i].category_id == "0002")
					{
						noticeContainerList[receaptNum].nScript.infoData = infoList[i];
						noticeContainerList[receaptNum].nScript.NoticeDataSet();
						noticeContainerList[receaptNum].nObject.transform.parent = noticeListGrid.transform;
						noticeContainerList[receaptNum].nObject.transform.localScale = Vector3.one;
						
						
						if(noticeShowDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
						{
							noticeContainerList[receaptNum].nScript.newIcon.SetActive( false );
						}
						else
						{
							noticeContainerList[receaptNum].nScript.newIcon.SetActive( true );
							uint[] newIconDate = new uint[2];
							newIconDate[0] = noticeContainerList[receaptNum].nScript.infoData.end_date;
							newIconDate[1] = (uint)0;
							
							noticeShowDictionary.Add(noticeContainerList[receaptNum].nScript.infoData.info_id, newIconDate);
						}
						
						if(noticeReadDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
						{
							noticeContainerList[receaptNum].nScript.readSprite.SetActive( false );
						}
						else
						{
							noticeContainerList[receaptNum].nScript.readSprite.SetActive( true );
						}
						receaptNum++;
					}
					else
					{}
					
				}
				NoticeShowDictionarySave();
				
				noticeListGrid.Reposition();
				noticeListScrollView.ResetPosition();
				
				LoadingPanel.SetActive( false );	

			
				if(receaptNum == 0)
				{
					noNoticeTips.SetActive(true);
				}
				else
				{
					noNoticeTips.SetActive(false);
				}
			}
			else
			{		
				ShowAllCategory();
			}
		}
		
		/// <summary>
		/// Clears both filter highlights and lists every cached notice in server order, reusing
		/// pool items from 0 upward; called when the active filter is pressed again.
		/// </summary>
		public void ShowAllCategory()
		{
			noticeSelect.SetActive(false);
			maintenanceSelect.SetActive(false);
			categorySelect = 0;
			
			int receaptNum = 0;
			ReceiptReset();
			
			for(int i = 0; i < infoList.Length; i++)
			{
				noticeContainerList[receaptNum].nScript.infoData = infoList[i];
				noticeContainerList[receaptNum].nScript.NoticeDataSet();
				noticeContainerList[receaptNum].nObject.transform.parent = noticeListGrid.transform;
				noticeContainerList[receaptNum].nObject.transform.localScale = Vector3.one;
				
				
				if(noticeShowDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
				{
					noticeContainerList[receaptNum].nScript.newIcon.SetActive( false );
				}
				else
				{
					noticeContainerList[receaptNum].nScript.newIcon.SetActive( true );
					uint[] newIconDate = new uint[2];
					newIconDate[0] = noticeContainerList[receaptNum].nScript.infoData.end_date;
					newIconDate[1] = (uint)0;
					
					noticeShowDictionary.Add(noticeContainerList[receaptNum].nScript.infoData.info_id, newIconDate);
				}
				
				if(noticeReadDictionary.ContainsKey(noticeContainerList[receaptNum].nScript.infoData.info_id))
				{
					noticeContainerList[receaptNum].nScript.readSprite.SetActive( false );
				}
				else
				{
					noticeContainerList[receaptNum].nScript.readSprite.SetActive( true );
				}
				receaptNum++;
			}
			NoticeShowDictionarySave();
			
			noticeListGrid.Reposition();
			noticeListScrollView.ResetPosition();
			
			LoadingPanel.SetActive( false );	

			if(receaptNum == 0)
			{
				noNoticeTips.SetActive(true);
			}
			else
			{
				noNoticeTips.SetActive(false);
			}
		}
		
	}
}
