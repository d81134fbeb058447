/*
 * Keeps one loading overlay alive across scene loads, fading it in before a screen change and out
 * afterwards, with 2D and 3D colliders blocking input throughout. FadeIn shows a random tip and
 * plays the alpha tween forward. FadeOut plays it in reverse. When the fade-out ends, the active
 * scene's name decides whether to finish at once or first show a one-time tutorial image. In the
 * tutorial case the callback waits for CloseTutorial. Both fades share _OnFinish, so the latest
 * call's callback wins.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Collections;

namespace Common
{
	public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
	{
		public float PanelZ { get { return transform.localPosition.z; } set { transform.SetLocalPositionZ(value); } }

		/// <summary>
		/// Keeps the panels stacked in order: setting 10 gives root 10, temp 11 and loading 12, so
		/// the overlay draws on top.
		/// </summary>
		public int PanelDepth { get { return _rootPanel.depth; } set { _rootPanel.depth = value; _tempPanel.depth = value + 1; _loadingPanel.depth = value + 2; } }

		/// <summary>
		/// _RandomTips picks ids 1 to this value, so tips_0001 through tips_0005 must exist as text
		/// resources.
		/// </summary>
		public const int RANDOM_TIPS_COUNT = 5;

		[SerializeField] private UIPanel _rootPanel;
		[SerializeField] private UIPanel _tempPanel;
		[SerializeField] private UIPanel _loadingPanel;
		[SerializeField] private TweenAlpha _panelTweenAlpha;
		[SerializeField] private UILabel _label;
		/// <summary>
		/// FadeIn switches these on and only DisableCollider switches them off, so input stays
		/// blocked until a fade-out or tutorial finishes.
		/// </summary>
		[SerializeField] private GameObject _collider3dObject;
		[SerializeField] private GameObject _collider2dObject;

		[SerializeField] private GameObject _tutorial;
		[SerializeField] private UI2DSprite _spriteTutorial;
		[SerializeField] private UILabel _labelTutorial;
		private GameObject loadingRings;
		private Sprite _tutorialSprite;
		private string _tutorialKey;

		/// <summary>
		/// Overwritten by FadeIn and FadeOut; if the fade-out opens a tutorial, it is held until
		/// CloseTutorial runs it.
		/// </summary>
		System.Action _OnFinish;
		private EventDelegate _FadeInDelegate { get; set; }
		private EventDelegate _FadeOutDelegate { get; set; }
		/// <summary>
		/// Starts at 0, which no tip uses, so the first pick is never rerolled.
		/// </summary>
		private int _PrevTipsId { get; set; }

		private void Start()
		{
			// Survives scene loads, so the overlay faded in before a load is still there to fade
			// out after it.
			DontDestroyOnLoad (this);

			// The handlers are bound by method name, so renaming them breaks the callbacks. The
			// instances are kept so RemoveOnFinished can match them.
			_FadeInDelegate = new EventDelegate(this, "_TweenAlpha_OnFinishFadeIn");
			_FadeOutDelegate = new EventDelegate(this, "_TweenAlpha_OnFinishFadeOut");

			_PrevTipsId = 0;
		}

		/// <summary>
		/// Unity calls Reset in the editor; it fills references by exact child names and throws if
		/// a child is missing.
		/// </summary>
		private void Reset()
		{
			Transform loading_panel_transform = transform.Find ("LoadingPanel");
			_loadingPanel = loading_panel_transform.GetComponent<UIPanel>();
			_panelTweenAlpha = loading_panel_transform.GetComponent<TweenAlpha>();
			_label = loading_panel_transform.Find ("LabelTipsText").GetComponent<UILabel>();
			_collider3dObject = transform.Find ("LoadingCollider3D").gameObject;
			_collider2dObject = transform.Find ("LoadingCollider2D").gameObject;
		}

		[SerializeField]UIPlaySound closeSE;

		public void FadeIn(System.Action onFinish = null)
		{
			_OnFinish = onFinish;
			_collider2dObject.SetActive(true);
			_collider3dObject.SetActive(true);

			_loadingPanel.gameObject.SetActive(true);

			_RandomTips (RANDOM_TIPS_COUNT);

			// The handler removes itself when it runs, so it cannot fire again at the end of a
			// later fade-out.
			_panelTweenAlpha.SetOnFinished(_FadeInDelegate);

			_label.parent.GetComponent<UIPanel>().Refresh();
			_panelTweenAlpha.Play(true);
		}

		public void FadeOut(System.Action onFinish = null)
		{
			_OnFinish = onFinish;

			_panelTweenAlpha.SetOnFinished(_FadeOutDelegate);
			// Reversing the same tween retraces the fade-in; the handler then hides the overlay
			// and checks for a tutorial.
			_panelTweenAlpha.Play(false);
		}

		public void SetTutorialCloseSEVolume(float volume)
		{
			closeSE.volume = volume;
		}

		//初回チュートリアル
		private void ShowTutorial(string title, string spriteName)
		{
            // The coroutine touches loadingRings only after the download finishes, so creating the
            // rings on the next line is early enough.
            StartCoroutine(GetTutorial(StaticManager.dlServerURL + "image/tutorial/" + spriteName +  ".png"));
			loadingRings = NGUITools.AddChild (_spriteTutorial.gameObject, Resources.Load ("Prefabs/Common/LoadingRings") as GameObject);
			loadingRings.GetComponent<UISprite> ().depth = 5;
			_labelTutorial.text = title;
			_tutorial.SetActive(true);
		}

        IEnumerator GetTutorial(string url)
        {
            using (WWW www = new WWW(url))
            {
                yield return www;
                if (www.error != null)
                {
                    Debug.Log(www.error);
                    PlayerPrefs.DeleteKey(_tutorialKey);
                    loadingRings.SetActive(false);
                    if (_tutorial.activeSelf) CloseTutorial();
                    yield break;
                }
                Texture2D tex = www.texture;
                Rect texRect = new Rect(0, 0, tex.width, tex.height);
                tex.filterMode = FilterMode.Bilinear;
                // Centre pivot at 1 pixel per unit, so the sprite's size in units equals its pixel
                // size.
                Sprite sprite = Sprite.Create(tex, texRect, new Vector2(0.5f, 0.5f), 1.0f, 1, SpriteMeshType.FullRect);
                _spriteTutorial.sprite2D = sprite;
                _tutorialSprite = sprite;
				loadingRings.SetActive(false);
            }
        }

		/// <summary>
		/// Unblocks input, drops the downloaded sprite and hides the panel, then runs the callback
		/// stored by FadeOut.
		/// </summary>
		public void CloseTutorial()
		{
			DisableCollider();
			_spriteTutorial.sprite2D = null;
			if (_tutorialSprite != null) { Destroy(_tutorialSprite.texture); Destroy(_tutorialSprite); _tutorialSprite = null; }
			_tutorial.SetActive(false);
			if (_OnFinish != null) {
				_OnFinish.Invoke ();
			}
		}

		private void _RandomTips(int id_count)
		{
			// The upper bound is exclusive, so a count of 5 yields 0 to 4 and ids 1 to 5. The
			// reroll below needs a count of at least 2.
			int id = Random.Range (0, id_count) + 1;
			// 被り表示を防ぐ（再乱数）
			while (id == _PrevTipsId) { id = Random.Range (0, id_count) + 1; } 
			_PrevTipsId = id;

			// D4 pads to four digits, so id 3 loads Texts/tips_0003.
			string path = "Texts/tips_" + id.ToString ("D4");
			TextAsset tips_data = Resources.Load<TextAsset>(path);
			_label.text = tips_data.text.Trim();
		}

		private void _TweenAlpha_OnFinishFadeIn()
		{
			// Unregisters so this handler does not run when FadeOut plays the same tween.
			_panelTweenAlpha.RemoveOnFinished(_FadeInDelegate);
			if (_OnFinish != null) { _OnFinish.Invoke(); }
		}

		private void _TweenAlpha_OnFinishFadeOut()
		{
			_panelTweenAlpha.RemoveOnFinished(_FadeOutDelegate);
			_loadingPanel.gameObject.SetActive(false);

			// Each listed scene has a PlayerPrefs flag. Without it, the tutorial shows and the
			// flag is written immediately, so it appears only once. Meanwhile the colliders stay
			// on.
			string scene_name = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
			switch (scene_name) {
			case "Note":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_NOTE")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("つぶやきノートとは？", "tutorial01");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_NOTE", 1);
				}
				break;
			case "NoteSquare":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_NOTESQUARE")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("つぶやきノート広場とは？", "tutorial02");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_NOTESQUARE", 1);
				}
				break;
			case "Talk":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_TALK")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("１：１トークとは？", "tutorial03");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_TALK", 1);
				}
				break;
			case "Closet":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_CLOSET")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("クローゼットとは？", "tutorial04");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_CLOSET", 1);
				}
				break;
			case "RoomLayout":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_ROOMLAYOUT")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("お部屋レイアウトとは？", "tutorial05");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_ROOMLAYOUT", 1);
				}
				break;
			case "Room":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_ROOM")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
						// Only another user's room shows this tutorial. Visiting one's own room
						// leaves the flag unset, so it still appears on a first visit elsewhere.
						if (StaticManager.roomUserId == StaticManager.userID) {
							DisableCollider ();
							if (_OnFinish != null) {
								_OnFinish.Invoke ();
							}
						} else {
							ShowTutorial ("水やりとは？", "tutorial06");
							PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_ROOM", 1);
						}
				}
				break;
			case "Shop":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_SHOP")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("初心者ショップとは？", "tutorial07");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_SHOP", 1);
				}
				break;
			case "Gacha":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_GACHA")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("ガチャとは？", "tutorial08");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_GACHA", 1);
				}
				break;
			case "SystemTrade":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_SYSTEMTRADE")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("ガチャ交易所とは？", "tutorial10");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_SYSTEMTRADE", 1);
				}
				break;
			case "Quest":
				if (PlayerPrefs.HasKey ("TUTORIAL_CHECK_QUEST")) {
					DisableCollider ();
					if (_OnFinish != null) {
						_OnFinish.Invoke ();
					}
				} else {
					ShowTutorial ("どうぶつクエストとは？", "tutorial11");
					PlayerPrefs.SetInt (_tutorialKey = "TUTORIAL_CHECK_QUEST", 1);
				}
				break;
			default:
				DisableCollider();
				if (_OnFinish != null) { _OnFinish.Invoke(); }
				break;
			}
		}

		private void DisableCollider()
		{
          _collider2dObject.SetActive(false);
          _collider3dObject.SetActive(false);
		}
	}
}
