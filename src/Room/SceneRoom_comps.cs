/*
 * Groups the scene's Inspector-wired references into two serializable holders, one for room
 * objects and one for UI. It also provides the toggles that hide note icons and menu colliders
 * during special modes. Each toggle snapshots the current active or enabled states when switching
 * off and replays them when switching back on. Because of that snapshot, a repeated call in the
 * same direction changes nothing.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace Room
{
    public partial class SceneRoom
    {
        [Serializable]
        class RoomMainComponents
        {
            /// <summary>
            /// Raised by furniture Initialized and avatar load-finished events in the scene. Being
            /// NonSerialized, it starts at 0 instead of taking an Inspector value.
            /// </summary>
            [NonSerialized] public int GridObjectInitializedCount;

            public UIRoot uiRoot = null;

            public AudioSource audioSource_coin = null;
            // カメラ　ボタンで固定　DancePopupでのボタン操作は許可してない
            public Camera camera = null;

            public RoomCamera roomCamera = null;

            public ScreenShotCamera ssCamera = null;
            public ScreenShotCamera noteSsCamera = null;

            public GameObject rootAvatar;
            public List<AvatarController> avatarList;

            public InteriorWall interiorWall;
            public InteriorFloor interiorFloor;
            /// <summary>
            /// Filled at runtime with furniture first, then avatars, and hidden from the Inspector.
            /// </summary>
            [HideInInspector] public List<GridObject> gridObjectList;

            public GameObject rootRoomCollider;

            public GameObject rootInterior;

            public UI2DSprite bgMorning = null;
            public UI2DSprite bgNight = null;

            public UIPanel colorGrid = null;

            /// <summary>
            /// The flag blocks repeated hides or shows. The two lists stay index-aligned, holding
            /// the icons hidden by the last hide and each one's prior active state.
            /// </summary>
            private bool _isVisibleNoteIcon = true;
            private List<bool> _NoteIconActiveList { get; set; }
            private List<NoteIcon> _NoteIconList { get; set; }

            /// <summary>NoteIconの表示状態設定</summary>
            public void SetVisibleNoteIcon(bool isVisible)
            {
                if (isVisible)
                {
                    if (_isVisibleNoteIcon)
                        return;

                    _isVisibleNoteIcon = isVisible;

                    for (int i = 0; i < _NoteIconList.Count; i++)
                    {
                        _NoteIconList[i].gameObject.SetActive(_NoteIconActiveList[i]);
                    }

                    _NoteIconActiveList.Clear();
                    _NoteIconList.Clear();
                }
                else
                {
                    if (!_isVisibleNoteIcon)
                        return;

                    _isVisibleNoteIcon = isVisible;

                    if (_NoteIconActiveList == null) { _NoteIconActiveList = new List<bool>(); }
                    if (_NoteIconList == null) { _NoteIconList = new List<NoteIcon>(); }

                    _NoteIconActiveList.Clear();
                    _NoteIconList.Clear();

                    // Only icons under uiRoot at hide time are recorded and later restored; icons
                    // created afterwards are not touched by either call.
                    foreach (var item in uiRoot.GetComponentsInChildren<NoteIcon>())
                    {
                        _NoteIconActiveList.Add(item.gameObject.activeSelf);
                        _NoteIconList.Add(item);
                        item.gameObject.SetActive(isVisible);
                    }
                }
            }
        }

        [Serializable]
        class RoomUIComponents
        {
            public UIRoot uiRoot = null;

            // カメラ　ボタンで固定　DancePopupでのボタン操作は許可してない
            public Camera camera = null;

            /// <summary>ダンスモードボタンから、ダンスモードへ移行決定か</summary>
            public bool IsClickedDance { get; set; }

            /// <summary>カメラボタンから、スクリーンショット移行決定か</summary>
            public bool IsClickedCamera { get; set; }

            /// <summary>水やりボタンから、横スクロール移行決定か</summary>
            public bool IsClickedMizuyari { get; set; }

            [HideInInspector] public Common.MenuManager menuManager;

            public GameObject rootMain;
            public GameObject rootScreenShot;

            public UILabel userNameLabel;

            public GameObject rootDance;
            public UIButton danceFinishButton;

            public RoomMenuHide roomMenuHide;

            public GameObject rootLoading;
            public TweenAlpha roomLoadingTween;

            public GameObject roomMenuCollider = null;

            /// <summary>
            /// Disabling saves every menu collider's enabled state and then disables all of them
            /// except a button whose IsClicked flag is set. Enabling restores the saved states and
            /// drops the dictionary. While a snapshot exists, further disables keep the first one.
            /// </summary>
            public void SetMainUICollidersEnabled(bool isEnabled)
            {
                if (isEnabled)
                {
                    if (_colliderEnableDic != null)
                    {
                        foreach (var key in _colliderEnableDic.Keys)
                        {
                            key.enabled = _colliderEnableDic[key];
                        }

                        _colliderEnableDic.Clear();
                        _colliderEnableDic = null;
                    }
                }
                else
                {
                    if (_colliderEnableDic == null)
                    {
                        _colliderEnableDic = new Dictionary<Collider, bool>();

                        var cList = menuManager.transform.GetComponentsInChildren<Collider>();
                        foreach (var item in cList)
                        {
                            _colliderEnableDic.Add(item, item.enabled);

                            switch (item.name)
                            {
                                case "DanceButton":
                                    item.enabled = IsClickedDance;
                                    break;

                                case "CameraButton":
                                    item.enabled = IsClickedCamera;
                                    break;

                                case "MizuyariButton":
                                    item.enabled = IsClickedMizuyari;
                                    break;

                                default:
                                    item.enabled = false;
                                    break;
                            }
                        }
                    }
                }
            }

            private Dictionary<Collider, bool> _colliderEnableDic = null;
        }
    }
}
