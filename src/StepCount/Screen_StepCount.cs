/*
 * Sets up the pedometer screen on Start. It hides the currency bar, initialises the panel, shows a
 * random speech line, wires the back, help and tab buttons, and asks the step manager for today's
 * steps. The history and graph views are found and initialised only in TodayCallBack, so the tab
 * handlers use them only after that callback has run. On the first visit the help popup opens
 * automatically, tracked by a PlayerPrefs key. It is created once and later only reactivated.
 */
using UnityEngine;
using System;
using Valralix.StepCount;
using Common;
using Common.Purchase;

namespace StepCount
{
	/// <summary>
	/// 歩数計画面
	/// </summary>
	public class Screen_StepCount : ViewBase {
		View_SlideScrollPop m_helpView;
		View_StepCount_History viewHistory;
		View_StepCount_Graph viewGraph;
		DateAndStepCount m_today;

		#region 初期化処理

		private void Start() {

			CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;
			//初期化処理を呼ぶ
			Init();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init() {

			// The panel is initialised before anything else here, since the tab handlers use its
			// shared modal.
			GetComponent<StepCount_Panel_Object>().Init();
			//のき下のテキストランダム
			GetScript<UILabel>("Speech").text = StepCount_Define.RANDOM_SPEECH_PURIN[UnityEngine.Random.Range(0, 7)];
			//BackBtn
			EventDelegate.Add(GetScript<UIButton>("SceneBackButton").onClick, OnClickBack);

			EventDelegate.Add(GetScript<UIButton>("HelpButton").onClick, OnClickHelp);

			//タブボタンをコールバックように設定
			this.SetButtonMsg("HistoryTab", OnClickHistoryTab);
			this.SetButtonMsg("GraphTab", OnClickGraphTab);

			//歩数計の起動
			StepCountManager.SharedInstance.GetToToday(TodayCallBack);

			//ヘルプ表示（初回）
			if (!PlayerPrefs.HasKey("TUTORIAL_CHECK_STEPCOUNT")) {
				OnClickHelp();
				// The key is written after the help opens, so the automatic help shows only until
				// this key exists in PlayerPrefs.
				PlayerPrefs.SetInt("TUTORIAL_CHECK_STEPCOUNT", 1);
			}
		}

		/// <summary>
		/// 本日歩数確定後のコールバック
		/// </summary>
		private void TodayCallBack(DateAndStepCount info) {

			// The views are looked up only once today's count is known, so they can be initialised
			// with it.
			viewHistory = GetComponentInChildren<View_StepCount_History>();
			viewGraph = GetComponentInChildren<View_StepCount_Graph>();
			viewHistory.Init(info);
			viewGraph.Init(info);
			//リストページを表示する
			viewHistory.Show();
			// The graph starts hidden, which makes the history list the initial page.
			viewGraph.gameObject.SetActive(false);
		}

		#endregion

		#region ボタン押下時の処理

		/// <summary>
		/// 戻るボタンを押したとき、
		/// </summary>
		private void OnClickBack() {
			LoadingManager.Instance.FadeIn(CLifeSceneManager.LoadPrevScene);
		}

		/// <summary>
		/// TOPへ戻るボタンを押したとき
		/// </summary>
		private void OnClickExit() {
			LoadingManager.Instance.FadeIn(CLifeSceneManager.LoadTopScene);
		}

		/// <summary>
		/// ヘルプ画面を開く。
		/// </summary>
		private void OnClickHelp() {
			// The popup is created once and cached. Later clicks reactivate the same object
			// instead of creating another.
			if (m_helpView == null) {
				bool isFull = false;
				m_helpView = View_SlideScrollPop.Create( StepCount_Define.HELP_VIEW_TITLE, StepCount_Define.HELP_VIEW_URL , null, isFull);
			} else {
				m_helpView.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// 歩数リストのボタンを押したとき
		/// </summary>
		private void OnClickHistoryTab() {
			// Each tab switch enables the shared modal first, before the target view is shown.
			StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
			viewGraph.gameObject.SetActive(false);
			viewHistory.gameObject.SetActive(true);
			viewHistory.Show();
		}

		/// <summary>
		/// グラフボタンを押したとき
		/// </summary>
		private void OnClickGraphTab() {
			StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
			viewHistory.gameObject.SetActive(false);
			viewGraph.gameObject.SetActive(true);
			viewGraph.Show(0);	// 週間で始める
		}
		#endregion
	}
}
