/*
 * Shows a caution splash before the title scene and waits until Unity's cache is ready. The Start
 * coroutine sets up persistent objects, PlayerPrefs defaults and static prefab references, then
 * fades the widget in. It can animate a "caching ready" label until Caching.ready. WaitShowLabel
 * then holds the screen for durationShow, ending early on a touch, before the fade-out and the
 * load of the "Title" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace TitleCaution
{
	public class WaitShowLabel : CustomYieldInstruction
	{
		private float m_waitTime;
		public WaitShowLabel(float time)
		{
			// The deadline uses real time, so it ignores Time.timeScale.
			m_waitTime = Time.realtimeSinceStartup + time;
		}
		public override bool keepWaiting
		{
			get
			{
				bool isTouch = true;

				if( Input.touchCount <= 0 )
					isTouch = false;

				// Waiting ends at the deadline or on the first frame with any touch; for example,
				// with time 3 the screen holds at most 3 seconds.
				return Time.realtimeSinceStartup < m_waitTime && !isTouch;
			}
		}
	}

	public class TitleCaution :MonoBehaviour
	{
		const string _PPKEY_TICKET_POPUP="ROOM_TICKET_POPUP";

		const string _PREFAB_PATH_SMILE_AVATAR="Prefabs/SmileAvatar/SmileAvatar";

		const string _CACHING_READY_PREFIX = "キャッシュ準備中";

		[SerializeField]
		UIWidget _widget;

		[SerializeField]
		UILabel _cachingReadyLabel;

		[SerializeField]
		GameObject _ncmbManager;

		[SerializeField]
		GameObject _gachaA;

		[SerializeField]
		GameObject _gachaB;

		[SerializeField]
		GameObject _gachaC;

		[SerializeField]
		GameObject _gachaD;

		// 読み込み演出前の待ち時間
		public float durationWait;

		// フェードインの時間
		public float durationFeedIn;

		// 表示時間
		public float durationShow;

		// フェードアウトの時間
		public float durationFeedOut;

		// キャッシュ準備中の表示を行うかどうか
		[SerializeField]
		bool _isShowCachingReady;

		// 表示間隔
		[SerializeField]
		float _cachingReadyInterval;

		int _CachingReadyCount{get;set;}

		void Awake ()
		{
			// The widget starts invisible; the later tween to opaque black is what fades it in.
			_widget.alpha = 0f;
		}

		System.Collections.IEnumerator Start ()
		{
			// Keeps the _ncmbManager object alive across scene loads.
			DontDestroyOnLoad(_ncmbManager);	// 専用SDKのプラグイン

			// ロビー画面アバター表示切り替えポップアップのフラグを削除しておく。
			if(PlayerPrefs.HasKey(_PPKEY_TICKET_POPUP)){
				// The ticket popup flag is removed on every launch, while the push flags below
				// default to 1 only when missing, so a saved 0 is kept.
				PlayerPrefs.DeleteKey(_PPKEY_TICKET_POPUP);
			}

			if (!PlayerPrefs.HasKey(Garden.GardenDefine.PPKEY_HARVEST_EVENT_ENABLED_PUSH)){
				PlayerPrefs.SetInt (Garden.GardenDefine.PPKEY_HARVEST_EVENT_ENABLED_PUSH, 1);
			}

			if (!PlayerPrefs.HasKey("DIET_ENABLED_PUSH")){
				PlayerPrefs.SetInt ("DIET_ENABLED_PUSH", 1);
			}

			// Static references set here are read from StaticManager after this scene is gone.
			Common.StaticManager.smileAvatarPrefab = (Resources.Load<GameObject>(_PREFAB_PATH_SMILE_AVATAR));

			Common.StaticManager.gachaA = this._gachaA;
			Common.StaticManager.gachaB = this._gachaB;
			Common.StaticManager.gachaC = this._gachaC;
			Common.StaticManager.gachaD = this._gachaD;

			yield return new WaitForSeconds (durationWait);

			TweenColor.Begin (_widget.gameObject, durationFeedIn, Color.black);
			yield return new WaitForSeconds(durationFeedIn); 

			if (this._isShowCachingReady) {
				this._cachingReadyLabel.gameObject.SetActive (true);
				// Calls _UpdateLabel at once and then every _cachingReadyInterval seconds until
				// CancelInvoke stops it.
				InvokeRepeating("_UpdateLabel", 0f, this._cachingReadyInterval);
			}

			// キャッシュの整理が終わるまで待つ
			while (!Caching.ready)
				yield return null;

			if (this._isShowCachingReady) {
				CancelInvoke ("_UpdateLabel");
				this._cachingReadyLabel.gameObject.SetActive (false);
			}

			yield return new WaitShowLabel(durationShow); 

			TweenColor.Begin (_widget.gameObject, durationFeedOut, Color.clear); 

			// 不透明度変更の完了を待つ
			yield return new WaitForSeconds(durationFeedOut); 

		    SceneManager.LoadScene("Title");
		}

		void _UpdateLabel()
		{
			// The count cycles 0 to 3, giving zero to three trailing dots before wrapping back to
			// none.
			this._cachingReadyLabel.text = _CACHING_READY_PREFIX + new string('.', _CachingReadyCount);
			this._CachingReadyCount = (this._CachingReadyCount + 1) % 4;
		}

	}
}
