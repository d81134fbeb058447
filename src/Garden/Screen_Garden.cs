/*
 * Drives the garden island screen. It shows either the player's own island or a visited animal's
 * island, runs the tap-to-walk interactions, and hands off to other scenes. Awake resolves scene
 * references, and Init wires the buttons, the day/night visuals and the BGM. The InitData
 * coroutine then waits for both GardenData and the avatar to finish loading, and InitGeneralObject
 * picks the own-island or animal-island path from StaticManager.gardenBoot. Most taps disable the
 * HUD and start an avatar walk whose Hashtable names a CompleteTween* method, which then changes
 * scene or starts a coroutine that waits for both a motion and a server reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using Common;

namespace Garden
{
    public class Screen_Garden : ViewBase
    {
        // 現在の画面表示モード
        private enum ViewMode
        {
            /// <summary>
            /// Default is the home layout, with the watering, house, crop and menu buttons enabled.
            /// AnimalIsland moves the avatar and NPC to their visiting positions and swaps the menu
            /// for the home icon, as applied in ChangeViewMode.
            /// </summary>
            Default = 0,
            AnimalIsland = 1,
        }

        // 各種コンポーネント
        private ViewMode m_currentMode;
        /// <summary>
        /// Created inside InitData rather than Awake, so it is null until that coroutine starts.
        /// SetActiveHUD and the init methods guard against that, and every later server request and
        /// sprite load goes through this object.
        /// </summary>
        private GardenData m_data;

        // メニュー
        private MenuManager m_menu;

        // UI
        private View_GardenAnimalList m_viewAnimalList;
        private View_GardenAnimalTalkBalloon m_viewTalkBalloon;
        private View_PanelModal m_modal;
        private GemBar m_gemBar;
        private UserNameLabel m_userName;

        // テンポラリ変数
        private string m_currentAnimalStrId = string.Empty;
        /// <summary>
        /// Handshake flag for watering. The end of the watering walk and the water request's reply
        /// each flip it: whichever arrives first sets it true and returns, and the second restores
        /// the HUD and clears it back to false.
        /// </summary>
        private bool m_bReadyFinish = false;

        // 各ビューのUIRoot
        private GameObject m_goDayBG;           // 背景
        private GameObject m_goNightBG;           // 背景
        private GameObject m_goAvatarRoot;      // アバター
        private GameObject m_goMenuRoot;        // メニュー
        private GameObject m_goWater;           // じょうろ

        // 島
        private UISprite m_sptIsland;              // 動物島
        private UI2DSprite m_sptEventIsland;       // 植物島
        private UISprite m_sptHome;                // ホーム
        private UISprite m_sptTree;                // 木
        private UI2DSprite m_sptEventTree;         // 植物ツリー
        private UI2DSprite m_sptBtnPurchase;      // バルーン
        private UI2DSprite m_sptBalloonTime;      // 時間

        // 動物アニメーション制御コンポーネント
        private GardenAnimalAnimation m_animNpc;
        private CLife2DSpriteAnimation m_animCropEffect;

        // アバター
        private GardenAvatar m_myAvatar;

        /// <summary>
        /// Filled asynchronously by CreateEventOwnView. The harvest and reward pops receive
        /// whatever it holds at that moment, which stays null if the title sprite has not loaded or
        /// failed to load.
        /// </summary>
        private Sprite m_sptEventTitle = null;              // イベントタイトル

        // おみくじボックス
        private GameObject m_omikujiBox;

        // ダイエットボックス
        private GameObject m_mircoBox;

        //!
        //! private変数
        //!
        private Hashtable m_hashNPC;
        /// <summary>
        /// This table and the others beside it, m_hashNPC included, are built once in Init as walk
        /// parameters for m_myAvatar.SetAvatarWalk, each given the name of a CompleteTween* method
        /// below as its finish handler, so renaming one of those methods breaks the string link.
        /// m_hashMembersCnt and m_hashSynthesis also get HASH_KEY_ON_COMPLETE_DIG rewritten on each
        /// crop tap.
        /// </summary>
        private Hashtable m_hashWater;
        private Hashtable m_hashMembersCnt;
        private Hashtable m_hashSynthesis;
        private Hashtable m_hashHome;
        private Hashtable m_hashOmikuji;
        private Hashtable m_hashDiet;


        public Screen_Garden() {}

        /// <summary>
        /// Releases the GardenData and both animation components before the base class; m_data only
        /// exists once InitData has started.
        /// </summary>
        public override void Dispose ()
        {
            // 各インスタンスも不要になったときは、Disposeしましょう。

            // アニメーションを解放
            m_data.Dispose();
            m_animNpc.Dispose();
            m_animCropEffect.Dispose();

            // 親クラスのDispose
            base.Dispose ();
        }

        /// <summary>
        /// Must run after Awake has filled the references it uses. It wires every button at once,
        /// although the data arrives later through the InitData coroutine, which is started by
        /// name.
        /// </summary>
        public void Init()
        {
            // UI生成
            m_modal = View_PanelModal.Create();
            m_menu  = MenuManager.Show(m_goMenuRoot.transform);
            m_menu.CreateMenu(null);

            // The shared currency bar is hidden while this screen is shown; gem counts here are
            // read and written through m_gemBar.
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;

            // BGMの再生
            if (StaticManager.roomIsMyRoom)
            {
                // Four tracks are possible: own room or visited room, each with a day and a night
                // variant chosen by StaticManager.IsNight.
                BgmManager.Instance.Play(StaticManager.IsNight ? GardenDefine.NUM_BGM_HOME_NIGHT : GardenDefine.NUM_BGM_HOME, true, null);
            }
            else
            {
                BgmManager.Instance.Play(StaticManager.IsNight ? GardenDefine.NUM_BGM_OTHER_NIGHT : GardenDefine.NUM_BGM_OTHER, true, null);
            }

            //背景、島、木の夜間切り替え
            m_goDayBG.SetActive(!StaticManager.IsNight);
            // Day and night backgrounds are exclusive, and the home and island sprites switch to
            // their night names together. The tree sprite is set later in InitGeneralObject,
            // because event islands replace it.
            m_goNightBG.SetActive(StaticManager.IsNight);
            m_sptHome.spriteName = StaticManager.IsNight ? GardenDefine.NAME_SPRITE_BG_NIGHT : GardenDefine.NAME_SPRITE_BG;
            m_sptIsland.spriteName = StaticManager.IsNight ? GardenDefine.NAME_SPRITE_ISLAND_NIGHT : GardenDefine.NAME_SPRITE_ISLAND;

            //夜なら星のTween再生開始
            if (StaticManager.IsNight)
            {
                ViewBase view = GameObjectEx.GetOrAddComponent<ViewBase>(m_goNightBG);
                // TweenAlphaコンポーネントがアタッチされているGameObjectをkeyにもつScriptの一覧を取得
                foreach (KeyValuePair<string, System.Object> pair in view.GetScriptList("star", typeof(TweenAlpha)))
                {
                    // 取得したScriptがTweenAlphaの場合のみ、コールバックを登録
                    TweenAlpha ta = pair.Value as TweenAlpha;
                    // Each star TweenAlpha found under the night background gets its own
                    // EventDelegate, bound by method name to CallBackCompTweenStar. The tween
                    // itself is placed in the delegate's first parameter, so the callback knows
                    // which star finished.
                    EventDelegate tweenCompComp = new EventDelegate(this, "CallBackCompTweenStar");
                    tweenCompComp.parameters[0].obj = ta;
                    ta.onFinished.Add(tweenCompComp);
                }
            }

            //歩くアニメHashの準備
            m_hashNPC = GardenDefine.GetHashMoveToNPC(m_goAvatarRoot, gameObject, "CompleteTweenNPC");
            m_hashWater = GardenDefine.GetHashMoveToWatter(m_goAvatarRoot, gameObject, "CompleteTweenWater");
            m_hashMembersCnt = GardenDefine.GetHashMoveToEventMembersCount(m_goAvatarRoot, gameObject, "CompleteTweenCrop");
            m_hashSynthesis = GardenDefine.GetHashMoveToEventSynthesis(m_goAvatarRoot, gameObject, "CompleteTweenCropPurchase");
            m_hashHome = GardenDefine.GetHashMoveToHome(m_goAvatarRoot, gameObject, "CompleteTweenHome");
            m_hashOmikuji = GardenDefine.GetHashMoveToOmikuji(m_goAvatarRoot, gameObject, "CompleteTweenOmikuji");
            m_hashDiet = GardenDefine.GetHashMoveToDiet(m_goAvatarRoot, gameObject, "CompleteTweenDiet");

            // コンポーネント生成
            EventDelegate.Add(GetScript<UIButton>("BtnHome").onClick, DidTapHome);
            // The home button walks the avatar to the house, while the home icon, shown only on
            // animal islands, reloads the Garden scene. OmikujiIcon and DietIcon share their
            // handlers with the matching boxes.
            EventDelegate.Add(GetScript<UIButton>("BtnHomeIcon").onClick, DidTapHomeIcon);
            EventDelegate.Add(m_goWater.GetComponent<UIButton>().onClick, DidTapWater);
            EventDelegate.Add(GetScript<UIButton>("SpriteNPC").onClick, DidTapNPC);
            EventDelegate.Add(GetScript<UIButton>("PanelCropEffect/SpriteDig").onClick, DidTapCrop);
            EventDelegate.Add(m_sptBtnPurchase.GetComponent<UIButton>().onClick, DidTapCropPurshce);
            EventDelegate.Add(GetScript<UIButton>("BtnAnimal").onClick, DidTapAnimalList);
            EventDelegate.Add(m_omikujiBox.GetComponent<UIButton>().onClick, DidTapOmikujiBox);
            EventDelegate.Add(GetScript<UIButton>("OmikujiIcon").onClick, DidTapOmikujiBox);
            EventDelegate.Add(m_mircoBox.GetComponent<UIButton>().onClick, DidTapDietBox);
            EventDelegate.Add(GetScript<UIButton>("DietIcon").onClick, DidTapDietBox);

            // 各種の取得コルーチン開始
            StartCoroutine("InitData");
        }

        /// <summary>
        /// Avatar and GardenData load in parallel. The loop below yields one frame at a time until
        /// both GardenData.IsReady and the avatar's completion flag are true, and only then builds
        /// the island.
        /// </summary>
        private IEnumerator InitData()
        {
            // Avatar情報の生成
            bool bAvatarLoad = false;
            m_myAvatar.InitSmileAvatar((int)StaticManager.userID, 1, 4, 0);
            // The completion callback only sets this local flag, which the closure captures; the
            // wait loop polls it.
            m_myAvatar.AvatarLoadComp = delegate {
                bAvatarLoad = true;
            };

            // Data情報の取得
            m_data = new GardenData(this, delegate(uint resCode)
            {
                // Errors from GardenData go through GoToBack with this fixed message. A block-list
                // code sends the player to Room; any other code shows a popup that returns to
                // Title.
                CallBackInitDataError(resCode, "エラーが発生しました。\nタイトル画面に戻ります。");
            });

            // dataとAvatarの準備ができたら処理に進む
            while (m_data.IsReady == false || bAvatarLoad == false)
            {
                yield return null;
            }

            InitGeneralObject();
        }

        /// <summary>
        /// 島の初期化
        /// </summary>
        private void InitGeneralObject()
        {
            // チェックだけはしておく
            if (m_data == null)
            {
                // Returns without building anything if GardenData was never created.
                Debug.LogError("[Screen_Garden] InitObject Error!! : GardenData init not yet.");
                return;
            }

            // 島と木の表示切り替え
            m_sptIsland.gameObject.SetActive(!m_data.IsEvent);
            // Default and event island/tree are exclusive by IsEvent. For an event, the event
            // sprites stay active but empty until the loads below deliver their sprites.
            m_sptEventIsland.gameObject.SetActive(m_data.IsEvent);
            m_sptTree.gameObject.SetActive(!m_data.IsEvent);
            m_sptEventTree.gameObject.SetActive(m_data.IsEvent);

            // じょうろ
            m_goWater.SetActive(m_data.FlagWatering);

            // 全体アイコンの表示や非表示
            GetScript<UISprite>("SpriteGift").gameObject.SetActive(m_data.IsExistReward);              // なんかもらってます
            GetScript<UISprite>("OmikujiIcon").gameObject.SetActive(m_data.IsNotYetDrawOmikuji);       // おみくじ

            // 植物島の場合
            if (m_data.IsEvent)
            {
                // 植物島の植物データの作成
                m_data.LoadEventTreeSprite(delegate(Sprite spt)
                {
                    if (spt != null)
                    {
                        m_sptEventTree.sprite2D = spt;
                        m_sptEventTree.MakePixelPerfect();
                        m_sptEventTree.depth = 3;
                        // The event tree takes the default tree's pivot and position, so it
                        // appears where the hidden default tree sits; depth 3 keeps it above the
                        // event island at depth 2.
                        m_sptEventTree.pivot = m_sptTree.pivot;
                        m_sptEventTree.transform.localPosition = m_sptTree.transform.localPosition;
                    }
                });

                // 植物島の島データの作成
                m_data.LoadEventIslantSprite(delegate(Sprite spt)
                {
                    if (spt != null)
                    {
                        m_sptEventIsland.sprite2D = spt;
                        m_sptEventIsland.MakePixelPerfect();
                        m_sptEventIsland.depth = 2;
                    }
                    else
                    {
                        // If the event island sprite cannot be loaded, the default island is shown
                        // instead, while the tree stays on the event tree.
                        m_sptIsland.gameObject.SetActive(true);
                        m_sptEventIsland.gameObject.SetActive(false);
                    }
                });
            }
            else
            {
                // デフォルトの島の作成
                m_sptTree.spriteName = StaticManager.IsNight ? GardenDefine.NAME_SPRITE_TREE_NIGHT : GardenDefine.NAME_SPRITE_TREE;
            }

            // 起動方法により、自分の部屋か他人の島を開くか決定
            string animalStrId = StaticManager.gardenBoot.ToStringName();
            // A non-empty name from the boot mode sends the screen straight to that animal's
            // island; otherwise the player's own view is built. Both paths end with the loading
            // fade-out. gardenBoot is reset to Default right after this choice, before either
            // asynchronous path completes.
            if (!string.IsNullOrEmpty(animalStrId))
            {
                GoToAnimalIsland(animalStrId, delegate() {
                    LoadingManager.Instance.FadeOut(null);
                });
            }
            else
            {
                InitUserObject(delegate() {
                    LoadingManager.Instance.FadeOut(null);
                });
            }

            // StaticManagerの変数はリセットしちゃう
            StaticManager.gardenBoot = BootMode.Default;
        }

        /// <summary>
        /// ユーザー情報の初期化
        /// </summary>
        private void InitUserObject(System.Action didLoad)
        {
            // チェックだけはしておく
            if (m_data == null)
            {
                Debug.LogError("[Screen_Garden] InitObject Error!! : GardenData init not yet.");
                return;
            }

            // ユーザー名ラベル
            m_userName.SetSprite();
            // Shows the player's name from GardenData on the name label.
            m_userName.GetComponent<UILabel>().text = m_data.UserName;

            // 動物達知生成
            m_animNpc.gameObject.SetActive(m_data.IsEvent);
            // Without an event the NPC stays hidden and didLoad runs at once. With an event, the
            // NPC is placed at its home position and plays in, and only then does the own-room
            // check build the harvest view and call didLoad.
            if (m_data.IsEvent)
            {
                m_animNpc.SetSpritePosition(GardenDefine.POS_ANIMAL_HOME);
                m_animNpc.PlayStartNPC(m_data.EventNPC, delegate() {

                    // マイルームであればその他要素の生成
                    if (StaticManager.roomUserId == StaticManager.userID) {
                        CreateEventOwnView();
                    }
                    didLoad();
                });
            }
            else
            {
                didLoad();
            }
        }

        /// <summary>
        /// イベント時のオブジェクトを生成する処理
        /// </summary>
        private void CreateEventOwnView()
        {
            // 受け取れる時にキラキラを見せておく。
            if (!m_data.IsEvent) { return; }

            // キラキラの座標アニメ
            float posX = m_data.EventType == EventType.MembersCount ? GardenDefine.POS_EFFECT_CROP_BEACH_X : GardenDefine.POS_EFFECT_CROP_TREE_X;
            // MembersCount events place the sparkle effect at the beach position, and any other
            // event type at the tree position.
            float posY = m_data.EventType == EventType.MembersCount ? GardenDefine.POS_EFFECT_CROP_BEACH_Y : GardenDefine.POS_EFFECT_CROP_TREE_Y;
            m_animCropEffect.SetSpritePosition(new Vector3(posX, posY));
            m_animCropEffect.PlayStartLoadLocalResources(GardenDefine.NAME_FILE_PASS_GARDEN_KIRA, GardenDefine.NUM_FRAME_GARDEN_KIRA);
            if (m_data.EventType == EventType.MembersCount)
            {
                // For MembersCount, the sparkle shows only in the player's own room while
                // EventCropRemeinCount is non-zero; other types leave its visibility unchanged
                // here.
                m_animCropEffect.gameObject.SetActive(StaticManager.roomIsMyRoom && m_data.EventCropRemeinCount != 0);
            }

            // ハーベスト用ボタン生成
            m_data.LoadBalloonSprite(delegate(Sprite spt) {
                if (spt != null) {
                    m_sptBtnPurchase.sprite2D = spt;
                    m_sptBtnPurchase.MakePixelPerfect();
                }
            });

            // 時間
            m_data.LoadBalloonTimeSprite(delegate(Sprite spt) {
                if (spt != null) {
                    m_sptBalloonTime.sprite2D = spt;
                    // Depth 10 keeps the countdown sprite drawn above the island and tree sprites
                    // set at depths 2 and 3.
                    m_sptBalloonTime.depth = 10;
                    m_sptBalloonTime.MakePixelPerfect();
                }
            });

            // 画面中央タイトル
            m_data.LoadEventTitleSprite(delegate(Sprite spt) {
                if (spt != null) {
                    // Kept for the harvest and reward pops; if the load fails, the field keeps its
                    // previous value.
                    m_sptEventTitle = spt;
                }
            });

            // Started by name so that ChangeViewMode and WaitEndHarvestMotion can stop it by name.
            StartCoroutine("UpdateDispHavest");
        }

        /// <summary>
        /// 個人の島に飛ぶときの処理、BootModeに依存しません
        /// </summary>
        /// <param name="animalName">Animal name.</param>
        private void GoToAnimalIsland(string animalName, System.Action didLoad = null)
        {
            // IDを探す
            string animalId = string.Empty;
            // A name missing from AnimalDictionary leaves animalId empty or null. That shows an
            // error popup which returns to Title, and didLoad is not called on that path.
            m_data.AnimalDictionary.TryGetValue(animalName, out animalId);
            if (string.IsNullOrEmpty(animalId)) {
                Debug.LogError("[Screen_Garden] GoToAnimalIsland Error!! : [" + animalName + "]が一覧から見つかりませんでした。まだ登録されていない動物の可能性があります。");
                Common.Popup errorPopup = Common.Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", Common.PopupType.OK);
                errorPopup.OnClickOk += delegate() {
                    LoadingManager.Instance.FadeIn(delegate() {
                        CLifeSceneManager.LoadScene("Title");
                    });
                };
                return;
            }

            // IDを保管
            m_currentAnimalStrId = animalId;

            // 潜水艇はいったん隠す
            m_animNpc.gameObject.SetActive(false);

            // 状態を行き先のモードに変更
            ChangeViewMode(ViewMode.AnimalIsland);

            // 潜水艇出す処理
            System.Action<NpcData, System.Action> didInternalLoad = delegate (NpcData data, System.Action didPlay)
            {
                // 潜水艇歩く
                m_animNpc.gameObject.SetActive(true);
                // didInternalLoad reveals the NPC and plays its entrance. When that finishes, it
                // first runs didPlay, which sets up the talk balloon, and then the caller's
                // didLoad, such as the loading fade-out.
                m_myAvatar.MotionChange(4, 1);
                m_animNpc.PlayStartNPC(data, delegate() {
                    didPlay();
                    if (didLoad != null) {
                        didLoad();
                    }
                });
            };

            if (m_viewTalkBalloon.gameObject.activeSelf)
            {
                // A balloon still open from an earlier visit is stopped before the new NPC data is
                // requested.
                m_viewTalkBalloon.Stop(true);
            }

            // データ取得→キャラを動かす
            m_data.NpcGet(m_currentAnimalStrId, delegate(NpcGetReceive data)
            {
                Debug.Log("[Screen_Garden] GoToAnimalIsland 訪問: " + data.npc_data.name + "の島.");
                m_userName.ChangeSprite(1);
                m_userName.GetComponent<UILabel>().text = data.npc_data.name;
                // A non-success result goes to GoToBack, skipping the NPC entrance and the option
                // boxes.
                if (data.result != StaticManager.WWW_STATUS_SUCCESS)
                {
                    GoToBack(data.result, data.message);
                    return;
                }

                // 報酬が無いならそのままだしちゃう
                if (data.npc_data.levelup_flag == 1)
                {
                    // 報酬があるなら画像が読み込み終わるのを待つ
                    m_data.NpcRewardGet(m_currentAnimalStrId, delegate (NpcRewardReceiveExecuteReceive rewardData) {

                        // With levelup_flag 1, the reward is claimed and its sprite loaded before
                        // the NPC walks in, so the balloon opens with the reward and with
                        // CallBackCheckNextReward as its next-reward callback. Otherwise the
                        // balloon opens with speech only. SetAnimalIslandOption then runs without
                        // waiting for either chain.
                        RewardItemData rewardItemData = rewardData.reward_item_data;
                        m_data.LoadRewardSprite((RewardType)rewardItemData.type, rewardItemData.item_id, rewardItemData.bundle_version, delegate (Sprite spt) {
                            didInternalLoad(data.npc_data, delegate () {
                                m_viewTalkBalloon.Init(m_data.AnimalSpeachList, CallBackCheckNextReward, rewardData, spt);
                            });
                        });
                    });
                }
                else
                {
                    didInternalLoad(data.npc_data, delegate () {
                        m_viewTalkBalloon.Init(m_data.AnimalSpeachList, null, null, null);
                    });
                }

                // オプション系BOXの表示＆画像変更
                SetAnimalIslandOption(data.npc_data);
            });
        }

        /// <summary>
        /// 島に対するオプション(おみくじボックス、ダイエットボックス)の表示
        /// </summary>
        /// <param name="data">NPC情報</param>
        private void SetAnimalIslandOption(NpcData data)
        {
            // いったん隠す
            m_omikujiBox.SetActive(false);
            // Both boxes are hidden first, so at most one shows; role types other than Omikuji and
            // Diet leave both hidden. The button's normal sprite is chosen for day or night before
            // the box is shown.
            m_mircoBox.SetActive(false);

            // タイプによって表示箇所を変更
            switch ((AnimalOption)data.npc_role_type)
            {
                case AnimalOption.Omikuji:
                    m_omikujiBox.gameObject.GetComponent<UIButton>().normalSprite = StaticManager.IsNight ? "bt_omikuji_night" : "bt_omikuji_day";
                    m_omikujiBox.SetActive(true);
                    break;

                case AnimalOption.Diet:
                    m_mircoBox.gameObject.GetComponent<UIButton>().normalSprite = StaticManager.IsNight ? "img_diet_night" : "img_diet_day";
                    m_mircoBox.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// 表示しているページを切り替える
        /// </summary>
        private void ChangeViewMode(ViewMode mode)
        {
            // 座標の設定
            Vector3 posAvatar = mode == ViewMode.AnimalIsland ? GardenDefine.POS_AVATAR_ANIMAL : GardenDefine.POS_AVATAR_HOME;
            // Reads m_data further down, so it must only run after InitData has created it.
            // AnimalIsland uses the ANIMAL positions for avatar and NPC, and Default uses the HOME
            // positions.
            Vector3 posAnimal = mode == ViewMode.AnimalIsland ? GardenDefine.POS_ANIMAL_ANIMAL : GardenDefine.POS_ANIMAL_HOME;
            m_goAvatarRoot.transform.localPosition = posAvatar;
            m_animNpc.SetSpritePosition(posAnimal);

            // 動物島フラグ
            bool flag = (mode == ViewMode.Default);

            // ボタンの移動ボタンの有効無効制御
            m_goWater.SetActive(flag && m_data.FlagWatering);                                 // じょうろ
            // flag is true only in Default. Then the watering can (if FlagWatering), house, crop
            // dig, purchase balloon, NPC event talk balloons and menu are enabled, and the home
            // icon is hidden. AnimalIsland inverts all of these and hides the watering can
            // regardless of FlagWatering.
            GetScript<UIButton>("BtnHome").enabled = flag;               // ハウス
            GetScript<UIButton>("PanelCropEffect/SpriteDig").enabled = flag;       // やどり木
            m_sptBtnPurchase.GetComponent<UIButton>().enabled = flag;    // バルーン
            m_animNpc.IsPopEventTalkBalloon = flag;

            // メニューの表示制御
            m_goMenuRoot.SetActive(flag);
            GetScript<UIButton>("BtnHomeIcon").gameObject.SetActive(!flag);

            // 報酬表示用コルーチンが動いていたら止めておく
            StopCoroutine("UpdateDispHavest");
            // Harvest visuals are hidden and the countdown stopped on every mode change. Only
            // Default mode in the player's own room restarts UpdateDispHavest, which brings them
            // back.
            m_animCropEffect.gameObject.SetActive(false);
            m_sptBalloonTime.gameObject.SetActive(false);
            m_sptBtnPurchase.gameObject.SetActive(false);

            if (mode == ViewMode.Default && StaticManager.roomUserId == StaticManager.userID)
            {
                // もし対象が自分の島だったら、報酬表示用コルーチンを開始
                StartCoroutine("UpdateDispHavest");
            }

            // ステート変更
            m_currentMode = mode;
        }

        /// <summary>
        /// ハウスアイコンをタップした
        /// </summary>
        private void DidTapHome()
        {
            // ボタン無効化
            SetActiveHUD(false);

            // 家へ歩く
            m_myAvatar.SetAvatarWalk(m_hashHome);
        }

        /// <summary>
        /// ハウスアイコン（静止時）をタップした
        /// </summary>
        private void DidTapHomeIcon()
        {
            // フェードイン→フェードアウトコールバックで、ローカル動物島に移動
            LoadingManager.Instance.FadeIn(delegate() {
                // Leaves the animal island by reloading the whole Garden scene rather than
                // switching ViewMode back. gardenBoot was already reset to Default, so the reload
                // does not enter the animal-island path again.
                CLifeSceneManager.LoadScene("Garden");
            });
        }

        /// <summary>
        /// ウォーターアイコンをタップした
        /// </summary>
        private void DidTapWater()
        {
            // 操作をロックしてします
            IsEnableButton = false;

            // ボタンを非表示
            m_goMenuRoot.SetActive(false);
            // Buttons are locked, and the menu and animal list button hidden, while the walk and
            // the request both run.
            GetScript<UIButton>("BtnAnimal").gameObject.SetActive(false);

            // 水やるので、じょうろが出るので近づく－＞水やる動画－＞通信－＞アニメ変化
            m_myAvatar.SetAvatarWalk(m_hashWater);
            // The walk and the request run at the same time. Trace: if the reply arrives first,
            // m_bReadyFinish goes from false to true and returns; CompleteTweenWater then sees
            // true, restores the HUD and sets it back to false. The reverse order works the same
            // way. A failed result goes to GoToBack and leaves the flag untouched.
            m_data.RequestWater(delegate (GardenWaterExecuteReceive res)
            {
                if (res.result != StaticManager.WWW_STATUS_SUCCESS)
                {
                    GoToBack(res.result, res.message);
                    return;
                }

                // まだ動画再生中の場合はfalse
                if (m_bReadyFinish == false)
                {
                    m_bReadyFinish = true;
                    return;
                }

                // ボタンを復活
                SetActiveHUD(true);
                m_bReadyFinish = false;
            });
        }

        /// <summary>
        /// NPCアイコンをタップした
        /// </summary>
        private void DidTapNPC()
        {
            // In Default mode the tap walks to the NPC, which then loads EventDig. On an animal
            // island the same tap replays the talk balloon instead.
            if (m_currentMode == ViewMode.Default)
            {
                // ボタン無効化
                SetActiveHUD(false);

                // 移動後、潜水艇へ歩くアニメーション開始
                m_myAvatar.SetAvatarWalk(m_hashNPC);
            }
            else if (m_currentMode == ViewMode.AnimalIsland)
            {
                m_viewTalkBalloon.PlayStart(false);
            }
        }

        /// <summary>
        /// CropEffectが表示されているときに、木の実の周辺をタップした
        /// </summary>
        private void DidTapCrop()
        {
            // 自分じゃなかったらだめよー
            if (StaticManager.roomIsMyRoom == false) { return; }

            // ボタン無効化
            SetActiveHUD(false);

            // 移動後、木の実取るアニメーション開始
            Hashtable hash = m_data.EventType == EventType.MembersCount ? m_hashMembersCnt : m_hashSynthesis;
            // The two event types use different walk tables. m_hashSynthesis is shared with
            // DidTapCropPurshce, which writes a different method name under the same key, so the
            // key is rewritten on every tap before walking.
            hash[GardenDefine.HASH_KEY_ON_COMPLETE_DIG] = GardenDefine.NAME_METHOD_COMPLETE_TWEEN_CROP;
            m_myAvatar.SetAvatarWalk(hash);
        }

        /// <summary>
        /// CropPurchaseが表示されているときに、ボタンをタップした
        /// </summary>
        private void DidTapCropPurshce()
        {
            // 料金足りない場合は購入画面に飛ばす
            if (m_gemBar.Gem < m_data.PricePaidHarvest)
            {
                IsEnableButton = false; // connection中に発生する可能性があるので制御
                // With fewer gems than PricePaidHarvest, the purchase is refused. OK opens the gem
                // bar's own flow, and either button re-enables input.
                Common.Popup popup = Common.Popup.Show(GardenDefine.POP_GEM_SHORTAGE, PopupType.OK_Cancel);
                popup.OnClickOk += delegate() {
                    m_gemBar.OnClickButton();
                    IsEnableButton = true;
                };
                popup.OnClickCancel += delegate() {
                    IsEnableButton = true;
                };
                return;
            }

            // 確認ポップアップ出す
            GameObject obj = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/View_GardenHarvestPurchasePop", GetScript<UIRoot>("UI Root").gameObject);
            // Example: Gem 100 and PricePaidHarvest 30 give the text "100 → 70".
            View_GardenHarvestPurchasePop popView = obj.GetComponent<View_GardenHarvestPurchasePop>();

            // ジェム部分の数値
            string gemText = m_gemBar.Gem.ToString() + " → " + (m_gemBar.Gem - m_data.PricePaidHarvest).ToString();

            // スター部分の数素
            uint starCount = m_data.StarCount;
            // With StarCount 5 and StarGetCount 3, the text is "5 → 8", then "+3個" on a new line.
            // A StarGetCount of zero leaves it empty.
            uint starRemainCount = m_data.StarGetCount;
            string starText = string.Empty;
            if (starRemainCount != 0)
            {
                starText = starCount + " → " + (starCount + starRemainCount) + "\n+" + starRemainCount + "個";
            }

            // Confirming hides the balloon (alpha is set back to 1 in
            // WaitEndHarvestPurchaseMotion), locks the HUD, points m_hashSynthesis at
            // CompleteTweenCropPurchase and starts the walk.
            popView.Init(gemText, starText, delegate() {
                m_sptBtnPurchase.alpha = 0.0f;  // アニメーション終了と同時に消す
                SetActiveHUD(false);
                m_hashSynthesis[GardenDefine.HASH_KEY_ON_COMPLETE_DIG] = GardenDefine.NAME_METHOD_COMPLETE_TWEEN_CROP_PURCHASE;
                m_myAvatar.SetAvatarWalk(m_hashSynthesis);
            });
        }

        /// <summary>
        /// おみくじIconをタップした
        /// </summary>
        private void DidTapOmikujiBox()
        {
            // When the walk ends, CompleteTweenOmikuji loads the Omikuji scene.
            SetActiveHUD(false);

            // イナリンボックスへ歩く
            m_myAvatar.SetAvatarWalk(m_hashOmikuji);
        }

        /// <summary>
        /// ダイエットボタンをタップした
        /// </summary>
        private void DidTapDietBox()
        {
            // When the walk ends, CompleteTweenDiet loads the Diet scene.
            SetActiveHUD(false);

            // ミクロ君ボックスへ歩く
            m_myAvatar.SetAvatarWalk(m_hashDiet);
        }

        /// <summary>
        /// 動物リストボタンをタップした
        /// </summary>
        private void DidTapAnimalList()
        {
            // 効果音の再生
            UIPlaySound sound = GetScript<UIPlaySound>("BtnAnimal");
            if (sound != null) { sound.Play(); }

            IsEnableButton = false;
            // Input is locked and the modal shown while every animal's sprite and data load;
            // CallBackDidLoadSpriteAndData releases both.
            m_modal.IsEnable = true;

            // 動物達の画像と情報を読み込み
            m_data.LoadAnimalSpriteAndDataPair(CallBackDidLoadSpriteAndData, true);
        }

        /// <summary>
        /// 動物リストボタン押して、画像とデータ全部取ってくる処理
        /// </summary>
        /// <param name="list">List.</param>
        private void CallBackDidLoadSpriteAndData(List<KeyValuePair<Sprite, NpcData>> list)
        {
            // A null list means the load failed; the only way on is the popup back to Title.
            if (list == null)
            {
                Debug.LogError("[Screen_Garden]LoadAnimalSpriteAndDataPairの通信でエラーが発生したので、タイトルに戻します。");
                Common.Popup errorPopup = Common.Popup.Show("エラーが発生しました。\nタイトルに戻ります。", Common.PopupType.OK);
                errorPopup.OnClickOk += delegate() {
                    LoadingManager.Instance.FadeIn(delegate() {
                        CLifeSceneManager.LoadScene("Title");
                    });
                };
                return;
            }

            // UIセンター画面にリストの画面を表示する
            GameObject container = GetScript<UIWidget>("ContainerCenter").gameObject;
            GameObject obj = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/View_GardenAnimalList", container);
            m_viewAnimalList = obj.GetComponent<View_GardenAnimalList>();
            // The close callback destroys the list and releases input again. Tapping an animal
            // goes to CallBackDidTapAnimalVisit, which keeps the list open until the visit has
            // loaded.
            m_viewAnimalList.Init(list, delegate() {
                // 閉じるボタン押された時の処理
                Destroy(m_viewAnimalList.gameObject);
                m_modal.IsEnable = false;
                IsEnableButton = true;
            }, CallBackDidTapAnimalVisit); // 動物達のなにかをタップした場合の処理

            // Input is released as soon as the list is created; the close callback repeats the
            // same release.
            m_modal.IsEnable = false;
            IsEnableButton = true;
        }

        /// <summary>
        /// 動物島に訪問を仕掛ける
        /// </summary>
        /// <param name="nameAnimal">Name animal.</param>
        private void CallBackDidTapAnimalVisit(string nameAnimal)
        {
            // 対象の動物のホームが訪問先
            m_currentAnimalStrId = m_data.AnimalDictionary[nameAnimal];

            // 全体の動きはじめるまで
            System.Action moveLoad = delegate()
            {
                // Runs once the fade-in finishes. GoToAnimalIsland looks the name up again, and
                // only after the NPC entrance finishes is the list destroyed and the screen faded
                // out.
                GoToAnimalIsland(nameAnimal, delegate()
                {
                    // 要らないリストはうざいので消す
                    Destroy(m_viewAnimalList.gameObject);
                    LoadingManager.Instance.FadeOut(null);
                });
            };

            // フェードインさせて、動き出す
            LoadingManager.Instance.FadeIn(moveLoad);
        }

        /// <summary>
        /// 「次の報酬」のコールバック
        /// </summary>
        private void CallBackCheckNextReward()
        {
            // The modal stays up until the NpcGet reply updates the balloon: after the next reward
            // is claimed and its sprite loaded when levelup_flag is 1, otherwise at once.
            // NpcGetList runs in parallel only to refresh the gift icon.
            m_modal.IsEnable = true;

            // 受け取り完了した部分表示をなくす
            m_data.NpcGet(m_currentAnimalStrId, delegate(NpcGetReceive data)
            {
                Debug.Log("Screen_Garden CallBackCheckNextReward 次の報酬チェック開始 [" + data.npc_data.name + "の島] >>>>>>>>>");

                if (data.result != StaticManager.WWW_STATUS_SUCCESS)
                {
                    GoToBack(data.result, data.message);
                    return;
                }

                // 報酬が無いならそのままだしちゃう
                if (data.npc_data.levelup_flag == 1)
                {
                    // 報酬があるなら画像が読み込み終わるのを待つ
                    m_data.NpcRewardGet(m_currentAnimalStrId, delegate (NpcRewardReceiveExecuteReceive rewardData) {

                        RewardItemData rewardItemData = rewardData.reward_item_data;
                        m_data.LoadRewardSprite((RewardType)rewardItemData.type, rewardItemData.item_id, rewardItemData.bundle_version, delegate (Sprite spt) {
                            m_viewTalkBalloon.UpdatePlayMode(rewardData, spt);
                            m_modal.IsEnable = false;
                        });
                    });
                }
                else
                {
                    m_viewTalkBalloon.UpdatePlayMode(null, null);
                    m_modal.IsEnable = false;
                }
            });

            // 受け取り完了した部分表示をなくす
            m_data.NpcGetList(delegate(NpcGetListReceive receive)
            {
                // The gift icon is recomputed from IsExistReward once the list reply arrives.
                GetScript<UISprite>("SpriteGift").gameObject.SetActive(m_data.IsExistReward);
            });
        }

        /// <summary>
        /// 各データが取得失敗したので、エラー表示する。
        /// </summary>
        /// <param name="result">Result.</param>
        /// <param name="message">Message.</param>
        private void CallBackInitDataError(uint result, string message)
        {
            // Sends GardenData load failures into the same block-list or Title handling as the
            // other requests.
            GoToBack(result, message);
        }

        /// <summary>
        /// 星のTweenが終わったときのコールバック
        /// </summary>
        /// <param name="ta">Ta.</param>
        private void CallBackCompTweenStar(TweenAlpha ta)
        {
            // A star whose sprite alpha is exactly 0 when its tween finishes is reversed with no
            // delay. Any other value plays forward again after a random 5 to 10 second delay, so
            // each star restarts on its own timing.
            if (ta.gameObject.GetComponent<UISprite>().alpha == 0.0f)
            {
                // -1.0Fで加算してる＝0.0Fになるので、遅延なしで減少Tween
                ta.delay = 0.0f;
                ta.PlayReverse();
            }
            else
            {
                // +1.0Fで加算してる＝1.0Fになるので、遅延をランダムにもたせて、増加Tween
                ta.delay = Random.Range(5.0f, 10.0f);
                ta.PlayForward();
            }
        }

        /// <summary>
        /// ハウスからマイルームに移動するTween
        /// </summary>
        private void CompleteTweenHome()
        {
            // 歩くモーションから通常モーションに変更（ちゃんと置いてないと歩きモーションのまま固定されちゃう）
            m_myAvatar.MotionChange(0, -1);

            // マイルームに移動
            LoadingManager.Instance.FadeIn(delegate() {
                CLifeSceneManager.LoadScene("Room");
            });
        }
        /// <summary>
        /// じょうろからwaterへ移動するTween
        /// </summary>
        private void CompleteTweenWater()
        {
            // 歩くモーションからはしらせるモーションを再生
            m_myAvatar.MotionChange(104, 0);

            // 通信済みだったられいん動画再生完了してるので、ボタン復活
            if (m_bReadyFinish == false)
            {
                // Other half of the watering handshake described in DidTapWater.
                m_bReadyFinish = true;
                return;
            }

            // ボタンを復活
            SetActiveHUD(true);
            m_bReadyFinish = false;
        }

        /// <summary>
        /// NPCへ移動するTween
        /// </summary>
        private void CompleteTweenNPC()
        {
            // 歩くモーションから通常モーションに変更（ちゃんと置いてないと歩きモーションのまま固定されちゃう）
            m_myAvatar.MotionChange(0, -1);

            // 潜水艇かすめ取る前にすめとり画面の画面の用意
            StaticManager.eventDigId = m_data.StrEventID;

            // 移動してきたら、潜水艇を消す演出を開始
            LoadingManager.Instance.FadeIn(delegate() {
                // eventDigId is set before the fade, so it already holds the current event ID when
                // the EventDig scene loads.
                CLifeSceneManager.LoadScene("EventDig");
            });
        }

        private void CompleteTweenCrop()
        {
            // The dig walk has finished, for either event type; the rest runs in
            // WaitEndHarvestMotion, started by name.
            StartCoroutine("WaitEndHarvestMotion");
        }

        private IEnumerator WaitEndHarvestMotion()
        {
            // 取得までまつ
            BaseReceive baseData = null;
            // Waits for two things in either order: the harvest motion ending (bMotionEnd) and a
            // successful reply stored in baseData. A null reply shows a Title popup, and a failed
            // result goes to GoToBack; in both cases baseData stays null.
            bool bMotionEnd = false;

            // 日付計算が省かれちゃうので、停止する。（植物島の場合は日付処理が走ることはないはずなので）
            if (m_data.EventType == EventType.Synthesis)
            {
                // Synthesis events stop the countdown during the harvest; it is restarted below
                // after a successful harvest.
                StopCoroutine("UpdateDispHavest");
            }

            int mot = m_data.EventType == EventType.MembersCount ? 108 : 152;
            m_myAvatar.MotionChange(mot, 0);
            m_myAvatar.AvatarMotionComp = delegate() {
                bMotionEnd = true;
            };

            System.Action<BaseReceive> didLoad = delegate (BaseReceive res)
            {
                if (res == null)
                {
                    Common.Popup errorPopup = Common.Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", Common.PopupType.OK);
                    errorPopup.OnClickOk += delegate() {
                        LoadingManager.Instance.FadeIn(delegate() {
                            CLifeSceneManager.LoadScene("Title");
                        });
                    };
                }
                else if (res.result != StaticManager.WWW_STATUS_SUCCESS)
                {
                    GoToBack(res.result, res.message);
                }
                else
                {
                    baseData = res;
                }
            };

            // Input stays locked from here until both waits finish plus one second, or until
            // GoToBack forces it open.
            LockInputManager.SharedInstance.IsLock = true;
            if (m_data.EventType == EventType.MembersCount)
            {
                m_data.EventGachaExecute(delegate(EventGachaExecuteReceive res) {
                    didLoad(res);
                });
            }
            else if (m_data.EventType == EventType.Synthesis)
            {
                m_data.EventCropHarvestExecute(delegate(EventCropHarvestExecuteReceive res)
                {
                    didLoad(res);
                });
            }

            // モーションも通信も終わるまで待つ
            while (true)
            {
                // MembersCount sets the sparkle's visibility from the remaining count and opens
                // the reward pop, whose close restores the HUD. Synthesis opens the harvest pop,
                // restores the HUD at once and restarts the countdown.
                if (bMotionEnd && baseData != null)
                {
                    // 住民数報酬と参加型に対するポップアップ
                    if (m_data.EventType == EventType.MembersCount)
                    {
                        EventGachaExecuteReceive ExecData = baseData as EventGachaExecuteReceive;
                        // 通信データ使って、画面表示内容更新
                        m_animCropEffect.gameObject.SetActive(m_data.EventCropRemeinCount != 0);
                        CreateEventBeachPop(ExecData.win_item_list);
                    }
                    else if (m_data.EventType == EventType.Synthesis)
                    {
                        EventCropHarvestExecuteReceive SynExecData = baseData as EventCropHarvestExecuteReceive;
                        CreateEventCropPop(SynExecData.item_list);

                        // 操作できるようにする
                        SetActiveHUD(true);
                        StartCoroutine("UpdateDispHavest");
                    }

                    break;
                }
                yield return null;
            }

            // Input stays locked for one more second after the pop is created.
            yield return new WaitForSeconds(1.0f);
            LockInputManager.SharedInstance.IsLock = false;
        }

        /// <summary>
        /// 移動が終わり、NPCの動きが完了した
        /// </summary>
        private void CompleteTweenCropPurchase()
        {
            // The purchase walk has finished; WaitEndHarvestPurchaseMotion, started by name, plays
            // the harvest motion and sends the paid request.
            StartCoroutine("WaitEndHarvestPurchaseMotion");
        }

        /// <summary>
        /// 購入ボタン押した時の処理
        /// </summary>
        private IEnumerator WaitEndHarvestPurchaseMotion()
        {
            // 取得までまつ
            EventCropHarvestPurchaseExecuteReceive data = null;
            // Same two-way wait as WaitEndHarvestMotion, but a null or failed reply only sets
            // bError; the loop then shows the Title popup itself instead of calling GoToBack.
            bool bMotionEnd = false;
            bool bError = false;

            LockInputManager.SharedInstance.IsLock = true;

            m_myAvatar.MotionChange(152, 0);
            m_myAvatar.AvatarMotionComp = delegate {
                bMotionEnd = true;
            };
            m_data.EventCropHarvestPurchaseExecute(delegate(EventCropHarvestPurchaseExecuteReceive res)
            {
                if (res == null)
                {
                    bError = true;
                    return;
                }
                else if (res.result != StaticManager.WWW_STATUS_SUCCESS)
                {
                    bError = true;
                    return;
                }
                else
                {
                    data = res;
                }
            });

            // モーションも通信も終わるまで待つ
            while (true)
            {
                if (bError)
                {
                    Common.Popup popup = Common.Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", PopupType.OK);
                    popup.OnClickOk += delegate() {
                        LoadingManager.Instance.FadeIn(delegate() {
                            CLifeSceneManager.LoadScene("Title");
                        });
                    };
                    yield break;
                }

                // Once both are done, the gem bar is set from the server's wallet total rather
                // than computed locally. The purchase pop then opens with its bonus items, and the
                // HUD and the balloon hidden on confirm come back.
                if (bMotionEnd && data != null)
                {
                    // ポップアップ出して、有効化する処理
                    m_gemBar.Gem = (int)data.wallet_data.total_gem_count;
                    CreateEventCropPop(data.item_list, data.bonus_item_list, true);

                    // 操作できるようにする
                    SetActiveHUD(true);
                    m_sptBtnPurchase.alpha = 1.0f;
                    break;
                }
                yield return null;
            }

            yield return new WaitForSeconds(1.0f);
            LockInputManager.SharedInstance.IsLock = false;
        }

        /// <summary>
        /// おみくじへ移動する
        /// </summary>
        private void CompleteTweenOmikuji()
        {
            // おみくじに移動
            LoadingManager.Instance.FadeIn(delegate() {
                CLifeSceneManager.LoadScene("Omikuji");
            });
        }

        /// <summary>
        /// ダイエットへ移動する
        /// </summary>
        private void CompleteTweenDiet()
        {
            // ダイエットに移動
            LoadingManager.Instance.FadeIn(delegate() {
                CLifeSceneManager.LoadScene("Diet");
            });
        }


        ///
        /// 各画面押した時のPop表示
        ///
        /// 住民数報酬用
        private void CreateEventBeachPop(Data.WinItemData data)
        {
            // ポップアップ出す
            m_data.LoadRewardSprite((RewardType)data.type, data.item_id, data.bundle_version, delegate (Sprite spt) {
                // The pop is created only after the reward sprite has loaded. It receives the
                // remaining count and the event title sprite, and its close callback restores the
                // HUD.
                GameObject obj = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/View_GardenMembersCntRewardPop", GetScript<UIRoot>("UI Root").gameObject);
                View_GardenMembersCntRewardPop popView = obj.GetComponent<View_GardenMembersCntRewardPop>();
                popView.Init(data, (int)m_data.EventCropRemeinCount, m_sptEventTitle, spt, delegate() {
                    SetActiveHUD(true);
                });
            });
        }

        /// <summary>
        /// 参加型用
        /// </summary>
        private void CreateEventCropPop(Data.ItemData[] itemdata, Data.ItemData[] bonusdata = null, bool bPurchase = false)
        {
            // アイテム獲得処理の途中で、「次の報酬」「閉じる」と出てしまうのをごまかす
            IsEnableButton = false;

            // 結果ポップアップ出す
            GameObject obj = GameObjectEx.LoadAndCreateObject("Prefabs/Garden/View_GardenHarvestPop", GetScript<UIRoot>("UI Root").gameObject);
            // Buttons stay disabled until this pop closes. On close, the count of only the first
            // bonus entry is added to the star total, and only when bonus items exist; plain
            // harvests pass no bonus.
            View_GardenHarvestPop popView = obj.GetComponent<View_GardenHarvestPop>();
            popView.Init(m_data, itemdata, bonusdata, m_sptEventTitle, delegate() {
                IsEnableButton = true;

                // ボーナス分のスターを加算
                if (bonusdata != null && bonusdata.Length > 0)
                {
                    m_data.AddStarCount(bonusdata[0].count);
                }
            }, bPurchase);

        }

        /// <summary>
        /// UI用のボタンまとめて操作
        /// </summary>
        /// <param name="bActive">If set to <c>true</c> b active.</param>
        private void SetActiveHUD(bool bActive)
        {
            // Menu, animal list button and overall button state follow bActive. The watering can
            // appears only when bActive is true and m_data exists with FlagWatering set, so before
            // InitData creates m_data it stays hidden.
            m_goMenuRoot.SetActive(bActive);
            bool watering = m_data != null && m_data.FlagWatering;
            m_goWater.SetActive(bActive && watering);
            GetScript<UIButton>("BtnAnimal").gameObject.SetActive(bActive);
            IsEnableButton = bActive;
        }

        private void GoToBack(uint result, string message)
        {
            // 指定されたユーザーの島を訪問できない場合はマイルームに戻す
            if (result == StaticManager.WWW_STATUS_BLOCKLIST)
            {
                // A block-list result shows no error popup: the room target is reset to the
                // player's own ID and the Room scene loads.
                StaticManager.roomUserId = StaticManager.userID;
                LoadingManager.Instance.FadeIn(delegate() {
                    CLifeSceneManager.LoadScene("Room");
                });
                return;
            }

            LoadingManager.Instance.FadeOut(null);
            LockInputManager.SharedInstance.ForceUnlockInput(); // a harvest holds the lock while its request runs
            // Example: message "X" and result 500 produce "X", a blank line, then
            // "[error_code=500]"; OK fades to the Title scene.
            Common.Popup popup = Common.Popup.Show(message + "\n\n[error_code=" + result.ToString() + "]", Common.PopupType.OK);
            popup.OnClickOk += delegate() {
                LoadingManager.Instance.FadeIn(delegate() {
                    CLifeSceneManager.LoadScene("Title");
                });
            };
        }

        /// <summary>
        /// 収穫までの時間表示を更新するコルーチン
        /// </summary>
        private IEnumerator UpdateDispHavest()
        {
            // 報酬表示物を隠しておく
            m_animCropEffect.gameObject.SetActive(true);
            // Phase one shows the sparkle and hides the time and purchase balloons, then polls
            // each frame until TextSecondToHervest is non-empty.
            m_sptBalloonTime.gameObject.SetActive(false);
            m_sptBtnPurchase.gameObject.SetActive(false);

            // 表示文字列が準備できるまで待つ
            while (string.IsNullOrEmpty(m_data.TextSecondToHervest))
            {
                yield return null;
            }

            // 文字列ができたら表示と更新を開始する.
            m_animCropEffect.gameObject.SetActive(false);
            m_sptBalloonTime.gameObject.SetActive(true);
            m_sptBtnPurchase.gameObject.SetActive(true);

            // Phase two copies the text into this label at the end of every frame; one
            // WaitForEndOfFrame instance is reused for all frames.
            UILabel label = GetScript<UILabel>("SpriteTime/LabelTime");
            WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
            // When the text becomes empty, the loop ends and the coroutine starts itself again by
            // name, returning to phase one. StopCoroutine by name ends this chain.
            while (!string.IsNullOrEmpty(m_data.TextSecondToHervest))
            {
                label.text = m_data.TextSecondToHervest;
                yield return waitEndFrame;
            }

            // 無限コルーチンなので、もしstopしても再実行できるように末尾に加えておく
            StartCoroutine("UpdateDispHavest");
        }

        private void Awake()
        {
            //!
            //! Viewコンポーネント
            //!
            m_viewTalkBalloon = GetScript<View_GardenAnimalTalkBalloon>("Balloon");
            m_gemBar = GetScript<GemBar>("GemBar");
            m_userName = GetScript<UserNameLabel>("UserNameLabel");

            //!
            //! UIの参照設定
            //!
            m_goDayBG = GetScript<Transform>("SpriteSkyDay").gameObject;
            m_goNightBG = GetScript<Transform>("SpriteSkyNight").gameObject;
            m_goAvatarRoot = GetScript<UIPanel>("PanelAvatar").gameObject;
            m_goMenuRoot   = GetScript<UIPanel>("PanelUI").gameObject;
            m_goWater = GetScript<UISprite>("BtnWater").gameObject;

            //!
            //! オプション
            //!
            m_omikujiBox = GetScript<UIButton>("InarinBox").gameObject;
            m_omikujiBox.SetActive(false);

            m_mircoBox = GetScript<UIButton>("mircoBox").gameObject;
            m_mircoBox.SetActive(false);

            //!
            //! 各スプライトの参照設定
            //!
            // 島
            m_sptIsland = GetScript<UISprite>("SpriteIsland");
            m_sptEventIsland = GetScript<UI2DSprite>("2DSpriteIsland");
            m_sptHome = GetScript<UISprite>("SpriteHome");
            m_sptTree = GetScript<UISprite>("SpriteDefTree");
            m_sptEventTree = GetScript<UI2DSprite>("SpriteEventTree");
            m_sptBtnPurchase = GetScript<UI2DSprite>("BtnPurchase");
            m_sptBalloonTime = GetScript<UI2DSprite>("SpriteTime");

            m_animNpc = GetScript<GardenAnimalAnimation>("PanelNPC");
            m_animCropEffect = GetScript<CLife2DSpriteAnimation>("PanelCropEffect");

            m_myAvatar = GetScript<GardenAvatar>("SmileAvatar/View");
        }
    }
}
