/*
 * Runs the room layout editing scene. It fetches the saved room, the owned items and the combos
 * from the server in a chained sequence, loads the avatar models one after another, and
 * screenshots each one into a sprite for the footer. After that it builds the interior objects and
 * the grid colliders and starts routing input. Touches are sorted into UI, controller button, edit
 * target or empty space: dragging the current target moves its EditData to the floor or wall cell
 * under the finger, and a tap on empty space deselects it. Draw depths are rebuilt per layer (wall
 * items, mats, floor objects) whenever the selection changes or an object moves. Saving is checked
 * through the edit manager and guarded by a flag that the result popups clear.
 */
using Common;
using Common.Purchase;
using Data;
using Room;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RoomLayout
{
    /// <summary>
    /// Unity drives this component through Start, Update, OnApplicationPause and OnDestroy. The
    /// rest runs from input events, footer and controller events, server callbacks, or the public
    /// button handlers.
    /// </summary>
    public class SceneRoomLayout : RequestBehaviour
    {
        /// <summary>
        /// Inspector-assigned references for the room view, plus the runtime lists that hold the
        /// created grid objects for each draw layer.
        /// </summary>
        [Serializable]
        class RootMain
        {
            public UIRoot root;
            public Camera camera;
            public Room.RoomCamera roomCamera;
            public Room.ScreenShotCamera ssCamera;
            public Room.ScreenShotCamera ssCameraAvatar;
            public InteriorWall interiorWall;
            public InteriorFloor interiorFloor;
            public GameObject interiorRoot;
            public GameObject wallColliderRoot;
            public GameObject floorColliderRoot;
            public InteriorGrid_Wall interiorGrid_Wall;
            public InteriorGrid_Floor interiorGrid_Floor;
            public GridObjectController gridObjectController;

            /// <summary>
            /// Wall-layer objects, routed here by subcategory in _CreateInteriorGridObject. Their
            /// depths are rebuilt starting at 1000.
            /// </summary>
            public List<InteriorGridObject> interiorWallList = new List<InteriorGridObject>();
            /// <summary>
            /// Mat-layer objects. Their depths are rebuilt starting at 2000.
            /// </summary>
            public List<InteriorGridObject> interiorMatList = new List<InteriorGridObject>();
            /// <summary>
            /// Floor-layer objects, shared by furniture and avatars. Depths start at 3000, and this
            /// is the only layer that gets the low/high overlap pass.
            /// </summary>
            public List<GridObject> gridFloorList = new List<GridObject>();
            /// <summary>
            /// Maps each item's EditData to the object shown for it. Objects whose subcategory
            /// matches no layer are still registered here.
            /// </summary>
            public Dictionary<EditData, InteriorGridObject> interiorDic = new Dictionary<EditData, InteriorGridObject>();

            /// <summary>
            /// True while the current edit target is being dragged. Touch-move only repositions
            /// anything while this is set.
            /// </summary>
            public bool IsMoving { get; set; }
        }

        /// <summary>
        /// Inspector-assigned UI references. Raycasts through this camera take priority over the
        /// room.
        /// </summary>
        [Serializable]
        class RootUI
        {
            public UIRoot root;
            public Camera camera;
            public GameObject containerRoot;
            public FooterView footerView;
        }

        /// <summary>
        /// Records a touch that began on empty space, so that touch-end can tell a tap from a
        /// slide.
        /// </summary>
        [Serializable]
        class FingerStatus
        {
            public int FingerId { get; set; }
            public Vector3 BeganPosition { get; set; }
            public bool IsSlide { get; set; }
        }

        /// <summary>
        /// Holds the three server responses until the request chain finishes and hands them to the
        /// edit manager.
        /// </summary>
        class ReceiveData
        {
            public RoomGetReceive RoomGet { get; set; }
            public ItemRoomGetListReceive ItemRoomGetList { get; set; }
            public RoomComboGetListReceive RoomComboGetList { get; set; }
        }

        [SerializeField]
        RootMain _main;

        [SerializeField]
        RootUI _ui;

        /// <summary>
        /// Avatar slots in inspector order. Loading, screenshots and the footer sprite list all
        /// index this list in the same order.
        /// </summary>
        [SerializeField]
        List<AvatarGridObject> _avatarGridObjectList;
        /// <summary>
        /// Created in _InitializeProperties, which must run before anything reads these.
        /// </summary>
        ReceiveData _ReceiveData { get; set; }
        Room.InputManager _InputManager { get; set; }
        List<Sprite> _AvatarDispList { get; set; }
        /// <summary>
        /// Number of avatars loaded consecutively from the start of the list. It is also the number
        /// of sprites that _CreateAvatarDisp produces.
        /// </summary>
        int _AvatarCount { get; set; }
        FingerStatus _FingerStatus { get; set; }

        LoadingManager _LM
        {
            get { return SingletonMonoBehaviour<LoadingManager>.Instance; }
        }

        EditManager _EM
        {
            get { return Singleton<EditManager>.Instance; }
        }

        SpritePoolManager _SPM
        {
            get { return SingletonMonoBehaviour<SpritePoolManager>.Instance; }
        }

        /// <summary>
        /// Set when a save starts and cleared only in popup OK handlers, so further save taps are
        /// ignored until the user dismisses the result.
        /// </summary>
        bool _IsSaving { get; set; }

        /// <summary>
        /// The last combo screenshot object and sprite, kept so the next capture and OnDestroy can
        /// release them.
        /// </summary>
        GameObject _ComboResultObject { get; set; }
        Sprite _ComboResultSprite { get; set; }

        /// <summary>
        /// Both start as no-op delegates, so Update and OnApplicationPause can invoke them during
        /// loading. _Start_2 replaces them with the input manager forwarders.
        /// </summary>
        event Action _Update = () => { };
        event Action<bool> _OnApplicationPause = (bool pauseStatus) => { };

        /// <summary>
        /// Configures the shared currency bar, waits one frame, then starts the request chain.
        /// </summary>
        private IEnumerator Start()
        {
            CurrencyBar.SharedInstance.ViewMode = BarViewMode.GemOnly;
            CurrencyBar.SharedInstance.AnchorType = BarViewAnchorType.RightTop;
            CurrencyBar.SharedInstance.SetEnabledButtonEvent += _CurrencyBar_SetEnabledButtonEvent;
            yield return null;
            _Start_1();
        }

        /// <summary>
        /// Turns every collider on this object and its children on or off as the currency bar
        /// requests, so room touches follow the bar's button state.
        /// </summary>
        private void _CurrencyBar_SetEnabledButtonEvent(bool bActive)
        {
            foreach (Collider collider in transform.gameObject.GetComponentsInChildrenAndMyself<Collider>())
            {
                collider.enabled = bActive;
            }
        }

        /// <summary>
        /// Does nothing until setup completes, then polls the input manager each frame.
        /// </summary>
        private void Update()
        {
            _Update();
        }

        /// <summary>
        /// Undoes every subscription made during setup. Removing a handler that was never added,
        /// such as the edit manager one when loading did not finish, has no effect in C#.
        /// </summary>
        private void OnDestroy()
        {
            _EM.ChangeCurrentEditData -= _EditManager_ChangeCurrentEditData;
            CurrencyBar.SharedInstance.SetEnabledButtonEvent -= _CurrencyBar_SetEnabledButtonEvent;
            _DestroyComboResult();
            _UnregisterGridObjectControllerEvents();
            _UnregisterFooterViewEvents();
            _UnregisterInputManagerEvents();

            //  アバター用のテクスチャを破棄する
            foreach (Sprite avaterSprite in _AvatarDispList)
            {
                Texture2D avatarTexture = avaterSprite.texture;
                Destroy(avaterSprite);
                Destroy(avatarTexture);
            }
            _AvatarDispList.Clear();

            //  スプライト用にリソースマネージャ内で使っていたテクスチャを破棄する
            _SPM?.Clear(false);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            _OnApplicationPause(pauseStatus);
        }

        /// <summary>
        /// Installed as _Update once the fade-out finishes; before that, no input is polled.
        /// </summary>
        void _Update_Gaming()
        {
            _InputManager.Update();
        }

        /// <summary>
        /// Forwards pause state to the input manager once gameplay input is active.
        /// </summary>
        void _OnApplicationPause_Gaming(bool pauseStatus)
        {
            _InputManager.OnApplicationPause(pauseStatus);
        }

        #region Start

        /// <summary>
        /// Handles the edit manager's current-data change, including the null notifications sent
        /// after a tap or a clear. It first rebuilds the draw order of all three layers, then sets
        /// grid visibility and the controller target for the new selection.
        /// </summary>
        void _EditManager_ChangeCurrentEditData(EditData editData)
        {
            Debug.Log("_EditManager_ChangeCurrentEditData");

            //  家具のDepth更新
            {
                // 1. 壁掛けとマットは配置順に描画する
                List<InteriorGridObject> interiorList = _main.interiorWallList;

                // Each object starts one past the previous object's DepthMax, so objects spanning
                // several depths never share a range. For example, if the first wall item ends at
                // DepthMax 1003, the next one starts at 1004.
                int drawOrder = 1000;
                // Sort uses the grid objects' own comparison, which decides which object in a
                // layer draws first.
                interiorList.Sort();
                foreach (InteriorGridObject interior in interiorList)
                {
                    interior.Depth = drawOrder;
                    drawOrder = interior.DepthMax + 1;
                }

                interiorList = _main.interiorMatList;
                drawOrder = 2000;
                interiorList.Sort();
                foreach (InteriorGridObject interior in interiorList)
                {
                    interior.Depth = drawOrder;
                    drawOrder = interior.DepthMax + 1;
                }

                drawOrder = 3000;
                List<GridObject> gridFloorList = _main.gridFloorList;
                gridFloorList.Sort();
                foreach (GridObject g in gridFloorList)
                {
                    g.Depth = drawOrder;
                    drawOrder = g.DepthMax + 1;
                }

                // 2. 高さを越えるクロスチェックをかける
                for (int i = 0; i < gridFloorList.Count; ++i)
                {
                    for (int j = i + 1; j < gridFloorList.Count; ++j)
                    {
                        GridObject g1 = gridFloorList[i];
                        GridObject g2 = gridFloorList[j];
                        if (RoomUtil.IsOverlappedGridObjects(
                            g1.EditData.X, g1.EditData.Y, g1.EditData.SizeX, g1.EditData.SizeY, g1.EditData.Direction,
                            g2.EditData.X, g2.EditData.Y, g2.EditData.SizeX, g2.EditData.SizeY, g2.EditData.Direction))
                        {
                            if (g1.EditData.IsAllowLow && g2.EditData.IsAllowHigh)
                            {
                                g2.OffsetY = g1.EditData.OffsetY;
                                if (g2.Depth < g1.Depth)
                                {
                                    // The low object takes the smaller depth, and the high one is
                                    // pushed just past the low one's DepthMax.
                                    g1.Depth = g2.Depth;
                                    g2.Depth = g1.DepthMax + 1;
                                }
                            }
                            else if (g1.EditData.IsAllowHigh && g2.EditData.IsAllowLow)
                            {
                                g1.OffsetY = g2.EditData.OffsetY;
                                if (g1.Depth < g2.Depth)
                                {
                                    g2.Depth = g1.Depth;
                                    g1.Depth = g2.DepthMax + 1;
                                }
                            }
                        }
                    }
                }
            }

            if (editData != null)
            {
                if (editData is EditData_Item)
                {
                    Debug.Log("*** editData is EditData_Item\n");
                    EditData_Item editDataItem = editData as EditData_Item;

                    // This category switches both grids off and clears the controller target
                    // instead of selecting anything.
                    if (editDataItem.Item.category_id == "0100")
                    {
                        _main.interiorGrid_Wall.IsActive = false;
                        _main.interiorGrid_Floor.IsActive = false;
                        _main.gridObjectController.Target = null;
                    }
                    else if (editDataItem.IsPlacing)
                    {
                        // A newly placed item may not have an object yet, so one is created before
                        // the lookup.
                        if (!_main.interiorDic.ContainsKey(editDataItem))
                        {
                            _CreateInteriorGridObject(editDataItem);
                        }

                        InteriorGridObject interior = _main.interiorDic[editDataItem];
                        // Lifts the selected object 5000 above the depth just assigned, which puts
                        // it far above the normal 1000 to 3000 layer ranges.
                        interior.Depth += 5000;

                        // Categories 0200 and 0300 use the wall grid; every other category uses
                        // the floor grid.
                        switch (interior.EditDataItem.Item.category_id)
                        {
                            case "0200":    //  壁クロス
                            case "0300":    //  壁掛け
                                _main.interiorGrid_Wall.IsActive = true;
                                _main.interiorGrid_Floor.IsActive = false;
                                break;
                            default:
                                _main.interiorGrid_Wall.IsActive = false;
                                _main.interiorGrid_Floor.IsActive = true;
                                break;
                        }

                        // The controller is only attached once the object reports it is
                        // initialized; until then, assignment waits for its Initialized event.
                        if (interior.IsInitialized)
                        {
                            _main.gridObjectController.Target = interior;
                        }
                        else
                        {
                            interior.Initialized += delegate(object sender, EventArgs e)
                            {
                                _main.gridObjectController.Target = interior;
                            };
                        }
                    }
                    else
                    {
                        // The item is no longer placed, so its object is removed from whichever
                        // layer list holds it, destroyed, and dropped from the dictionary.
                        if (_main.interiorDic.ContainsKey(editData))
                        {
                            InteriorGridObject interior = _main.interiorDic[editData];
                            if (_main.gridFloorList.Contains(interior))
                            {
                                _main.gridFloorList.Remove(interior);
                            }
                            else if (_main.interiorMatList.Contains(interior))
                            {
                                _main.interiorMatList.Remove(interior);
                            }
                            else if (_main.interiorWallList.Contains(interior))
                            {
                                _main.interiorWallList.Remove(interior);
                            }
                            Destroy(interior.gameObject);
                            _main.interiorDic.Remove(editData);
                        }

                        _main.gridObjectController.Target = null;
                    }
                }
                else if (editData is EditData_Avatar)
                {
                    Debug.Log("*** editData is EditData_Avatar\n");
                    EditData_Avatar editDataAvatar = editData as EditData_Avatar;
                    if (editDataAvatar.IsPlacing)
                    {
                        // Avatar objects are not created here. The slot's existing object joins
                        // the floor layer if it is missing and gets the same 5000 selection lift.
                        AvatarGridObject avatar = editDataAvatar.Avatar;
                        avatar.Depth += 5000;
                        if (!_main.gridFloorList.Contains(avatar))
                        {
                            _main.gridFloorList.Add(avatar);
                        }

                        _main.interiorGrid_Wall.IsActive = false;
                        _main.interiorGrid_Floor.IsActive = true;
                        _main.gridObjectController.Target = avatar;
                    }
                    else
                    {
                        // A removed avatar leaves the floor layer, but its object itself is kept.
                        AvatarGridObject avatar = editDataAvatar.Avatar;
                        if (_main.gridFloorList.Contains(avatar))
                        {
                            _main.gridFloorList.Remove(avatar);
                        }

                        _main.interiorGrid_Wall.IsActive = false;
                        _main.interiorGrid_Floor.IsActive = false;
                        _main.gridObjectController.Target = null;
                    }
                }
            }
            else
            {
                // A null selection, as sent after a deselect tap or a clear, hides both grids and
                // detaches the controller.
                _main.interiorGrid_Wall.IsActive = false;
                _main.interiorGrid_Floor.IsActive = false;
                _main.gridObjectController.Target = null;
            }
        }

        /// <summary>
        /// Creates the runtime state, wires events, then nests the three requests so each starts
        /// only after the previous response arrives. Only the innermost callback hands data to the
        /// edit manager and starts avatar loading.
        /// </summary>
        void _Start_1()
        {
            _InitializeProperties();
            _RegisterInputManagerEvents();
            _RegisterFooterViewEvents();

            _RegisterGridObjectControllerEvents();

            _RequestRoomGet(delegate
            {
                _RequestItemRoomGetList(delegate
                {
                    _RequestRoomComboGetList(delegate
                    {
                        _EM.ReceiveRoom = _ReceiveData.RoomGet;
                        _EM.ReceiveItem = _ReceiveData.ItemRoomGetList;
                        _EM.ReceiveCombo = _ReceiveData.RoomComboGetList;

                        //  avatar を読み込みます
                        _LoadAvatars();
                    });
                });
            });
        }

        /// <summary>
        /// Final setup stage, reached from _CreateAvatarDisp once every consecutively loaded avatar
        /// has its sprite.
        /// </summary>
        void _Start_2()
        {
            //  アバターが作成されているかどうか判定する
            List<AvatarGridObject> avatarList = new List<AvatarGridObject>();
            foreach (AvatarGridObject ago in _avatarGridObjectList)
            {
                // Slots whose panel did not load are left out of the edit manager's avatar list.
                if (!ago.AvatarPanel.IsLoaded)
                {
                    continue;
                }
                avatarList.Add(ago);
            }

            _EM.AvatarList = avatarList;
            // Subscribing after Initialize means any change raised during Initialize does not
            // reach the handler.
            _EM.Initialize();
            _EM.ChangeCurrentEditData += _EditManager_ChangeCurrentEditData;

            _main.interiorWall.gameObject.SetActive(true);
            _main.interiorFloor.gameObject.SetActive(true);

            // Objects are created only for items the edit manager reports as placed. Other items
            // get an object later, when the change handler sees them being placed.
            foreach (EditData_Item item in _EM.GetPlacingItemList())
            {
                _CreateInteriorGridObject(item);
            }

            foreach (EditData_Avatar editDataAvatar in _EM.EditAvatarList)
            {
                AvatarGridObject avatar = editDataAvatar.Avatar;
                if (editDataAvatar.IsPlacing)
                {
                    _main.gridFloorList.Add(avatar);
                    avatar.AvatarPanel.gameObject.SetActive(true);
                    avatar.IsEnabledCollider = true;
                }
            }

            _ui.containerRoot.SetActive(true);
            // The footer receives the avatar sprites in the same order as the loaded slots.
            _ui.footerView.Initialize(_AvatarDispList);

            //  お部屋の各グリット用コライダーを作る
            int boardSize = 12;
            for (int z = 0; z < boardSize; ++z)
            {
                for (int x = 0; x < boardSize; ++x)
                {
                    GameObject o = new GameObject("col");
                    o.transform.SetParent(_main.floorColliderRoot.transform, false);
                    Room.FloorCollider fc = o.AddComponent<Room.FloorCollider>();
                    fc.SetGrid(x, z);
                }
            }

            // Wall colliders: 2 directions x 5 rows x 12 columns = 120, each tagged with its cell
            // and direction.
            int wallGridCount = 5;
            for (int direction = 0; direction < 2; ++direction)
            {
                for (int y = 0; y < wallGridCount; ++y)
                {
                    for (int x = 0; x < boardSize; ++x)
                    {
                        GameObject o = new GameObject("col");
                        o.transform.SetParent(_main.wallColliderRoot.transform, false);
                        Room.WallCollider wc = o.AddComponent<Room.WallCollider>();
                        wc.SetGrid(x, y, direction);
                    }
                }
            }
            // Input starts only after the fade-out completes. With no loading manager, it starts
            // immediately.
            if (_LM != null)
            {
                _LM.FadeOut(delegate
                {
                    _Update = _Update_Gaming;
                    _OnApplicationPause = _OnApplicationPause_Gaming;
                });
            }
            else
            {
                _Update = _Update_Gaming;
                _OnApplicationPause = _OnApplicationPause_Gaming;
            }
        }

        #endregion // Start

        #region Functions

        /// <summary>
        /// Must run before event registration, because _RegisterInputManagerEvents subscribes to
        /// the input manager created here.
        /// </summary>
        void _InitializeProperties()
        {
            _ReceiveData = new ReceiveData();
            _InputManager = new Room.InputManager();
            _AvatarDispList = new List<Sprite>();

            _SPM?.Clear(false);
        }

        /// <summary>
        /// Fades in and changes scene only when the fade completes.
        /// </summary>
        void _LoadScene(string sceneName)
        {
            _LM.FadeIn(delegate
            {
                CLifeSceneManager.LoadScene(sceneName);
            });
        }

        /// <summary>
        /// Same fade-then-load order, returning to the previous scene.
        /// </summary>
        void _LoadPrevScene()
        {
            _LM.FadeIn(CLifeSceneManager.LoadPrevScene);
        }

        /** 
         * アバター用のスクリーンショットを作る
         * スクショ撮ってます
         */
        void _LoadAvatars()
        {
            // Loads avatars one at a time. Every slot shares a handler that reads the slot at
            // _AvatarCount rather than the sender, so loading must advance strictly in list order,
            // and the list needs at least one slot. A successful load advances the count and
            // starts the next slot. An unloaded result or the end of the list moves on to
            // screenshots with only the avatars loaded so far.
            Debug.Log("アバター読み込み開始\n");

            _AvatarCount = 0;
            int motionId = 0;   //  通常アバター
            int angleId = 0;    //  正面向き

            foreach (AvatarGridObject ago in _avatarGridObjectList)
            {
                ago.AvatarPanel.OnLoaded += delegate(object sender, EventArgs e)
                {
                    AvatarGridObject a = _avatarGridObjectList[_AvatarCount];
                    // Each panel is hidden and its collider disabled right after loading;
                    // _CreateAvatarDisp shows them again one at a time.
                    a.AvatarPanel.gameObject.SetActive(false);
                    a.IsEnabledCollider = false;
                    if (a.AvatarPanel.IsLoaded)
                    {
                        _AvatarCount++;
                    }

                    if (a.AvatarPanel.IsLoaded && _AvatarCount < _avatarGridObjectList.Count)
                    {
                        AvatarGridObject nextAvatar = _avatarGridObjectList[_AvatarCount];
                        // Passes _AvatarCount + 1, so the second slot is started with 2 after the
                        // first one loads.
                        nextAvatar.AvatarPanel.InitSmileAvatar(0, _AvatarCount + 1, motionId, angleId);
                    }
                    else
                    {
                        Debug.Log("アバター読み込み完了\n");
                        Debug.Log("アバターDisp作成開始\n");
                        _CreateAvatarDisp(0);
                    }
                };
            }

            _avatarGridObjectList[_AvatarCount].AvatarPanel.InitSmileAvatar(0, _AvatarCount + 1, motionId, angleId);
        }

        /// <summary>
        /// Captures one avatar per call and calls itself again from the screenshot callback, so
        /// captures never overlap. i runs from 0 up to _AvatarCount, and sprite i belongs to slot
        /// i.
        /// </summary>
        void _CreateAvatarDisp(int i)
        {
            // Hiding every panel first ensures only slot i appears in the capture.
            foreach (AvatarGridObject ago in _avatarGridObjectList)
            {
                ago.AvatarPanel.gameObject.SetActive(false);
                ago.IsEnabledCollider = false;
            }
            if (_AvatarCount <= i)
            {
                Debug.Log("アバターDisp作成完了\n");
                // Moves the main camera to a fixed local height and size before the final setup
                // stage.
                _main.camera.transform.SetLocalPositionY(-216F);
                _main.camera.orthographicSize = 1.0f;
                _Start_2();
            }
            else
            {
                Camera camera = _main.ssCameraAvatar.GetComponent<Camera>();
                // The size scales with the screen aspect. A 1080 x 1920 screen gives 0.5625 /
                // 0.5625 = 1.0, and 1080 x 1620 gives about 1.185.
                camera.orthographicSize = (float)Screen.width / Screen.height / 0.5625f;

                AvatarGridObject ago = _avatarGridObjectList[i];
                ago.AvatarPanel.gameObject.SetActive(true);
                ago.IsEnabledCollider = true;
                TextureFormat textureFormat = TextureFormat.RGB24;
                _main.ssCameraAvatar.LaunchScreenShot(640, 1136, 1, 1, textureFormat, delegate(Texture2D tex)
                {
                    // Crops a box centred horizontally and shifted 90 px up, since GetPixels
                    // counts y from the bottom. destWidth = round(120 x 1.4285715) = 171 and
                    // destHeight = round(260 x 1.4285715) = 371. For a 640 x 1136 capture, the box
                    // starts at x = (640 - 171) / 2 = 234 and y = (1136 - 371) / 2 + 90 = 472.
                    int topMargin = 90;

                    const float scale = 1.4285715f;
                    int destWidth = Mathf.RoundToInt(120 * scale);
                    int destHeight = Mathf.RoundToInt(260 * scale);
                    int clipWidth = (tex.width - destWidth) / 2;
                    int clipHeight = (tex.height - destHeight) / 2 + topMargin;

                    // クリッピング処理
                    Texture2D tex2D = new Texture2D(destWidth, destHeight, textureFormat, false);
                    tex2D.SetPixels(tex.GetPixels(clipWidth, clipHeight, destWidth, destHeight));
                    tex2D.Apply();
                    tex = tex2D;
                    // The sprite wraps the cropped texture with a centre pivot; OnDestroy frees
                    // both.
                    Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    _AvatarDispList.Add(s);
                    _CreateAvatarDisp(i + 1);
                });
            }
        }

        /// <summary>
        /// Creates the scene object for an item and files it into a draw layer by subcategory.
        /// Non-item data, or a failed Show, leaves nothing registered. Dictionary.Add throws on a
        /// key already present, which is why the change handler checks ContainsKey first.
        /// </summary>
        void _CreateInteriorGridObject(EditData editData)
        {
            EditData_Item editDataItem = editData as EditData_Item;
            if (editDataItem == null)
            {
                return;
            }

            Transform parent = _main.interiorRoot.transform;
            InteriorGridObject interior = InteriorGridObject.Show(parent, editDataItem.Item);
            if (interior == null)
            {
                return;
            }

            // Subcategories not listed here get no layer list, so the depth passes never reach
            // them.
            switch (editDataItem.Item.subcategory_id)
            {
                case "0201":
                case "0202":
                case "0301":
                    _main.interiorWallList.Add(interior);
                    break;

                case "0401":
                    _main.interiorMatList.Add(interior);
                    break;

                case "0501":
                case "0502":
                case "0601":
                case "0701":
                case "0801":
                case "0901":
                case "1001":
                case "1101":
                case "1201":
                case "1301":
                    _main.gridFloorList.Add(interior);
                    break;

                default:
                    break;
            }

            interior.EditDataItem = editDataItem;
            // Destroying keeps the dictionary and lists in step when the object goes away.
            // UpdatedPosition triggers the depth rebuild for its layer.
            interior.Destroying += _InteriorGridObject_Destroyed;
            interior.UpdatedPosition += _GridObject_UpdatedPosition;

            _main.interiorDic.Add(editDataItem, interior);
        }

        #endregion // Functions

        #region InputManager

        /// <summary>
        /// Every touch phase is subscribed; the stationary and pause-cancel handlers do nothing.
        /// </summary>
        void _RegisterInputManagerEvents()
        {
            _InputManager.OnTouchBegan += _InputManager_OnTouchBegan;
            _InputManager.OnTouchCanceled += _InputManager_OnTouchCanceled;
            _InputManager.OnTouchEnded += _InputManager_OnTouchEnded;
            _InputManager.OnTouchMoved += _InputManager_OnTouchMoved;
            _InputManager.OnTouchStationary += _InputManager_OnTouchStationary;
            _InputManager.OnTouchCanceledPause += _InputManager_OnTouchCanceledPause;
        }

        void _UnregisterInputManagerEvents()
        {
            _InputManager.OnTouchBegan -= _InputManager_OnTouchBegan;
            _InputManager.OnTouchCanceled -= _InputManager_OnTouchCanceled;
            _InputManager.OnTouchEnded -= _InputManager_OnTouchEnded;
            _InputManager.OnTouchMoved -= _InputManager_OnTouchMoved;
            _InputManager.OnTouchStationary -= _InputManager_OnTouchStationary;
            _InputManager.OnTouchCanceledPause -= _InputManager_OnTouchCanceledPause;
        }

        /// <summary>
        /// Only fingerId 0 or lower is handled, so a second finger is ignored. Priority order: any
        /// UI hit, then a controller button, then the current edit target, then the first returned
        /// main hit, and finally empty space.
        /// </summary>
        void _InputManager_OnTouchBegan(int touchCount, int index, int fingerId, Vector2 position)
        {
            if ((0 < fingerId))
            {
                return;
            }

            RaycastHit[] hitsMain = _main.camera.RaycastAll(position);
            RaycastHit[] hitsUI = _ui.camera.RaycastAll(position);

            if (0 < hitsUI.Length)
            {
                _InputManager_OnTouchBegan_UI();
            }
            else if (0 < hitsMain.Length)
            {
                bool isControllerMove = false;
                foreach (RaycastHit hit in hitsMain)
                {
                    // Controller buttons are recognised only by a collider name containing
                    // "Button".
                    isControllerMove |= hit.collider.name.Contains("Button");
                }

                if (isControllerMove)
                {
                    _InputManager_OnTouchBegan_GridObjectController();
                }
                else
                {
                    // 触れたものが編集対象ならそちらを優先する
                    GridObject currentGridObj = null;
                    foreach (RaycastHit hitMain in hitsMain)
                    {
                        if (hitMain.collider.name.Contains("Interior") || hitMain.collider.name.Contains("Avatar"))
                        {
                            GridObject gridObj = hitMain.collider.GetComponent<GridObject>();
                            if (gridObj != null && gridObj.EditData == _EM.CurrentEditData)
                            {
                                currentGridObj = gridObj;
                                break;
                            }
                        }
                    }

                    if (currentGridObj != null)
                    {
                        // A locked target cannot be dragged, so the touch pans the room camera
                        // instead.
                        if (currentGridObj.EditData.IsLocked)
                        {
                            Debug.Log("これ動かさないやつ：" + position);
                            _main.roomCamera.enabled = true;
                        }
                        else
                        {
                            Debug.Log("これ動かすやつ：" + position);
                            _main.roomCamera.enabled = false;
                            // Camera panning is turned off and the collider grid is aligned to the
                            // touch before dragging begins.
                            _SetGridColliderPosition(currentGridObj, position);

                            _main.IsMoving = true;
                        }
                    }
                    else
                    {
                        // No hit was the current target, so only the first hit returned by
                        // RaycastAll is examined; touching another object leaves the camera
                        // panning.
                        RaycastHit hitMain = hitsMain[0];
                        if (hitMain.collider.name.Contains("Interior") || hitMain.collider.name.Contains("Avatar"))
                        {
                            Debug.Log("たっちしてる：" + hitMain.collider.name);
                            GridObject gridObj = hitMain.collider.GetComponent<GridObject>();
                            if (gridObj != null)
                            {
                                Debug.Log("たぶん家具");
                                if (gridObj.EditData == _EM.CurrentEditData)
                                {
                                    if (currentGridObj.EditData.IsLocked)
                                    {
                                        Debug.Log("これ動かさないやつ：" + position);
                                        _main.roomCamera.enabled = true;
                                    }
                                    else
                                    {
                                        Debug.Log("これ動かすやつ：" + position);
                                        _main.roomCamera.enabled = false;
                                        _SetGridColliderPosition(currentGridObj, position);

                                        _main.IsMoving = true;
                                    }
                                }
                                else
                                {
                                    Debug.Log("カメラ有効");
                                    _main.roomCamera.enabled = true;
                                }
                            }
                            else
                            {
                                Debug.LogWarning("ここは来ないはず");
                            }
                        }
                        else
                        {
                            Debug.LogWarning("ここは来ないはず");
                        }
                    }
                }
            }
            else
            {
                // A touch on nothing pans the camera and hides both collider grids. The finger is
                // recorded so that touch-end can treat a short touch as a deselect tap.
                _main.roomCamera.enabled = true;
                _main.floorColliderRoot.SetActive(false);
                _main.wallColliderRoot.SetActive(false);

                _FingerStatus = new FingerStatus();
                _FingerStatus.FingerId = fingerId;
                _FingerStatus.BeganPosition = position;
            }
        }

        /// <summary>
        /// UI touches stop room panning and hide both collider grids, so the room does not react
        /// underneath the UI.
        /// </summary>
        void _InputManager_OnTouchBegan_UI()
        {
            _main.roomCamera.enabled = false;
            _main.floorColliderRoot.SetActive(false);
            _main.wallColliderRoot.SetActive(false);
        }

        /// <summary>
        /// The controller handles its own button; only panning is disabled.
        /// </summary>
        void _InputManager_OnTouchBegan_GridObjectController()
        {
            _main.roomCamera.enabled = false;
        }

        /// <summary>
        /// Places one collider root at the touch point, shifts it by offsets derived from the
        /// object's current cell, and shows only that root. Categories 0200 and 0300 use the wall
        /// grid; everything else, avatars included, uses the floor grid. Cells are 180 by 72 units.
        /// </summary>
        void _SetGridColliderPosition(GridObject gridObj, Vector2 touchPosition)
        {
            if ((gridObj.EditData is EditData_Item)
                && (((EditData_Item)gridObj.EditData).Item.category_id == "0200" || ((EditData_Item)gridObj.EditData).Item.category_id == "0300"))
            {
                //  壁紙関連

                _main.wallColliderRoot.SetActive(true);
                _main.floorColliderRoot.SetActive(false);

                int gridSizeX = 180;
                int gridSizeY = 72;

                EditData item = gridObj.EditData;
                Vector3 pos = _main.camera.ScreenToWorldPoint(touchPosition);

                Transform t = _main.wallColliderRoot.transform;
                t.position = pos;
                Vector3 localPosition = t.localPosition;
                // With these sizes, x = -(X x 90 + 45) and y = -((2Y - X) x 36 - 18). For example,
                // X = 2, Y = 1 gives x = -225 and y = 18, and a positive Direction flips x to 225.
                float x = -(item.X * gridSizeX / 2 + gridSizeX / 4);
                float y = -((-item.X + item.Y * 2) * gridSizeY / 2 - gridSizeY / 4);
                if (0 < item.Direction)
                {
                    x *= -1;
                }
                float posX = localPosition.x + x;
                float posY = localPosition.y + y;
                t.SetLocalPositionXY(posX, posY);
            }
            else
            {
                //  ラグ・フロア関連

                _main.wallColliderRoot.SetActive(false);
                _main.floorColliderRoot.SetActive(true);

                int gridSizeX = 180;
                int gridSizeY = 72;

                EditData item = gridObj.EditData;
                Vector3 pos = _main.camera.ScreenToWorldPoint(touchPosition);

                Transform t = _main.floorColliderRoot.transform;
                t.position = pos;
                Vector3 localPosition = t.localPosition;
                // Isometric offset: X = 3, Y = 1 adds (-3 + 1) x 90 = -180 to x and (3 + 1) x 36 =
                // 144 to y.
                float posX = localPosition.x + (-item.X + item.Y) * gridSizeX / 2;
                float posY = localPosition.y + (item.X + item.Y) * gridSizeY / 2;
                t.SetLocalPositionXY(posX, posY);
            }
        }

        /// <summary>
        /// A cancelled touch ends exactly like a lifted one.
        /// </summary>
        void _InputManager_OnTouchCanceled(int touchCount, int index, int fingerId, Vector2 position)
        {
            _InputManager_OnTouchEnded(touchCount, index, fingerId, position);
        }

        /// <summary>
        /// A touch that began on empty space and moved 5 units or less is a tap. If the layout has
        /// overlaps, the edit manager undoes first, then the selection is cleared. Every touch end
        /// also stops dragging.
        /// </summary>
        void _InputManager_OnTouchEnded(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (_FingerStatus != null)
            {
                if (!_FingerStatus.IsSlide)
                {
                    // 家具
                    if (_EM.IsOverlappedGridObjects())
                    {
                        _EM.Undo();
                    }

                    _EM.NotifyChangeCurrentEditData(null);
                }
                _FingerStatus = null;
            }
            if (_main.IsMoving)
            {
                Debug.Log("移動おわり");
                _main.IsMoving = false;
            }
        }

        void _InputManager_OnTouchMoved(int touchCount, int index, int fingerId, Vector2 position)
        {
            if (_FingerStatus != null)
            {
                // The Vector2 position converts to a Vector3 with z = 0, matching BeganPosition.
                // Beyond 5 units the touch counts as a slide and will not deselect.
                float distance = Vector3.Distance(_FingerStatus.BeganPosition, position);
                if (5f < distance)
                {
                    _FingerStatus.IsSlide = true;
                }
            }

            // While dragging, the target cell comes from the polygon collider under the finger.
            // Wall cells also carry a direction, which is applied and displayed before the cell
            // move. Non-polygon colliders are ignored.
            if (_main.IsMoving)
            {
                Collider2D collider = _main.camera.OverlapPoint(position);
                if (collider != null)
                {
                    if (collider is PolygonCollider2D)
                    {
                        Room.FloorCollider floor = collider.transform.GetComponent<Room.FloorCollider>();
                        if (floor != null)
                        {
                            bool isUpdate = _EM.CurrentEditData.ChangeGridPosition(floor.GridX, floor.GridY);
                            if (isUpdate)
                            {
                                _EM.CurrentEditData.NotifyUpdateDisplay();
                            }
                        }
                        else
                        {
                            Room.WallCollider wall = collider.transform.GetComponent<Room.WallCollider>();
                            if (wall != null)
                            {
                                if (_EM.CurrentEditData.Direction != wall.Direction)
                                {
                                    _EM.CurrentEditData.Direction = wall.Direction;
                                    _EM.CurrentEditData.NotifyUpdateDisplay();
                                }
                                bool isUpdate = _EM.CurrentEditData.ChangeGridPosition(wall.GridX, wall.GridY);
                                if (isUpdate)
                                {
                                    _EM.CurrentEditData.NotifyUpdateDisplay();
                                }
                            }
                            else
                            {
                                Debug.LogWarning("あるぇ");
                            }
                        }
                    }
                }
                else
                {
                    // Nothing is under the finger, so the nearest collider child by world position
                    // is used instead. The wall grid is used for categories 0200 and 0300; the
                    // floor grid is used otherwise, including for avatars.
                    Vector3 worldPosition = _main.camera.ScreenToWorldPoint(position);
                    if (_EM.CurrentEditData is EditData_Item)
                    {
                        EditData_Item vItem = _EM.CurrentEditData as EditData_Item;
                        if (vItem.Item.category_id == "0200" || vItem.Item.category_id == "0300")
                        {
                            Transform transform = _FindNearTransform(_main.wallColliderRoot.transform, worldPosition);
                            if (transform != null)
                            {
                                Room.WallCollider wall = transform.GetComponent<Room.WallCollider>();
                                if (_EM.CurrentEditData.Direction != wall.Direction)
                                {
                                    _EM.CurrentEditData.Direction = wall.Direction;
                                    _EM.CurrentEditData.NotifyUpdateDisplay();
                                }
                                bool isUpdate = _EM.CurrentEditData.ChangeGridPosition(wall.GridX, wall.GridY);
                                if (isUpdate)
                                {
                                    _EM.CurrentEditData.NotifyUpdateDisplay();
                                }
                            }
                        }
                        else
                        {
                            Transform transform = _FindNearTransform(_main.floorColliderRoot.transform, worldPosition);
                            if (transform != null)
                            {
                                Room.FloorCollider floor = transform.GetComponent<Room.FloorCollider>();
                                bool isUpdate = _EM.CurrentEditData.ChangeGridPosition(floor.GridX, floor.GridY);
                                if (isUpdate)
                                {
                                    _EM.CurrentEditData.NotifyUpdateDisplay();
                                }
                            }
                        }
                    }
                    else
                    {
                        Transform transform = _FindNearTransform(_main.floorColliderRoot.transform, worldPosition);
                        if (transform != null)
                        {
                            Room.FloorCollider floor = transform.GetComponent<Room.FloorCollider>();
                            bool isUpdate = _EM.CurrentEditData.ChangeGridPosition(floor.GridX, floor.GridY);
                            if (isUpdate)
                            {
                                _EM.CurrentEditData.NotifyUpdateDisplay();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the child nearest in x, breaking x ties by full distance, or null when the
        /// parent has no children. A strictly closer x resets the distance record, so an earlier
        /// column cannot win. For example, children at (0,0) and (0,50) and a point at (4,40) tie
        /// on x at 4, and (0,50) wins at about 10.8 against 40.2.
        /// </summary>
        Transform _FindNearTransform(Transform parent, Vector3 position)
        {
            float minDistanceX = Single.MaxValue;
            float minDistance = Single.MaxValue;
            Transform current = null;

            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform t = parent.GetChild(i);

                float distanceX = Mathf.Abs(t.position.x - position.x);

                if (distanceX <= minDistanceX)
                {
                    if (distanceX < minDistanceX)
                    {
                        Debug.Log("pos(" + t.position + " vs " + position + ") minDistanceX : " + minDistanceX + " -> " + distanceX);
                        minDistanceX = distanceX;
                        minDistance = Single.MaxValue;
                    }

                    float distance = Vector3.Distance(t.position, position);
                    if (distance < minDistance)
                    {
                        Debug.Log("pos(" + t.position + " vs " + position + ") update : " + minDistanceX + " -> " + distance);
                        minDistance = distance;
                        current = t;
                    }
                }
            }

            return current;
        }

        /// <summary>
        /// Subscribed with the other touch phases; does nothing.
        /// </summary>
        void _InputManager_OnTouchStationary(int touchCount, int index, int fingerId, Vector2 position)
        {
        }

        void _InputManager_OnTouchCanceledPause(int touchCount, int index, int fingerId, Vector2 position)
        {
        }

        #endregion // InputManager

        #region FooterView

        /// <summary>
        /// Footer buttons raise these; OnDestroy removes both.
        /// </summary>
        void _RegisterFooterViewEvents()
        {
            _ui.footerView.SaveRoomLayout += _FooterView_SaveRoomLayout;
            _ui.footerView.SaveRoomCombo += _FooterView_SaveRoomCombo;
        }

        void _UnregisterFooterViewEvents()
        {
            _ui.footerView.SaveRoomLayout -= _FooterView_SaveRoomLayout;
            _ui.footerView.SaveRoomCombo -= _FooterView_SaveRoomCombo;
        }

        /// <summary>
        /// Rejects a save while one is in progress. Otherwise it reports a missing required piece
        /// named by the edit manager's check, then no changes, then overlaps. Only a changed layout
        /// without overlaps is sent, for room 1.
        /// </summary>
        void _FooterView_SaveRoomLayout(object sender, EventArgs e)
        {
            if (_IsSaving)
            {
                return;
            }
            _IsSaving = true;

            string noticeName = string.Empty;
            // Only these three results produce a missing-piece message; any other result falls
            // through to the change and overlap checks.
            switch (_EM.GetEditSavingResult())
            {
                case EditSavingResult.Error_DoorNotFound:
                    noticeName = "ドア";
                    break;
                case EditSavingResult.Error_NoteNotFound:
                    noticeName = "ノート";
                    break;
                case EditSavingResult.Error_AvatarNotFound:
                    noticeName = "アバター";
                    break;
                default:
                    break;
            }
            if (string.IsNullOrEmpty(noticeName))
            {
                if (_EM.IsChanged)
                {
                    if (!_EM.IsOverlappedGridObjects())
                    {
                        _RequestRoomItemSaveExecute(1);
                    }
                    else
                    {
                        Popup popup = Popup.Show("配置できない組み合わせがあります。", PopupType.OK);
                        popup.OnClickOk += delegate
                        {
                            _IsSaving = false;
                        };
                    }
                }
                else
                {
                    Popup popup = Popup.Show("変更がありません。", PopupType.OK);
                    popup.OnClickOk += delegate
                    {
                        _IsSaving = false;
                    };
                }
            }
            else
            {
                // The same name fills both halves of the message.
                string message = noticeName + "がないため保存できません。\n"+noticeName+"を配置して下さい。";

                Popup popup = Popup.Show(message, PopupType.OK);
                popup.OnClickOk += delegate
                {
                    _IsSaving = false;
                };
            }
        }

        /// <summary>
        /// Captures a 270 x 120 image with the screenshot camera and shows it on the main UI root.
        /// The camera size is 3.375 times the screen aspect, for example 3.375 x 1080 / 1920 =
        /// 1.8984375. This neither uses _IsSaving nor sends anything to the server.
        /// </summary>
        void _FooterView_SaveRoomCombo(object sender, EventArgs e)
        {
            float baseSize = 3.375f;
            float orthographicSize = baseSize * ((float)Screen.width / Screen.height);
            Camera camera = _main.ssCamera.GetComponent<Camera>();
            camera.orthographicSize = orthographicSize;
            _main.ssCamera.LaunchScreenShot(270, 120, 1, 1, TextureFormat.RGB24, delegate(Texture2D tex)
            {
                // The previous result is released first, so only one capture exists at a time.
                _DestroyComboResult();
                GameObject o = new GameObject("スクショ結果");
                o.transform.SetParent(_main.root.transform, false);
                Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                _ComboResultObject = o;
                _ComboResultSprite = s;
                UI2DSprite sprite = o.AddComponent<UI2DSprite>();
                sprite.sprite2D = s;
                sprite.MakePixelPerfect();
                Popup popup = Popup.Show("おわりました", PopupType.OK);
                popup.transform.SetParent(_ui.root.transform, false);
            });
        }

        /// <summary>
        /// Destroys the sprite and its texture, then the object. When nothing was captured both
        /// references are null, so nothing happens.
        /// </summary>
        void _DestroyComboResult()
        {
            if (_ComboResultSprite != null)
            {
                Texture2D comboTexture = _ComboResultSprite.texture;
                Destroy(_ComboResultSprite);
                Destroy(comboTexture);
                _ComboResultSprite = null;
            }
            if (_ComboResultObject != null)
            {
                Destroy(_ComboResultObject);
                _ComboResultObject = null;
            }
        }

        #endregion // FooterView

        #region Touch

        /// <summary>
        /// Leaves immediately when nothing changed. Otherwise the popup asks whether to stay and
        /// save. OK has no handler here, and Cancel leaves without saving.
        /// </summary>
        public void OnClickBackButton()
        {
            if (_EM.IsChanged == false)
            {
                _LoadPrevScene();
            }
            else
            {
                Popup popup = Popup.Show("変更内容が保存されていません。\nお部屋レイアウトに戻って\n保存しますか？", PopupType.OK_Cancel);
                popup.OnClickCancel += _LoadPrevScene;
            }
        }

        /// <summary>
        /// On OK, any overlap is undone first, then the edit manager clears the layout. The null
        /// notification reruns the change handler, which rebuilds depths and clears the selection.
        /// </summary>
        public void OnClickClearButton()
        {
            Popup popup = Popup.Show("部屋を空にしますか？\n（ロックした家具は残ります）", PopupType.OK_Cancel);
            popup.OnClickOk += delegate
            {
                if (_EM.IsOverlappedGridObjects())
                {
                    _EM.Undo();
                }

                _EM.ClearRoomLayout();
                _EM.NotifyChangeCurrentEditData(null);
            };
        }

        #endregion // Touch

        #region GridObjectController

        /// <summary>
        /// The controller's move button starts drags through this event.
        /// </summary>
        void _RegisterGridObjectControllerEvents()
        {
            _main.gridObjectController.PressMove += _GridObjectController_PressMove;
        }

        void _UnregisterGridObjectControllerEvents()
        {
            _main.gridObjectController.PressMove -= _GridObjectController_PressMove;
        }

        /// <summary>
        /// A drag started from the controller's move button. The button's world position is
        /// converted to screen space and passed to _SetGridColliderPosition as if it were the
        /// touch. Items need an object in the dictionary; any other current data is treated as an
        /// avatar.
        /// </summary>
        void _GridObjectController_PressMove(object sender, EventArgs e)
        {
            EditData editData = _EM.CurrentEditData;
            if (editData is EditData_Item)
            {
                if (_main.interiorDic.ContainsKey(editData))
                {
                    GridObjectController gc = sender as GridObjectController;
                    InteriorGridObject interior = _main.interiorDic[editData];
                    Vector2 position = _main.camera.WorldToScreenPoint(gc.MoveButtonPosition);
                    _SetGridColliderPosition(interior, position);
                    _main.roomCamera.enabled = false;
                    _main.IsMoving = true;
                }
            }
            else
            {
                EditData_Avatar editDataAvatar = editData as EditData_Avatar;
                GridObjectController gc = sender as GridObjectController;
                AvatarGridObject avatar = editDataAvatar.Avatar;
                Vector2 position = _main.camera.WorldToScreenPoint(gc.MoveButtonPosition);
                _SetGridColliderPosition(avatar, position);
                _main.roomCamera.enabled = false;
                _main.IsMoving = true;
            }
        }

        #endregion // GridObjectController

        #region InteriorGridObject

        /// <summary>
        /// Rebuilds depth only for the layer holding the moved object. Senders that are not
        /// InteriorGridObject, or that sit in no layer list, are ignored. The current edit target
        /// is lifted by 5000 again afterwards, because the rebuild overwrites its depth.
        /// </summary>
        void _GridObject_UpdatedPosition(object sender, EventArgs e)
        {
            if (sender is InteriorGridObject)
            {
                InteriorGridObject o = sender as InteriorGridObject;
                List<InteriorGridObject> interiorList = null;
                List<GridObject> gridObjectList = null;

                int drawingOrder = 0;

                if (_main.interiorWallList.Contains(o))
                {
                    interiorList = _main.interiorWallList;
                    drawingOrder = 1000;
                }
                else if (_main.interiorMatList.Contains(o))
                {
                    interiorList = _main.interiorMatList;
                    drawingOrder = 2000;
                }
                else if (_main.gridFloorList.Contains(o))
                {
                    gridObjectList = _main.gridFloorList;
                    drawingOrder = 3000;
                }

                if(interiorList != null)
                {
                    interiorList.Sort();
                    GridObject edited = null;
                    foreach (InteriorGridObject interior in interiorList)
                    {
                        interior.Depth = drawingOrder;
                        drawingOrder = interior.DepthMax + 1;

                        if(interior.EditDataItem == _EM.CurrentEditData)
                        {
                            edited = interior;
                        }
                    }

                    if(edited != null)
                    {
                        edited.Depth += 5000;
                    }
                }
                else if (gridObjectList != null)
                {
                    gridObjectList.Sort();
                    GridObject edited = null;
                    foreach (GridObject g in gridObjectList)
                    {
                        // Offsets are reset before the overlap pass, so a raise from an earlier
                        // arrangement is dropped once the objects stop overlapping.
                        g.OffsetX = 0;
                        g.OffsetY = 0;
                        g.Depth = drawingOrder;
                        drawingOrder = g.DepthMax + 1;

                        if (g.EditData == _EM.CurrentEditData)
                        {
                            edited = g;
                        }
                    }

                    // Same low/high overlap resolution as in the change handler.
                    for (int i = 0; i < gridObjectList.Count; ++i)
                    {
                        for (int j = i + 1; j < gridObjectList.Count; ++j)
                        {
                            GridObject g1 = gridObjectList[i];
                            GridObject g2 = gridObjectList[j];
                            if (RoomUtil.IsOverlappedGridObjects(
                                g1.EditData.X, g1.EditData.Y, g1.EditData.SizeX, g1.EditData.SizeY, g1.EditData.Direction,
                                g2.EditData.X, g2.EditData.Y, g2.EditData.SizeX, g2.EditData.SizeY, g2.EditData.Direction))
                            {
                                if (g1.EditData.IsAllowLow && g2.EditData.IsAllowHigh)
                                {
                                    g2.OffsetY = g1.EditData.OffsetY;
                                    if (g2.Depth < g1.Depth)
                                    {
                                        g1.Depth = g2.Depth;
                                        g2.Depth = g1.DepthMax + 1;
                                    }
                                }
                                else if (g1.EditData.IsAllowHigh && g2.EditData.IsAllowLow)
                                {
                                    g1.OffsetY = g2.EditData.OffsetY;
                                    if (g1.Depth < g2.Depth)
                                    {
                                        g2.Depth = g1.Depth;
                                        g1.Depth = g2.DepthMax + 1;
                                    }
                                }
                            }
                        }
                    }

                    if (edited != null)
                    {
                        edited.Depth += 5000;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the destroyed object from the dictionary and from each layer list that contains
        /// it.
        /// </summary>
        void _InteriorGridObject_Destroyed(object sender, EventArgs e)
        {
            InteriorGridObject interior = sender as InteriorGridObject;
            _main.interiorDic.Remove(interior.EditData);
            if (_main.interiorWallList.Contains(interior))
            {
                _main.interiorWallList.Remove(interior);
            }
            if (_main.gridFloorList.Contains(interior))
            {
                _main.gridFloorList.Remove(interior);
            }
            if (_main.interiorMatList.Contains(interior))
            {
                _main.interiorMatList.Remove(interior);
            }
        }

        #endregion // InteriorGridObject

        #region Request

        /// <summary>
        /// Fetches room 1 for the current user. The response is stored before the continuation
        /// runs, because the chain's final step reads it.
        /// </summary>
        void _RequestRoomGet(Action onReceived)
        {
            string url = StaticManager.URL_ROOM_GET;

            RoomGetSend param = new RoomGetSend();
            param.user_id = StaticManager.userID;
            param.room_id = 1;

            _CommonSend(param, url, delegate(RoomGetReceive receive)
            {
                _ReceiveData.RoomGet = receive;
                onReceived();
            });
        }

        /// <summary>
        /// Requests every owned room item from index 0, with count uint.MaxValue, sorted by
        /// max_created descending.
        /// </summary>
        void _RequestItemRoomGetList(Action onReceived)
        {
            string url = StaticManager.URL_ITEM_ROOM_GET_LIST;

            ItemRoomGetListSend param = new ItemRoomGetListSend();
            param.from = 0;
            param.count = uint.MaxValue;
            param.sort_key = "max_created";
            param.sort_direction = "desc";

            _CommonSend(param, url, delegate(ItemRoomGetListReceive receive)
            {
                _ReceiveData.ItemRoomGetList = receive;
                onReceived();
            });
        }

        /// <summary>
        /// Requests all combos from index 0 with count uint.MaxValue.
        /// </summary>
        void _RequestRoomComboGetList(Action onReceived)
        {
            string url = StaticManager.URL_ROOM_COMBO_GET_LIST;

            RoomComboGetListSend param = new RoomComboGetListSend();
            param.from = 0;
            param.count = uint.MaxValue;

            _CommonSend(param, url, delegate(RoomComboGetListReceive receive)
            {
                _ReceiveData.RoomComboGetList = receive;
                onReceived();
            });
        }

        /// <summary>
        /// Sends caller-built item and avatar arrays for room 1 and ignores the content of the
        /// response.
        /// </summary>
        void _RequestRoomItemSaveExecute(ItemData[] itemList, AvatarData[] avatarList, Action onReceived)
        {
            string url = StaticManager.URL_ROOM_ITEM_SAVE_EXECUTE;

            RoomItemSaveExecuteSend param = new RoomItemSaveExecuteSend();
            param.room_id = 1;

            param.avatar_list = avatarList;
            param.item_list = itemList;

            _CommonSend(param, url, delegate(RoomItemSaveExecuteReceive receive)
            {
                onReceived();
            });
        }

        /// <summary>
        /// Save path used by the footer: the edit manager builds the request body for the given
        /// room.
        /// </summary>
        void _RequestRoomItemSaveExecute(uint roomId)
        {
            RoomItemSaveExecuteSend param = _EM.GetRoomItemSaveExecuteSend(roomId);

            _CommonSend<RoomItemSaveExecuteReceive>(param, StaticManager.URL_ROOM_ITEM_SAVE_EXECUTE, _RequestRoomItemSaveExecute_OnDone);
        }

        /// <summary>
        /// IsChanged and _IsSaving are reset only when the user confirms the success popup.
        /// </summary>
        void _RequestRoomItemSaveExecute_OnDone(RoomItemSaveExecuteReceive receive)
        {
            Popup popup = Popup.Show("保存しました。", PopupType.OK);
            popup.OnClickOk += delegate
            {
                _IsSaving = false;
                _EM.IsChanged = false;
            };
        }

        #endregion // Request
    }
}
