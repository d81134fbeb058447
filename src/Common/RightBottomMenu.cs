/*
 * Builds the three-button menu for the bottom-right corner from a prefab and rewires its buttons
 * by screen type. Show only instantiates and parents it, so the caller must call SetButton before
 * the buttons are usable. SetButton picks sprites and click handlers for Play, MyRoom or any other
 * type, then resizes each active button to its new sprite. Most clicks just raise a public event
 * for the owning screen. The button2 handler in the fallback layout instead posts an encrypted
 * request and keeps a per-instance flag, so later clicks show a popup without calling the server.
 */
using UnityEngine;
using System;


namespace Common
{
	public class RightBottomMenu : MonoBehaviour
	{
		[Serializable]
		class UIComponents
		{
			public UIButton button1;
			public UIButton button2;
			public UIButton button3;
			public GameObject badgeDiet;
			public GameObject badgeOmikuji;
		}

		/// <summary>
		/// Each event starts with an empty delegate, so the invoke calls below never hit null even
		/// when nobody has subscribed.
		/// </summary>
		public event EventHandler OnClickDiet = delegate {};
		public event EventHandler OnClickOmikuji = delegate {};
		public event EventHandler OnClickDance = delegate {};
		public event EventHandler OnClickCamera = delegate {};
		public event EventHandler OnClickHide = delegate {};

		private const string _PREFAB_PATH = "Prefabs/Common/Menu/RightBottomMenu";

		const string SPRITE_A_1 = "bt_g_o_14";
		const string SPRITE_A_2 = "bt_g_o_15";
		const string SPRITE_A_3 = "bt_g_o_12";
		const string SPRITE_A_4 = "bt_g_o_06";
		const string SPRITE_B_1 = "bt_g_o_07"; // ダンス
		const string SPRITE_B_2 = "bt_g_o_05"; // 水やり
		const string SPRITE_B_3 = "bt_g_o_10";

		[SerializeField] private UIComponents _ui;

		MenuType MenuType { get; set; }
		/// <summary>
		/// Held only on this instance, so a newly shown menu starts false and asks the server again
		/// on its first click.
		/// </summary>
		bool IsMizuyari { get; set; } = false;
		bool IsHide { get; set; } = false;

		void _OnClickDiet() { OnClickDiet(this, EventArgs.Empty); }
		void _OnClickOmikuji() { OnClickOmikuji(this, EventArgs.Empty); }
		void _OnClickDance()
		{
			_ui.button1.GetComponent<UIPlaySound>().Play();
			OnClickDance(this, EventArgs.Empty);
		}
		void _OnClickCamera() { OnClickCamera(this, EventArgs.Empty); }

		void _OnClickMizuyari()
		{
			// Disabling button2 blocks repeat taps while a request is pending; each completing
			// path turns it back on, except the error path, which leaves the scene.
			_ui.button2.enabled = false;
			if (IsMizuyari)
			{
				Debug.Log("ローカル 水やり済みフラグ");
				_ShowMizuyarizumiPopup();
				_ui.button2.enabled = true;
			}
			else
			{
				_ui.button2.GetComponent<UIPlaySound>().Play();
				_RequestGardenWaterExecute();
			}
		}

        void _OnClickMessageBoard()
        {
            PopupMessageBoard popup = PopupMessageBoard.Show(50);
            // The popup is moved under the menu's grandparent and reset to unit scale, so it is
            // not sized by the menu's own transform.
            popup.transform.parent = transform.parent.parent;
            popup.transform.SetLocalScale(1, 1, 1);
        }

        void _OnClickHide() { OnClickHide(this, EventArgs.Empty); }

		public static RightBottomMenu Show(Transform parent)
		{
            RightBottomMenu prefab = Resources.Load<RightBottomMenu>(_PREFAB_PATH);
            RightBottomMenu menu = GameObject.Instantiate(prefab);
			// Passing false keeps the prefab's local position, rotation and scale under the new
			// parent.
			menu.transform.SetParent(parent, false);
			return menu;
		}

		public void SetButton(Common.MenuType t)
		{
			MenuType = t;
			if (t == MenuType.Play)
			{
				_ui.button1.normalSprite = SPRITE_A_1;
				_ui.button2.normalSprite = SPRITE_A_2;
				_ui.button1.SetOnClickMethod(_OnClickDiet);
				_ui.button2.SetOnClickMethod(_OnClickOmikuji);
				// Only this branch changes button3's active state; the other layouts leave it as
				// it is.
				_ui.button3.gameObject.SetActive(false);
			}
			else if (t == MenuType.MyRoom)
			{
                _ui.button1.normalSprite = SPRITE_B_1;
                _ui.button2.normalSprite = SPRITE_A_4;
                _ui.button3.normalSprite = SPRITE_A_3;
                _ui.button1.SetOnClickMethod(_OnClickDance);
                _ui.button2.SetOnClickMethod(_OnClickCamera);
                _ui.button3.SetOnClickMethod(_OnClickHide);
			}
			else
			{
                _ui.button1.normalSprite = SPRITE_B_1;
                _ui.button2.normalSprite = SPRITE_B_2;
                _ui.button3.normalSprite = SPRITE_B_3;
                _ui.button1.SetOnClickMethod(_OnClickDance);
                _ui.button2.SetOnClickMethod(_OnClickMizuyari);
                _ui.button3.SetOnClickMethod(_OnClickMessageBoard);
            }

			// Resizing after the sprite swap makes each widget and its collider match the new
			// sprite's pixel size; _Resize skips buttons that are hidden, such as button3 in the
			// Play layout.
			_Resize(_ui.button1);
			_Resize(_ui.button2);
			_Resize(_ui.button3);
		}

		void _Resize(UIButton button)
		{
			if (button.gameObject.activeSelf == false) { return; }
			UISprite s = button?.GetComponent<UISprite>();
			if (s != null)
			{
				s.MakePixelPerfect();
				s.ResizeCollider();
			}
		}

		void _ShowMizuyarizumiPopup()
		{
			Popup.Show(
			"既に水やり済みです。" + "\n\n" +
			"※同じ人への水やりは" + "\n" +
			"1日1回までです。",
			PopupType.OK);
		}


		void _RequestGardenWaterExecute()
		{
			WWWClient client = new WWWClient(
				this,
				StaticManager.URL_GARDEN_WATER_EXECUTE, 
				false
			);

			// The payload carries only the viewed room's user id and is sent encrypted in the
			// single "crypt" field.
			Data.GardenWaterExecuteSend sendData = new Data.GardenWaterExecuteSend();
			sendData.user_id = StaticManager.roomUserId;
			client.AddData("crypt", WWWEncryption.EncryptWWW(sendData));
			// The callback is attached before Request so it is already in place when the response
			// arrives.
			client.OnDone = this._RequestGardenWaterExecute_OnDone;

			client.Request();
		}

		void _RequestGardenWaterExecute_OnDone(WWW www)
		{
			Data.GardenWaterExecuteReceive data = WWWEncryption.DecryptWWW<Data.GardenWaterExecuteReceive>(www.text, true);
			if (data.result == StaticManager.WWW_STATUS_SUCCESS)
			{
				IsMizuyari = true;
				Popup.Show("お庭の木に水やりをしました。", PopupType.OK);
				_ui.button2.enabled = true;
			}
			else if (data.result == 108) // 水やり済み
			{
				Debug.Log("通信後：水やり済み");
				IsMizuyari = true;
				_ShowMizuyarizumiPopup();
				_ui.button2.enabled = true;
			}
			else
			{
				// Any other result shows the server's message and returns to the title screen.
				_GoToTitle(data.result, data.message);
			}
		}

		// エラーの際の処理
		void _GoToTitle(uint result, string message)
		{
			// The popup shows the server message followed by the numeric code; the scene change
			// waits until the player presses OK.
			Popup popup = Popup.Show(
				message + "\n\n[error_code=" + result.ToString() + "]",
				PopupType.OK
			);
			popup.OnClickOk += () =>
			{
				SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {
					CLifeSceneManager.LoadScene("Title");
				});
			};
		}

		void Awake()
		{
			// Both badges start hidden, and nothing in this class turns them on.
			_ui.badgeDiet.SetActive(false);
			_ui.badgeOmikuji.SetActive(false);
		}
	}
}
