/*
 * Builds and keeps in sync a grid of up to five special banner buttons (push notice, gacha,
 * campaign, running event, past event) from one global menu state. Setup runs each kind through
 * the same cycle: _CheckButton compares the requested asset name with the button already shown and
 * picks create, update, remove or no change. Create and update load a sprite pool through
 * _LoadSpritePool, then take the button from _BorrowButton in the load callback. _CreatedButtonDic
 * is the single record of which buttons exist, and the grid is repositioned after each load
 * completes. Loaded sprite pools are kept in _SpritePoolList and released when the object is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class SpecialMenu : MonoBehaviour, IPoolReceiver
    {
        public event Action OnClickCampaignButton;
        public event Action<Data.MenuGetGlobalStateReceive> OnSetupRunningEventCountButton;

        private const string _PREFAB_PATH = "Prefabs/Common/Menu/SpecialMenu";
        private const string _BUNDLE_DIR_GLOBAL = "global";
        private const string _BUNDLE_DIR_EVENT = "event";

        /// <summary>
        /// One button per menu kind. A key is present only while that kind's button exists, so the
        /// badge updates and _CheckButton use it as the test for "currently shown".
        /// </summary>
        private Dictionary<SpecialMenuType, SpecialMenuButton> _CreatedButtonDic { get; } = new Dictionary<SpecialMenuType, SpecialMenuButton>();

        /// <summary>
        /// Assigned only in Show, so an instance created any other way has no grid and Setup would
        /// fail on it.
        /// </summary>
        private UIGrid _ButtonGrid { get; set; }
        /// <summary>
        /// Every pool handed back by a successful load is appended here. On update the old pool
        /// stays in the list, and all of them are released together in OnDestroy.
        /// </summary>
        private List<SpritePool> _SpritePoolList { get; set; } = new List<SpritePool>();
        /// <summary>
        /// Cleared once any sprite load calls back, whether or not a pool was returned.
        /// </summary>
        public bool IsSuspended { get; set; }

        private void OnDestroy()
        {
            // SpritePoolを開放
            foreach (var spritePool in _SpritePoolList)
            {
                spritePool.Release();
            }
            _SpritePoolList.Clear();
        }

        /// <summary>
        /// Instantiates the prefab under parent and reads the UIGrid from the same root object.
        /// Callers should create the menu this way so that _ButtonGrid is set before Setup.
        /// </summary>
        public static SpecialMenu Show(Transform parent)
        {
            SpecialMenu originPrefab = Resources.Load<SpecialMenu>(_PREFAB_PATH);
            SpecialMenu prefab = GameObject.Instantiate(originPrefab);
            prefab.transform.SetParent(parent, false);
            prefab._ButtonGrid = prefab.GetComponent<UIGrid>();
            return prefab;
        }

        /// <summary>
        /// Removals take effect at once and are laid out by the Reposition below. Created or
        /// updated buttons appear only when their sprite load calls back, and _LoadSpritePool
        /// repositions the grid again at that point.
        /// </summary>
        public void Setup(Data.MenuGetGlobalStateReceive menuData)
        {
            _Setup_Push(menuData);
            _Setup_Gacha(menuData);
            _Setup_Campaign(menuData);
            _Setup_RunningEvent(menuData);
            _Setup_PastEvent(menuData);

            _ButtonGrid.Reposition();
        }

        #region プッシュ

        private void _Setup_Push(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.Push;
            var state = menuData.push_state;
            switch (_CheckButton(type, state.bundlename))
            {
                case CheckButtonResult.Create:
                case CheckButtonResult.Update:
                    // The sprite is looked up in the loaded pool under the bundle name itself, so
                    // the bundle must contain a sprite with that name.
                    _LoadSpritePool(_BUNDLE_DIR_GLOBAL, state.bundle_version, state.bundlename, spritePool =>
                    {
                        // On Update this returns the existing button, so only the sprite, name and
                        // state change, and the click handler added at creation stays in place.
                        var button = _BorrowButton(type, _OnClick_Push);
                        button.Sprite = spritePool[state.bundlename];
                        button.BundleName = state.bundlename;
                        button.State = state;
                    });
                    break;
                case CheckButtonResult.Remove:
                    _RemoveButton(type);
                    break;
            }
        }

        private void _OnClick_Push(SpecialMenuButton button)
        {
            // The State was set to the push state when the button was loaded, so the cast matches
            // the handler's own kind.
            var state = button.State as Data.PushState;
            Notice.NoticePopup.Icon(state.link);
        }

        #endregion // プッシュ

        #region ガチャ

        private void _Setup_Gacha(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.Gacha;
            var state = menuData.gacha_state;
            switch (_CheckButton(type, state.bundlename))
            {
                case CheckButtonResult.Create:
                case CheckButtonResult.Update:
                    _LoadSpritePool(_BUNDLE_DIR_GLOBAL, state.bundle_version, state.bundlename, spritePool =>
                    {
                        var button = _BorrowButton(type, _OnClick_Gacha);
                        button.Sprite = spritePool[state.bundlename];
                        button.BundleName = state.bundlename;
                        button.State = state;
                    });
                    break;
                case CheckButtonResult.Remove:
                    _RemoveButton(type);
                    break;
            }
        }

        private void _OnClick_Gacha(SpecialMenuButton button)
        {
            var state = button.State as Data.GachaState;

            // The scene named by the state's link is loaded only after the loading screen has
            // faded in.
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
            {
                CLifeSceneManager.LoadScene(state.link);
            });
        }

        #endregion // ガチャ

        #region キャンペーン

        private void _Setup_Campaign(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.Campaign;
            var state = menuData.campaign_state;
            switch (_CheckButton(type, state.bundlename))
            {
                case CheckButtonResult.Create:
                case CheckButtonResult.Update:
                    _LoadSpritePool(_BUNDLE_DIR_GLOBAL, state.bundle_version, state.bundlename, spritePool =>
                    {
                        var button = _BorrowButton(type, _OnClick_Campaign);
                        button.Sprite = spritePool[state.bundlename];
                        button.BundleName = state.bundlename;
                        button.State = state;
                    });
                    break;
                case CheckButtonResult.Remove:
                    _RemoveButton(type);
                    break;
            }
        }

        private void _OnClick_Campaign(SpecialMenuButton button)
        {
            // Leaves campaign handling to whoever subscribed to the event. With no subscriber the
            // click does nothing.
            OnClickCampaignButton?.Invoke();
        }

        #endregion // キャンペーン

        #region 開催中イベント

        private void _Setup_RunningEvent(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.RunningEvent;
            var state = menuData.running_event_state;
            switch (_CheckButton(type, state.bundlename))
            {
                // Listeners are told about the running event on every Setup, not only when the
                // button changes. Removal passes null so they can clear their own display.
                case CheckButtonResult.NotChange:
                    OnSetupRunningEventCountButton?.Invoke(menuData);
                    break;
                case CheckButtonResult.Create:
                case CheckButtonResult.Update:
                    _LoadSpritePool(_BUNDLE_DIR_EVENT, state.bundle_version, state.bundlename, spritePool =>
                    {
                        var button = _BorrowButton(type, _OnClick_RunningEvent);
                        button.Sprite = spritePool[state.bundlename];
                        button.BundleName = state.bundlename;
                        button.State = state;
                        // A new button does not exist yet when the badge update after the switch
                        // runs, so its badge is set here once it has been created.
                        _UpdateBadge_RunningEvent(menuData);
                        OnSetupRunningEventCountButton?.Invoke(menuData);
                    });
                    break;
                case CheckButtonResult.Remove:
                    _RemoveButton(type);
                    OnSetupRunningEventCountButton?.Invoke(null);
                    break;
            }

            // Refreshes the count on a button that is already shown (the NotChange or Update
            // path). For a button still loading this is a no-op, because it is not yet in the
            // dictionary.
            _UpdateBadge_RunningEvent(menuData);
        }

        private void _UpdateBadge_RunningEvent(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.RunningEvent;
            var state = menuData.running_event_state;
            if (_CreatedButtonDic.ContainsKey(type))
            {
                var button = _CreatedButtonDic[type];
                // For example, 3 achieved quests shows "3", 0 hides the badge, and 150 shows "99".
                button.BadgeText = _FormatBadgeCount(state.achieved_quest_count);
            }
        }

        private void _OnClick_RunningEvent(SpecialMenuButton button)
        {
            var state = button.State as Data.RunningEventState;

            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
            {
                // The event id is stored in a static before the shared EventDig scene loads, so
                // that scene knows which event to open. The past event click does the same.
                StaticManager.eventDigId = state.event_id;
                CLifeSceneManager.LoadScene("EventDig");
            });
        }
        #endregion // 開催中イベント

        #region 過去イベント

        private void _Setup_PastEvent(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.PastEvent;
            var state = menuData.past_event_state;

            // The past event uses a separate banner inside the event's bundle. For bundle "abc"
            // the sprite and stored name are "abc_end". An empty name stays empty, so _CheckButton
            // can still choose Remove or NotChange.
            var pastEventBundleName = !string.IsNullOrEmpty(state.bundlename)
                ? $"{state.bundlename}_end"
                : string.Empty;

            switch (_CheckButton(type, pastEventBundleName))
            {
                case CheckButtonResult.Create:
                case CheckButtonResult.Update:
                    // The bundle path uses the plain bundle name, while the sprite key and
                    // comparison name carry the "_end" suffix.
                    _LoadSpritePool(_BUNDLE_DIR_EVENT, state.bundle_version, state.bundlename, spritePool =>
                    {
                        var button = _BorrowButton(type, _OnClick_PastEvent);
                        button.Sprite = spritePool[pastEventBundleName];
                        button.BundleName = pastEventBundleName;
                        button.State = state;
                        _UpdateBadge_PastEvent(menuData);
                    });
                    break;
                case CheckButtonResult.Remove:
                    _RemoveButton(type);
                    break;
            }

            _UpdateBadge_PastEvent(menuData);
        }

        private void _UpdateBadge_PastEvent(Data.MenuGetGlobalStateReceive menuData)
        {
            var type = SpecialMenuType.PastEvent;
            var state = menuData.past_event_state;
            if (_CreatedButtonDic.ContainsKey(type))
            {
                var button = _CreatedButtonDic[type];
                button.BadgeText = _FormatBadgeCount(state.achieved_quest_count);
            }
        }

        private void _OnClick_PastEvent(SpecialMenuButton button)
        {
            var state = button.State as Data.PastEventState;
            SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() =>
            {
                StaticManager.eventDigId = state.event_id;
                CLifeSceneManager.LoadScene("EventDig");
            });
        }
        #endregion // 過去イベント

        #region メニュー管理

        private enum SpecialMenuType
        {
            Push,
            Gacha,
            Campaign,
            RunningEvent,
            PastEvent
        }

        private enum CheckButtonResult
        {
            NotChange,
            Create,
            Update,
            Remove
        }

        /// <summary>
        /// Decision table: no button and an empty name gives NotChange; no button and a name gives
        /// Create; a shown button and an empty name gives Remove; a shown button whose BundleName
        /// differs gives Update; the same name gives NotChange. Each kind's Setup stores BundleName
        /// in the same form it passes here, so repeated Setups with unchanged data do not reload.
        /// </summary>
        private CheckButtonResult _CheckButton(SpecialMenuType type, string assetName)
        {
            var result = CheckButtonResult.NotChange;
            if (_CreatedButtonDic.ContainsKey(type))
            {
                // 表示中のバナーと状況を確認する
                var button = _CreatedButtonDic[type];
                if (string.IsNullOrEmpty(assetName))
                {
                    result = CheckButtonResult.Remove;
                }
                else if (button.BundleName != assetName)
                {
                    result = CheckButtonResult.Update;
                }
            }
            else if (!string.IsNullOrEmpty(assetName))
            {
                result = CheckButtonResult.Create;
            }

            return result;
        }

        /// <summary>
        /// The onClick handler is only subscribed when a button is first created, so reusing a
        /// button never adds a second subscription.
        /// </summary>
        private SpecialMenuButton _BorrowButton(SpecialMenuType type, Action<SpecialMenuButton> onClick)
        {
            SpecialMenuButton result;
            if (_CreatedButtonDic.ContainsKey(type))
            {
                result = _CreatedButtonDic[type];
            }
            else
            {
                result = SpecialMenuButton.Show(_ButtonGrid.transform);
                // The object is named after the enum value, for example
                // "SpecialMenuButton_3_RunningEvent".
                result.name = $"{typeof(SpecialMenuButton).Name}_{(int)type}_{type}";
                result.Click += onClick;
                _CreatedButtonDic.Add(type, result);
            }

            return result;
        }

        private void _RemoveButton(SpecialMenuType type)
        {
            if (_CreatedButtonDic.ContainsKey(type))
            {
                var button = _CreatedButtonDic[type];
                // The entry is removed from the dictionary before the object is destroyed, so
                // later badge updates and checks treat the kind as absent.
                _CreatedButtonDic.Remove(type);
                GameObject.Destroy(button.gameObject);
            }
        }

        private string _FormatBadgeCount(uint badgeCount)
        {
            // Zero returns an empty string, which hides the badge label. Larger counts are capped
            // at 99.
            return 0 < badgeCount ? $"{Mathf.Min((int)badgeCount, 99)}" : string.Empty;
        }

        #endregion // メニュー管理

        private void _LoadSpritePool(string bundleDirectory, uint bundleVersion, string bundleName, Action<SpritePool> onLoaded)
        {
            var spritePoolManager = SingletonMonoBehaviour<SpritePoolManager>.Instance;
            // For example, directory "event" and version 12 give bundleURL + "event/v12/" +
            // bundleName. The version is also passed as an int for the load itself.
            var url = $"{StaticManager.bundleURL}{bundleDirectory}/v{bundleVersion}/{bundleName}";
            var ver = (int)bundleVersion;

            spritePoolManager.Load(this, url, ver, FilterMode.Bilinear, spritePool =>
            {
                // If the load returns null, no button is created or updated, but the suspension
                // flag and the grid layout are still refreshed.
                if (spritePool != null)
                {
                    _SpritePoolList.Add(spritePool);
                    onLoaded?.Invoke(spritePool);
                }

                IsSuspended = false;
                _ButtonGrid.Reposition();
            });
        }
    }

}
