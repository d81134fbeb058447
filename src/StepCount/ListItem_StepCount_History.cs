/*
 * Fills one row of the pedometer history list from a DateAndStepCount. Init looks up the frame
 * sprite and the labels by child name. SetData then writes the date, step count, calories,
 * distance and coins. Unless bNote is true, it also binds the note button to OnClickNote with this
 * row's data. A click opens the Note scene. For today's row, it first reports current steps to the
 * server and shows any coin and reward popups. The shared panel's modal is enabled on the click
 * and disabled just before the scene load.
 */
using System;
using UnityEngine;
using Common;
using StepCount;
using Valralix.StepCount;


namespace StepCount
{
	/// <summary>
	/// 歩数計ヒストリーのリストアイテム
	/// </summary>
	public class ListItem_StepCount_History : ViewBase , ScrollListItem.IScrollListItem
	{
		// スクロールの高さ取得用の変数
		UISprite m_frame;

		#region 日時・歩数等の出力

		//日時
		private UILabel m_dateLabel;
		private UILabel m_stepCountLabel;
		//カロリー
		private UILabel m_calorieLabel;
		//距離
		private UILabel m_distanceLabel;
		//コイン
		private UILabel m_coinLabel;
		
		private UIButton m_noteButton;

		//高さ
		public int ListItemHeight { get { return m_frame.height; } }
		//オブジェクトの取得
		public GameObject ListItemGameObject { get { return this.gameObject; } }
		//歩数表示形式(True:赤字 / False:黒)
		public bool StepCountLabelRed{set{
			//条件
			if( value == true){
				//赤字
				m_stepCountLabel.color = "eb5f5f".ToColor();
			}else{
				//黒
				m_stepCountLabel.color = "383c3c".ToColor();
			}
		}}
		#endregion

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="bNote">TRUEの場合ページ用</param>
		public void Init( DateAndStepCount data , bool bNote = false){
			this.gameObject.SetActive(true);
			//サイズ取得
			m_frame = GetComponent<UISprite>();
			//日時
			m_dateLabel = GetScript<UILabel>( "DateLabel");
			m_stepCountLabel = GetScript<UILabel>( "StepCountLabel");
			//カロリー
			m_calorieLabel = GetScript<UILabel>( "CalorieLabel");
			//距離
			m_distanceLabel = GetScript<UILabel>( "DistanceLabel");
			//コイン
			m_coinLabel = GetScript<UILabel>( "CoinLabel");
			//ノートボタン
			if( bNote == false ){
				// The button is looked up only for list rows. With bNote true it stays null, and
				// SetData skips it on the same flag.
				m_noteButton = GetScript<UIButton>( "ToNoteButton");
			}
			// SetData needs the labels found above, so it must come after the lookups.
			SetData( data , bNote);
		}

		/// <summary>
		/// 各パーツへのデータ出力処理.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="bNote">TRUEの場合ページ用</param>
		private void SetData( DateAndStepCount data , bool bNote){

			m_dateLabel.text = StepCountTimeLabel.ListItemDate(data.date);
			m_stepCountLabel.text = data.step.ToString("N0") + " 歩";
			// Calories and distance are derived from the step count by the manager rather than
			// taken from the data.
			m_calorieLabel.text = Valralix.StepCount.StepCountManager.SharedInstance.GetKcalBurned(data.step).ToString("N1");
			m_distanceLabel.text = Valralix.StepCount.StepCountManager.SharedInstance.GetKmDistance(data.step).ToString("N1");
			m_coinLabel.text = data.coin.ToString("N0");

			if( bNote == false ){
				// Clearing first keeps a reused row from also firing OnClickNote with data from an
				// earlier SetData call.
				m_noteButton.onClick.Clear();
				//ノートクリック
				EventDelegate cbNote = new EventDelegate(this, "OnClickNote");
				// The delegate is bound by method name, and parameters[0] maps to the single
				// DateAndStepCount argument, so the click passes this row's data.
				cbNote.parameters[0].value = data;
				EventDelegate.Add( m_noteButton.onClick, cbNote );
			}
		}
		
		/// <summary>
		/// クリックしたら
		/// </summary>
		private void OnClickNote( DateAndStepCount data ){
			StepCount_Panel_Object.SharedInstance.modal.IsEnable = true;
			// 本日だったらコイン獲得などの処理を行う
			Action<DateAndStepCount> startAction=(DateAndStepCount _data) => {
				LoadingManager.Instance.FadeIn(()=>{
					StepCount_Panel_Object.SharedInstance.modal.IsEnable = false;
					Note.ToNoteSceneParam.data = new Note.NoteParamStepCount(_data);
					CLifeSceneManager.LoadScene("Note");
				});
			};

			// Only today's row is refreshed. The note then gets the callback's `today` value, with
			// the latest steps, instead of the row's stored data.
			if( data.date == GameTime.SharedInstance.Today){
				StepCountManager.SharedInstance.GetToToday(today=>{
					StepCountRequest.SharedInstance.RequestUpdateStepCount((resItem,resCoin)=>{
						// The popups chain coin first, then rewards, then the scene load. Either
						// part of the response may be null, and with both null the scene loads
						// directly.
						if( resCoin == null && resItem == null ){ startAction(today); return; }
						if( resCoin == null ){
							View_WalkRewardPopup.Create(resItem, ()=>{
								startAction(today);
							});
						}else{
							View_GainCoinPopup.Create("歩数計で\nコインを獲得しました", (int)resCoin.gain_count, ()=>{
								if( resItem == null ){ startAction(today); return; }
								View_WalkRewardPopup.Create(resItem, ()=>{
									startAction(today);
								});
							});
						}
					});
				});
			}else{
				startAction(data);
			}
		}
	}
}
