/*
 * Runs the room scene. It fetches the owner's profile and room data from the server and builds
 * furniture and avatars on a 12×12 isometric grid. It then turns touches, menu buttons and
 * furniture clicks into walking, sitting, dancing, screenshots and scene changes. Per-frame work
 * goes through the swappable _OnUpdate delegate: _OnUpdateInitializing until loading completes,
 * then _OnUpdateGaming, and _OnUpdateDance or a no-op in other modes. _IsAllowClick is the shared
 * input gate: most handlers check it first, and popups, the currency bar and server callbacks turn
 * it back on. Furniture footprints are written into _AStarLayer, which pathfinding and
 * stand-position searches read, while the sort and offset helpers recompute the depth order of
 * overlapping objects.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using Common;
using DateTime = System.DateTime;
using g = Common.StaticManager;

namespace Room
{
    public partial class SceneRoom : Common.RequestBehaviour
    {
        private const string _TEXTURE_PATH_CAUTION_TICKET = "Textures/Gacha/img_cautionticket";

        /// <summary>
        /// A touch whose distance from its start position grows beyond this value is marked a slide
        /// in _InputManager_OnTouchMoved. Floor and avatar taps then ignore it on release, so a
        /// drag of 10.5 units does nothing while 9.9 still counts as a tap.
        /// </summary>
        private const float _SLIDE_DISTANCE = 10f;

        /// <summary>
        /// Only the presence of this PlayerPrefs key is checked, so the stored value 1 acts purely
        /// as a flag that the dance report was sent once.
        /// </summary>
        private const string _PPKEY_DANCE_MISSION = "ROOM_DANCE_MISSION";
        private const string _PPKEY_TICKET_POPUP = "ROOM_TICKET_POPUP";

        private const string _TEXT_LOBI_TITLE = "チョコッとライフでダンス♪";
        private const string _TEXT_LOBI_POST_DESCRIPTION = "アバターコミュニティアプリ「チョコッとライフ」のチョコッと機能でダンスしてみました♪";

        /// <summary>
        /// System event ids sent to the server by _RequestSystemEventReportExecute once the user
        /// avatar settles onto an item in _AvatarController_OnMoved; tables share the chair id.
        /// </summary>
        private const uint _SYSTEM_EVENT_ID_BED = 2005;
        private const uint _SYSTEM_EVENT_ID_BATH = 2006;
        private const uint _SYSTEM_EVENT_ID_CHAIR = 2007;

        [SerializeField] private RoomMainComponents _main = null; // Inspectorで設定したbranchオブジェクトから取る
        [SerializeField] private RoomUIComponents _ui = null; // Inspectorで設定したbranchオブジェクトから取る

        /// <summary>
        /// Instantiated under the first avatar when a system event report returns coin data; left
        /// null, the effect is skipped.
        /// </summary>
        [SerializeField] private GameObject _effectGoldShowerPrefab;

        #region var

        /// <summary>
        /// Invoked from Update. It is reassigned rather than added to, so each assignment replaces
        /// the current mode. The no-op default keeps Update harmless before _Start runs.
        /// </summary>
        private event Action _OnUpdate = () => { };
        private event Action<bool> _OnApplicationPause = isPause => { };

        // 歩く足跡等の2Dアイテムのコライダー等が存在するレイヤー
        private AStar.Layer2D _AStarLayer { get; set; } = new AStar.Layer2D(12, 12);

        /// <summary>
        /// Touch state keyed by finger id, created on touch began and removed on end, cancel or
        /// pause-cancel. An id must be absent when its touch begins, because Dictionary.Add rejects
        /// a duplicate key.
        /// </summary>
        private Dictionary<int, FingerStatus> _FingerStatusDic { get; set; } = new Dictionary<int, FingerStatus>();

        /// <summary>
        /// Polled only from _OnUpdateGaming, so touches go unprocessed while loading, dancing,
        /// capturing a screenshot or changing scene.
        /// </summary>
        private InputManager _InputManager { get; set; } = new InputManager();

        /// <summary>フィンガー（タッチ）Id</summary>
        private int _LastFingerId { get; set; }

        private bool _IsCheck { get; set; }
        /// <summary>
        /// The avatar flag is set by _LoadAvatars' completion callback; the interior flag is
        /// recomputed every initializing frame from the initialized count.
        /// </summary>
        private bool _IsFinishedLoadAvatars { get; set; }
        private bool _IsFinishedLoadInteriors { get; set; }
        /// <summary>
        /// True while a profile popup is open, so a second avatar tap cannot stack another; each
        /// popup's CloseComp clears it.
        /// </summary>
        private bool _IsShowProfile { get; set; }

        /// <summary>
        /// Zero until _PlayRoomBgm first picks a track; after that the positive value is reused as
        /// is.
        /// </summary>
        private int _RoomBgmNo { get; set; }

        /// <summary>タップなど受け付けの許可</summary>
        private bool _IsAllowClick { get; set; }

        /// <summary>
        /// _IsPrevAction and _TargetInterior form a pending furniture action. _BeginInteriorAction
        /// sets them before walking, _AvatarController_OnMoved consumes them on arrival, and a
        /// floor tap clears them.
        /// </summary>
        private bool _IsPrevAction { get; set; }

        private InteriorGridObject _TargetInterior { get; set; }

        /// <summary>
        /// _IsAction and the saved position and depth below mark the user avatar as posed on an
        /// item, so the next floor tap can put it back where it stood before.
        /// </summary>
        private bool _IsAction { get; set; }

        private int _PrevX { get; set; }
        private int _PrevY { get; set; }
        private int _PrevDepth { get; set; }

        /// <summary>
        /// Formatted as two digits into the clip path, so 1 loads Sounds/SE/se_coin_01.
        /// </summary>
        private int _CoinSoundId { get; set; } = 1;


        /// <summary>
        /// Set once by _OnUpdateInitializing; the dance, post and hide handlers refuse to act
        /// before it.
        /// </summary>
        private bool _IsFinishedRoomLoad { get; set; }

        /// <summary>
        /// Counts load-finished events from every avatar; compared against avatarList.Count to
        /// decide when all avatars are ready.
        /// </summary>
        private int _AvatarLoadCount { get; set; } = 0;

        /// <summary>
        /// Both must be true before the loading tween is enabled, whichever of wall or floor
        /// finishes last.
        /// </summary>
        private bool _IsLoadFloor { get; set; }
        private bool _IsLoadWall { get; set; }

        private Common.BgmManager _BM
        {
            get { return Common.SingletonMonoBehaviour<Common.BgmManager>.Instance; }
        }

        /// <summary>
        /// These singleton lookups run on each access; _SPM and _LM are null-checked where they are
        /// used.
        /// </summary>
        private Common.LoadingManager _LM
        {
            get { return Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance; }
        }

        private Common.SpritePoolManager _SPM
        {
            get { return Common.SingletonMonoBehaviour<Common.SpritePoolManager>.Instance; }
        }

        #endregion


        /// <summary>画面遷移前の処理</summary>
        private System.Collections.IEnumerator Start()
        {
            _Debug_StartTime();
            _Debug_AddTime("Start()");

            // Defers one frame, so the sprite pool clear and _Start run after the other Start
            // calls of the scene's first frame.
            yield return null;
            _SPM?.Clear(false);

            _Start();
        }

        private void Update()
        {
            _OnUpdate();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            _OnApplicationPause(pauseStatus);
        }

        private void OnDestroy()
        {
            D.Log80("部屋後始末はじめ");

            _SPM?.Clear(false);

            // 複数回数呼ばれると、例外はでないがエラーが出るかもしれないので呼んだ回数分だけ呼ばれる保障はない
            // タイトルからダンス画面に飛んだ際にエラーが出るのはダサいので出さないように対応した
            _UnregisterInputManagerEvents();
            // The currency bar is a shared instance, so the gem handler that _Start attached is
            // detached here; the null check covers the bar already being gone.
            if (Common.Purchase.CurrencyBar.SharedInstance != null)
                Common.Purchase.CurrencyBar.SharedInstance.DidBuyGem -= _CurrencyBar_DidBuyGem;

            D.Log80("部屋後始末おわり");
        }

        #region _OnUpdate Method

        /// <summary>
        /// Polled every frame until loading completes. It returns early until avatars have loaded
        /// and the initialized count reaches the grid object count; for example, 5 furniture items
        /// plus 2 avatars need a count of 7. It then re-runs the overlap adjustment with final
        /// sizes, hides the loading UI, enables the camera and switches _OnUpdate to
        /// _OnUpdateGaming, so this body completes once. Last, it starts each avatar's AI.
        /// </summary>
        private void _OnUpdateInitializing()
        {
            if (!_IsFinishedLoadAvatars)
                return;

            _IsFinishedLoadInteriors = _main.gridObjectList.Count <= _main.GridObjectInitializedCount;

            if (!_IsFinishedLoadInteriors)
                return;

            _AdjustGridObjectOffset();

            D.Log80($"部屋初期化おわり");
            _Debug_AddTime("*** 部屋初期化おわり");

            _IsFinishedRoomLoad = true;

            _ui.rootLoading.SetActive(false);

            _main.roomCamera.enabled = true;

            _OnUpdate = _OnUpdateGaming;

            // 他人のお部屋の場合は座る
            if (!g.roomIsMyRoom)
            {
                // Motion 32 is applied with each avatar's current angle; in the own room avatars
                // keep whatever motion loading gave them.
                foreach (var item in _main.avatarList)
                {
                    item.MotionChange(32, item.AngleId);
                }
            }

            foreach (var item in _main.avatarList)
            {
                var avatarAI = item.GetComponent<AvatarAI>();
                if (avatarAI == null) continue;
                avatarAI.StartAI();
            }
        }

        private void _OnUpdateGaming()
        {
            _InputManager.Update();
        }

        /// <summary>
        /// Checked every frame while dancing; when the dance track stops, the main UI, room BGM and
        /// avatar poses are restored.
        /// </summary>
        private void _OnUpdateDance()
        {
            if (!_BM.IsPlaying)
            {
                _ChangeMainUI();
            }
        }

        private void _OnApplicationPauseGaming(bool pauseStatus)
        {
            _InputManager.OnApplicationPause(pauseStatus);
        }

        #endregion

        #region _BonusPopup Methods

        /// <summary>
        /// Runs when the bonus popup closes in the own room, or straight from the UserGet callback
        /// in another user's room. Either way it unlocks input and calls UpdateBatch on the menu if
        /// one exists.
        /// </summary>
        private void _BonusPopup_PopupClose()
        {
            _Debug_AddTime("_BonusPopup_PopupClose");

            // メニューを表示する
            _ui.roomMenuCollider.SetActive(false);
            _IsAllowClick = true;
            _ui.menuManager?.UpdateBatch();
        }

        #endregion

        #region ButtonEvent メソッド

        /// <summary>ダンスモードボタンを押した</summary>
        private void _MenuManager_OnClickDanceEvent(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;
            if (!_IsFinishedRoomLoad)
                return;

            _IsAllowClick = false;

            // IsClickedDance is true only for this call. SetMainUICollidersEnabled therefore saves
            // all menu collider states and disables every collider except the dance button.
            _ui.IsClickedDance = true;
            _ui.SetMainUICollidersEnabled(false);
            _ui.IsClickedDance = false;

            var popup = DancePopup.Show();
            popup.transform.SetParent(_ui.uiRoot.transform, false);
            // After a launch, input stays locked until _PlayDanceBgm's playback callback
            // re-enables it. Cancelling re-enables input and colliders at once.
            popup.Closed += (sender2, e2) =>
            {
                if (popup.IsLaunchDance)
                {
                    // SendReceiveの必要性を切る＝ダンスミッションやらないユーザーにとっては無駄
                    if (_IsClearedDanceMission())
                    {
                        // SendReceiveは実行済みなのでダンストーンを再生
                        _PrevPlayDanceBgm(popup.Dance);
                    }
                    else
                    {
                        var send = new Data.AvatarDanceExecuteSend();
                        _CommonSend<Data.AvatarDanceExecuteReceive>(send,
                            g.URL_AVATAR_DANCE_EXECUTE,
                            receive =>
                            {
                                // The mission flag is written only when this response callback
                                // runs, so later launches skip the server report and play
                                // directly.
                                _SetClearedDanceMission();

                                // ダンストーンの再生
                                _PrevPlayDanceBgm(popup.Dance);
                            }
                        );
                    }
                }
                else
                {
                    _IsAllowClick = true;
                    _ui.SetMainUICollidersEnabled(true);
                }
            };
        }

        private void _PrevPlayDanceBgm(int dancePopupResult)
        {
            // Maps the popup's dance index to a BGM number: 0→34, 1→36, 2→37. Any other index
            // plays nothing.
            switch (dancePopupResult)
            {
                case 0: _PlayDanceBgm(34, true); break;
                case 1: _PlayDanceBgm(36, true); break;
                case 2: _PlayDanceBgm(37, true); break;
            }
        }

        /// <summary>ビュー変更ボタンを押した</summary>
        private void _MenuManager_OnClickCamera(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // Enters view mode: note icons and the currency bar are hidden and the screenshot UI
            // replaces the main UI. OnClickSSBackButton undoes each of these steps.
            _main.SetVisibleNoteIcon(false);
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;

            _main.roomCamera.enabled = true;
            _ui.rootMain.SetActive(false);
            _ui.rootScreenShot.SetActive(true);
        }

        /// <summary>ロビーに投稿ボタンを押した</summary>
        private void _MenuManager_OnClickRoomPost(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;
            if (!_IsFinishedRoomLoad)
                return;

            // Input stays locked; the callback stores the captured texture both in the shared
            // static and in the note scene parameter, then leaves for the note scene.
            _IsAllowClick = false;
            _LaunchNoteScreenShot(tex =>
            {
                g.roomNoteScreenShot = tex;
                Note.ToNoteSceneParam.data = new Note.NoteParamRoom(tex);
                _LoadScene(@"Note");
            });
        }

        /// <summary>Uをタップした（ステータス非表示）</summary>
        private void _MenuManager_OnClickHide(object sender, EventArgs e)
        {
            if (!_IsAllowClick) return;
            if (!_IsFinishedRoomLoad) return;

            // Unlike the camera view, this keeps note icons visible and shows the roomMenuHide
            // control so the UI can be brought back.
            _main.SetVisibleNoteIcon(true);
            _ui.roomMenuHide.gameObject.SetActive(true);
            _ui.rootMain.SetActive(false);
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
        }

        /// <summary>ツリー上で↓タップした（ステータス表示する）</summary>
        private void _RoomMenuHide_OnClickShow(object sender, EventArgs e)
        {
            if (!_IsAllowClick) return;

            _main.SetVisibleNoteIcon(true);
            _ui.roomMenuHide.gameObject.SetActive(false);
            _ui.rootMain.SetActive(true);
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Default;
        }

        /// <summary>スクリーンショット戻るボタンを押した</summary>
        public void OnClickSSBackButton()
        {
            if (!_IsAllowClick)
                return;

            _main.SetVisibleNoteIcon(true);
            _ui.rootScreenShot.SetActive(false);
            _ui.rootMain.SetActive(true);
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Default;
        }

        /// <summary>スクリーンショット撮影ボタンを押した</summary>
        public void OnClickSSCameraButton()
        {
            if (!_IsAllowClick) return;

            // Locks input and, through IsClickedCamera, leaves only the camera button's collider
            // enabled during capture.
            _IsAllowClick = false;

            _ui.IsClickedCamera = true;
            _ui.SetMainUICollidersEnabled(false);
            _ui.IsClickedCamera = false;

            // 撮影時はカウンターを非表示にする(Behaviorのままだと動いてしまうのでViewModeを切り替え)
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;

            // A full-screen white sprite at depth 500 fades from opaque to transparent over one
            // second and then destroys itself, giving a flash over the UI.
            var gameObj = new GameObject("alphaaa");
            gameObj.transform.SetParent(_ui.uiRoot.transform, false);
            gameObj.layer = LayerMask.NameToLayer("UI");
            var sprite = gameObj.AddComponent<UI2DSprite>();
            var tex = Texture2D.whiteTexture;
            sprite.sprite2D = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector3(0.5f, 0.5f));
            sprite.depth = 500;
            sprite.width = 4096;
            sprite.height = 4096;

            var tween = gameObj.AddComponent<TweenAlpha>();
            tween.from = 1f;
            tween.to = 0f;
            tween.duration = 1f;
            tween.Play(true);
            tween.AddOnFinished(() => { Destroy(gameObj); });

            // Capture pauses the room camera, per-frame input and tracked touches; the result
            // popup's close handler turns the camera and gaming update back on.
            _main.roomCamera.enabled = false;
            _OnUpdate = () => { };
            _FingerStatusDic.Clear();

            const int _MAGNIFICATION = 4; // 倍率; Iphone4S：6、iphone5：8、iPad：8が適度
            const int _MSAA = 8;

            _main.ssCamera.LaunchScreenShot(Screen.width, Screen.height, _MAGNIFICATION, _MSAA, TextureFormat.RGB24,
                texture =>
                {
                    var popup = ScreenShotResultPopup.Show(_ui.uiRoot.transform);

                    popup.ResultSprite = Sprite.Create(texture,
                        new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                    popup.Closed += (sender, e) =>
                    {
                        if (popup.IsSave)
                        {
                            var content = "模様替えしてみたよ♪\n\n＃チョコッとライフ\nhttp://app.example/";
                            var alert = "保存しました。\n\n画像を外部のSNSへ投稿しますか？";
                            var snsType = Common.ShareSpriteSNSType.ShowAll;
                            // Writing requires the external-storage permission. Without it, a
                            // popup reports the failure and nothing is written or shared.
                            if (AndroidPermission.CheckSelfPermission("android.permission.WRITE_EXTERNAL_STORAGE"))
                            {
                                var path = "/sdcard/DCIM";
                                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                                // The timestamp down to milliseconds gives each save a distinct
                                // file name under /sdcard/DCIM, which is created first if missing.
                                var fname = path + "/clife_ss_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + ".png";
                                using (var fs = File.OpenWrite(fname))
                                using (BinaryWriter writer = new BinaryWriter(fs))
                                    writer.Write(texture.EncodeToPNG());

                                Common.ShareSpriteSNS.SharedInstance.Exec(fname, content, alert, snsType, _ui.uiRoot.transform);
                            }
                            else
                            {
                                var popup2 = Common.Popup.Show(
                                    "ストレージへの書き込みが許可されていないため、保存できませんでした。",
                                    Common.PopupType.OK, 100, -5f);
                                popup2.transform.SetParent(_ui.uiRoot.transform, false);
                            }
                        }

                        // Runs whether or not the image was saved: back to gaming mode with input
                        // and menu colliders re-enabled.
                        _main.roomCamera.enabled = true;
                        _OnUpdate = _OnUpdateGaming;
                        _IsAllowClick = true;
                        _ui.SetMainUICollidersEnabled(true);
                    };
                }
            );
        }

        /// <summary>(ビュー変更画面の) ダンスに戻る ボタンを押した</summary>
        public void OnClickDanceFinishButton()
        {
            _ChangeMainUI();
        }

        #endregion

        #region Event メソッド

        /// <summary>
        /// Called when an avatar changes grid cell. It re-sorts all grid objects from depth 600,
        /// which also zeroes every offset, then tests every pair (i0 &lt; i1) for footprint
        /// overlap. An avatar overlapping furniture takes that item's data offset and sits one
        /// depth above it. Two overlapping non-avatar objects stack when one allows low and the
        /// other high: the upper takes the lower's offset and is pushed above it. Pairs of two
        /// avatars are skipped.
        /// </summary>
        private void _AvatarController_OnChangeGridPosition(object sender, EventArgs e)
        {
            _SortGridObjectList(_main.gridObjectList, 600);

            var list = _main.gridObjectList;

            for (int i0 = 0; i0 < list.Count; i0++)
            {
                for (int i1 = i0 + 1; i1 < list.Count; i1++)
                {
                    var go0 = list[i0];
                    var go1 = list[i1];

                    AvatarController avatar = null;
                    if (go0 is AvatarController) { avatar = go0 as AvatarController; }
                    else if (go1 is AvatarController) { avatar = go1 as AvatarController; }

                    if (avatar != null)
                    {
                        InteriorGridObject interior = null;
                        if (go0 is InteriorGridObject) { interior = go0 as InteriorGridObject; }
                        else if (go1 is InteriorGridObject) { interior = go1 as InteriorGridObject; }

                        if (interior != null)
                        {
                            if (RoomUtil.IsOverlappedGridObjects(avatar.PositionX, avatar.PositionY, avatar.SizeX
                                , avatar.SizeY, avatar.Direction, interior.PositionX, interior.PositionY, interior.SizeX
                                , interior.SizeY, interior.Direction))
                            {
                                avatar.OffsetX = interior.DataOffsetX;
                                avatar.OffsetY = interior.DataOffsetY;
                                avatar.Depth = interior.Depth + 1;
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        if (RoomUtil.IsOverlappedGridObjects(go0.PositionX, go0.PositionY, go0.SizeX, go0.SizeY
                            , go0.Direction, go1.PositionX, go1.PositionY, go1.SizeX, go1.SizeY, go1.Direction))
                        {
                            if (go0.IsAllowLow && go1.IsAllowHigh)
                            {
                                go1.OffsetX = go0.DataOffsetX;
                                go1.OffsetY = go0.DataOffsetY;
                                // If the upper object sorts below the lower, they swap order. With
                                // go0 at 620 and go1 at 610, go0 becomes 610 and go1 moves to
                                // go0.DepthMax + 1.
                                if (go1.Depth < go0.Depth)
                                {
                                    go0.Depth = go1.Depth;
                                    go1.Depth = go0.DepthMax + 1;
                                }
                            }
                            else if (go0.IsAllowHigh && go1.IsAllowLow)
                            {
                                go0.OffsetX = go1.DataOffsetX;
                                go0.OffsetY = go1.DataOffsetY;
                                if (go0.Depth < go1.Depth)
                                {
                                    go1.Depth = go0.Depth;
                                    go0.Depth = go1.DepthMax + 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires when the user avatar finishes a walk and detaches itself, so every Move that needs
        /// it must subscribe again. With a pending action, the item's tweak_code picks the event id
        /// and motion, and its direction picks the facing, swapped 0↔1 and 2↔3 for bed and bath.
        /// The avatar's pre-action cell and depth are saved for the floor-tap undo. The avatar is
        /// then snapped onto the item one depth above it, and the event is reported.
        /// </summary>
        private void _AvatarController_OnMoved(object sender, EventArgs e)
        {
            AvatarController avatar = sender as AvatarController;
            avatar.OnMoved -= _AvatarController_OnMoved;

            _main.colorGrid.gameObject.SetActive(false);

            if (_IsPrevAction)
            {
                uint systemEventId = 0;
                int motionId = 0;
                int dir = 0;
                bool revDir = false;

                switch (_TargetInterior.ItemData.tweak_code)
                {
                    case 2:
                    case 4:
                        systemEventId = _SYSTEM_EVENT_ID_CHAIR;
                        motionId = 76;
                        break;
                    case 3:
                    case 5:
                        systemEventId = _SYSTEM_EVENT_ID_CHAIR;
                        motionId = 84;
                        break;
                    case 6:
                        systemEventId = _SYSTEM_EVENT_ID_BED;
                        motionId = 92;
                        revDir = true;
                        break;
                    case 7:
                        systemEventId = _SYSTEM_EVENT_ID_BATH;
                        motionId = 96;
                        revDir = true;
                        break;
                    default:
                        break;
                }

                switch (_TargetInterior.Direction)
                {
                    case 0:
                        if (!revDir)
                            dir = 0;
                        else
                            dir = 1;
                        break;
                    case 1:
                        if (!revDir)
                            dir = 1;
                        else
                            dir = 0;
                        break;
                    case 2:
                        if (!revDir)
                            dir = 2;
                        else
                            dir = 3;
                        break;
                    case 3:
                        if (!revDir)
                            dir = 3;
                        else
                            dir = 2;
                        break;
                    default:
                        break;
                }

                _IsAction = true;
                _PrevX = avatar.PositionX;
                _PrevY = avatar.PositionY;
                _PrevDepth = avatar.Depth;

                avatar.OffsetX = _TargetInterior.DataOffsetX;
                avatar.OffsetY = _TargetInterior.DataOffsetY;
                avatar.ForceMove(_TargetInterior.PositionX, _TargetInterior.PositionY);
                avatar.MotionChange(motionId, dir);

                avatar.Depth = _TargetInterior.Depth + 1;

                // The pending action is cleared before the request, so a later arrival does not
                // repeat it.
                _IsPrevAction = false;
                _TargetInterior = null;

                _RequestSystemEventReportExecute(systemEventId, _RequestSystemEventReportExecute_OnDone);
            }
        }

        /// <summary>ソウル加算リクエスト</summary>
        private void _RequestSystemEventReportExecute(uint systemEventId, Action<Data.CoinGainData> onDone)
        {
            // The callback passes on coin_gain_data, or null when the response itself is null, and
            // onDone treats null as no reward.
            var url = g.URL_SYSTEM_EVENT_REPORT_EXECUTE;
            var send = new Data.SystemEventReportExecuteSend()
            {
                system_event_id = systemEventId,
            };
            _CommonSend<Data.SystemEventReportExecuteReceive>(send, url, (receive) =>
            {
                onDone?.Invoke(receive?.coin_gain_data);
            });
        }

        /// <summary>ソウル加算リクエスト完了</summary>
        private void _RequestSystemEventReportExecute_OnDone(Data.CoinGainData coinGainData)
        {
            // Without coin data there is no effect, currency bar update or sound.
            if (coinGainData == null) return;

            _ShowGoldShowerEffect();

            var coinBar = Common.Purchase.CurrencyBar.SharedInstance;
            if(coinBar != null) coinBar.UpdateFrom(coinGainData, true, null);

            var audioSource = _main.audioSource_coin;
            if (audioSource != null)
            {
                // Volume follows the SEVolume preference and defaults to 1 when the key is unset.
                audioSource.volume = PlayerPrefs.GetFloat("SEVolume", 1);
                audioSource.clip = Resources.Load<AudioClip>(string.Format("Sounds/SE/se_coin_{0:D2}", _CoinSoundId));
                audioSource.Play();
            }
        }

        /// <summary>ゴールドシャワーのパーティクルを表示</summary>
        private void _ShowGoldShowerEffect()
        {
            if (_effectGoldShowerPrefab != null)
            {
                var effect = Instantiate(_effectGoldShowerPrefab);
                // Attached to the first avatar, the same one that floor taps and furniture clicks
                // move.
                effect.transform.SetParent(_main.avatarList?[0]?.transform, false);
                effect.SetActive(true);
            }
        }

        /// <summary>
        /// Picks a random destination for an AI avatar. It makes up to 1000 draws of a cell with x
        /// and y in 0–11, skipping the current cell and cells marked in _AStarLayer. The first cell
        /// with a positive move count becomes the target. If every draw fails, the avatar stays
        /// put.
        /// </summary>
        private void _AvatarAI_PreMove(object sender, EventArgs e)
        {
            AvatarAI avatarAI = sender as AvatarAI;
            AvatarController avatar = avatarAI.avatarController;

            // 移動先が決定するまでループ
            for (int i = 0; i < 1000; i++)
            {
                int x = UnityEngine.Random.Range(0, 12);
                int y = UnityEngine.Random.Range(0, 12);

                // 移動先が現在位置と同じであったら移動しない
                if (avatar.PositionX == x && avatar.PositionY == y)
                    continue;

                int layer = _AStarLayer.Get(x, y);

                // 移動先にアイテムが置かれていたらやめておく
                if (0 < layer)
                    continue;

                if (0 < avatar.GetMoveCount(_AStarLayer, x, y))
                {
                    avatar.Move(_AStarLayer, x, y);
                    break;
                }
            }
        }

        #endregion

        #region InputManager Methods

        /// <summary>
        /// This list and the one in _UnregisterInputManagerEvents must name the same six handlers,
        /// so OnDestroy detaches everything _Start attached.
        /// </summary>
        private void _RegisterInputManagerEvents()
        {
            _InputManager.OnTouchBegan += _InputManager_OnTouchBegan;
            _InputManager.OnTouchCanceled += _InputManager_OnTouchCanceled;
            _InputManager.OnTouchEnded += _InputManager_OnTouchEnded;
            _InputManager.OnTouchMoved += _InputManager_OnTouchMoved;
            _InputManager.OnTouchStationary += _InputManager_OnTouchStationary;
            _InputManager.OnTouchCanceledPause += _InputManager_OnTouchCanceledPause;
        }

        private void _UnregisterInputManagerEvents()
        {
            _InputManager.OnTouchBegan -= _InputManager_OnTouchBegan;
            _InputManager.OnTouchCanceled -= _InputManager_OnTouchCanceled;
            _InputManager.OnTouchEnded -= _InputManager_OnTouchEnded;
            _InputManager.OnTouchMoved -= _InputManager_OnTouchMoved;
            _InputManager.OnTouchStationary -= _InputManager_OnTouchStationary;
            _InputManager.OnTouchCanceledPause -= _InputManager_OnTouchCanceledPause;
        }

        /// <summary>
        /// Classifies a new touch in priority order: any UI hit, then a 3D hit through the room
        /// camera (avatar or furniture), then a 2D floor collider, else None. The stored class
        /// decides what the release does. For finger 0, a UI hit disables the room camera and any
        /// other start enables it.
        /// </summary>
        private void _InputManager_OnTouchBegan(int touchCount, int index, int fingerId, Vector2 position)
        {
            var st = new FingerStatus();
            _FingerStatusDic.Add(fingerId, st);

            st.fingerId = fingerId;
            st.BeganPosition = position;

            var uihits = CameraExt.RaycastAll(_ui.camera, position);
            if (0 < uihits.Length)
            {
                st.TouchTarget = TouchTarget.UI;

                if (fingerId == 0)
                {
                    _main.roomCamera.enabled = false;
                }
            }
            else
            {
                if (fingerId == 0)
                {
                    _main.roomCamera.enabled = true;
                }

                var hits = CameraExt.RaycastAll(_main.camera, position);
                if (0 < hits.Length)
                {
                    GridObject go = null;
                    foreach (var hit in hits)
                    {
                        // A collider with no GridObject whose parent holds an AvatarController
                        // picks that avatar at once. Otherwise, the GridObject with the greatest
                        // Depth among the hits wins, and ties keep the earlier hit.
                        var c_go = hit.collider.GetComponent<GridObject>();
                        if (c_go == null)
                        {
                            var tEmote = hit.collider.transform.parent;
                            if (tEmote != null)
                            {
                                var eAvatar = tEmote.GetComponent<AvatarController>();
                                if (eAvatar != null)
                                {
                                    go = eAvatar;
                                    break;
                                }
                            }
                        }

                        if (c_go != null)
                        {
                            if (go == null) { go = c_go; }
                            else { go = go.Depth < c_go.Depth ? c_go : go; }
                        }
                    }

                    if (go != null)
                    {
                        if (go is AvatarController)
                        {
                            st.TouchTarget = TouchTarget.RoomAvatar;
                        }
                        else
                        {
                            st.TouchTarget = TouchTarget.RoomInterior;
                        }
                    }
                    else
                    {
                        // Reached when 3D hits exist but none resolves to a grid object or avatar.
                        // Each hit's transform path is logged from root to collider, joined by "
                        // -> ".
                        Debug.LogWarning("ここには来ないはず？");

                        st.TouchTarget = TouchTarget.Unknown;

                        foreach (var hit in hits)
                        {
                            string info = hit.collider.name;
                            var par = hit.transform;
                            while (par.parent != null)
                            {
                                par = par.parent;
                                info = par.name + " -> " + info;
                            }

                            Debug.Log(@"> " + info);
                        }
                    }
                }
                else
                {
                    var hit2d = CameraExt.OverlapPoint(_main.camera, position);
                    if (hit2d != null)
                    {
                        var col = hit2d.GetComponent<FloorCollider>();
                        if (col != null )
                        {
                            st.TouchTarget = TouchTarget.RoomFloor;
                        }
                        else
                        {
                            Debug.LogWarning("ここには来ないはず？");

                            st.TouchTarget = TouchTarget.Unknown;

                            foreach (var hit in hits)
                            {
                                string info = hit.collider.name;
                                var par = hit.transform;
                                while (par.parent != null)
                                {
                                    par = par.parent;
                                    info = par.name + " -> " + info;
                                }

                                Debug.Log(@"> " + info);
                            }
                        }
                    }
                    else
                    {
                        st.TouchTarget = TouchTarget.None;
                    }
                }
            }
        }

        private void _InputManager_OnTouchCanceled(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (!_FingerStatusDic.ContainsKey(fingerId)) return;
            _FingerStatusDic.Remove(fingerId);
        }

        private void _InputManager_OnTouchEnded(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (!_FingerStatusDic.ContainsKey(fingerId)) return;

            // The status is removed before the input gate, so a release while input is locked
            // still clears the finger's entry.
            var st = _FingerStatusDic[fingerId];
            _FingerStatusDic.Remove(fingerId);

            if (!_IsAllowClick) return;

            // A floor tap (not a slide) by finger 0 moves the user avatar. Any pending furniture
            // action is dropped. A posed avatar is first put back to its saved cell and depth with
            // offsets zeroed and motion 4. The highlight grid is placed on the tapped cell only
            // when the move count is positive. Move is still called either way.
            if (st.TouchTarget == TouchTarget.RoomFloor)
            {
                if (!st.IsSlide)
                {
                    if (fingerId == 0)
                    {
                        var hits2d = CameraExt.OverlapPointAll(_main.camera, position);
                        foreach (var hit in hits2d)
                        {
                            var col = hit.GetComponent<FloorCollider>();
                            if (col != null)
                            {
                                var user = _main.avatarList[0];

                                _IsPrevAction = false;
                                _TargetInterior = null;

                                if (_IsAction)
                                {
                                    user.OffsetX = 0f;
                                    user.OffsetY = 0f;
                                    user.Depth = _PrevDepth;
                                    user.ForceMove(_PrevX, _PrevY);
                                    user.MotionChange(4, user.Direction);

                                    _IsAction = false;
                                    _PrevX = 0;
                                    _PrevY = 0;

                                    _main.colorGrid.gameObject.SetActive(false);
                                }

                                if (0 < user.GetMoveCount(_AStarLayer, col.GridX, col.GridY))
                                {
                                    _main.colorGrid.transform.SetParent(col.transform, false);
                                    _main.colorGrid.transform.SetLocalPositionXY(0, 0);
                                    _main.colorGrid.gameObject.SetActive(true);
                                }

                                user.Move(_AStarLayer, col.GridX, col.GridY);
                                user.OnMoved += _AvatarController_OnMoved;
                                break;
                            }
                        }
                    }
                }
            }
            else if (st.TouchTarget == TouchTarget.RoomAvatar)
            {
                // Avatar taps are ignored whenever the main UI is inactive, such as in screenshot,
                // hidden or dance mode.
                if (!_ui.rootMain.activeSelf)
                    return;

                if (!st.IsSlide && !_IsShowProfile)
                {
                    var hits = CameraExt.RaycastAll(_main.camera, position);
                    foreach (var hit in hits)
                    {
                        var avatar = hit.collider.transform.parent.GetComponent<AvatarController>();
                        if (avatar != null)
                        {
                            // AvatarId 1 opens ProfileAvatar for the avatar's user; any other id
                            // opens ProfileRobo with both ids cast to int.
                            if (avatar.AvatarId == 1)
                            {
                                var profile = Profile.ProfileAvatar.Show(avatar.UserId, 50, -4);
                                profile.transform.SetParent(_ui.uiRoot.transform, false);
                                profile.CloseComp = () => { _IsShowProfile = false; };
                            }
                            else
                            {
                                var profile = Profile.ProfileRobo.Show((int)avatar.UserId, (int)avatar.AvatarId, 50, -4);
                                profile.transform.SetParent(_ui.uiRoot.transform, false);
                                profile.CloseComp = () => { _IsShowProfile = false; };
                            }

                            _IsShowProfile = true;

                            break;
                        }
                    }
                }
            }
        }

        private void _InputManager_OnTouchMoved(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (!_FingerStatusDic.ContainsKey(fingerId)) return;
            var st = _FingerStatusDic[fingerId];

            // Once the distance exceeds _SLIDE_DISTANCE the slide flag stays set, even if the
            // finger moves back. BeganPosition is a Vector3, so the 2D position compares with z
            // taken as 0.
            float dst = Vector3.Distance(st.BeganPosition, position);
            if (_SLIDE_DISTANCE < dst)
            {
                st.IsSlide = true;
            }
        }

        private void _InputManager_OnTouchStationary(int touchCount, int index, int fingerId, Vector2 position)
        {
        }

        private void _InputManager_OnTouchCanceledPause(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (!_FingerStatusDic.ContainsKey(fingerId)) return;
            _FingerStatusDic.Remove(fingerId);
        }

        #endregion

        #region InteriorGridObject Methods

        /// <summary>
        /// Each call adds to the count _OnUpdateInitializing waits for. Items that allow low or
        /// high stacking re-run the overlap adjustment as soon as they report ready.
        /// </summary>
        private void _InteriorGridObject_Initialized(object sender, EventArgs e)
        {
            _main.GridObjectInitializedCount++;

            var item = sender as InteriorGridObject;
            if (item.IsAllowLow || item.IsAllowHigh)
            {
                _AdjustGridObjectOffset();
            }
        }

        private void _InteriorGridObject_Click_Door(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // プロフィール表示中は何もしない
            if (!_ui.rootMain.activeSelf)
                return;

            _LoadScene(@"Garden");
        }

        private void _InteriorGridObject_Click_Chair(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // プロフィール表示中は何もしない
            if (!_ui.rootMain.activeSelf)
                return;

            _BeginInteriorAction(sender);
        }

        private void _InteriorGridObject_Click_Bed(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // プロフィール表示中は何もしない
            if (!_ui.rootMain.activeSelf)
                return;

            _BeginInteriorAction(sender);
        }

        private void _InteriorGridObject_Click_Bath(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // プロフィール表示中は何もしない
            if (!_ui.rootMain.activeSelf)
                return;

            _BeginInteriorAction(sender);
        }

        private void _InteriorGridObject_Click_Note(object sender, EventArgs e)
        {
            if (!_IsAllowClick)
                return;

            // プロフィール表示中は何もしない
            if (!_ui.rootMain.activeSelf)
                return;

            // In another user's room, the note scene is told to show that user; the timeline tab
            // parameter is built the same way in both rooms.
            if (!g.roomIsMyRoom)
            {
                Note.LoadOtherUserID.otherUserID = g.roomUserId;
                Note.LoadOtherUserID.otherUserFlag = 1;
            }

            Note.ToNoteSceneParam.data = new Note.NoteParamUser(g.roomUserId
                , Note.NoteTabType.Timeline);
            _LoadScene(@"Note");
        }

        /// <summary>
        /// Finds where the user avatar should stand to use an item. It scans every cell of the
        /// item's footprint, with size_x and size_y swapped for directions 1 and 2, and each cell's
        /// four side neighbours. It keeps the neighbour with the fewest moves. A neighbour equal to
        /// the avatar's own cell wins with count 0 and ends the scan. If any neighbour is
        /// reachable, the action is queued, the avatar walks there and the highlight grid marks the
        /// spot.
        /// </summary>
        private void _BeginInteriorAction(object sender)
        {
            var interior = sender as InteriorGridObject;
            int sx = (int) interior.ItemData.position_x;
            int sy = (int) interior.ItemData.position_y;
            int ex = sx + (int) interior.ItemData.size_x;
            int ey = sy + (int) interior.ItemData.size_y;

            int direction = (int) interior.ItemData.direction;
            if (direction == 1 || direction == 2)
            {
                ex = sx + (int) interior.ItemData.size_y;
                ey = sy + (int) interior.ItemData.size_x;
            }


            var pos = Vector2.zero;
            int mvCount = int.MaxValue;

            var user = _main.avatarList[0];

            for (int y = sy; y < ey && mvCount != 0; y++)
            {
                for (int x = sx; x < ex && mvCount != 0; x++)
                {
                    var chk = new[]
                    {
                        x - 1, y,
                        x + 1, y,
                        x, y - 1,
                        x, y + 1,
                    };

                    for (int i = 0; i < 4; i++)
                    {
                        int cx = chk[i * 2];
                        int cy = chk[i * 2 + 1];

                        if (cx == user.PositionX && cy == user.PositionY)
                        {
                            mvCount = 0;
                            pos.x = cx;
                            pos.y = cy;
                            break;
                        }

                        int count = user.GetMoveCount(_AStarLayer, cx, cy);
                        // Negative counts are skipped. Strict less-than keeps the first of equal
                        // counts, so neighbours scoring 5, 3, 3 choose the first 3.
                        if (0 <= count && count < mvCount)
                        {
                            mvCount = count;
                            pos.x = cx;
                            pos.y = cy;
                        }
                    }
                }
            }

            if (mvCount < int.MaxValue)
            {
                Debug.Log(@"sukoa * " + mvCount + @" pos = " + pos);

                _IsPrevAction = true;
                _TargetInterior = interior;
                user.OnMoved += _AvatarController_OnMoved;
                user.Move(_AStarLayer, (int) pos.x, (int) pos.y);

                _main.colorGrid.gameObject.SetActive(true);
                _main.colorGrid.transform.SetParent(_main.rootRoomCollider.transform.GetChild(0), false);
                // Grid-to-isometric mapping: local x = (x − y) × 90 and local y = −(x + y) × 36,
                // so cell (3,1) lands at (180, −144).
                _main.colorGrid.transform.SetLocalPositionXY((pos.x - pos.y) * 180f / 2f, -(pos.x + pos.y) * 72f / 2f);
            }
        }

        #endregion

        #region _Start Method

        private void _CurrencyBar_DidBuyGem(bool bSuccess)
        {
            if (bSuccess)
                _ui.menuManager.UpdateBatch();
        }

        /// <summary>
        /// Sets up the scene in this order: input events, currency bar hooks, the initializing
        /// update, background, BGM, floor colliders and the menu. It then sends two requests.
        /// UserGet fills the name label and, after the loading fade, shows the bonus popup in the
        /// own room and unlocks input. RoomGet builds the room's objects.
        /// </summary>
        private void _Start()
        {
            _Debug_AddTime("_Start()");
            D.Log80("部屋初期化はじめ");
            _Debug_AddTime("*** 部屋初期化はじめ");

            g.roomNoteScreenShot = null;

            _RegisterInputManagerEvents();

            if (_ui.roomMenuHide != null)
            {
                _ui.roomMenuHide.OnClickShow += _RoomMenuHide_OnClickShow;
            }

            _main.roomCamera.enabled = false;
            _ui.rootMain.SetActive(true);

            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;
            Common.Purchase.CurrencyBar.SharedInstance.AnchorType = Common.Purchase.BarViewAnchorType.RightTop;
            // The currency bar drives the input gate: whenever it enables or disables its buttons,
            // _IsAllowClick takes the same value.
            Common.Purchase.CurrencyBar.SharedInstance.SetEnabledButtonEvent += (bActive) => { _IsAllowClick = bActive; };
            Common.Purchase.CurrencyBar.SharedInstance.DidBuyGem += _CurrencyBar_DidBuyGem;

            _OnUpdate = _OnUpdateInitializing;

            _InitializeBackGroundSprite();
            _PlayRoomBgm();

            // 床コライダー作成
            _CreateFloorColliders();

            _ui.menuManager = Common.MenuManager.Show(_ui.rootMain.transform);
            _ui.menuManager.CreateMenu(null);

            _ui.menuManager.OnClickDance += _MenuManager_OnClickDanceEvent;
            _ui.menuManager.OnClickRoomPost += _MenuManager_OnClickRoomPost;
            _ui.menuManager.OnClickCamera += _MenuManager_OnClickCamera;
            _ui.menuManager.OnClickHide += _MenuManager_OnClickHide;

            {
                var url = g.URL_USER_GET;
                var send = new Data.UserGetSend();
                send.user_id = g.roomUserId;
                _Debug_AddTime("[WWW-S] UserGet");
                _CommonSend<Data.UserGetReceive>(send, url,
                    (Data.UserGetReceive userGetReceive) =>
                    {
                        _Debug_AddTime($"[WWW-E] UserGet : {userGetReceive.user_data.name}");
                        _ui.userNameLabel.text = userGetReceive.user_data.name;

                        Action onOpened = () =>
                        {
                            if (g.roomIsMyRoom)
                            {
                                _Debug_AddTime("* BonusPopup.Show()");
                                var bonus = Bonus.BonusPopup.Show(Bonus.ShowIn.Home, 50, -5f);
                                bonus.transform.SetParent(_ui.uiRoot.transform, false);
                                bonus.PopupClose += _BonusPopup_PopupClose;
                            }
                            else
                            {
                                _BonusPopup_PopupClose();
                            }
                            
                            // Input unlocks here regardless of the bonus popup, which calls
                            // _BonusPopup_PopupClose again when it closes.
                            _ui.roomMenuCollider.SetActive(false);
                            _IsAllowClick = true;

                            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Default;
                        };

                        // Without a loading manager, the unlock runs at once instead of after the
                        // fade.
                        if ((null != _LM))
                        {
                            _LM.FadeOut(onOpened);
                        }
                        else
                        {
                            onOpened();
                        }
                    }
                );
            }

            _RequestStartup();
        }

        /// <summary>背景画像を朝・夜に合わせて表示</summary>
        private void _InitializeBackGroundSprite()
        {
            if (!g.IsNight)
            {
                _main.bgMorning.gameObject.SetActive(true);
            }
            else
            {
                _main.bgNight.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 部屋のグリッドを初期化
        /// </summary>
        private void _InitializeAStarLayer()
        {
            // Marks every footprint cell of each item with 1. Directions 0 and 2 use size_x by
            // size_y, and other directions swap them: a 2×1 item at (4,5) facing 1 marks (4,5) and
            // (4,6). It must run before _InstantiateAvatars adds avatars to gridObjectList,
            // because each entry is cast to InteriorGridObject here.
            foreach (var gridObject in _main.gridObjectList)
            {
                var iGridObject = (gridObject as InteriorGridObject);
                var data = iGridObject.ItemData;
                int sx = (int) data.position_x;
                int sy = (int) data.position_y;
                int ex = 0;
                int ey = 0;
                if (data.direction == 0 || data.direction == 2)
                {
                    ex = sx + (int) data.size_x;
                    ey = sy + (int) data.size_y;
                }
                else
                {
                    ex = sx + (int) data.size_y;
                    ey = sy + (int) data.size_x;
                }

                for (int y = sy; y < ey; y++)
                {
                    for (int x = sx; x < ex; x++)
                    {
                        _AStarLayer.Set(x, y, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the room from RoomGet data. Wall and floor items configure the fixed wall and
        /// floor objects, which report when loaded. Every other item is spawned under rootInterior
        /// and filed by subcategory into wall-background items, mat items or the grid object list.
        /// Doors, tables, beds, baths and note items also get click handlers. Then it fills the
        /// pathfinding grid, creates avatar shells, depth-sorts each group from its own base (210,
        /// 400, 600) and adjusts overlaps before avatars start loading.
        /// </summary>
        private void _InitializeRoomObjects(Data.RoomGetReceive receive)
        {
            List<GridObject> tempWallBgItemList = new List<GridObject>();
            List<GridObject> tempWallHItemList = new List<GridObject>();

            _Debug_AddTime("家具オブジェクト作成開始");

            // 部屋内オブジェクト作成
            foreach (var item in receive.room_data.item_list)
            {
                InteriorGridObject interior = null;
                Transform trans = _main.rootInterior.transform;

                switch (item.subcategory_id)
                {
                    case "0101": // 壁
                        _main.interiorWall.OnLoaded += () =>
                        {
                            _IsLoadWall = true;
                            _CheckIniteriorWallAndFloor();
                        };
                        _main.interiorWall.ItemData = item;
                        break;
                    case "0102": // 床
                        _main.interiorFloor.OnLoaded += () =>
                        {
                            _IsLoadFloor = true;
                            _CheckIniteriorWallAndFloor();
                        };
                        _main.interiorFloor.ItemData = item;
                        break;
                    default: // その他
                        interior = InteriorGridObject.Show(trans, item);
                        break;
                }

                // Spawned items whose subcategory matches none of the cases below are shown but
                // get no depth sort, load tracking or click handler.
                if (interior != null)
                {
                    interior.ItemData = item;

                    switch (item.subcategory_id)
                    {
                        case "0201": // ドア
                        case "0202": // 窓
                        case "0301": // 絵
                            tempWallBgItemList.Add(interior);
                            break;
                        case "0401": // マットアイテム
                            tempWallHItemList.Add(interior);
                            break;
                        case "0501": // チェア
                        case "0502": // テーブル
                        case "0601": // ベッド
                        case "0701": // バス
                        case "0801": // テレビ
                        case "0901": // ステレオ
                        case "1001": // グランドピアノ
                        case "1101": // ギター
                        case "1201": // パフェ
                        case "1301": // ノートアイテム
                            interior.Initialized += _InteriorGridObject_Initialized;
                            _main.gridObjectList.Add(interior);
                            break;
                    }

                    switch (item.subcategory_id)
                    {
                        case "0201": // ドア
                            interior.Click += _InteriorGridObject_Click_Door;
                            break;
                        // Tables use the chair handler; the seat motion is decided later from the
                        // item's tweak_code.
                        case "0502": // テーブル
                            interior.Click += _InteriorGridObject_Click_Chair;
                            break;
                        case "0601": // ベッド
                            interior.Click += _InteriorGridObject_Click_Bed;
                            break;
                        case "0701": // バス
                            interior.Click += _InteriorGridObject_Click_Bath;
                            break;
                        case "1301": // ノートアイテム
                            interior.Click += _InteriorGridObject_Click_Note;
                            break;
                    }
                }
            }
            _Debug_AddTime("家具オブジェクト作成完了");


            _InitializeAStarLayer();
            _InstantiateAvatars(receive);

            _Debug_AddTime("ソート開始(壁、マットアイテム)");
            // Wall-background and mat items are sorted only here. The grid list is sorted after
            // avatars join it and again on every avatar cell change.
            _SortGridObjectList(tempWallBgItemList, 210);
            _SortGridObjectList(tempWallHItemList, 400);
            _Debug_AddTime("ソート終了(壁、マットアイテム)");
            _SortGridObjectList(_main.gridObjectList, 600);

            _AdjustGridObjectOffset();

            _Debug_AddTime("■アバター読み込み開始");
            // アバターの追加読み込み
            _LoadAvatars(receive, () =>
            {
                _Debug_AddTime("■アバター読み込み完了");

                _IsFinishedLoadAvatars = true;
            });
        }

        private void _CheckIniteriorWallAndFloor()
        {
            // Called from both the wall and floor load callbacks; the tween starts only after the
            // second of them arrives.
            _ui.roomLoadingTween.enabled = _IsLoadWall && _IsLoadFloor;
        }

        private void _PlayRoomBgm()
        {
            // The first call picks 1 or 2 for the own room and 3 or 4 for another user's room, by
            // day or night. The cached number means later calls, such as after a dance, replay the
            // same track.
            if (_RoomBgmNo <= 0)
            {
                if (g.roomIsMyRoom)
                {
                    _RoomBgmNo = g.IsNight ? 2 : 1;
                }
                else
                {
                    _RoomBgmNo = g.IsNight ? 4 : 3;
                }
            }

            _BM.Play(_RoomBgmNo, true, null);
        }

        private void _PlayDanceBgm(int bgmNo, bool isLoop)
        {
            // When playback starts, this switches to dance mode: dance UI shown, menus and bar
            // hidden, _OnUpdateDance installed. Every loaded avatar gets the track's motion
            // (34→136, 36→144, 37→148) with offsets cleared and AI stopped. Input and colliders
            // are re-enabled whether or not playback started.
            _BM.Play(bgmNo, isLoop,
                (isPlayStart, isChangeLoop) =>
                {
                    if (isPlayStart)
                    {
                        _main.SetVisibleNoteIcon(false);
                        _main.roomCamera.enabled = true;
                        _ui.rootMain.SetActive(false);
                        _ui.roomMenuHide.gameObject.SetActive(false);
                        _ui.rootDance.SetActive(true);
                        Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Hide;

                        _OnUpdate = _OnUpdateDance;

                        int motionId = 136;
                        int dir = 0;
                        switch (bgmNo)
                        {
                            case 34: motionId = 136; break;
                            case 36: motionId = 144; break;
                            case 37: motionId = 148; break;
                            default: break;
                        }

                        foreach (var item in _main.avatarList)
                        {
                            if (item.IsLoaded)
                            {
                                item.OffsetX = 0f;
                                item.OffsetY = 0f;
                                item.MotionChange(motionId, dir);

                                var avatarAI = item.GetComponent<AvatarAI>();
                                if (avatarAI != null)
                                {
                                    avatarAI.StopAI();
                                }
                            }
                        }

                        _ui.danceFinishButton.gameObject.SetActive(true);
                    }

                    _IsAllowClick = true;
                    _ui.SetMainUICollidersEnabled(true);
                }
            );
        }

        /// <summary>アバター用のエンプティオブジェクトを生成する</summary>
        private void _InstantiateAvatars(Data.RoomGetReceive receive)
        {
            // 部屋利用者一覧
            var avatarList = receive?.room_data?.avatar_list;
            if (avatarList == null)
                return;

            _Debug_AddTime("アバタープレハブ生成開始");

            // One empty avatar per listed avatar, plus one for the user's own avatar in another
            // user's room; 2 listed avatars there give 3 shells. Each shell also joins
            // gridObjectList, so it takes part in sorting and overlap checks.
            for (int count = 0, cnt = avatarList.Length + (g.roomIsMyRoom ? 0 : 1); count < cnt; count++)
            {
                _Debug_AddTime($"> {count + 1}体目開始");

                var avatar = AvatarController.Show(_main.rootAvatar.transform);
                avatar.OnChangeGridPosition += _AvatarController_OnChangeGridPosition;

                _Debug_AddTime($"> {count + 1}体目完了");

                _main.avatarList.Add(avatar);
                _main.gridObjectList.Add(avatar);
            }

            _Debug_AddTime("アバタープレハブ生成完了");
        }

        /// <summary>アバターをロード</summary>
        private void _LoadAvatars(Data.RoomGetReceive receive, Action onLoaded)
        {
            // 部屋利用者一覧
            var avatarList = receive?.room_data?.avatar_list;
            // Returns without loading anything if either argument is null, and then the load
            // callback never fires. In the own room, params follow the server list with UserId 0.
            // In another user's room, the user's own avatar (AvatarId 1) comes first at the free
            // cell nearest the centre, followed by the owner's avatars carrying the owner's id.
            if (avatarList == null || onLoaded == null)
                return;

            // 初期化用パラメータの作成
            List<InitSmileAvatarParam> initParams = new List<InitSmileAvatarParam>();
            InitSmileAvatarParam param = null;
            if (g.roomIsMyRoom)
            {
                foreach (var avatar in avatarList)
                {
                    param = new InitSmileAvatarParam()
                    {
                        UserId = 0,
                        AvatarId = (int) avatar.avatar_id,
                        X = (int) avatar.position_x,
                        Y = (int) avatar.position_y,
                        Direction = (int) avatar.direction,
                    };
                    initParams.Add(param);
                }
            }
            else
            {
                var pos = _FindAvatarPositionInOtherUserRoom();
                param = new InitSmileAvatarParam()
                {
                    UserId = 0,
                    AvatarId = 1, // 自分用
                    X = (int) pos.x,
                    Y = (int) pos.y,
                    Direction = 0
                };
                initParams.Add(param);

                foreach (var avatar in avatarList)
                {
                    param = new InitSmileAvatarParam()
                    {
                        UserId = (int) g.roomUserId,
                        AvatarId = (int) avatar.avatar_id,
                        X = (int) avatar.position_x,
                        Y = (int) avatar.position_y,
                        Direction = (int) avatar.direction,
                    };
                    initParams.Add(param);
                }
            }

            // Param i belongs to shell i, because _InstantiateAvatars made one shell per param in
            // the same order.
            for (int i = 0; i < initParams.Count; i++)
            {
                var avatar = _main.avatarList[i];
                avatar.OnLoadFinished += (sender, e) =>
                {
                    _Debug_AddTime($"アバター読み込み完了({avatar.UserId}, {avatar.AvatarId})");

                    _main.GridObjectInitializedCount++;
                    _AvatarLoadCount++;

                    // Each load-finished event also adds to the shared initialized count; onLoaded
                    // fires once the number of finished avatars reaches the number of avatars.
                    if (_main.avatarList.Count <= _AvatarLoadCount)
                    {
                        onLoaded();
                    }
                };
            }

            // ロード開始
            for (int i = 0; i < _main.avatarList.Count; i++)
            {
                _LoadAvatar(_main.avatarList[i], initParams[i]);
            }
        }

        private void _LoadAvatar(AvatarController avatar, InitSmileAvatarParam init)
        {
            // AI is attached to any avatar with a positive UserId or an AvatarId above 1. That
            // leaves the user's own AvatarId 1 to be moved by taps.
            if (0 < init.UserId
                || 1 < init.AvatarId
            )
            {
                var avatarAI = avatar.gameObject.AddComponent<AvatarAI>();
                avatarAI.PreMove += _AvatarAI_PreMove;
            }

            _Debug_AddTime($"アバター読み込み開始({init.UserId}, {init.AvatarId})");

            // The same isometric mapping as the highlight grid, in integers; nothing is lost to
            // division because 180 and 72 are even.
            avatar.transform.SetLocalPositionXY((init.X - init.Y) * 180 / 2, -(init.X + init.Y) * 72 / 2);
            avatar.InitSmileAvatar(init.UserId, init.AvatarId, 4, init.Direction);
        }

        private void _CreateFloorColliders()
        {
            // Creates 144 floor cells (12×12), each told its grid coordinates, under one parent
            // shifted down by 36, a single step of the isometric y mapping.
            var go = new GameObject("offset");

            go.transform.SetParent(_main.rootRoomCollider.transform, false);
            go.transform.SetLocalPositionY(-36f);

            int len = 12;
            for (int y = 0; y < len; y++)
            {
                for (int x = 0; x < len; x++)
                {
                    var child = new GameObject();
                    child.transform.SetParent(go.transform, false);
                    var col = child.AddComponent<FloorCollider>();
                    col.SetGrid(x, y);
                }
            }
        }

        private void _LoadScene(string sceneName)
        {
            // Submenus, per-frame input and the room camera stop before the transition. The scene
            // then loads after the fade-in, or at once without a loading manager.
            _ui.menuManager.CloseAllSubMenu();

            _OnUpdate = () => { };
            _main.roomCamera.enabled = false;

            if (_LM != null)
            {
                _LM.FadeIn(() =>
                {
                    Common.CLifeSceneManager.LoadScene(sceneName);
                });
            }
            else
            {
                Common.CLifeSceneManager.LoadScene(sceneName);
            }
        }

        private void _ChangeMainUI()
        {
            // Returns from dance, screenshot or hidden mode to normal play. It restores the UI,
            // input, currency bar and room BGM, then switches to _OnUpdateGaming. Each loaded
            // avatar gets back its previous motion, offset and angle, and its AI restarts. A
            // previous motion of 8 is replaced with 4.
            _main.SetVisibleNoteIcon(true);
            _IsAllowClick = true;
            _ui.SetMainUICollidersEnabled(true);
            _ui.roomMenuHide.gameObject.SetActive(false);
            _ui.rootScreenShot.SetActive(false);
            _ui.rootDance.SetActive(false);
            _ui.rootMain.SetActive(true);
            Common.Purchase.CurrencyBar.SharedInstance.ViewMode = Common.Purchase.BarViewMode.Default;

            _PlayRoomBgm();

            _OnUpdate = _OnUpdateGaming;

            foreach (AvatarController item in _main.avatarList)
            {
                if (item.IsLoaded)
                {
                    var motionID = item.PrevMotionId == 8 ? 4 : item.PrevMotionId;
                    item.OffsetX = item.PrevOffsetX;
                    item.OffsetY = item.PrevOffsetY;
                    item.MotionChange(motionID, item.PrevAngleId);

                    var avatarAI = item.GetComponent<AvatarAI>();
                    if (avatarAI != null)
                    {
                        avatarAI.StartAI();
                    }
                }
            }
        }

        /// <summary>
        /// お部屋の中心から一番近い位置を見つける
        /// </summary>
        private Vector2 _FindAvatarPositionInOtherUserRoom()
        {
            // Scans row by row for the free cell (layer 0 or less) with the smallest Manhattan
            // distance to (7, 6); ties keep the first found. If every cell is blocked, the result
            // stays (0, 0).
            int len = 12;
            int center = (len / 2);

            int minDist = int.MaxValue;
            Vector2 tmpVec = new Vector2();

            for (int y = 0; y < len; y++)
            {
                for (int x = 0; x < len; x++)
                {
                    int layer = _AStarLayer.Get(x, y);
                    if (layer <= 0)
                    {
                        int dist = Mathf.Abs(center + 1 - x) + Mathf.Abs(center - y);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            tmpVec.x = x;
                            tmpVec.y = y;
                        }
                    }
                }
            }

            return tmpVec;
        }

        /// <summary>アイテムを並び替える</summary>
        private void _SortGridObjectList(List<GridObject> list, int baseDepth)
        {
            // Sorts with GridObject's own comparison, zeroes offsets and gives each item its own
            // depth range starting one past the previous DepthMax. With base 600, the first item
            // gets 600; if its DepthMax is 605, the next starts at 606.
            var depth = baseDepth;

            list.Sort();
            foreach (var item in list)
            {
                item.OffsetX = 0f;
                item.OffsetY = 0f;
                item.Depth = depth;
                depth = item.DepthMax + 1;
            }
        }

        /// <summary>
        /// The same pairwise overlap pass as _AvatarController_OnChangeGridPosition, but without
        /// re-sorting. Here an avatar that does not overlap a given item also has its offset reset
        /// to 0. Each avatar–item pair writes the avatar's offset, so the last item paired with it
        /// decides the final value.
        /// </summary>
        private void _AdjustGridObjectOffset()
        {
            var list = _main.gridObjectList;

            for (int i0 = 0; i0 < list.Count; i0++)
            {
                for (int i1 = i0 + 1; i1 < list.Count; i1++)
                {
                    var go0 = list[i0];
                    var go1 = list[i1];

                    AvatarController avatar = null;
                    if (go0 is AvatarController) { avatar = go0 as AvatarController; }
                    else if (go1 is AvatarController) { avatar = go1 as AvatarController; }

                    if (avatar != null)
                    {
                        InteriorGridObject interior = null;
                        if (go0 is InteriorGridObject) { interior = go0 as InteriorGridObject; }
                        else if (go1 is InteriorGridObject) { interior = go1 as InteriorGridObject; }

                        if (interior != null)
                        {
                            if (RoomUtil.IsOverlappedGridObjects(avatar.PositionX, avatar.PositionY, avatar.SizeX
                                , avatar.SizeY, avatar.Direction, interior.PositionX, interior.PositionY, interior.SizeX
                                , interior.SizeY, interior.Direction))
                            {
                                avatar.OffsetX = interior.DataOffsetX;
                                avatar.OffsetY = interior.DataOffsetY;
                                avatar.Depth = interior.Depth + 1;
                            }
                            else
                            {
                                avatar.OffsetX = 0f;
                                avatar.OffsetY = 0f;
                            }
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        if (RoomUtil.IsOverlappedGridObjects(go0.PositionX, go0.PositionY, go0.SizeX, go0.SizeY
                            , go0.Direction, go1.PositionX, go1.PositionY, go1.SizeX, go1.SizeY, go1.Direction))
                        {
                            if (go0.IsAllowLow && go1.IsAllowHigh)
                            {
                                go1.OffsetX = go0.DataOffsetX;
                                go1.OffsetY = go0.DataOffsetY;
                                if (go1.Depth < go0.Depth)
                                {
                                    go0.Depth = go1.Depth;
                                    go1.Depth = go0.DepthMax + 1;
                                }
                            }
                            else if (go0.IsAllowHigh && go1.IsAllowLow)
                            {
                                go0.OffsetX = go1.DataOffsetX;
                                go0.OffsetY = go1.DataOffsetY;
                                if (go0.Depth < go1.Depth)
                                {
                                    go1.Depth = go0.Depth;
                                    go0.Depth = go1.DepthMax + 1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>ノートアップ画像を取得する</summary>
        private void _LaunchNoteScreenShot(Action<Texture2D> onFinish)
        {
            var ssCamera = _main.noteSsCamera;
            var cam = ssCamera.GetComponent<Camera>();
            // Scales the orthographic size by the screen aspect for the fixed 512×400 capture and
            // restores the saved size before handing on the texture. Size 5 on a 1080×1920 screen
            // becomes 2.8125.
            var prevOrtho = cam.orthographicSize;

            cam.orthographicSize *= (float) Screen.width / Screen.height;

            ssCamera.LaunchScreenShot(512, 400, 1, 1, TextureFormat.RGB24, tex =>
            {
                cam.orthographicSize = prevOrtho;
                onFinish(tex);
            });
        }

        private void _RequestStartup()
        {
            _Debug_AddTime("[WWW-S] RoomGet");
            // Requests room id 1 of the owner; the response drives _InitializeRoomObjects and
            // therefore all furniture and avatar creation.
            var url = g.URL_ROOM_GET;
            var send = new Data.RoomGetSend();
            send.user_id = g.roomUserId;
            send.room_id = 1;
            _CommonSend<Data.RoomGetReceive>(send, url,
                (Data.RoomGetReceive roomGetReceive) =>
                {
                    _Debug_AddTime("[WWW-E] RoomGet");
                    D.Log_RoomGet(roomGetReceive);
                    _InitializeRoomObjects(roomGetReceive);
                }
            );
        }

        /// <summary>フリーコインでダンスミッションをクリアしているか</summary>
        private bool _IsClearedDanceMission()
        {
            return PlayerPrefs.HasKey(_PPKEY_DANCE_MISSION);
        }

        /// <summary>フリーコインでダンスミッションをクリアしているかを記録する</summary>
        private void _SetClearedDanceMission()
        {
            PlayerPrefs.SetInt(_PPKEY_DANCE_MISSION, 1);
        }


        private void _Debug_StartTime()
        {
        }

        private void _Debug_AddTime(string text)
        {
        }

        #endregion
    }
}
