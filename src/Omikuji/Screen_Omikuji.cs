/*
 * Runs the daily fortune screen: Init wires the buttons by child name, hooks the end of the
 * animation and asks OmikujiDownLoader for today's state. Drawing disables the buttons and
 * requests a draw, and a successful reply plays the animation. OnFinishAnimation then shows the
 * result and, when coins were gained, updates the currency bar and opens a coin popup one second
 * later. SetView switches between the not-yet-drawn layout and the result layout and stores the
 * data for the note scene.
 */
using UnityEngine;

using Common;
using Common.Purchase;
using Data;

namespace Omikuji {
/// <summary>
/// おみくじ画面
/// </summary>
public class Screen_Omikuji : ViewBase {

    private OmikujiDownLoader   omikujiDownLoader;
    private View_Omikuji_Result omikujiResult;

    private UILabel             inarinWordLabel;

    private UIButton            omikujiButton;
    private UIButton            noteButton;
    private UIButton            closeButton;

    private AnimationController_SpriteStudio animController;

    #region ライフサイクル
    private void Start()
    {
        Debug.Log( "Start" );

        CurrencyBar.SharedInstance.ViewMode = BarViewMode.Hide;

        Init();
    }
    #endregion
    #region 初期化
    public void Init()
    {
        // ボタン登録
        EventDelegate.Add((omikujiButton = GetScript<UIButton>("OmikujiButton")).onClick, OnClickOmikuji);
        EventDelegate.Add((noteButton    = GetScript<UIButton>("NoteButton"   )).onClick, OnClickNote);
        // CloseButton and BackButton both lead to OnClickBack.
        EventDelegate.Add((closeButton   = GetScript<UIButton>("CloseButton"  )).onClick, OnClickBack);
        EventDelegate.Add( GetScript<UIButton>( "BackButton"  ).onClick, OnClickBack );
        EventDelegate.Add( GetScript<UIButton>( "HelpButton"  ).onClick, OnClickHelp );

        // パネル取得
        inarinWordLabel   = GetScript<UILabel>( "InarinWordLabel" );
        omikujiResult     = GetScript<View_Omikuji_Result>( "View_Omikuji_Result" );
        animController    = GetScript<AnimationController_SpriteStudio>( "PanelAnimation" );
        animController.OnFinishAnim += OnFinishAnimation;

        // Its callback OmikujiInfoGetDone builds the first view.
        omikujiDownLoader = gameObject.GetOrAddComponent<OmikujiDownLoader>();
	    omikujiDownLoader.OmikujiInfoGet(this.OmikujiInfoGetDone);  // おみくじ情報取得
    }

    // ダウンロード完了
    void OmikujiInfoGetDone( OmikujiGetReceive res )
    {
        if( res.result == StaticManager.WWW_STATUS_SUCCESS ) {
            GetScript<CLife2DSpriteAnimation>( "InarinSprite" ).PlayStartNPC( res.npc_data, null );
            SetView( res.omikuji_data, res.speech );
            // The fade-out runs only on success; a failed load shows just the message popup.
            LoadingManager.Instance.FadeOut( null );
        }
        else {
            Common.Popup.Show( res.message, PopupType.OK );
        }
    }

    // おみくじを引いた
    void OmikujiDrawExecuteDone( OmikujiDrawExecuteReceive res )
    {
        if( res.result != StaticManager.WWW_STATUS_SUCCESS ) {
            Common.Popup.Show( res.message, PopupType.OK );
            // Buttons are re-enabled only on failure; on success they stay off until the animation
            // and any coin popup have finished.
            IsEnableButton = true;
            return;
        }
        // Activates the animation object; its OnFinishAnim event leads to OnFinishAnimation, which
        // reads the reply the downloader has just stored.
        animController.gameObject.SetActive( true );
    }

    // Viewを切り替える
    void SetView( OmikujiData omikujiData, string speech = "" )
    {
        // ノート画面遷移に渡すおみくじデータをセットした
        Note.ToNoteSceneParam.data = new Note.NoteParamOmikuji( omikujiData );

        // NOT_YET shows the prompt and only the draw button; any other id shows the result view
        // with the note and close buttons, and an empty speech is replaced by SPEECH_ALREADY.
        if( omikujiData.result_id == OmikujiDefine.ID_RESULT_NOT_YET )
        {
            inarinWordLabel.text = OmikujiDefine.SPEECH_NOT_YET;
        }
        else
        {
            omikujiResult.Init(omikujiData);
            if( speech == string.Empty ) {
                speech = OmikujiDefine.SPEECH_ALREADY;
            }
            inarinWordLabel.text = speech;
        }
        omikujiResult.gameObject.SetActive ( omikujiData.result_id != OmikujiDefine.ID_RESULT_NOT_YET );
        omikujiButton.gameObject.SetActive( omikujiData.result_id == OmikujiDefine.ID_RESULT_NOT_YET );
        noteButton.gameObject.SetActive( omikujiData.result_id != OmikujiDefine.ID_RESULT_NOT_YET );
        closeButton.gameObject.SetActive( omikujiData.result_id != OmikujiDefine.ID_RESULT_NOT_YET );
    }

    #endregion

    #region ボタンイベント
    void OnClickBack()
    {
        // Returning to the garden sets its boot mode before the previous scene loads.
        if( CLifeSceneManager.RootSceneName == "Garden" ) {
            StaticManager.gardenBoot = Garden.BootMode.Inarin;
        }

        // ノート画面遷移に渡すおみくじデータをnullにする
        Note.ToNoteSceneParam.data = null;

        LoadingManager.Instance.FadeIn( () => {
            CLifeSceneManager.LoadPrevScene();
        } );
    }

    void OnClickOmikuji()
    {
        Debug.Log("おみくじ実行");

        // Disabled here so a second draw cannot be requested; the buttons come back in
        // OmikujiDrawExecuteDone on failure, or after the animation otherwise.
        IsEnableButton = false;

        // 占った場合モーションする
        // おみくじを実行する
        omikujiDownLoader.OmikujiDrawExecute(this.OmikujiDrawExecuteDone);
    }

    void OnClickNote()
    {
        LoadNoteScene();
    }

    void OnClickHelp()
    {
        Common.Popup.Show( "占いは1日1回です。\n０：００を過ぎるまでは\n同じ結果が表示されます。", PopupType.OK );
    }

    void LoadNoteScene()
    {
        LoadingManager.Instance.FadeIn( () => {
            CLifeSceneManager.LoadScene( "Note" );
        } );
    }

    #endregion

    // 演出終了
    void OnFinishAnimation()
    {
        animController.gameObject.SetActive( false );
        if( omikujiDownLoader.omikujiDrawExecuteReceive.coin_gain_data != null ) {
            Debug.Log( "CoinGainData:exist" );
            CurrencyBar.SharedInstance.UpdateFrom( omikujiDownLoader.omikujiDrawExecuteReceive.coin_gain_data, false, null );
            // GainCoinPopup is called by name after one second, so renaming that method breaks
            // this call; the buttons stay disabled until it runs.
            Invoke( "GainCoinPopup", 1f );
        }
        else {
            IsEnableButton = true;
        }
        SetView( omikujiDownLoader.omikujiDrawExecuteReceive.omikuji_data, omikujiDownLoader.omikujiDrawExecuteReceive.speech );
    }

    // コイン獲得ポップアップ
    void GainCoinPopup()
    {
        View_GainCoinPopup.Create( "おみくじを引いて\nコインを獲得しました。", (int)omikujiDownLoader.omikujiDrawExecuteReceive.coin_gain_data.gain_count, null );
        IsEnableButton = true;
    }
}
}
