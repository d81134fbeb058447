/*
 * Builds a scrollable list of garden animals, creating one list-item prefab per sprite/NPC-data
 * pair, and routes close, help and visit taps to caller-supplied callbacks. Awake caches and hides
 * the help panel, and Init relies on that reference. On the first opening, Init shows the help
 * panel and records a PlayerPrefs flag so later openings start with it hidden. A visit tap on any
 * list item unloads all asset bundles before the NPC id is passed up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;
using Config;
using Common;

namespace Garden
{
	public class View_GardenAnimalList : ViewBase
	{
		[SerializeField]
		private UIGrid grid;

		private GameObject m_goHelpPanel;

		private Action m_didClose;
		private Action<string> m_didTapVisit;

		public void Init(List<KeyValuePair<Sprite, NpcData>> dataList, Action didClose, Action<string> didTapVisit)
		{
			m_didClose = didClose;
			m_didTapVisit = didTapVisit;

			CreateList(dataList);
			// UI Event
			EventDelegate.Add(GetScript<UIButton>("BtnClose").onClick, DidTapBack);
			EventDelegate.Add(GetScript<UIButton>("BtnHelp").onClick, DidTapHelp);
			EventDelegate.Add(GetScript<UIButton>("HelpBackButton").onClick, DidTapCloseOrBackHelp);
			EventDelegate.Add(GetScript<UIButton>("HelpExitButton").onClick, DidTapCloseOrBackHelp);
			// チュートリアルフラグチェック
			if (!PlayerPrefs.HasKey(GardenDefine.PPKEY_TUTORIAL_CHECK_ANIMAL_LIST))
			{
				// Shown only while the PlayerPrefs key is absent; setting it right away makes this
				// a one-time tutorial per device.
				m_goHelpPanel.gameObject.SetActive(true);
				PlayerPrefs.SetInt(GardenDefine.PPKEY_TUTORIAL_CHECK_ANIMAL_LIST, 1);
			}
		}

		/// <summary>
		/// リスト要素作成
		/// </summary>
		private void CreateList(List<KeyValuePair<Sprite, NpcData>> dataList)
		{
			foreach (var item in dataList)
			{
				// Each item is parented under the grid so the grid can lay it out; an empty list
				// simply produces an empty grid.
				GameObject go = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/ListItem_GardenAnimalList", grid.gameObject);
				ListItem_GardenAnimalList com = go.GetOrAddComponent<ListItem_GardenAnimalList>();
				com.Init(item.Key, item.Value, CallBackDidTapVisit);
			}
			// Reposition runs once after every child exists, and the scroll view is then reset so
			// the list starts at its top.
			grid.Reposition();
			GetScript<UIScrollView>("Scroll View").ResetPosition();
		}

		#region UIEvent
		// おにわに行く時のコールバック
		private void CallBackDidTapVisit(string strNpcId)
		{
			// All asset bundles are released before the visit callback runs, so nothing loaded for
			// this list stays cached.
			AssetBundleLoader.SharedInstance.AllAssetUnload();
			if (m_didTapVisit != null)
			{
				m_didTapVisit(strNpcId);
			}
		}

		// ボタン実行：もどる
		private void DidTapBack()
		{
			if (m_didClose != null)
			{
				m_didClose();
			}
		}

		// ボタン実行：ヘルプ
		private void DidTapHelp()
		{
			m_goHelpPanel.gameObject.SetActive(true);
		}

		// ボタン実行：ヘルプ閉じる・戻る
		private void DidTapCloseOrBackHelp()
		{
			m_goHelpPanel.gameObject.SetActive(false);
		}
		#endregion

		private void Awake()
		{
			// HELPパネル
			m_goHelpPanel = GetScript<UIWidget>("PanelHelp").gameObject;
			m_goHelpPanel.SetActive(false);
		}
	}
}
