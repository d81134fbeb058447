using UnityEngine;

namespace Common
{
	/// <summary>
	/// The left menu of Home and Room: the quest button with the count of quests whose rewards
	/// wait, the quest panel naming the quest to do next, and the special menu's banners.
	/// </summary>
	public class LeftMenu : MonoBehaviour
	{
		private const string _PREFAB_PATH = "Prefabs/Common/Menu/LeftMenu";

		[SerializeField] private UIButton _questButton;
		[SerializeField] private UILabel _questBadge;
		[SerializeField] private GameObject _panelQuest;
		[SerializeField] private UILabel _panelQuestLabel;
		[SerializeField] private GameObject _specialMenuContainer;

		public SpecialMenu SpecialMenu { get; private set; }

		public static LeftMenu Show(Transform parent)
		{
			LeftMenu prefab = Resources.Load<LeftMenu>(_PREFAB_PATH);
			LeftMenu menu = Instantiate(prefab);
			menu.transform.SetParent(parent, false);
			menu.SpecialMenu = SpecialMenu.Show(menu._specialMenuContainer.transform);
			menu._questButton.SetOnClickMethod(menu._OnClickQuestButton);
			return menu;
		}

		public void Update_Quest(Data.MenuGetGlobalStateReceive menuData)
		{
			uint count = menuData.quest_state != null ? menuData.quest_state.achieved_quest_count : 0u;
			_questBadge.gameObject.SetActive(0 < count);
			_questBadge.text = Mathf.Min((int)count, 99).ToString();
		}

		public void Update_PanelQuest(Data.MenuGetGlobalStateReceive menuData)
		{
			string name = menuData.quest_state != null ? menuData.quest_state.open_quest_name : null;
			_panelQuest.SetActive(!string.IsNullOrEmpty(name));
			_panelQuestLabel.text = name ?? string.Empty;
		}

		private void _OnClickQuestButton()
		{
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => CLifeSceneManager.LoadScene("Quest"));
		}
	}
}
