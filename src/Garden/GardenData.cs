/*
 * Loads and holds the garden screen's server state and the sprites it draws, so the UI only reads
 * properties and calls load methods. The constructor starts a coroutine that sends the event list,
 * user, NPC list and garden requests together. Each completion handler stores its result and
 * either bumps a shared success counter or records an error, and the coroutine waits until all
 * four have counted in. When an active event is found, a second phase fetches event details and
 * event garden data, then downloads the title and tree bundles into a static LRU sprite cache
 * before IsReady turns true. Later requests report failure through the constructor's error
 * callback, and a generation-numbered coroutine keeps the harvest countdown text current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Garden
{
/// <summary>
/// ガーデンデータライブラリクラス.
/// UIが直接とりはからない処理はこのクラスの管轄.
/// Unity側(Screem_Garden.cs)で意識しなくてもいい処理を記入してください
/// イベントの有無に囚われないガーデンのロジック
/// </summary>
public class GardenData : IDisposable
{
	/// <summary>
	/// AssetBundleから読み込んだSpriteをキャッシュするLRUクラス.
	/// </summary>
	sealed class AssetBundleSpriteCache : Common.LRUCache<string, Sprite>
	{
		/// <summary>
		/// Capacity is the number of sprites the LRU base keeps; the shared cache field below is
		/// created with 60.
		/// </summary>
		public AssetBundleSpriteCache(uint capacity) : base(capacity)
		{}
		/// <summary>
		/// A null from the indexer counts as absent, matching how the rest of the class tests the
		/// cache with m_sptCache[key] != null.
		/// </summary>
		public override bool IsExsits (string key)
		{
			return this[key] != null;
		}
	}

	#region Valiable

	/// <summary>
	/// キャッシュ格納
	/// </summary>
    private static AssetBundleSpriteCache m_sptCache = new AssetBundleSpriteCache(60);

	/// <summary>
	/// 水やり残り時間.
	/// </summary>
    private float m_remainHavestTime = 0.0f;

	/// <summary>
	/// 水やり残り時間カウントの世代番号.
	/// </summary>
    private int m_timerId = 0;

	/// <summary>
	/// リクエスト完了カウント.
	/// </summary>
    private int m_cntReqSuccess = 0;

	/// <summary>
	/// コルーチン管理用.
	/// </summary>
    private MonoBehaviour m_coroutineBeha;

	/// <summary>
	/// エラー有無.
	/// </summary>
    private bool m_bError = false;

	/// <summary>
	/// ロードエラー.
	/// </summary>
    private Action<uint> m_didLoadError;

	/// <summary>
	/// ロードエラーコード.
	/// </summary>
    private uint m_codeResError = 0;

	#endregion	// Valiable

	#region Property

	/// <summary>
	/// Starts false and is never set back to false. It turns true once the startup requests finish,
	/// or for an event, once the event detail, event garden and both bundle downloads have also
	/// completed.
	/// </summary>
	public bool IsReady {get; private set;}
	/// <summary>
	/// StrEventID is null until the event list arrives and holds the not-in-session marker when no
	/// event is active; both cases give false.
	/// </summary>
	public bool IsEvent {get{ return (!string.IsNullOrEmpty(this.StrEventID) && (this.StrEventID != GardenDefine.ID_EVENT_NOT_IN_SESSION )); } }
	public string StrEventID {get; private set;}
	/// <summary>
	/// EventType and EventBundleVersion come from the same event list entry as StrEventID.
	/// LoadGeneralSprite also uses EventBundleVersion as its default bundle version.
	/// </summary>
	public EventType EventType {get; private set;}
	public uint EventBundleVersion {get; private set;}
	
	public string UserName {get; private set;}
	public Data.NpcData[] AnimalDataList {get; private set;}
	/// <summary>
	/// Maps NPC name to npc_id; both NPC list paths add to it and nothing clears it.
	/// </summary>
	public Dictionary<string,string> AnimalDictionary {get; private set;}

	/// <summary>
	/// True when at least one NPC in the latest list has levelup_flag 1.
	/// </summary>
	public bool IsExistReward {get; private set;}
	public Data.NpcData EventNPC {get; private set;} // アニメーション表情はその都度取得するメソッドを見る.

	public Data.EventCropData[] EventCropList {get; private set;} // 種の画像もそのつど取得(変更する)
	/// <summary>
	/// Lowered locally on each successful gacha and overwritten by every event garden refresh.
	/// </summary>
	public uint EventCropRemeinCount {get; private set;} // 引ける種の枚数
	/// <summary>
	/// Null while no countdown runs; otherwise UpdateHervestTimer rewrites it every frame.
	/// </summary>
	public string TextSecondToHervest {get; private set;} // 収穫時間フォーマット
	/// <summary>
	/// True when the server's water_flag is 0; a successful RequestWater clears it.
	/// </summary>
	public bool FlagWatering {get; private set;} // 水やりが使うかどうか
	public uint PricePaidHarvest {get; private set;} // 収穫の店舗追加時間が出せるのか
	/// <summary>
	/// Taken from index 1 of trade_coin_list in the event detail response; AddStarCount raises it
	/// locally.
	/// </summary>
	public uint StarCount {get; private set;} // スタートークン残り個数
	/// <summary>
	/// The first paid-harvest bonus item's count, or 0 when that list is empty.
	/// </summary>
	public uint StarGetCount {get; private set;} // 追加されるスタートークンのコスト

    /// <summary>
    /// Replaced on each NpcGet, sorted by sort from highest to lowest.
    /// </summary>
    public Data.SpeechData[] AnimalSpeachList { get; private set; } //NPC再生可能リストの描画
	public bool IsNotYetDrawOmikuji{get; private set;}

	#endregion	// Property

	/// <summary>
	/// Requests start inside the constructor, so the coroutine host must already be usable. The
	/// dictionary is created before StartRequest because NpcGetListDone adds to it.
	/// </summary>
	public GardenData(MonoBehaviour coroutineBeha, Action<uint> didLoadError)
	{
		m_coroutineBeha = coroutineBeha;
		m_didLoadError = didLoadError;
		IsReady = false;
		AnimalDictionary = new Dictionary<string, string>();
		this.StartRequest();
	}
	
    /// <summary>
    /// Unloads every asset held by the shared AssetBundleLoader, not only those this instance
    /// loaded, and leaves the static sprite cache untouched.
    /// </summary>
    public void Dispose()
    {
        Common.AssetBundleLoader.SharedInstance.AllAssetUnload();
    }
	
	/* 通常リクエストメソッド群 */
	/// <summary>
	/// 動物をエリア描画するItemControllerが使う(取得)
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
	/// <param name='bDataReload'>
	/// スプライトロード後、フレーム単位でスプライトの画像が動かされることがあるのでその対処用に存在します.
	/// </param>
    public void LoadAnimalSpriteAndDataPair(Action<List<KeyValuePair<Sprite, Data.NpcData>>> didLoad, bool bDataReload = false)
    {
        // Refetches the NPC list when asked to or when none is held yet; otherwise it reuses
        // AnimalDataList. NpcGetList calls back only on success and reports failures through the
        // error callback.
        if (bDataReload || this.AnimalDataList == null || this.AnimalDataList.Length <= 0)
        {
            this.NpcGetList((Data.NpcGetListReceive res) =>
                {
                    if (res.result != Common.StaticManager.WWW_STATUS_SUCCESS)
                    {
                        didLoad(null);
                        return;
                    }
                    // Sprite loading starts only after NpcGetList has replaced AnimalDataList, so
                    // the pairs match the new list.
                    CoroutineAgent.Execute(this.LoadAnimalSpriteAndDataProc(didLoad));
                });
        }
        else
        {
            CoroutineAgent.Execute(this.LoadAnimalSpriteAndDataProc(didLoad));
        }
    }

    /// <summary>
    /// Walks AnimalDataList one NPC at a time and waits on bLoad until that NPC's sprite is found
    /// in the cache or downloaded. The result therefore keeps NPC order and only one download runs
    /// at a time. Example: with three NPCs where only the second is cached, the first waits for its
    /// download, the second is added in the same frame, and the third waits again. didLoad then
    /// gets three pairs in list order. An empty list gives an empty result.
    /// </summary>
    private IEnumerator LoadAnimalSpriteAndDataProc(Action<List<KeyValuePair<Sprite, Data.NpcData>>> didLoad)
    {
        bool bLoad = false;
        List<KeyValuePair<Sprite, Data.NpcData>> list = new List<KeyValuePair<Sprite, Data.NpcData>>();
        foreach (Data.NpcData data in this.AnimalDataList)
        {
            bLoad = true;
            string name = GardenDefine.GetAnimalDispFileName(data);
            if (m_sptCache[name] != null)
            {
                list.Add(new KeyValuePair<Sprite, Data.NpcData>(m_sptCache[name], data));
                bLoad = false;
            }
            else
            {
                // The callback pairs the NPC with whatever the cache returns for its name, so an
                // asset missing from its bundle does not stall the walk.
                DownloadAnimalDispSprite(data, (spt) => 
                                         {
                    list.Add(new KeyValuePair<Sprite, Data.NpcData>(spt, data));
                                             bLoad = false;
                                         });
            }
            while (bLoad) {yield return null;}
        }
        didLoad(list);
    }

    private void DownloadAnimalDispSprite(Data.NpcData data, Action<Sprite> didLoad = null)
    {
        // The path uses the NPC's bundle_version, npc_id and npc_branch_id. The NPC's own
        // bundle_version is passed as the download version instead of the event one.
        string url = Common.StaticManager.bundleURL + "npc/v" + data.bundle_version + "/npc_" + data.npc_id + "_" + data.npc_branch_id + "_disp";
        string fileName = GardenDefine.GetAnimalDispFileName(data);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
            if (didLoad != null)
            {
                // Hands back the cache entry for fileName, which is the same lookup
                // LoadGeneralSprite passes in.
                didLoad(m_sptCache[fileName]);
            }
        }, (int)data.bundle_version);
    }

    /// <summary>
    /// Outside an event this returns null at once. During an event, the startup phase has already
    /// cached the title, so this is normally a cache hit.
    /// </summary>
    public void LoadEventTitleSprite(Action<Sprite> didLoad)
    {
        if(! this.IsEvent)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/event_title_" + this.StrEventID;
        string fileName = GardenDefine.GetEventTitleFileName(this.StrEventID);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
    }

    /// <summary>
    /// The tree sprite is cached by DownloadEventObject during startup, so this normally needs no
    /// download.
    /// </summary>
    public void LoadEventTreeSprite(Action<Sprite> didLoad)
    {
        if(! this.IsEvent)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/tree_" + this.StrEventID;
        string fileName = GardenDefine.GetEventTreeFileName(this.StrEventID);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
    }

    /// <summary>
    /// The island sprite lives in the same tree_ bundle as the tree. DownloadEventObject caches it
    /// only when the bundle holds an island asset; otherwise nothing is cached and each call asks
    /// the loader for the bundle again.
    /// </summary>
    public void LoadEventIslantSprite(Action<Sprite> didLoad)
    {
        if(!this.IsEvent)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/tree_" + this.StrEventID;
        string fileName = GardenDefine.GetEventIslandFileName(this.StrEventID);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
    }

    /// <summary>
    /// Balloon, balloon-time and crop sprites exist only for Synthesis events and all come from the
    /// tree_ bundle. Any other event type, or no event, gives null.
    /// </summary>
    public void LoadBalloonSprite(Action<Sprite> didLoad)
    {
        if(!this.IsEvent || this.EventType != EventType.Synthesis)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/tree_" + this.StrEventID;
        string fileName = GardenDefine.GetBalloonFileName(this.StrEventID);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
    }

    public void LoadBalloonTimeSprite(Action<Sprite> didLoad)
    {
        if (!this.IsEvent || this.EventType != EventType.Synthesis)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/tree_" + this.StrEventID;
        string fileName = GardenDefine.GetBalloonTimeFileName(this.StrEventID);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
    }

	/// <summary>
	/// strCropId should be an event_crop_id from EventCropList, whose sprites DownloadEventObject
	/// cached at startup.
	/// </summary>
	public void LoadCropSpriteList(string strCropId, Action<Sprite> didLoad)
	{
        if (!this.IsEvent || this.EventType != EventType.Synthesis)
        {
            didLoad(null);
            return;
        }
        string url = Common.StaticManager.bundleURL + "event/v" + this.EventBundleVersion + "/tree_" + this.StrEventID;
        string fileName = GardenDefine.GetCropFileName(strCropId);
        LoadGeneralSprite(url, fileName, (spt) =>
                     {
                         didLoad(spt);
                     });
	}

	/// <summary>
	/// Gem rewards have no sprite and get null. Avatar and interior sprites use their own bundle
	/// paths with the given bundleVer, and the item id plus "_disp" is both the asset name and the
	/// cache key. Any other type logs an error and returns null.
	/// </summary>
	public void LoadRewardSprite(RewardType type, string strItemId, uint bundleVer, Action<Sprite> didLoad)
	{
		if(type == RewardType.Gem)
		{
			didLoad(null);
			return;
		}
		string url = string.Empty;
		string fileName = strItemId + "_disp";

		if(type == RewardType.Avatar)
		{
            url = Common.StaticManager.bundleURL
                + "avatar/v" + bundleVer + "/avatar_" + fileName;
        } else if (type == RewardType.Interior) {
            url = Common.StaticManager.bundleURL
                + "interior/v" + bundleVer + "/interior_" + fileName;
		}
		if(string.IsNullOrEmpty(url))
		{
			Debug.LogError("Screen_Garden RequestRewardSpriteProc Error!! : 未対応typeです.新種の報酬かもしれません.サーバー担当者に確認してみてください.");
			didLoad(null);
			return;
		}
        LoadGeneralSprite(url, fileName, (spt) =>
                          {
		    didLoad(spt);
        }, (int)bundleVer);
	}

	/// <summary>
	/// Serves a sprite from the cache or downloads its bundle. On a hit didLoad runs synchronously;
	/// on a miss the bundle's texture named fileName is cached and that entry is passed on.
	/// fileName is both the asset name and the cache key, so equal names from different bundles
	/// share one entry. A negative version means EventBundleVersion: LoadEventTreeSprite passes
	/// none and gets the event version, while LoadRewardSprite passes bundleVer.
	/// </summary>
	public void LoadGeneralSprite(string url, string fileName, Action<Sprite> didLoad = null, int bundleVersion = -1)
	{
		if(bundleVersion < 0)
		{
			bundleVersion = (int)EventBundleVersion;
		}
		if(m_sptCache[fileName] != null)
		{
			if(didLoad != null)
			{
				didLoad(m_sptCache[fileName]);
			}
			return;
		}
        Common.AssetBundleLoader.SharedInstance.Download(url, bundleVersion, (bundle) =>
                                                    {
            SaveCacheSpriteFromTex2D(bundle, fileName); 
            if (didLoad != null)
			{
				didLoad(m_sptCache[fileName]);
			}
		} );
	}


	#region Post

	/* ここから NPC 関連 */

	/// <summary>
	/// 通常モードにおいて. NPCの一覧を取得.
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
	public void NpcGetList(Action<Data.NpcGetListReceive> didLoad)
	{
		// Reload variant of the startup NPC request. It reports failure through the error callback
		// instead of m_bError, never touches m_cntReqSuccess, and calls didLoad only on success.
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_NPC_GET_LIST
		);
        Data.NpcGetListSend sendData = new Data.NpcGetListSend();
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.NpcGetListReceive recvData = Common.WWWEncryption.DecryptWWW<Data.NpcGetListReceive>(www.text);
            if (recvData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.ReqestErrorProc(recvData.result);
                return;
            }
            foreach (Data.NpcData data in recvData.npc_list)
            {
                // Names already present are skipped, so the first npc_id stored for a name stays.
                if (!this.AnimalDictionary.ContainsKey(data.name))
                {
                    this.AnimalDictionary.Add(data.name, data.npc_id);
                }
            }
            this.AnimalDataList = recvData.npc_list;
			// Array.Find returns null when no NPC has levelup_flag 1.
			this.IsExistReward = (Array.Find(recvData.npc_list, (item) => item.levelup_flag == 1) != null);
            didLoad(recvData);
        };
        client.Request();
	}

	/// <summary>
	/// NPC個別取得.
	/// </summary>
	/// <param name='strNpcId'>
	/// String NPC identifier.
	/// </param>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
	public void NpcGet(string strNpcId, Action<Data.NpcGetReceive> didLoad)
	{
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_NPC_GET
		);
        Data.NpcGetSend sendData = new Data.NpcGetSend();
        sendData.npc_id = strNpcId;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.NpcGetReceive recvData = Common.WWWEncryption.DecryptWWW<Data.NpcGetReceive>(www.text);
            if (recvData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.ReqestErrorProc(recvData.result);
                return;
            }
            // AnimalSpeachList is replaced before didLoad runs, so the callback can already read
            // the sorted list.
            this.AnimalSpeachList = recvData.speech_list.OrderByDescending(a => a.sort).ToArray();
            didLoad(recvData);
        };
        client.Request();
	}

	/// <summary>
	/// アニメーションが終わったNPCのリワードを取るため
	/// </summary>
	/// <param name='strNpcId'>
	/// String npc identifier.
	/// </param>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
	public void NpcRewardGet(string strNpcId, Action<Data.NpcRewardReceiveExecuteReceive> didLoad)
	{
		// No state changes here; a successful response goes straight to didLoad.
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_NPC_REWARD_RECEIVE_EXECUTE
		);
        Data.NpcRewardReceiveExecuteSend sendData = new Data.NpcRewardReceiveExecuteSend();
        sendData.npc_id = strNpcId;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.NpcRewardReceiveExecuteReceive recvData = Common.WWWEncryption.DecryptWWW<Data.NpcRewardReceiveExecuteReceive>(www.text);
            if (recvData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.ReqestErrorProc(recvData.result);
                return;
            }
            didLoad(recvData);
        };
        client.Request();
	}

	#endregion	// Post

	/// <summary>
	/// 通常モード開始.
	/// </summary>
    private void StartRequest()
    {
        // The sequence runs on CoroutineAgent, while each WWW client runs on m_coroutineBeha.
        CoroutineAgent.Execute(RequestProc());
    }

	/// <summary>
	/// えいっ！(ここから初めてみようかなーw)
	/// </summary>
	/// <returns>
	/// The proc.
	/// </returns>
    private IEnumerator RequestProc()
    {
        // All four requests are in flight at once, and each handler writes only its own
        // properties. The counter is zeroed before they go out so every completion is counted.
        Action[] reqList = new Action[]{this.EventGetList, this.UserGet, this.NpcGetList, this.GetGarden};
        m_cntReqSuccess = 0;  // 通信完了カウント
        foreach (var act in reqList)
        {
            act();
        }
        // The wait ends as soon as any handler sets m_bError, without waiting for the rest.
        // Example: if the event list fails while the others are pending, the loop exits on the
        // next frame, the stored code is reported once, and IsReady stays false.
        while (m_cntReqSuccess < reqList.Length && !m_bError)
        {// 通信完了
            yield return null;
        }
        m_cntReqSuccess = 0;
        if (m_bError)
		{
			this.ReqestErrorProc(m_codeResError);
        	yield break;
		}
        // IsEvent depends on StrEventID from EventGetListDone, so the event phase can only be
        // chosen after this wait.
        if (this.IsEvent)
        {
            CoroutineAgent.Execute(RequestProcForEvent());
        }
        else
        {
            this.IsReady = true;
        }
    }

	/// <summary>
	/// イベント時だけ使用するコルーチン
	/// </summary>
	/// <returns>
	/// The proc for event.
	/// </returns>
	private IEnumerator RequestProcForEvent()
	{
		// Both requests send StrEventID, which is why they wait for the first phase.
		Action[] reqList = new Action[]{this.EventDetail, this.EventGetGarden};
        foreach (var act in reqList)
        {
            act();
        }
        m_cntReqSuccess = 0;  // 通信完了カウント
        while (m_cntReqSuccess < reqList.Length && !m_bError)
        {// 通信完了
            yield return null;
        }
        m_cntReqSuccess = 0;
        if (m_bError)
		{
			this.ReqestErrorProc(m_codeResError);
        	yield break;
		}
		/* イベント用にダウンロード処理を追加　ここから */
        this.DownloadEventTitle(this.StrEventID, (int)this.EventBundleVersion);
        this.DownloadEventObject(this.StrEventID, (int)this.EventBundleVersion);
        while (m_cntReqSuccess < 2)
		{
            yield return null;
		}
        m_cntReqSuccess = 0;
		/* イベント用にダウンロード処理を追加　ここまで */
		this.IsReady = true;
	}

	#region Post


	/// <summary>
	/// イベント一覧をとってくる.
	/// </summary>
	private void EventGetList()
	{
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_EVENT_GET_LIST
		);
        Data.EventGetListSend sendData = new Data.EventGetListSend();
        // from and count are GardenDefine constants; EventGetListDone uses the first active event
        // in the returned page.
        sendData.from = GardenDefine.VALUE_EVENT_GET_LIST_FROM;;
        sendData.count = GardenDefine.VALUE_EVENT_GET_LIST_COUNT;;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = this.EventGetListDone;
        client.Request();
	}

	/// <summary>
	/// ユーザーデータ取得.
	/// </summary>
    private void UserGet()
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_USER_GET
        );
        Data.UserGetSend sendData = new Data.UserGetSend();
        // The user and garden requests both send Common.StaticManager.roomUserId.
        sendData.user_id = Common.StaticManager.roomUserId;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = this.UserGetDone;
        client.Request();
    }

	/// <summary>
	/// NPCリスト取得.
	/// </summary>
    private void NpcGetList()
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_NPC_GET_LIST
        );
        Data.NpcGetListSend sendData = new Data.NpcGetListSend();
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        // Like the other startup handlers, NpcGetListDone records failures in m_bError and
        // m_codeResError. RequestProc reports them after its wait.
        client.OnDone = this.NpcGetListDone;
        client.Request();
	}

	/// <summary>
	/// ガーデンの基本情報を得るためのリクエスト.
	/// </summary>
	private void GetGarden()
	{
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_GARDEN_GET
		);
        Data.GardenGetSend sendData = new Data.GardenGetSend();
        sendData.user_id = Common.StaticManager.roomUserId;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = this.GardenGetDone;
        client.Request();
	}

	#region Event||Common
	/// <summary>
	/// 画面データ(詳細)をリクエストする
	/// </summary>
	private void EventDetail()
	{
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_EVENT_GET
		);
        Data.EventGetSend sendData = new Data.EventGetSend();
        // Sends StrEventID, so this is valid only after EventGetListDone has chosen an event.
        sendData.event_id = this.StrEventID;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = this.EventGetDone;
        client.Request();
	}

	/// <summary>
	/// イベントターンリソースの最新版一取得.
	/// </summary>
    private void EventGetGarden()
    {
        // This parameterless overload lets the method sit in the Action array of
        // RequestProcForEvent.
        this.EventGetGarden(null);
    }

    /// <summary>
    /// didLoad runs after EventGetGardenDone returns, whether or not the response succeeded. A
    /// failure only sets m_bError and m_codeResError.
    /// </summary>
    private void EventGetGarden(Action didLoad = null)
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_EVENT_GET_GARDEN
        );
        Data.EventGetGardenSend sendData = new Data.EventGetGardenSend();
        sendData.event_id = this.StrEventID;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            this.EventGetGardenDone(www);
            if (didLoad != null)
            {
                didLoad();
            }
        };
        client.Request();
    }
	#endregion	// Event

	#endregion	// Post

	#region OnDone系

	/// <summary>
	/// イベントのIDをフロントのセッション情報に保存するための準備.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void EventGetListDone(WWW www)
	{
        Data.EventGetListReceive data = Common.WWWEncryption.DecryptWWW<Data.EventGetListReceive>(www.text);
        if (data.result != Common.StaticManager.WWW_STATUS_SUCCESS)
        {
            m_bError = true;
            m_codeResError = data.result;
            return;
        }
        // The not-in-session marker is the default, so IsEvent stays false unless an entry has
        // event_status 1. Only the first such entry is used: with statuses 0, 1, 1, the second
        // entry supplies the id, type and bundle version.
        this.StrEventID = GardenDefine.ID_EVENT_NOT_IN_SESSION;
        foreach (var eventData in data.event_list)
        {
            if (eventData.event_status == 1)
            {
                this.StrEventID = eventData.event_id;
                this.EventType = (EventType)eventData.event_type;
                this.EventBundleVersion = eventData.bundle_version;
                break;
            }
        }
		m_cntReqSuccess ++;
	}

	/// <summary>
	/// ユーザーデータ取得時の処理.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void UserGetDone(WWW www)
	{
        Data.UserGetReceive data = Common.WWWEncryption.DecryptWWW<Data.UserGetReceive>(www.text);
        if (data.result != Common.StaticManager.WWW_STATUS_SUCCESS)
        {
            m_bError = true;
            m_codeResError = data.result;
            return;
        }
        // UserName and IsNotYetDrawOmikuji are set only on success, before the counter is bumped.
        this.UserName = data.user_data.name;
        this.IsNotYetDrawOmikuji = data.user_data.omikuji_flag == 0; // 引いてなかったらイベント画面用のサーチボタンを有効にする
        m_cntReqSuccess ++;
	}

	/// <summary>
	/// NPC一覧取得完了.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void NpcGetListDone(WWW www)
	{
        Data.NpcGetListReceive data = Common.WWWEncryption.DecryptWWW<Data.NpcGetListReceive>(www.text);
        if (data.result != Common.StaticManager.WWW_STATUS_SUCCESS)
        {
            m_bError = true;
            m_codeResError = data.result;
            return;
        }
        foreach (var npc in data.npc_list)
        {
            this.AnimalDictionary.Add(npc.name, npc.npc_id);
            Debug.Log(npc.name + " = id:" + npc.npc_id);
        }
        // AnimalDataList and IsExistReward are set only after every name has gone into
        // AnimalDictionary.
        this.AnimalDataList = data.npc_list;
		this.IsExistReward = (Array.Find(data.npc_list, (item) => item.levelup_flag == 1) != null);
		m_cntReqSuccess ++;
	}

	/// <summary>
	/// ガーデン基本情報取得時.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void GardenGetDone(WWW www)
	{
		Data.GardenGetReceive resultData = Common.WWWEncryption.DecryptWWW<Data.GardenGetReceive>(www.text);
		if(resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
		{
			m_bError = true;
			m_codeResError = resultData.result;
			return;
		}
		// A water_flag of 0 makes FlagWatering true; RequestWater clears it after watering.
		this.FlagWatering = resultData.water_flag == 0;
		m_cntReqSuccess ++;
	}

	#region Event

	/// <summary>
	/// イベント詳細時.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void EventGetDone(WWW www)
	{
        // Logs the response text as received, before DecryptWWW.
        Debug.Log(www.text);
        Data.EventGetReceive resultData = Common.WWWEncryption.DecryptWWW<Data.EventGetReceive>(www.text);
        if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
        {
            m_bError = true;
            m_codeResError = resultData.result;
            return;
        }
        this.EventCropList = resultData.event_data.event_crop_list;
        // StarCount is read from index 1 of trade_coin_list.
        this.StarCount = resultData.trade_coin_list[1].count;
        m_cntReqSuccess ++;
	}

	/// <summary>
	/// イベントターンリソースの最新版一情報取得.
	/// </summary>
	/// <param name='www'>
	/// Www.
	/// </param>
	private void EventGetGardenDone(WWW www)
    {
        // Runs at startup and again after every harvest or harvest purchase refresh.
        Data.EventGetGardenReceive resultData = Common.WWWEncryption.DecryptWWW<Data.EventGetGardenReceive>(www.text);
        if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
        {
            m_bError = true;
            m_codeResError = resultData.result;
            return;
        }
        this.EventCropRemeinCount = resultData.remain_count;
        this.EventNPC = resultData.npc_data;
        Debug.Log("bonus.length:" + resultData.paid_harvest_bonus_item_list.Length);
        // Example: a bonus list whose first item has count 3 gives 3, and an empty list gives 0.
        this.StarGetCount = resultData.paid_harvest_bonus_item_list.Length > 0 ? resultData.paid_harvest_bonus_item_list[0].count : 0;
        this.PricePaidHarvest = resultData.paid_harvest_price;
        m_remainHavestTime = resultData.second_to_harvest;
        // Bumping m_timerId makes every running UpdateHervestTimer exit at its next check, so only
        // the coroutine started next counts down. Example: a refresh with 3600 s arrives while an
        // old timer shows 00:12; the old one stops and the new one starts from 3600.
        m_timerId++;
        CoroutineAgent.Execute(this.UpdateHervestTimer());
        // 収穫可能時間を保存しておく.
        DateTime nextHarvestDateTime = System.DateTime.Now.AddSeconds(m_remainHavestTime);
        PlayerPrefs.SetInt(GardenDefine.PPKEY_HARVEST_EVENT_NEXT_HARVEST_TIME, (int)Common.UnixAndDateTimeExtention.ToUnixTime(nextHarvestDateTime));
        m_cntReqSuccess ++;
    }

	/// <summary>
	/// イベント用にタイトルをダウンロードしておきます.
	/// </summary>
	/// <param name='id'>
	/// identifier.
	/// </param>
	/// <param name='version'>
	/// Version.
	/// </param>
	private void DownloadEventTitle(string id, int version)
	{
        // The URL uses the id argument, while the cache key uses StrEventID; RequestProcForEvent
        // passes StrEventID for both. The callback counts a completion even when the title texture
        // was missing.
        string strUrlEventTitle = Common.StaticManager.bundleURL + "event/v" + version + "/event_title_" + id;

        Common.AssetBundleLoader.SharedInstance.Download(strUrlEventTitle, version, (bundle) => 
                                               {
           string key = GardenDefine.GetEventTitleFileName(this.StrEventID);
            this.SaveCacheSpriteFromTex2D(bundle, key);
            m_cntReqSuccess ++;
		});
    }

	/// <summary>
	/// イベント用にオブジェクトをダウンロード.
	/// </summary>
	/// <param name='id'>
	/// identifier.
	/// </param>
	/// <param name='version'>
	/// Version.
	/// </param>
	private void DownloadEventObject(string id, int version)
	{
		string strUrlEventObject = Common.StaticManager.bundleURL + "event/v" + version + "/tree_" + id;

        Common.AssetBundleLoader.SharedInstance.Download(strUrlEventObject, version, (bundle) =>
                                               {
            this.SaveCacheSpriteFromTex2D(bundle, GardenDefine.GetEventTreeFileName(this.StrEventID));
            // The island sprite is cached only when the bundle contains the day island asset for
            // this id.
            bool isExistIsland = bundle.Contains("island_" + id + "_day");
            if (isExistIsland)
            {
                this.SaveCacheSpriteFromTex2D(bundle, GardenDefine.GetEventIslandFileName(this.StrEventID));
            }
            // Crop, balloon and balloon-time sprites are cached only for Synthesis events, and
            // this step reads EventCropList from the event detail.
            if (this.EventType == EventType.Synthesis)
            {
                foreach(var crop in this.EventCropList)
                {
                    this.SaveCacheSpriteFromTex2D(bundle, GardenDefine.GetCropFileName(crop.event_crop_id));
                }
                this.SaveCacheSpriteFromTex2D(bundle, GardenDefine.GetBalloonFileName(this.StrEventID));
                this.SaveCacheSpriteFromTex2D(bundle, GardenDefine.GetBalloonTimeFileName(this.StrEventID));
            }
            // A completion is counted once every sprite from this bundle has been tried, whether
            // or not each was found.
            m_cntReqSuccess ++;
		});
    }
	#endregion	// Event
	#endregion	// 終了定期

	#region 共通メソッド

	/// <summary>
	/// Texture2Dから情報を取得する.
	/// </summary>
	/// <param name='bundle'>
	/// Bundle.
	/// </param>
	/// <param name='keyName'>
	/// Key name.
	/// </param>
	private void SaveCacheSpriteFromTex2D(AssetBundle bundle, string keyName)
	{
		// keyName is both the asset name inside the bundle and the cache key; this log line loads
		// the asset as well.
		Debug.Log(string.Format("[GardenData] SaveCacheSpriteFromTex2D : \nkeyName={0}\nbundle={1}\nasset={2}", keyName, bundle, bundle.LoadAsset(keyName)));
        Texture2D tex = bundle.LoadAsset(keyName) as Texture2D;
        // A missing asset, or one that is not a Texture2D, caches nothing, so later lookups for
        // this key miss.
        if (tex == null)
        {
            Debug.LogWarning("[GardenData] SaveCacheSpriteFromTex2D Warning!! : keyName not found. tex is null.");
            return;
        }
        var pivot = GardenDefine.POS_SPRITE_PIVOT_CENTER;
        Rect spriteRect = new Rect(0, 0, tex.width, tex.height);
        tex.filterMode = FilterMode.Bilinear;
		// The whole texture becomes the sprite, with GardenDefine's pivot, 1 pixel per world unit,
		// extrude 1 and a FullRect mesh. Any existing entry under the key is replaced.
		m_sptCache[keyName] = Sprite.Create(tex, spriteRect, pivot, 1f, 1, SpriteMeshType.FullRect);
	}
	
	/// <summary>
	/// 水やり残り時間カウント用のコルーチン.
	/// </summary>
	/// <returns>
	/// The hervest timer.
	/// </returns>
	private IEnumerator UpdateHervestTimer()
	{
		// Captures the generation this coroutine belongs to; a newer value in m_timerId tells it
		// to stop.
		int timerId = m_timerId;
		// Idles while no more than one second remains and exits if a newer generation starts. The
		// restart at the end of this method lands here.
		while (m_remainHavestTime <= 1.0f) {if (timerId != m_timerId) {yield break;} yield return null;}
        System.DateTime startTime = System.DateTime.Now;
		float startRemainTime = m_remainHavestTime;
		while (m_remainHavestTime > 1.0f)
		{
			if (timerId != m_timerId) {yield break;}
            // The remaining time is the start value minus elapsed wall-clock seconds, so slow or
            // skipped frames do not add up error.
            m_remainHavestTime = startRemainTime - (float)(System.DateTime.Now - startTime).TotalSeconds;
			// Example: 3725 s gives h = 1, m = floor(125 / 60) = 2 and s = 3725 - 3600 - 120 = 5,
			// so the text is "1:02:05". 125 s gives "02:05", and 40000 s gives "11:06:40".
			int h = Mathf.FloorToInt(m_remainHavestTime / (60.0f * 60.0f));
			int m = Mathf.FloorToInt((m_remainHavestTime - (60.0f * 60.0f) * h) / 60.0f);
			int s = Mathf.FloorToInt(m_remainHavestTime - (60 * 60) * h - (m * 60));
			// Under one hour the text is mm:ss; ten hours or more pads the hour to two digits; one
			// to nine hours leaves the hour unpadded.
			if (h == 0)
			{
				this.TextSecondToHervest = string.Format("{0:D2}", m) + ":" + string.Format("{0:D2}", s);
			}
			else if (h >= 10)
			{
				this.TextSecondToHervest = string.Format("{0:D2}", h) + ":" + string.Format("{0:D2}", m) + ":" + string.Format("{0:D2}", s);
			}
			else
			{
				this.TextSecondToHervest = h + ":" + string.Format("{0:D2}", m) + ":" + string.Format("{0:D2}", s);
			}
			yield return null;
		}
		// The countdown ends at one second or below: the text becomes null and a fresh coroutine
		// waits at the top until a refresh brings more time.
		if (timerId != m_timerId) {yield break;}
		m_remainHavestTime = 0f;
		TextSecondToHervest = null;
		CoroutineAgent.Execute(this.UpdateHervestTimer());
	}
	
	/// <summary>
	/// サーバーとの通信で失敗した時の処理をまとめておくメソッド.
	/// </summary>
	/// <param name='errorCode'>
	/// Error code.
	/// </param>
	private void ReqestErrorProc(uint errorCode)
	{
        // Invokes the error callback at most once per instance, then clears it, so later failures
        // raise no callback.
        if (m_didLoadError != null)
        {
			m_didLoadError(errorCode);
			m_didLoadError = null;
        }
    }

	/// <summary>
	/// スタートークンの残り個数を加算する.
	/// </summary>
	/// <param name='addCount'>
	/// Add count.
	/// </param>
	public void AddStarCount(uint addCount)
	{
		// Local change only; the next EventDetail response overwrites StarCount.
		StarCount += addCount;
	}
	#endregion	// 共通メソッド

	#region Server

	#region Post

	/// <summary>
	/// 水やりを行う.
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
	public void RequestWater(Action<Data.GardenWaterExecuteReceive> didLoad)
	{
		Common.WWWClient client = new Common.WWWClient(
			m_coroutineBeha,
			Common.StaticManager.URL_GARDEN_WATER_EXECUTE
		);
        Data.GardenWaterExecuteSend sendData = new Data.GardenWaterExecuteSend();
        sendData.user_id = Common.StaticManager.roomUserId;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.GardenWaterExecuteReceive resultData= Common.WWWEncryption.DecryptWWW<Data.GardenWaterExecuteReceive>(www.text);
	        if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
	        {
	            this.ReqestErrorProc(resultData.result);
	            return;
	        }
			// FlagWatering is cleared locally; the garden is not fetched again.
			FlagWatering = false;
	        didLoad(resultData);
        };
        client.Request();
	}

	/// <summary>
	/// イベントの操作の中で唯一残る.
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
    public void EventGachaExecute(Action<Data.EventGachaExecuteReceive> didLoad)
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_EVENT_GACHA_EXECUTE
        );
        Data.EventGachaExecuteSend sendData = new Data.EventGachaExecuteSend();
        // Gacha, harvest and harvest purchase requests all send StrEventID.
        sendData.event_id = this.StrEventID;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.EventGachaExecuteReceive resultData = Common.WWWEncryption.DecryptWWW<Data.EventGachaExecuteReceive>(www.text);
	        if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
	        {
		            this.ReqestErrorProc(resultData.result);
		            return;
	        }
	        // Local decrement of the draws left; the next event garden refresh replaces it with
	        // the server value.
	        EventCropRemeinCount--;
            didLoad(resultData);
        };
        client.Request();
    }

	/// <summary>
	/// イベント画面時の収穫.
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
    public void EventCropHarvestExecute(Action<Data.EventCropHarvestExecuteReceive> didLoad)
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_EVENT_CROP_HARVEST_EXECUTE
        );
        Data.EventCropHarvestExecuteSend sendData = new Data.EventCropHarvestExecuteSend();
        sendData.event_id = this.StrEventID;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.EventCropHarvestExecuteReceive resultData = Common.WWWEncryption.DecryptWWW<Data.EventCropHarvestExecuteReceive>(www.text);
            if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.ReqestErrorProc(resultData.result);
                return;
            }
            // NOTE : アニメーション開始時に収穫可能時間を再取得しなきゃいけないので必要な処理
            this.EventGetGarden(() => {didLoad(resultData);});
        };
        client.Request();
    }

	/// <summary>
	/// イベント時も通常も「課金時短」.どっちか忘れたけど「水やり」に酷似してる
	/// </summary>
	/// <param name='didLoad'>
	/// Did load.
	/// </param>
    public void EventCropHarvestPurchaseExecute(Action<Data.EventCropHarvestPurchaseExecuteReceive> didLoad)
    {
        Common.WWWClient client = new Common.WWWClient(
            m_coroutineBeha,
            Common.StaticManager.URL_EVENT_CROP_HARVEST_PURCHASE_EXECUTE
        );
        Data.EventCropHarvestPurchaseExecuteSend sendData = new Data.EventCropHarvestPurchaseExecuteSend();
        sendData.event_id = this.StrEventID;
        client.AddData("crypt", Common.WWWEncryption.EncryptWWW(sendData));
        client.OnDone = (www) =>
        {
            Data.EventCropHarvestPurchaseExecuteReceive resultData = Common.WWWEncryption.DecryptWWW<Data.EventCropHarvestPurchaseExecuteReceive>(www.text);
            if (resultData.result != Common.StaticManager.WWW_STATUS_SUCCESS)
            {
                this.ReqestErrorProc(resultData.result);
                return;
            }
            // NOTE : じかんを編集するので絶対に必要
            this.EventGetGarden(() => {didLoad(resultData);});
        };
        client.Request();
    }
	#endregion	// Post

	#endregion	// Server
}
}
