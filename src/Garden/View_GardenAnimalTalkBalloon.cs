/*
 * Animates a speech balloon above an animal sprite, cycling through its lines with NGUI tweens
 * whose alpha-finish callbacks alternate between showing and hiding. In normal mode, PlayForward
 * dequeues a line and arms PlayReverse on the upper alpha tween's finish, and PlayReverse arms
 * PlayForward in turn, giving an endless show/hide loop. In reward mode the reward speech is shown
 * once, faded out, and then a reward popup opens; when that popup closes, either the next-reward
 * callback runs or the balloon drops back into the normal loop. Every chain hangs off
 * m_tweenAlphaUp.onFinished, so clearing that list stops the loop.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using Data;
using System.Collections.Generic;
using Config;

namespace Garden
{
	public class View_GardenAnimalTalkBalloon : ViewBase
	{
		[SerializeField]
		private UI2DSprite animalSprite;

		/// <summary>
		/// Holds the lines still to be shown in this round and is refilled from m_speechList
		/// whenever it runs empty.
		/// </summary>
		private Queue<string> m_speechQueue = new Queue<string>();
		private NpcRewardReceiveExecuteReceive m_rewardItemData;
		private Sprite m_rewardSprite;

		private float m_delayStart;	// Tween 開始時の delay

		private string[] m_tmpSpeechList;
		private SpeechData[] m_speechList;

		private UISprite m_sptBalloonUp;
		private UISprite m_sptBalloonDown;

		// 再生後繰り返しの為に使用
		private TweenPosition m_tweenPositionUp;
		private TweenPosition m_tweenPositionDown;
		private TweenAlpha m_tweenAlphaUp;
		private TweenAlpha m_tweenAlphaDown;
		/// <summary>
		/// Kept as fields so the same delegate instances can later be removed with
		/// RemoveOnFinished.
		/// </summary>
		private EventDelegate m_delForward;
		private EventDelegate m_delReverse;
		
		private EventDelegate m_delRewardReverse;
		private EventDelegate m_delRewardFinish;

		private Action m_didCheckNextReward;

		/// <summary>
		/// Removing every alpha-up finish handler first stops any loop or reward chain left from a
		/// previous Init before the new mode starts.
		/// </summary>
		public void Init(SpeechData[] speechList, Action didCheckNextReward = null, NpcRewardReceiveExecuteReceive rewardData = null, Sprite sptReward = null)
		{
			gameObject.SetActive(true);
			m_tweenAlphaUp.onFinished.RemoveAll(e => true);
			m_speechQueue.Clear();

			m_speechList = speechList;
			m_didCheckNextReward = didCheckNextReward;
			UpdatePlayMode(rewardData, sptReward);
		}

		/// <summary>
		/// The reward popup's close also calls this with no arguments, which switches the balloon
		/// back to the normal talk loop.
		/// </summary>
		public void UpdatePlayMode(NpcRewardReceiveExecuteReceive rewardData = null, Sprite sptReward = null)
		{
			m_rewardItemData = rewardData;
			m_rewardSprite = sptReward;

			//報酬獲得モードかのチェック
			if (rewardData != null)
			{
				PlayForwardReward();
			}
			else
			{
				//報酬獲得モードでない場合はStart
				PlayStart(true);
			}
		}

		public void PlayStart(bool bFirst = false)
		{
			if (m_speechList == null || m_speechList.Length <= 0)
			{
				Debug.LogError("View_GardenAnimalTalkBalloon PlayStart Error!! : セリフリストが見つかりません.先にInitを呼び出し設定してください.");
				return;
			}

			// Only the first showing waits the start delay; calling with false starts with no
			// delay.
			m_delayStart = (bFirst) ? GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN : 0f;

			m_tweenAlphaUp.RemoveOnFinished(m_delForward);
			m_tweenAlphaUp.RemoveOnFinished(m_delReverse);

			// 値を初期化
			m_tweenPositionUp.ResetToBeginning();
			m_tweenPositionDown.ResetToBeginning();
			m_tweenAlphaUp.ResetToBeginning();
			m_tweenAlphaDown.ResetToBeginning();

			PlayForward();
		}

		/// <summary>
		/// With bImmediate false, the current tween finishes and then the object is deactivated;
		/// because the loop handlers were removed, no further line is shown.
		/// </summary>
		public void Stop(bool bImmediate = true)
		{
			// 念のためにイベントを消しておく
			m_tweenAlphaUp.onFinished.RemoveAll(e => true);

			if (bImmediate)
			{
				// 値を初期化
				m_tweenPositionUp.ResetToBeginning();
				m_tweenPositionDown.ResetToBeginning();
				m_tweenAlphaUp.ResetToBeginning();
				m_tweenAlphaDown.ResetToBeginning();

				// 即消し
				gameObject.SetActive(false);
			}
			else
			{
				// 表示終了後に消える様にしておく
				EventDelegate.Add(m_tweenAlphaUp.onFinished, () => { gameObject.SetActive(false); });
			}
		}

		// ON.
		private void PlayForward()
		{
			if (m_speechQueue.Count == 0)
			{
				CreateTalkQueue();
			}

			// Delayを設定
			SetDelayAllTween(m_delayStart);

			//吹き出しにセリフをセット
			SetBalloonText(m_speechQueue.Dequeue());

			// イベント補正
			m_tweenAlphaUp.RemoveOnFinished(m_delForward);
			// Arms the fade-out to start as soon as this fade-in finishes.
			m_tweenAlphaUp.onFinished.Add(m_delReverse);

			// 初期値を設定
			m_tweenPositionUp.PlayForward();
			// Each tween is set to play forward and then restarted from its start value, so a new
			// line always animates from the beginning.
			m_tweenPositionUp.ResetToBeginning();
			m_tweenPositionDown.PlayForward();
			m_tweenPositionDown.ResetToBeginning();
			m_tweenAlphaUp.PlayForward();
			m_tweenAlphaUp.ResetToBeginning();
			m_tweenAlphaDown.PlayForward();
			m_tweenAlphaDown.ResetToBeginning();
		}

		// OFF.
		private void PlayReverse()
		{
			// Delayを設定
			SetDelayAllTween(GardenDefine.VALUE_DELAY_REVERSE_BALLOON_TWEEN);

			// イベント補正
			m_tweenAlphaUp.RemoveOnFinished(m_delReverse);
			m_tweenAlphaUp.onFinished.Add(m_delForward);

			// 初期値を設定
			m_tweenAlphaUp.PlayReverse();
			m_tweenAlphaUp.ResetToBeginning();
			m_tweenAlphaDown.PlayReverse();
			m_tweenAlphaDown.ResetToBeginning();

			// The next forward pass uses the start delay again as the pause between lines.
			m_delayStart = GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN;
		}

		#region LogicMethod
		private void SetBalloonText(string textBase)
		{
			// Lines are split on "<br>" and rejoined with "\n". For example, "Hi<br>there" gives
			// two lines, so the height is 50 + 2*30 = 110 and the tail sits at y = -(110/2) - 3 =
			// -58 (integer division).
			string[] array = textBase.Split(new string[] { "<br>" }, StringSplitOptions.None);
			string text = string.Empty;
			for (int i = 0; i < array.Length; i++)
			{
				text = (i == 0) ? array[0] : text + "\n" + array[i];
			}

			var scriptLabel = GetScript<UILabel>("LabelBalloon");
			scriptLabel.text = text;
			// 動的に吹き出しが広がる
			m_sptBalloonUp.width = scriptLabel.width + 40;
			// おおよそのキャラの大きさ
			float delta = 20f;
			
			// Move
			m_tweenPositionUp.from = new Vector3(m_sptBalloonUp.width / 2f * -1f, -30f, 0f);
			m_tweenPositionUp.to = new Vector3(m_sptBalloonUp.width / 2f * -1f, delta, 0f);

			// 動的に吹き出しが広がる
			m_sptBalloonUp.height = 50 + (array.Length * 30);
			m_sptBalloonDown.transform.localPosition = new Vector3(0f, (m_sptBalloonUp.height / 2 * -1) - 3, 0f);

			// Move
			m_tweenPositionDown.from = new Vector3(m_sptBalloonDown.transform.localPosition.x, m_sptBalloonDown.transform.localPosition.y - 30f,
				m_sptBalloonDown.transform.localPosition.z);
			m_tweenPositionDown.to = new Vector3(m_sptBalloonDown.transform.localPosition.x, m_sptBalloonDown.transform.localPosition.y + delta,
				m_sptBalloonDown.transform.localPosition.z);

			//立ち絵の大きさを考慮して座標変更
			var vec = GardenDefine.POS_ANIMAL_ANIMAL;
			var scaleY = animalSprite.transform.localScale.y;
			// The balloon sits above the animal: its scaled sprite height plus half the balloon
			// height plus 15 is added to the base position.
			gameObject.transform.localPosition = new Vector3(vec.x,
				vec.y + animalSprite.height * scaleY + m_sptBalloonUp.height / 2 + 15f,
				vec.z);
		}

		private void SetDelayAllTween(float f)
		{
			m_tweenPositionUp.delay = f;
			m_tweenPositionDown.delay = f;
			m_tweenAlphaUp.delay = f;
			m_tweenAlphaDown.delay = f;
		}

		/// <summary>
		/// Groups consecutive entries that share the same sort value, shuffles each group by
		/// ordering on random GUIDs, and enqueues the groups in array order. For example, sorts
		/// [1,1,2] give the two sort-1 lines in random order, then the sort-2 line. Equal sort
		/// values that are not adjacent form separate groups.
		/// </summary>
		private void CreateTalkQueue()
		{
			var tmpList = new List<string>();
			// Indexing [0] is valid because PlayStart refuses an empty list before any call can
			// reach this.
			var sort = m_speechList[0].sort;
			
			foreach(var data in m_speechList)
			{
				if(sort == data.sort)
				{
					tmpList.Add(data.speech);
					continue;
				}
				else
				{
					foreach(var str in tmpList.OrderBy(i => Guid.NewGuid()))
					{
						m_speechQueue.Enqueue(str);
					}
				
					tmpList.Clear();
					sort = data.sort;
					tmpList.Add(data.speech);
					continue;
				}
			}

			foreach (var str in tmpList.OrderBy(i => Guid.NewGuid()))
			{
				m_speechQueue.Enqueue(str);
			}
		}

		#endregion

		#region RewardAnimation
		private void PlayForwardReward()
		{
			// Input is locked from the start of the reward animation until PlayFinishReward opens
			// the popup.
			LockInputManager.SharedInstance.IsLock = true;

			// Delayを設定
			SetDelayAllTween(GardenDefine.VALUE_DELAY_START_BALLOON_TWEEN);

			SetBalloonText(m_rewardItemData.speech);

			// イベント補正
			m_tweenAlphaUp.onFinished.Add(m_delRewardReverse);
			
			// 初期値を設定 報酬獲得モード用に別PlayForward
			m_tweenPositionUp.PlayForward();
			m_tweenPositionUp.ResetToBeginning();
			m_tweenPositionDown.PlayForward();
			m_tweenPositionDown.ResetToBeginning();
			m_tweenAlphaUp.PlayForward();
			m_tweenAlphaUp.ResetToBeginning();
			m_tweenAlphaDown.PlayForward();
			m_tweenAlphaDown.ResetToBeginning();
		}

		private void PlayReverseReward()
		{
			SetDelayAllTween(GardenDefine.VALUE_DELAY_REVERSE_BALLOON_TWEEN);

			// イベント補正
			m_tweenAlphaUp.RemoveOnFinished(m_delRewardReverse);
			m_tweenAlphaUp.onFinished.Add(m_delRewardFinish);

			// 初期値を設定 報酬獲得モード用に別Reverse
			m_tweenAlphaUp.PlayReverse();
			m_tweenAlphaUp.ResetToBeginning();
			m_tweenAlphaDown.PlayReverse();
			m_tweenAlphaDown.ResetToBeginning();
		}

		private void PlayFinishReward()
		{
			m_tweenAlphaUp.RemoveOnFinished(m_delRewardFinish);

			// The popup is created as a child of this balloon.
			GameObject go = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/View_GardenAnimalRewardPop", gameObject);
			var window = go.GetComponent<View_GardenAnimalRewardPop>();
			window.Init(m_rewardItemData, m_rewardSprite, () =>
			{
				if(m_didCheckNextReward != null)
				{
					m_didCheckNextReward();
				}
				else
				{
					UpdatePlayMode();
				}
			});

			LockInputManager.SharedInstance.IsLock = false;
		}
		#endregion RewardAnimation

		#region MonoBehaviourMethod
		void Awake()
		{
			// Tween 参照
			m_sptBalloonUp = GetScript<UISprite>("BalloonUp");
			m_sptBalloonDown = GetScript<UISprite>("BalloonDown");
			m_tweenPositionUp = GetScript<TweenPosition>("BalloonUp");
			m_tweenPositionDown = GetScript<TweenPosition>("BalloonDown");
			m_tweenAlphaUp = GetScript<TweenAlpha>("BalloonUp");
			m_tweenAlphaDown = GetScript<TweenAlpha>("BalloonDown");
			// Created once here and reused, because RemoveOnFinished needs the same instances that
			// were added.
			m_delForward = new EventDelegate(PlayForward);
			m_delReverse = new EventDelegate(PlayReverse);
			
			// Tween
			m_delRewardReverse = new EventDelegate(PlayReverseReward);
			m_delRewardFinish = new EventDelegate(PlayFinishReward);
		}
		#endregion
	}
}
