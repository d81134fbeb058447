/*
 * Instantiates the top-right menu prefab, wires its settings and information buttons to scene
 * changes, and creates a RunningEventCountButton inside its container. UpdateBadge compares the
 * server's notice id list with the ids stored in PlayerPrefs under NoticeShowData and shows the
 * "N" badge when any server id has not been stored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common
{
	public class RightTopMenu : MonoBehaviour
	{
		private const string _PREFAB_PATH = "Prefabs/Common/Menu/RightTopMenu";

		[SerializeField] private UIButton _settingsButton;
		[SerializeField] private UIButton _informationButton;
		[SerializeField] private UILabel _informationBadge;
		[SerializeField] private GameObject _runningEventCountButtonContainer;

		/// <summary>
		/// Created once in _SetupComponents during Show; callers reach it here to call Setup and
		/// subscribe to Click.
		/// </summary>
		public RunningEventCountButton RunningEventCountButton { get; private set; }

		public static RightTopMenu Show(Transform parent)
		{
            RightTopMenu prefab = Resources.Load<RightTopMenu>(_PREFAB_PATH);
            RightTopMenu menu = GameObject.Instantiate(prefab);
            menu.transform.SetParent(parent, false);
			menu._SetupComponents();
            return menu;
		}

		public void UpdateBadge(Data.MenuGetGlobalStateReceive menuData)
		{
			Data.InfoState infoState = menuData.info_state;
			// The stored string is read as '/'-separated entries whose id comes before the first
			// ':'; for example "12:a/15:b" gives the ids 12 and 15.
			string localNoticeShowDataStr = PlayerPrefs.GetString("NoticeShowData", string.Empty);
			if (string.IsNullOrEmpty(localNoticeShowDataStr))
			{
				// With nothing stored, the badge shows whatever the server list holds, even when
				// that list is empty.
				_informationBadge.gameObject.SetActive(true);
				_informationBadge.text = "N";
			}
			else
			{
				HashSet<string> localNoticeShowDataSet = new HashSet<string>();
				string[] localBannerData = localNoticeShowDataStr.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
				foreach (string bannerDataStr in localBannerData)
				{
					string[] splitBannerDataStr = bannerDataStr.Split(':');
					localNoticeShowDataSet.Add(splitBannerDataStr[0]);
				}

				bool isDisplayBadge = false;
				// The loop stops at the first server id missing from the local set; for server ids
				// 12 and 20 against stored 12 and 15, it finds 20 and shows the badge.
				foreach (string notice_id in infoState.info_id_list)
				{
					bool isNewBanner = !localNoticeShowDataSet.Contains(notice_id);
					if (false == isNewBanner) { continue; }

					isDisplayBadge = true;
					break;
				}

				_informationBadge.gameObject.SetActive(isDisplayBadge);
				_informationBadge.text = isDisplayBadge ? "N" : string.Empty;
			}
		}

		void _SetupComponents()
		{
			// If the container is unassigned, the null-conditional passes a null parent and the
			// button is placed at the scene root.
			this.RunningEventCountButton =
				Common.RunningEventCountButton.Show(_runningEventCountButtonContainer?.transform);

			if (_settingsButton != null)
			{
				_settingsButton.SetOnClickMethod(_OnClickSettingsButton);
			}

			if (_informationButton != null)
			{
				_informationButton.SetOnClickMethod(_OnClickInformationButton);
			}
		}

		void _OnClickSettingsButton()
		{
			this._LoadScene("Option");
		}

		void _OnClickInformationButton()
		{
			this._LoadScene("Notice");
		}

		void _LoadScene(string sceneName)
		{
			// The scene loads only in the fade-in completion callback, after the loading overlay
			// is shown.
			SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
			{
				CLifeSceneManager.LoadScene(sceneName);
			});
		}
	}
}
