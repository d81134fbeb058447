/*
 * Shows the running event's state as a button with a sprite and a minutes countdown label. Setup
 * reads the server's running event state and hides the button for unknown types or missing data.
 * For Synthesis with a positive total_score, Setup starts a countdown by replacing the _OnUpdate
 * delegate, which Update calls every frame. The _Text and _Sprite setters push changes to the
 * widgets only when the value differs, so the per-frame countdown does not redraw unchanged text.
 * Clicks pass the event type and id to Click subscribers.
 */
using System;
using UnityEngine;

namespace Common
{
	public class RunningEventCountButton : MonoBehaviour
	{
		[SerializeField] private UILabel _label;
		[SerializeField] private UI2DSprite _sprite;
		/// <summary>
		/// These backing fields are serialized, so the prefab's values show until a setter changes
		/// them; assigning a value equal to the prefab's triggers no refresh.
		/// </summary>
		[SerializeField] private string __Text;
		[SerializeField] private Sprite __Sprite;
		[SerializeField] private Sprite _SpriteV2_CanHarvest;
		[SerializeField] private Sprite _SpriteV2_CannotHarvest;

		/// <summary>
		/// Starts as a no-op; Setup may replace it with the countdown, which switches itself to
		/// _OnUpdate_Idle when it finishes.
		/// </summary>
		Action _OnUpdate = () => { };

		public event Action<RunningEventType, string> Click;

		UIButton _Button { get; set; }

		string _Text
		{
			get { return this.__Text; }
			set
			{
				if (this.__Text == value) { return; }
				this.__Text = value;
				this._RefreshUI_Text();
			}
		}

		Sprite _Sprite
		{
			get { return this.__Sprite; }
			set
			{
				if (this.__Sprite == value) { return; }
				this.__Sprite = value;
				this._RefreshUI_Sprite();
			}
		}

		RunningEventType _RunningEventType { get; set; }
		string _RunningEventId { get; set; }
		DateTime _GoalTime { get; set; }


		void Update()
		{
			this._OnUpdate();
		}

		// ------------------------------

		public static RunningEventCountButton Show(Transform parent)
		{
            const string PREFAB_PATH = "Prefabs/Common/Menu/RunningEventCountButton";

            RunningEventCountButton prefab = Resources.Load<RunningEventCountButton>(PREFAB_PATH);
            RunningEventCountButton menu = GameObject.Instantiate(prefab);
            menu.transform.SetParent(parent, false);
			// This must run before any setter, because _RefreshUI_Sprite reads _Button.
			menu._SetupComponents();
            return menu;
		}

		public void Setup(Data.MenuGetGlobalStateReceive menuData = null)
		{
			this._OnUpdate = this._OnUpdate_Idle;
			if (menuData != null)
			{
				Data.RunningEventState runningEventState = menuData.running_event_state;
				// The server's type goes through int into the enum; any value other than Claming
				// or Synthesis reaches the default case and hides the button.
				this._RunningEventType = (RunningEventType)(int)runningEventState.event_type;
				this._RunningEventId = runningEventState.event_id;

                switch (this._RunningEventType)
                {
                    case RunningEventType.Claming:
                        {
                            this.gameObject.SetActive(true);

                            this._Sprite = this._SpriteV2_CanHarvest;
                            this._Text = string.Empty;
                        }
                        break;

                    case RunningEventType.Synthesis:
                        {
                            this.gameObject.SetActive(true);

                            // total_score is used as remaining minutes: 90 sets the goal 90
                            // minutes from now and the label "90".
                            if (0u < runningEventState.total_score)
                            {
                                this._Sprite = this._SpriteV2_CannotHarvest;
                                this._Text = runningEventState.total_score.ToString("N0");
                                this._GoalTime = DateTime.Now.AddMinutes((double)runningEventState.total_score);
                                this._OnUpdate = this._OnUpdate_Synthesis;
                            }
                            else
                            {
                                this._Sprite = this._SpriteV2_CanHarvest;
                                this._Text = string.Empty;
                            }
                        }
                        break;

                    default:
                        {
                            this.gameObject.SetActive(false);
                        }
                        break;
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        // ------------------------------

        void _SetupComponents()
		{
			_Button = this.GetComponent<UIButton>();

			UIButton button = _Button;
			if (button == null) { return; }
			button.SetOnClickMethod(_OnClickButton);
		}

		void _OnUpdate_Idle() { }

		void _OnUpdate_Synthesis()
		{
			DateTime now = System.DateTime.Now;
			if (now < this._GoalTime)
			{
				TimeSpan diff = this._GoalTime - now;
				// "N0" rounds to whole minutes with group separators, so 89.6 minutes left shows
				// "90".
				this._Text = diff.TotalMinutes.ToString("N0");
			}
			else
			{
				// At the goal the label is cleared, the harvest sprite is set and the delegate is
				// switched to idle, so this branch runs only once.
				this._Text = string.Empty;
				this._Sprite = this._SpriteV2_CanHarvest;
				this._OnUpdate = this._OnUpdate_Idle;
			}
		}

		void _OnClickButton()
		{
			// Click has no default handler, so it is null until someone subscribes.
			if (this.Click == null) { return; }

			this.Click(this._RunningEventType, this._RunningEventId);
		}

		void _RefreshUI_Text()
		{
			if (this._label != null)
			{
				this._label.text = this.__Text;
			}
		}

		void _RefreshUI_Sprite()
		{
			if (this._Button != null)
			{
				// The button's normal sprite and the shown UI2DSprite both change, and the sprite
				// is then resized to pixel size with its collider matched.
				this._Button.normalSprite2D = this.__Sprite;
			}

			if (this._sprite != null)
			{
				this._sprite.sprite2D = this.__Sprite;
				this._sprite.MakePixelPerfect();
				this._sprite.ResizeCollider();
			}
		}
	}
}
