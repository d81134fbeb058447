using System;
using UnityEngine;
using Common;

namespace Option
{
	/// <summary>
	/// The Option scene's root: the settings menu, whose buttons open the View_Option_* screens
	/// (their back button shows the menu again); the loading state and the popups' parent for them.
	/// Arriving after a block, it opens the block list.
	/// </summary>
	public class OptionMenuHelper : ViewBase
	{
		public static OptionMenuHelper SharedInstance { get; private set; }

		public GameObject PopupRootObject;

		GameObject m_menu;
		GameObject m_loading;

		public bool IsLoading
		{
			set { m_loading.SetActive(value); }
		}

		/// <summary>
		/// The button sounds of the scene follow the saved SE volume.
		/// </summary>
		public void SyncVolumeSE()
		{
			SetVolumeSE(PlayerPrefs.GetFloat("SEVolume", 1.0f));
		}

		public void SetVolumeSE(float volume)
		{
			foreach (UIPlaySound sound in GetComponentsInChildren<UIPlaySound>(true))
			{
				sound.volume = volume;
			}
		}

		void Awake()
		{
			SharedInstance = this;
			m_menu = GetScript<UIWidget>("MenuWidget").gameObject;
			m_loading = GetScript<UIWidget>("Loading").gameObject;
			m_loading.SetActive(false);
		}

		void OnDestroy()
		{
			if (SharedInstance == this) SharedInstance = null;
		}

		void Start()
		{
			SetMenu("SoundButton", () => Open<View_Option_Sound>());
			SetMenu("PushButton", () => Open<View_Option_Push>());
			SetMenu("RandomVisitButton", () => Open<View_Option_RandomVisit>());
			SetMenu("StepCountButton", () => Open<View_Option_StepCount>());
			SetMenu("BlockListButton", () => Open<View_Option_BlockList>());
			SetMenu("HistoryButton", () => Open<View_Option_History>());
			SetMenu("PassbookGemButton", () => Open<View_Option_PassbookGem>());
			SetMenu("PassbookTicketButton", () => Open<View_Option_PassbookTicket>());
			SetMenu("LoginInfoButton", () => Open<View_Option_LoginInfo>());
			SetMenu("InquiryButton", () => Open<View_Option_Inquiry>());
			SetMenu("RuleButton", () => Open<View_Option_Text>().SetRuleAndMannerText());
			SetMenu("ExitButton", () => LoadingManager.Instance.FadeIn(CLifeSceneManager.LoadTopScene));
			SyncVolumeSE();

			if (BlocklistFlag.blockFlag == 1)
			{
				// The block list fades the loading screen out once it has loaded.
				m_menu.SetActive(false);
				Make<View_Option_BlockList>().CreteViewForBoot(DidBack);
			}
			else
			{
				LoadingManager.Instance.FadeOut(null);
			}
		}

		void SetMenu(string button, Action open)
		{
			SetButtonMsg("MenuWidget/" + button, open);
		}

		T Open<T>() where T : ViewBase, IViewOption
		{
			m_menu.SetActive(false);
			T view = Make<T>();
			view.CreateView(DidBack);
			return view;
		}

		T Make<T>() where T : ViewBase, IViewOption
		{
			T prefab = Resources.Load<T>("Prefabs/Option/" + typeof(T).Name);
			return NGUITools.AddChild(gameObject, prefab.gameObject).GetComponent<T>();
		}

		void DidBack()
		{
			m_menu.SetActive(true);
		}
	}
}
