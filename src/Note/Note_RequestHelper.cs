/*
 * Wraps the note feature's server calls in a scene-wide singleton. Most requests build a send
 * object, encrypt it into a "crypt" form field through Common.WWWClient, decrypt the reply into
 * the matching receive type and pass it to caller-supplied callbacks. Startup runs as a chain:
 * RequestUserData(0) stores the viewer's data and downloads the viewer's avatar sprites, then the
 * category list is fetched, then the birthday list unless another user's notes are open, and the
 * chain ends with IsReady set to true. Timeline loaders share timelineRequestFrom and
 * timelineRequestCount as a paging window and keep re-requesting until a page is gathered.
 * ReqTimeline also keeps fetched entries in an index-keyed cache, and avatar and attached-image
 * sprites are cached in dictionaries so repeated list items reuse one download.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace Note
{
	/// <summary>
	/// リクエスト処理関連
	/// </summary>
	public class Note_RequestHelper : ViewBase
	{
		#region Property
		/// <summary>
		/// Set by the first instance's Awake; a later instance logs an error and leaves this
		/// pointing at the first one.
		/// </summary>
		public static Note_RequestHelper SharedInstance	{ get; private set; }
	
		/// <summary>
		/// Becomes true at the end of the startup chain: after the birthday list arrives, or
		/// straight after the category list when another user's notes are open. Nothing here sets
		/// it back to false.
		/// </summary>
		public bool	 	 				IsReady 					{ get; private set; }
		/// <summary>
		/// The viewer's right-hand avatar and agree sprites, filled by AvatarTextureDownLoad. The
		/// large and small avatar loaders return these for entries whose self_flag is not FALSE.
		/// Either sprite stays null if its download fails.
		/// </summary>
		public Sprite 					myAvatarSpriteR 			{ get; private set; }
		public Sprite 					myAgreeSpriteR 				{ get; private set; }
		/// <summary>
		/// Page size: sent as the request count, and also the minimum number of entries the
		/// timeline loaders gather before calling back.
		/// </summary>
		public uint 					timelineRequestCount		{ get; private set; } = 10;
		/// <summary>
		/// Set after ReqAllTimeline caches a batch, to the last request's from plus count; for
		/// example, from 20 and count 2 gives 22.
		/// </summary>
		public uint 					nextFrom					{ get; private set; }
		/// <summary>
		/// Null until RequestNoteGetCategoryList succeeds, so SetCategoryText must not run before
		/// then.
		/// </summary>
		public Data.CategoryData[] 		categoryList 				{ get; private set; }
		/// <summary>
		/// Set to null rather than emptied when another user's notes are opened, while
		/// BirthdayListSet reads Count, so that method expects the viewer's own notes to be open.
		/// </summary>
		public List<Data.TimelineData> 	birthdayTimelineList 		{ get; private set; }
		#endregion
	
		#region field
		/// <summary>
		/// myUserData holds the viewer's data from RequestUserData(0); otherUserData is filled only
		/// when the scene targets another user.
		/// </summary>
		public Data.UserData 						myUserData;
		public Data.UserData 						otherUserData;

		/// <summary>
		/// User whose notes RequestGreetingTimeline and RequestUserTimeline ask for.
		/// RequestUserData(0) sets it to the scene's target user, or to the viewer when the scene's
		/// UserId is 0.
		/// </summary>
		public uint 								timelineUserId;
		/// <summary>
		/// Paging offset shared by all timeline and history loaders. Their retries add
		/// timelineRequestCount to it and leave it advanced. ReqTimeline reads it as the first
		/// cache position to serve and never changes it.
		/// </summary>
		public uint 								timelineRequestFrom;
		public bool 								reloadFlag;
		/// <summary>
		/// Kind of the last successfully loaded list: 0 all, 1 or 5 greeting (own or other), 2 or 4
		/// user (own or other), 3 friends, 6 history.
		/// </summary>
		public int 									selectedTimeline;
		/// <summary>
		/// Mode paired with selectedTimeline: 0 for the all timeline and other users, 1 for the
		/// viewer's own user timeline, 2 for friends. The greeting and history loaders leave it
		/// unchanged.
		/// </summary>
		public int 									selectedTimelineMode;
		public bool									isLoading;
		public bool									readAllFlag;

		/// <summary>
		/// Sprite caches keyed by user id (large and small avatars) and by attached image URL.
		/// Entries are never removed here, so one download serves every later list item with the
		/// same key.
		/// </summary>
		private Dictionary<uint, Sprite> 			avatarSpriteLargeDic;
		private Dictionary<uint, Sprite> 			avatarSpriteSmallDic;
		private Dictionary<string, Sprite> 			imageSpriteDic;
		
		/// <summary>
		/// Cache of all-timeline entries keyed by their position in the server's list. ReqTimeline
		/// tests Count &gt; i to find cached positions, which holds only while the keys fill
		/// 0..Count-1 without gaps. Dictionary.Add throws if a position is stored twice.
		/// </summary>
		private Dictionary<uint, Data.TimelineData> timelineList;
		/// <summary>
		/// Reused page buffer: ReqTimeline clears and refills it, passes it to ReqAllTimeline as
		/// the accumulator, and hands it to the callback. A caller holding it will see it cleared
		/// by the next ReqTimeline call.
		/// </summary>
		private List<Data.TimelineData>				returnList;
		/// <summary>
		/// Start position of each ReqAllTimeline batch, appended on the batch's first attempt; only
		/// the last element is read.
		/// </summary>
		private List<uint>							reqIndexList;
		/// <summary>
		/// Total count from the latest ReqAllTimeline reply, passed as the second argument of the
		/// ReqTimeline callback.
		/// </summary>
		private uint								tlCount;
		/// <summary>
		/// Number of cached entries already in the accumulator when a batch started; they are
		/// skipped when the batch is copied into timelineList.
		/// </summary>
		private int									reqPrefillCount;
		#endregion

		#region Public Method
		void Awake()
		{
			// A second instance stops here without running Init, so its caches stay null and
			// SharedInstance keeps the first instance.
			if(SharedInstance != null) 
			{
				Debug.LogError("Error!!シングルトン");
				return;
			}

			SharedInstance = this;
			Init();
		}

		private void Init()
		{
			// Caches and buffers are created once per instance and are not cleared again by the
			// code here; reloadFlag starts true.
			avatarSpriteLargeDic 	= new Dictionary<uint, Sprite>();
			avatarSpriteSmallDic 	= new Dictionary<uint, Sprite>();
			imageSpriteDic 			= new Dictionary<string, Sprite>();
			birthdayTimelineList 	= new List<Data.TimelineData>();
			timelineList 			= new Dictionary<uint, Data.TimelineData>();
			returnList 				= new List<Data.TimelineData>();
			reqIndexList 			= new List<uint>();
			reloadFlag 				= true;
		}
		
		/// <summary>
		/// 指定した日記を誕生日のタイムラインから外す
		/// </summary>
		public void BirthdayListSet(uint noteId)
		{
			// Keeps every entry whose note id differs, so all entries carrying noteId are dropped,
			// and an id that matches nothing leaves the count unchanged. The filtered list then
			// replaces the field.
			List<Data.TimelineData> list = new List<Data.TimelineData>();
			
			for(int i=0;i<birthdayTimelineList.Count;i++)
			{
				if(birthdayTimelineList[i].note_data.note_id != noteId)
				{
					list.Add(birthdayTimelineList[i]);
				}
			}
			
			Debug.Log("list.Count:"+list.Count);

			birthdayTimelineList = new List<Data.TimelineData>();
			birthdayTimelineList = list;
		}
		
		/// <summary>
		/// リストから対象のカテゴリー名を取り出す
		/// </summary>
		public string SetCategoryText( uint id )
		{
			// Linear search over the server's category list. The first matching id wins, and an
			// unknown id gives an empty string.
			for (int i = 0; i < categoryList.Length; i++)
			{
				if (categoryList[i].category_id == id)
				{
					return categoryList[i].name;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Note公開範囲Textを取得
		/// </summary>
		public string SetAccessTypeText( uint type )
		{
			// Access types 1 to 4 map to the NoteDefine labels; any other value gives an empty
			// string.
			switch (type)
			{
				case 1:
					return NoteDefine.TEXT_ACCESS_TYPE_ALL_SQUARE;
				case 2:
					return NoteDefine.TEXT_ACCESS_TYPE_ALL;
				case 3:
					return NoteDefine.TEXT_ACCESS_TYPE_FRIEND;
				case 4:
					return NoteDefine.TEXT_ACCESS_TYPE_PRIVATE;
			}

			return string.Empty;
		}

		/// <summary>
		/// カテゴリーのIDで分類分け
		/// </summary>
		public string SetLabelByCategory(uint id)
		{
			// Returns a writing prompt for each category id. Ids outside 1 to 26 fall through to
			// the generic prompt.
			switch (id)
			{
				case 1:	 
					return "今している事や、お気軽な日記を書いてみよう♪";
				case 2:	 
					return "コーデについて書いてみよう♪";
				case 3:	 
					return "お部屋について書いてみよう♪";
				case 4:	 
					return "イベントについて書いてみよう♪";
				case 5:	 
					return "気軽に書いてみよう♪";
				case 6:	 
					return "自己紹介を書いてみよう♪";
				case 7:	 
					return "恋愛について書いてみよう♪";
				case 8:  
					return "グルメや料理について書いてみよう♪";
				case 9:	 
					return "ファッションや美容について書いてみよう♪";
				case 10: 
					return "ペットについて書いてみよう♪";
				case 11: 
					return "スポーツや健康について書いてみよう♪";
				case 12: 
					return "テレビについて書いてみよう♪";
				case 13: 
					return "マンガについて書いてみよう♪";
				case 14: 
					return "アートについて書いてみよう♪";
				case 15: 
					return "映画について書いてみよう♪";
				case 16: 
					return "音楽について書いてみよう♪";
				case 17: 
					return "小説について書いてみよう♪";
				case 18: 
					return "ゲームについて書いてみよう♪";
				case 19: 
					return "旅行やレジャーについて書いてみよう♪";
				case 20: 
					return "家族や子育てについて書いてみよう♪";
				case 21: 
					return "仕事やアルバイトについて書いてみよう♪";
				case 22: 
					return "学校について書いてみよう♪";
				case 23: 
					return "何でも気軽に書いてみよう♪";
				case 24: 
					return "お題について気軽に書いてみよう♪";
				case 25: 
					return "友だちを募集してみよう♪";
				case 26: 
					return "占いについて書いてみよう♪";
				default: return "気軽に書いてみよう♪";
			}
		}

		public void RequestUserData( uint userId = 0 )
		{
			// A userId of 0 asks for the viewer's own data and starts the startup chain; a
			// non-zero id only fills otherUserData.
			Data.UserGetSend send = new Data.UserGetSend();
			send.user_id = userId;	

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_USER_GET);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
			client.OnDone = (www) =>
			{
				Data.UserGetReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text, true);
				if ( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					// For the viewer's reply, the target user is the scene's UserId when it is
					// set, otherwise the viewer's own id. The avatar download then chains into the
					// category request.
					if( userId == 0 )
					{
						timelineUserId 	= (ToNoteSceneParam.data.UserId == 0 ? resData.user_id : ToNoteSceneParam.data.UserId);
						myUserData 		= resData.user_data;
						StartCoroutine(AvatarTextureDownLoad(resData.user_data, RequestNoteGetCategoryList));

						// When another user's notes are open, that user's data is also fetched.
						// This second call takes the else branch below and does not restart the
						// chain.
						if ( ToNoteSceneParam.data.UserId != 0 )
						{
							RequestUserData(ToNoteSceneParam.data.UserId);
						}
					}
					else
					{
						otherUserData = resData.user_data;
					}
				}
				else
				{
					// On failure the chain stops here, so IsReady never becomes true; the loading
					// overlay is faded out.
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
					Common.LoadingManager.Instance.FadeOut();
				}
			};
			client.Request();
		}

		public void RequestNewBirthdayFriendList()
		{
			// No fields are set on this send object.
			Data.NoteGetNewBirthdayFriendListSend send = new Data.NoteGetNewBirthdayFriendListSend();

			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_NEW_BIRTHDAY_FRIEND_LIST );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );

			client.OnDone = ( www ) =>
			{
				Data.NoteGetNewBirthdayFriendListReceive resData;

				// The reply's result is not checked; the list is read directly.
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetNewBirthdayFriendListReceive>( www.text, true );

				birthdayTimelineList = new List<Data.TimelineData>();

				Debug.Log("<color=red>UserData:</color>"+resData.new_birthday_friend_list.Length);

				// Each friend entry becomes a TimelineData with only user_data and the note's type
				// and id filled. The other NoteData fields keep their defaults.
				for( int i = 0; i < resData.new_birthday_friend_list.Length; i++ )
				{
					birthdayTimelineList.Add(new Data.TimelineData());
					birthdayTimelineList[i].user_data = new Data.UserData();
					birthdayTimelineList[i].note_data = new Data.NoteData();
					birthdayTimelineList[i].user_data = resData.new_birthday_friend_list[i].user_data;
					birthdayTimelineList[i].note_data.note_type = resData.new_birthday_friend_list[i].note_type;
					birthdayTimelineList[i].note_data.note_id = resData.new_birthday_friend_list[i].note_id;
				}
				// Last step of the startup chain when the viewer's own notes are open.
				IsReady = true;
			};
			client.Request();
		}

		public void RequestNoteGetCategoryList()
		{
			// Runs as the callback of the viewer's avatar download started in RequestUserData.
			Data.NoteGetCategoryListSend send = new Data.NoteGetCategoryListSend();

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET_CATEGORY_LIST);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
			
			client.OnDone = (www) =>
			{
				Data.NoteGetCategoryListReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetCategoryListReceive>(www.text, true);
				if ((ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
				{
					categoryList = resData.category_list;
					
					// 他人の戻り日記を開いていた場合にはimageDicを読み込まない(誕生日表示もしないので)
					if( ToNoteSceneParam.data.UserId == 0 )
					{
						RequestNewBirthdayFriendList();
					}
					else
					{
						// When another user's notes are open there is no birthday list, and
						// IsReady still ends the chain.
						birthdayTimelineList = null;
						IsReady = true;
					}
				}
				else
				{
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
					Common.LoadingManager.Instance.FadeOut();
				}
			};
			client.Request();
		}

		/// <summary>
		/// currentに格納されているTimelineがdictから足りなくなったタイミングでサーバーにリクエストしに行く処理
		/// Requestする時には一度のリクエスト数が最低でもtimelineRequestCountになるまで再帰で投げ続ける
		/// </summary>
		public void ReqTimeline(Action<List<Data.TimelineData>, uint> did, Action did2, bool reqFlag)
		{
			// Serves a page from the timelineList cache: positions timelineRequestFrom up to
			// timelineRequestFrom + timelineRequestCount - 1. Example: with from 10, count 10 and
			// 15 cached entries, positions 10..14 are copied and position 15 is missing.
			returnList.Clear();
			Debug.Log("<color=yellow>reqFrom:"+this.timelineRequestFrom+" ,reqCount:"+this.timelineRequestCount+"</color>");
			for(uint i = this.timelineRequestFrom; i < this.timelineRequestFrom + this.timelineRequestCount; i++)
			{
				if( timelineList.Count > i )
				{
					returnList.Add(timelineList[i]);
				}
				else
				{
					// With reqFlag, the rest of the page is fetched from the first missing
					// position (15 for 5 entries in the example). The callbacks then run later
					// from ReqAllTimeline's reply, and returning here keeps them from running
					// twice.
					if( reqFlag )
					{
						ReqAllTimeline(i, (this.timelineRequestFrom + this.timelineRequestCount - i), 0, did, did2, returnList);
						return;
					}
					// Without reqFlag a short page is returned as it is; ReqAllTimeline takes this
					// path after caching.
					break;
				}
			}
			Debug.Log("returnList.Count:"+returnList.Count);
			// tlCount is the total from the last fetched reply, or 0 if nothing has been fetched
			// yet.
			did(returnList,tlCount);
			if( did2 != null )
			{
				did2();
			}
		}

		/// <summary>
		/// 一気にタイムラインを取ってくる
		/// サーバーから一回で10件returnされるとは限らないので最低でも10件になるまで問い合わせを続ける
		/// </summary>
		private void ReqAllTimeline(uint reqFrom, uint reqCount, int retryCount, Action<List<Data.TimelineData>, uint> didLoad, Action didLoad2 = null, List<Data.TimelineData> resList = null)
		{
			// Fetches from reqFrom and accumulates into resList, which is ReqTimeline's returnList
			// already holding the cached part of the page. A retryCount of 0 marks the first
			// attempt of a batch.
			Data.NoteGetAllTimelineSend send = new Data.NoteGetAllTimelineSend();
			send.from = reqFrom;
			send.count = reqCount;

			Debug.Log("<color=blue>reqFrom</color>:"+send.from+" ,reqCount:"+send.count);

			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_ALL_TIMELINE );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );

			client.OnDone = ( www ) =>
			{
				Data.NoteGetAllTimelineReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetAllTimelineReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					// Every successful reply refreshes the total and resets the selection to the
					// all-timeline kind.
					tlCount = resData.timeline_count;
					selectedTimeline = 0;
					selectedTimelineMode = 0;

					// The batch start and prefill count are recorded only on the first attempt, so
					// retries do not move them.
					if( retryCount == 0)
					{
						reqIndexList.Add(reqFrom);
						reqPrefillCount = (resList == null ? 0 : resList.Count);
					}

					if(resList == null)
					{
						resList = new List<Data.TimelineData>();
					}

					resList.AddRange(resData.timeline_list);

					// Retries while the page is still short and reqFrom is within the server
					// total. Example: with a prefill of 5, a first reply of 3 gives 8 of 10, so
					// the next request starts at 15 + 5 = 20 for 10 - 8 = 2 entries.
					if( (resList.Count < this.timelineRequestCount) && (reqFrom <= resData.timeline_count) )
					{
						reqFrom += reqCount;
						Debug.Log("<color=red>Retry,TimelineCount</color>:" + resData.timeline_count);
						ReqAllTimeline(reqFrom, (this.timelineRequestCount - (uint)resList.Count), retryCount+1, didLoad, didLoad2, resList);
					}
					else
					{
						// Copies only the newly fetched entries into the cache, at consecutive
						// positions from the batch start. Continuing the example: start 15, 10
						// entries in resList and a prefill of 5 store positions 15..19 from
						// resList[5..9].
						for(uint i = reqIndexList[reqIndexList.Count-1]; i < reqIndexList[reqIndexList.Count - 1] + resList.Count - reqPrefillCount; i++)
						{
							timelineList.Add(i, resList[(int)(i - reqIndexList[reqIndexList.Count-1]) + reqPrefillCount]);
						}
						// Continuing the example, 20 + 2 gives 22.
						nextFrom = reqFrom + reqCount;

						// dictにはTLデータを常に入れておいて、instantiateしたいときに10件ずつ取る形
						ReqTimeline( didLoad, didLoad2, false );
					}
				}
				else
				{
					// On failure neither callback runs, and the cache is untouched.
					Note_Panel_Object.SharedInstance.PopupMessage( resData.message );
				}
			};
			client.Request();
		}

		/// <summary>
		/// タイムライン表示開始時に呼び出される
		/// </summary>
		public void RequestAllTimeline( Action<List<Data.TimelineData>, uint> didLoad, Action didLoad2 = null, List<Data.TimelineData> list = null)
		{
			// Starts at the shared offset. Each retry below advances timelineRequestFrom by a full
			// page and asks for a full page again, so the gathered list can exceed
			// timelineRequestCount.
			Data.NoteGetAllTimelineSend send = new Data.NoteGetAllTimelineSend();
			send.from = this.timelineRequestFrom;
			send.count = this.timelineRequestCount;
			Debug.Log("from:"+send.from+"count:"+send.count);
			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_ALL_TIMELINE );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );

			client.OnDone = ( www ) =>
			{
				Data.NoteGetAllTimelineReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetAllTimelineReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					selectedTimeline = 0;
					selectedTimelineMode = 0;

					if(list == null)
					{
						list = new List<Data.TimelineData>();
					}

					list.AddRange(resData.timeline_list);

					// Example: with from 0 and count 10, a reply of 4 with a total of 30 gives 4 <
					// 10 and 0 <= 30, so the next request uses from 10. A reply of 10 then makes
					// 14 and ends the loop with didLoad(list, 30).
					if( (list.Count < this.timelineRequestCount) && (this.timelineRequestFrom <= resData.timeline_count) )
					{
						Debug.Log("Retry,TimelineCount:" + resData.timeline_count);
						this.timelineRequestFrom += this.timelineRequestCount;
						RequestAllTimeline(didLoad, didLoad2, list);
					}
					else
					{
						Debug.Log("<color=red>list.Length</color>:"+list.Count);
						// The second argument is the server's total from the last reply, not the
						// list length.
						didLoad(list, resData.timeline_count);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
				}
				else
				{
					// Failure shows the server message and skips both callbacks; the list gathered
					// so far is dropped.
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}
		
		/// <summary>
		/// 今NoteSceneで開いてるユーザの日記を見る
		/// 自分の日記なら1、他人の日記なら5
		/// </summary>
		public void RequestGreetingTimeline(Action<List<Data.TimelineData>, uint> didLoad, Action didLoad2 = null, List<Data.TimelineData> list = null)
		{
			// Same accumulate-and-retry loop as RequestAllTimeline, for timelineUserId's notes.
			Data.NoteGetOtherTimelineSend send = new Data.NoteGetOtherTimelineSend();
			send.user_id = timelineUserId;
			send.from = this.timelineRequestFrom;
			send.count = this.timelineRequestCount;
			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_OTHER_TIMELINE );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );
			
			client.OnDone = ( www ) =>
			{
				Data.NoteGetOtherTimelineReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetOtherTimelineReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					// Kind 1 when the viewer's own notes are open, 5 for another user;
					// selectedTimelineMode is left as it was.
					selectedTimeline = (timelineUserId == Common.StaticManager.userID ? 1 : 5);
					if(list == null)
					{
						list = new List<Data.TimelineData>();
					}

					list.AddRange(resData.timeline_list);

					if( (list.Count < this.timelineRequestCount) && (this.timelineRequestFrom <= resData.timeline_count) )
					{
						Debug.Log("Retry,TimelineCount:" + resData.timeline_count);
						this.timelineRequestFrom += this.timelineRequestCount;
						RequestGreetingTimeline(didLoad, didLoad2, list);
					}
					else
					{
						Debug.Log("<color=red>list.Length</color>:"+list.Count);
						didLoad(list, resData.timeline_count);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
				}
				else
				{
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}

		public void RequestUserTimeline(Action<List<Data.TimelineData>, uint> didLoad, Action didLoad2 = null, List<Data.TimelineData> list = null)
		{
			// Same accumulate-and-retry loop, for the user timeline of timelineUserId.
			Data.NoteGetUserTimelineSend send = new Data.NoteGetUserTimelineSend();
			send.user_id = timelineUserId;
			send.from = this.timelineRequestFrom;
			send.count = this.timelineRequestCount;
			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_USER_TIMELINE );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );
			
			client.OnDone = ( www ) =>
			{
				Data.NoteGetUserTimelineReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetUserTimelineReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					// The viewer's own timeline gives kind 2 and mode 1; another user's gives kind
					// 4 and mode 0.
					selectedTimeline = (timelineUserId == Common.StaticManager.userID ? 2 : 4);
					selectedTimelineMode = (timelineUserId == Common.StaticManager.userID ? 1 : 0);

					if(list == null)
					{
						list = new List<Data.TimelineData>();
					}

					list.AddRange(resData.timeline_list);

					if( (list.Count < this.timelineRequestCount) && (this.timelineRequestFrom <= resData.timeline_count) )
					{
						Debug.Log("Retry,TimelineCount:" + resData.timeline_count);
						this.timelineRequestFrom += this.timelineRequestCount;
						RequestUserTimeline(didLoad, didLoad2, list);
					}
					else
					{
						Debug.Log("<color=red>list.Length</color>:"+list.Count);
						didLoad(list, resData.timeline_count);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
				}
				else
				{
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}

		public void RequestFriendTimeline(Action<List<Data.TimelineData>, uint> didLoad, Action didLoad2 = null, List<Data.TimelineData> list = null)
		{
			// Same loop for the friends timeline; no user id is sent.
			Data.NoteGetFriendsTimelineSend send = new Data.NoteGetFriendsTimelineSend();
			send.from = this.timelineRequestFrom;
			send.count = this.timelineRequestCount;
			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_FRIENDS_TIMELINE );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );
			
			client.OnDone = ( www ) =>
			{
				Data.NoteGetFriendsTimelineReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetFriendsTimelineReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					selectedTimeline = 3;
					selectedTimelineMode = 2;

					if(list == null)
					{
						list = new List<Data.TimelineData>();
					}

					list.AddRange(resData.timeline_list);
					
					if( (list.Count < this.timelineRequestCount) && (this.timelineRequestFrom <= resData.timeline_count) )
					{
						Debug.Log("Retry,TimelineCount:" + resData.timeline_count);
						this.timelineRequestFrom += this.timelineRequestCount;
						RequestFriendTimeline(didLoad, didLoad2, list);
					}
					else
					{
						didLoad(list, resData.timeline_count);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
				}
				else
				{
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}

		public void RequestActionHistoryList(Action<List<Data.HistoryData>, uint> didLoad, Action didLoad2 = null, List<Data.HistoryData> list = null)
		{
			// Same loop over action history; history_count drives both the retry test and the
			// callback's total.
			Data.NoteGetActionHistorySend send = new Data.NoteGetActionHistorySend();
			send.from = this.timelineRequestFrom;
			send.count = this.timelineRequestCount;
			Common.WWWClient client = new Common.WWWClient( this, Common.StaticManager.URL_NOTE_GET_ACTION_HISTORY );
			client.AddData( "crypt", Common.WWWEncryption.EncryptWWW( send ) );
			
			client.OnDone = ( www ) =>
			{
				Data.NoteGetActionHistoryReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetActionHistoryReceive>( www.text, true );

				if( (ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					// Kind 6; selectedTimelineMode is left unchanged.
					selectedTimeline = 6;

					if(list == null)
					{
						list = new List<Data.HistoryData>();
					}

					list.AddRange(resData.history_list);

					if( (list.Count < this.timelineRequestCount) && (this.timelineRequestFrom <= resData.history_count) )
					{
						Debug.Log("Retry,HistoryCount:" + resData.history_count);
						this.timelineRequestFrom += this.timelineRequestCount;
						RequestActionHistoryList(didLoad, didLoad2, list);
					}
					else
					{
						didLoad(list, resData.history_count);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
				}
				else
				{
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}
	
		public void RequestNoteDetail(Data.NoteData send, Action<Data.NoteGetReceive> didLoad)
		{
			// Only the note type and id are sent. The reply goes to didLoad without a result
			// check, so the caller must inspect result.
			Data.NoteGetSend sendData = new Data.NoteGetSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteGetReceive recvData;
				
				recvData = Common.WWWEncryption.DecryptWWW<Data.NoteGetReceive>(www.text, true);

				didLoad(recvData);
			};
			client.Request();
		}

		public void RequestNoteDetail(Data.HistoryData send, Action<Data.NoteGetReceive> didLoad)
		{
			// Overload for history entries, which carry the same note type and id; it also passes
			// the reply on unchecked.
			Data.NoteGetSend sendData = new Data.NoteGetSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteGetReceive recvData;
				
				recvData = Common.WWWEncryption.DecryptWWW<Data.NoteGetReceive>(www.text, true);

				didLoad(recvData);
			};
			client.Request();
		}

		/// <summary>
		/// ユーザーの日記表示設定を取得
		/// </summary>
		public void RequestNoteUserOption(Action<Data.NoteGetUserOptionReceive> didLoad)
		{
			// No fields are set on the request; the reply reaches didLoad without a result check.
			Data.NoteGetUserOptionSend send = new Data.NoteGetUserOptionSend();

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_GET_USER_OPTION);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(send));
			
			client.OnDone = (www) =>
			{
				Data.NoteGetUserOptionReceive resData;

				resData = Common.WWWEncryption.DecryptWWW<Data.NoteGetUserOptionReceive>(www.text, true);

				didLoad(resData);
			};
			client.Request();
		}

		/// <summary>
		/// 日記作成時に呼ばれる処理
		/// </summary>
		public void NoteAddExecute(NotePostData send, Action<Data.BaseReceive> didLoad, Action didLoad2 = null, Texture2D image = null)
		{
			Data.NoteAddExecuteSend sendData = new Data.NoteAddExecuteSend();
			// The user id comes from the scene parameter's UserId, and post_id is the current Unix
			// timestamp.
			sendData.user_id = ToNoteSceneParam.data.UserId;
            sendData.note_type = send.note_type;
            sendData.post_id = TimeStamp.UnixTimeStamp();
            sendData.category_id = send.category_id;
            sendData.note_description = send.note_description;
            sendData.access_type = send.access_type;
            sendData.comment_flag = send.comment_flag;

			// When the scene has a boot parameter, the matching source id is attached: the omikuji
			// date id, the diet memo id, or the pedometer date converted by ToStrId. The
			// assignment after the switch leaves omikuji_date_id set only for the Omikuji boot
			// type and null otherwise.
			if ( ToNoteSceneParam.data.IsExist() )
			{
				sendData.omikuji_date_id = null;
				
				switch(ToNoteSceneParam.data.BootType)
				{
				case NoteBootType.Omikuji: 		
					sendData.omikuji_date_id = (ToNoteSceneParam.data as NoteParamOmikuji).Data.date_id;
					break;
				case NoteBootType.Diet:		
					sendData.diet_memo_id = (ToNoteSceneParam.data as NoteParamDiet).Data.diet_memo_id; 
					break;
				case NoteBootType.StepCount:		
					sendData.pedometer_date_id = Common.UnixAndDateTimeExtention.ToStrId((ToNoteSceneParam.data as NoteParamStepCount).Data.date, false); 
					break;
				default: break;
				}
				sendData.omikuji_date_id = ToNoteSceneParam.data.BootType == NoteBootType.Omikuji ? (ToNoteSceneParam.data as NoteParamOmikuji).Data.date_id : null;
			}

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_ADD_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteAddExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteAddExecuteReceive>(www.text, true);
				
                if ((ulong)resData.result == Common.StaticManager.WWW_STATUS_SUCCESS)
				{
					// Without an image the note is finished here. With one, the PNG upload runs
					// next and the callbacks wait for its reply, which also receives this reply's
					// coin and gem data.
					if(image == null)
					{
						Debug.Log("image== null");
						didLoad(resData);
						if(didLoad2 != null)
						{
							didLoad2();
						}
					}
					else
					{
						if(resData.coin_gain_data != null)
						{ Debug.Log("[NoteReqHelper]NoteImageUploadExecute CoinGainData isExist"); }
						NoteImageUploadExecute(image.EncodeToPNG(), resData.note_id, resData.coin_gain_data, resData.gem_reward_quest_clear_flag, didLoad, didLoad2);
					}
				}
				else
				{
					// On failure the message is shown and neither callback runs.
					Note_Panel_Object.SharedInstance.PopupMessage(resData.message);
				}
			};
			client.Request();
		}

		public void NoteUpdateExecute(NotePostData send, Action<Data.BaseReceive, bool> didLoad, Action didLoad2)
		{
			// Only the editable fields go into update_list; the note id and type identify the
			// note.
			Data.NoteUpdateExecuteSend sendData = new Data.NoteUpdateExecuteSend();
            sendData.note_id = send.note_id;
            sendData.note_type = send.note_type;
            sendData.update_list = new Data.UpdateList();
            sendData.update_list.category_id = send.category_id;
            sendData.update_list.note_description = send.note_description;
            sendData.update_list.access_type = send.access_type;
            sendData.update_list.comment_flag = send.comment_flag;

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_UPDATE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteUpdateExecuteReceive resData;
				
				// The reply is passed on without a result check. false tells a shared callback
				// this was an update, where NoteDeleteExecute passes true.
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteUpdateExecuteReceive>(www.text, true);

				// 送信側の処理にreceiveを渡す
				didLoad(resData, false);
				if( didLoad2 != null )
				{
					didLoad2();
				}
			};
			client.Request();
		}

		public void NoteDeleteExecute(NotePostData send, Action<Data.BaseReceive, bool> didLoad, Action didLoad2)
		{
			Data.NoteDeleteExecuteSend sendData = new Data.NoteDeleteExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_DELETE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteDeleteExecuteReceive resData;
				
				// true marks a delete for callbacks shared with NoteUpdateExecute and the comment
				// update and delete methods.
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteDeleteExecuteReceive>(www.text, true);

				// 送信側の処理にreceiveを渡す
				didLoad(resData, true);
				if( didLoad2 != null )
				{
					didLoad2();
				}
			};
			client.Request();
		}


		/// <summary>
		/// 日記に画像をアップロードするための処理
		/// </summary>
		private void NoteImageUploadExecute(byte[] image, uint noteId, Data.CoinGainData coinGainData, uint gemRewardQuestClearFlag, Action<Data.BaseReceive> didLoad, Action didLoad2)
		{
			// Unlike the other requests, this posts a form with an SSK verify code, the note id as
			// text and the raw PNG bytes, with no crypt field.
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_IMAGE_UPLOAD_EXECUTE);
			client.AddData("verify_code", Common.WWWEncryption.EncryptSSK());
			client.AddData("note_id", noteId.ToString());
			// The binary field's name comes from the boot type, closet or room; any other boot
			// type leaves the name empty.
			string paramName = string.Empty;
			switch(ToNoteSceneParam.data.BootType)
			{
			case NoteBootType.Closet: paramName = "closet";		break;
			case NoteBootType.Room:   paramName = "room";		break;
			}
			Debug.Log("BootType:"+ToNoteSceneParam.data.BootType);
			client.AddBinaryData(paramName, image);
			
			client.OnDone = (www) =>
			{
				Data.NoteImageUploadExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteImageUploadExecuteReceive>(www.text, true);

				// Merges coin rewards from the add reply. If the upload reply has none, the add's
				// data is used; if both exist, the add's gain_count is added to the upload's.
				// Example: 5 from the add and 3 from the upload gives 8.
				if(resData.coin_gain_data == null)
				{ 
					Debug.Log("[NoteReqHelper]NoteImageUploadExecute CoinGainData null");
					resData.coin_gain_data = coinGainData; 
				}
				else if(coinGainData != null)
				{ 
					Debug.Log("[NoteReqHelper]NoteImageUploadExecute CoinGainData W");
					resData.coin_gain_data.gain_count += coinGainData.gain_count; 
				}

				// A clear flag of 1 from the add reply wins; otherwise the upload's own flag is
				// kept.
				resData.gem_reward_quest_clear_flag = gemRewardQuestClearFlag == 1 ? gemRewardQuestClearFlag : resData.gem_reward_quest_clear_flag;
				didLoad(resData);
				if(didLoad2 != null)
				{
					didLoad2();
				}
			};
			client.Request();
		}

		/// <summary>
		/// 日記にAgreeを追加する処理
		/// </summary>
		public void AgreeAddExecute(Data.NoteData send, Action<Data.NoteAgreeAddExecuteReceive> didLoad)
		{
			// Only the note's type and id are sent; the reply is passed on without a result check.
			Data.NoteAgreeAddExecuteSend sendData = new Data.NoteAgreeAddExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_AGREE_ADD_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteAgreeAddExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteAgreeAddExecuteReceive>(www.text, true);

				didLoad(resData);
			};
			client.Request();
		}
		
		/// <summary>
		/// 日記のAgreeを取り消す処理
		/// </summary>
		public void AgreeCancelExecute(Data.NoteData send, Action<Data.NoteAgreeCancelExecuteReceive> didLoad)
		{
			// Mirrors AgreeAddExecute against the cancel endpoint, again with no result check.
			Data.NoteAgreeCancelExecuteSend sendData = new Data.NoteAgreeCancelExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_AGREE_CANCEL_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteAgreeCancelExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteAgreeCancelExecuteReceive>(www.text, true);

				didLoad(resData);
			};
			client.Request();
		}

		/// <summary>
		/// 日記のコメント追加する処理
		/// </summary>
		public void CommentAddExecute(CommentPostData send, Action<Data.BaseReceive> didLoad, Action didLoad2 = null)
		{
			// The comment text goes in note_comment, together with the note ids and
			// parent_comment_id as given.
			Data.NoteCommentAddExecuteSend sendData = new Data.NoteCommentAddExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			sendData.parent_comment_id = send.parent_comment_id;
			sendData.note_comment = send.comment;

			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_ADD_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteCommentAddExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentAddExecuteReceive>(www.text, true);

				// Unlike the comment update and delete methods, a failed add shows the server
				// message and skips both callbacks.
				if ( (ulong)resData.result != Common.StaticManager.WWW_STATUS_SUCCESS )
				{
					Note_Panel_Object.SharedInstance.PopupMessage( resData.message );
					return;
				}
				
				// 送信側の処理にreceiveを渡す
				didLoad(resData);
				if( didLoad2 != null )
				{
					didLoad2();
				}
			};
			client.Request();
		}

		/// <summary>
		/// 日記のコメントを更新する処理
		/// </summary>
		public void CommentUpdateExecute(CommentPostData send, Action<Data.BaseReceive, bool> didLoad, Action didLoad2)
		{
			// Only the comment text is updated. The reply is passed on unchecked, with false
			// marking an update.
			Data.NoteCommentUpdateExecuteSend sendData = new Data.NoteCommentUpdateExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			sendData.comment_id = send.comment_id;
			sendData.update_list = new Data.UpdateList();
			sendData.update_list.note_comment = send.comment;

			
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_UPDATE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteCommentUpdateExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentUpdateExecuteReceive>(www.text, true);

				// 送信側の処理にreceiveを渡す
				didLoad(resData, false);
				if( didLoad2 != null )
				{
					didLoad2();
				}
			};
			client.Request();
		}

		/// <summary>
		/// 日記のコメント削除
		/// </summary>
		public void CommentDeleteExecute(CommentPostData send, Action<Data.BaseReceive, bool> didLoad, Action didLoad2)
		{
			// The reply is passed on unchecked, with true marking a delete.
			Data.NoteCommentDeleteExecuteSend sendData = new Data.NoteCommentDeleteExecuteSend();
			sendData.note_type = send.note_type;
			sendData.note_id = send.note_id;
			sendData.comment_id = send.comment_id;
			
			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_COMMENT_DELETE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteCommentDeleteExecuteReceive resData;
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteCommentDeleteExecuteReceive>(www.text, true);

				// 送信側の処理にreceiveを渡す
				didLoad(resData, true);
				if( didLoad2 != null )
				{
					didLoad2();
				}
			};
			client.Request();
		}

		/// <summary>
		/// ユーザーの日記表示設定を更新
		/// </summary>
		public void SendNoteUserOptionUpdateExecute(Data.NoteOptionData send, Action<Data.NoteUserOptionUpdateExecuteReceive, List<UIButton>, uint> didLoad, List<UIButton> button, uint permit)
		{
			// Copies the notification and permission flags into update_list. button and permit are
			// not sent; they only pass through to didLoad.
			Data.NoteUserOptionUpdateExecuteSend sendData = new Data.NoteUserOptionUpdateExecuteSend();
			
			sendData.update_list = new Data.UpdateList();
			sendData.update_list.pn_note_comment_flag 				= send.pn_note_comment_flag;
			sendData.update_list.pn_note_agree_flag 				= send.pn_note_agree_flag;
			sendData.update_list.pn_note_short_note_comment_flag 	= send.pn_note_short_note_comment_flag;
			sendData.update_list.pn_note_short_note_reply_flag 		= send.pn_note_short_note_reply_flag;
			sendData.update_list.pn_note_birthday_flag 				= send.pn_note_birthday_flag;
			sendData.update_list.allow_note_post_flag 				= send.allow_note_post_flag;			
			sendData.update_list.allow_comment_post_flag 			= send.allow_comment_post_flag;


			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_USER_OPTION_UPDATE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteUserOptionUpdateExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteUserOptionUpdateExecuteReceive>(www.text, true);

				// 送信側の処理にreceiveを渡す
				didLoad(resData, button, permit);
			};
			client.Request();
		}

		/// <summary>
		/// 日記の公開範囲を一括で設定する処理
		/// </summary>
		public void SendNoteBatchUpdateExecute(uint accessType, Action<Data.NoteBatchUpdateExecuteReceive> didLoad)
		{
			// Sends one access type to apply to notes in bulk; the reply goes to didLoad without a
			// result check.
			Data.NoteBatchUpdateExecuteSend sendData = new Data.NoteBatchUpdateExecuteSend();
			
			sendData.update_list = new Data.UpdateList();
			sendData.update_list.access_type 	= accessType;


			Common.WWWClient client = new Common.WWWClient(this, Common.StaticManager.URL_NOTE_BATCH_UPDATE_EXECUTE);
			client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
			
			client.OnDone = (www) =>
			{
				Data.NoteBatchUpdateExecuteReceive resData;
				
				resData = Common.WWWEncryption.DecryptWWW<Data.NoteBatchUpdateExecuteReceive>(www.text, true);
				didLoad(resData);
			};
			client.Request();
		}

		/// <summary>
		/// instantiate時にも呼ばれるアバター画像のロード
		/// </summary>
		public IEnumerator AvatarTextureDownLoad( Data.UserData data, Action didLoad = null )
		{
			// Downloads the viewer's right-hand images one after the other: variant 0 becomes the
			// avatar and variant 1 the agree icon, each cut with its NoteDefine rect. A failed
			// download leaves that sprite unchanged, and didLoad still runs after both, so the
			// startup chain continues.
			WWW www;
			using (www = new WWW( Common.StaticManager.GetAvatarImageURL( data.right_image_filename, 0 ) ))
			{
				yield return www;
				if ( www.error == null )
				{
					myAvatarSpriteR = Sprite.Create( www.texture, NoteDefine.AVATAR_RECT_R, Vector2.zero );
				}
			}

			using (www = new WWW( Common.StaticManager.GetAvatarImageURL( data.right_image_filename, 1 ) ))
			{
				yield return www;
				if ( www.error == null )
				{
					myAgreeSpriteR = Sprite.Create( www.texture, NoteDefine.AGREE_RECT_R, Vector2.zero );
				}
			}
			if(didLoad != null)
			{
				didLoad();
			}
		}	

		/// <summary>
		/// 読み込みにかかる時間を減らすためにDicに辞書を持っておいて使い回す
		/// 大アバター画像の取得
		/// </summary>
		public IEnumerator NoteLargeAvatarTextureDownLoad( Action<Sprite> didLoad, Data.UserData data )
		{
			// A null user ends the coroutine without calling didLoad.
			if(data == null)
			{ 
				Debug.LogError("userData:null");
				yield break;
			}

			// A cached sprite is returned at once. Other users are downloaded from the left-hand
			// image, variant 0. Entries whose self_flag is not FALSE get the viewer's sprite
			// loaded at startup.
			if( avatarSpriteLargeDic.ContainsKey( data.user_id ) )
			{
				didLoad( avatarSpriteLargeDic[ data.user_id ] );
			} 
			else if ( data.self_flag == NoteDefine.FALSE )
			{
				WWW www;
				using (www = new WWW( Common.StaticManager.GetAvatarImageURL( data.left_image_filename, 0 ) ))
				{
					yield return www;
					// On a download error didLoad is never called.
					if ( www.error == null )
					{
						// Checked again after the download because another coroutine for the same
						// user may have stored it meanwhile, and Dictionary.Add throws on a
						// duplicate key.
						if ( !avatarSpriteLargeDic.ContainsKey( data.user_id ) )
						{
							avatarSpriteLargeDic.Add( data.user_id, Sprite.Create( www.texture, NoteDefine.AVATAR_RECT_L, Vector2.zero ) );
						}
						didLoad( avatarSpriteLargeDic[ data.user_id ] );
					}
				}
			}
			else
			{
				didLoad( myAvatarSpriteR );
			}
		}

		/// <summary>
		///　読み込みにかかる時間を減らすためにDicに辞書を持っておいて使い回す
		///小アバター画像の取得
		/// </summary>
		public IEnumerator NoteSmallAvatarTextureDownLoad( Action<Sprite> didLoad, Data.UserData data )
		{
			// Same pattern as the large loader, using right-hand image variant 1 and the agree
			// rect. data must not be null here, since there is no early exit.
			if( avatarSpriteSmallDic.ContainsKey( data.user_id ) )
			{
				didLoad( avatarSpriteSmallDic[ data.user_id ] );
			} 
			else if ( data.self_flag == NoteDefine.FALSE )
			{
				WWW www;
				using (www = new WWW( Common.StaticManager.GetAvatarImageURL( data.right_image_filename, 1 ) ))
				{
					yield return www;
					if ( www.error == null )
					{
						if ( !avatarSpriteSmallDic.ContainsKey ( data.user_id ) )
						{
							avatarSpriteSmallDic.Add( data.user_id, Sprite.Create( www.texture, NoteDefine.AGREE_RECT_R, Vector2.zero ) );
						}
						didLoad( avatarSpriteSmallDic[ data.user_id ] );
					}
				}
			}
			else
			{
				didLoad( myAgreeSpriteR );
			}
		}	

		/// <summary>
		///　読み込みにかかる時間を減らすためにDicに辞書を持っておいて使い回す
		///添付画像の取得
		/// </summary>
		public IEnumerator ImageSpriteDownLoad( Data.NoteData data, Action<Sprite> didLoad )
		{
			// With no attached image URL the coroutine ends without calling didLoad.
			if ( data.attached_image_url == null )
				yield break;

			// Keyed by URL, so notes sharing an image reuse one sprite. The second ContainsKey
			// after the download covers another coroutine having stored the same URL first.
			if( !imageSpriteDic.ContainsKey( data.attached_image_url ) )
			{
				WWW www;
				using (www = new WWW( data.attached_image_url ))
				{
					yield return www;
					if ( www.error == null && !imageSpriteDic.ContainsKey( data.attached_image_url ) )
					{
						imageSpriteDic.Add( data.attached_image_url, Sprite.Create( www.texture, NoteDefine.IMAGE_RECT, Vector2.zero ) );
					}
				}
			}
			
			// didLoad runs for cache hits and successful downloads; after a failed download it is
			// not called.
			if( imageSpriteDic.ContainsKey( data.attached_image_url ) )
			{
				didLoad( imageSpriteDic[ data.attached_image_url ] );
			}
		}
		#endregion
	}
} 
