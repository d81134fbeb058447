/*
 * Shows a pop-up announcing a number of coins gained for a named act. Create loads the prefab,
 * fills the two labels, wires the close button and plays an opening animation, with buttons
 * disabled until it ends. Closing plays the closing animation and only then calls the optional
 * didClose; the pop-up does not destroy itself.
 */
namespace Common
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/**
	 * @brief	コイン獲得ポップアップのView
	 */
	public class View_GainCoinPopup : ViewBase
	{
		Action	m_didClose;

		/**
		 * @brief	生成
		 */
		public static View_GainCoinPopup
		Create( string textAct, int coin, Action didClose = null )
		{
			GameObject obj	= GameObjectEx.LoadAndCreateObject("Prefabs/Common/View_GainCoinPopup");
			View_GainCoinPopup script	= obj.GetOrAddComponent<View_GainCoinPopup>();
			script.InitInternal( textAct, coin, didClose );
			return script;
		}

		/**
		 * @brief	初期化
		 */
		void
		InitInternal( string textAct, int coin, Action didClose )
		{
			m_didClose	= didClose;

			// アクト名
			this.GetScript<UILabel>("LabelAct").text		= textAct;
			this.GetScript<UILabel>("LabelItemName").text	= "コイン" + "\n" + "×" + coin.ToString();
			
			// おｋ
			this.GetScript<UIButton>("BtnClose").SetOnClickMethod( DidTapClose );


			// アニメ再生
			this.IsEnableButton	= false;
			this.PlayAnimation( "anim_pop_open", delegate(){
				this.IsEnableButton	= true;
			});
		}

		/**
		 * @brief	棄却
		 */
		void
		DidTapClose()
		{
			this.PlayAnimation( "anim_close_pop", delegate(){
				if( m_didClose != null ){
					m_didClose();
				}
			});
		}

		void
		PlayAnimation( string name, Action didEnd )
		{
			this.StartCoroutine( PlayAnimationProc( name, didEnd ) );
		}

		/**
		 * @brief	アニメーション再生
		 */
		IEnumerator
		PlayAnimationProc( string name, Action didEnd )
		{
			var anim	= this.GetComponent<Animation>();
			anim.Play( name );
			// The one-frame yield gives the Animation time to start before isPlaying is polled.
			yield return null;

			// isPlaying is polled once per frame, so didEnd runs on the first frame after the clip
			// stops.
			while( anim.isPlaying ){
				yield return null;
			}

			didEnd();
		}
	}
}
