/*
 * Builds and keeps the in-memory editing state for a room layout. Initialize turns the received
 * room, owned-item and avatar data into one EditData_Item per owned copy and one EditData_Avatar
 * per avatar, marks the entries the room data places, flags items created since the stored
 * last-check time as new, and sets IsChanged whenever any entry raises PropertyChanged. The query
 * methods filter and sort these shared lists, and TryChangeWallOrFloor, ClearRoomLayout and Undo
 * change placement flags and ask entries to refresh their display. Before saving, callers can use
 * GetEditSavingResult and IsOverlappedGridObjects, then build the request with
 * GetRoomItemSaveExecuteSend. NotifyChangeCurrentEditData snapshots the newly selected entry so
 * that Undo can restore it.
 */
using Common;
using Data;
using Room;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoomLayout
{
    /// <summary>
    /// ルームレイアウト編集用マネージャー
    /// </summary>
    public class EditManager : Singleton<EditManager>
    {
        /// <summary>
        /// Raised by TryChangeWallOrFloor with the item last found placed in the same subcategory
        /// (null if none was) and the newly chosen item.
        /// </summary>
        public delegate void ChangeWallOrFloorDelegate(ItemData oldId, ItemData newId);
        /// <summary>
        /// Raised by NotifyChangeCurrentEditData, with null when the selection is cleared.
        /// </summary>
        public delegate void ChangeCurrentEditDataDelegate(EditData editData);

        /// <summary>
        /// PlayerPrefs key whose value is the last check time, stored as seconds since the Unix
        /// epoch in string form.
        /// </summary>
        const string _PPKEY_LAST_CHECK_DATE = "ROOMLAYOUT_LAST_CHECK_DATE";

        readonly DateTime _UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


        /// <summary>
        /// Starting with an empty handler lets the events be raised without a null check even when
        /// nothing has subscribed.
        /// </summary>
        public event ChangeWallOrFloorDelegate ChangeWallOrFloor = delegate(ItemData oldId, ItemData newId){};
        public event ChangeCurrentEditDataDelegate ChangeCurrentEditData = delegate(EditData editData){};


        /// <summary>
        /// ルームレイアウトデータ受信応答 ※Initialize前に必ずセットしください！
        /// </summary>
        public RoomGetReceive ReceiveRoom { get; set; }

        /// <summary>
        /// アイテム一覧データ受信応答 ※Initialize前に必ずセットしください！
        /// </summary>
        public ItemRoomGetListReceive ReceiveItem { get; set; }

        /// <summary>
        /// 家具セット一覧データ受信応答 ※Initialize前に必ずセットしください！
        /// </summary>
        public RoomComboGetListReceive ReceiveCombo { get; set; }

        /// <summary>
        /// MyRoom上で配置中のアバターのリスト ※Initialize前に必ずセットしください！
        /// </summary>
        public List<AvatarGridObject> AvatarList { get; set; }


        /// <summary>
        /// 全てのアイテムの編集データリスト
        /// </summary>
        public List<EditData_Item> EditItemList { get; private set; }


        /// <summary>
        /// 全てのアバターの編集データリスト
        /// </summary>
        public List<EditData_Avatar> EditAvatarList { get; private set; }


        /// <summary>
        /// 現在編集中のデータ
        /// </summary>
        public EditData CurrentEditData { get; private set; }

        
        /// <summary>
        /// 直前に操作していた編集データ
        /// </summary>
        EditData _UndoEditDataTarget { get; set; }

        
        /// <summary>
        /// _UndoEditDataTarget データの制御用
        /// </summary>
        EditData _UndoEditDataParam { get; set; }


        /// <summary>
        /// 画面に何か変更が起きたかどうか
        /// </summary>
        public bool IsChanged { get; set; }



        /// <summary>
        /// ルームレイアウトデータから、最後にチェック表示した日付を取得
        /// </summary>
        /// <returns></returns>
        DateTime _LoadLastCheckDate()
        {
            // With no stored key the epoch is returned, so in Initialize every item with
            // max_created of zero or more counts as new.
            DateTime ret = _UNIX_EPOCH;

            if (PlayerPrefs.HasKey(_PPKEY_LAST_CHECK_DATE))
            {
                // Reads back the seconds written by _SaveLastCheckDate; double.Parse throws if the
                // stored string is not a number.
                ret = _UNIX_EPOCH.AddSeconds(double.Parse(PlayerPrefs.GetString(_PPKEY_LAST_CHECK_DATE)));
            }

            return ret;
        }


        /// <summary>
        /// ルームレイアウトデータに、最後にチェック表示した日付を保存
        /// </summary>
        void _SaveLastCheckDate()
        {
            // Stores the current UTC time as fractional seconds since the epoch, e.g. a moment
            // 100.5 s after the epoch is stored as "100.5".
            PlayerPrefs.SetString(_PPKEY_LAST_CHECK_DATE, (DateTime.UtcNow.ToUniversalTime() - _UNIX_EPOCH).TotalSeconds.ToString());
        }


        /// <summary>
        /// EditData情報を初期化する
        /// </summary>
        public void Initialize()
        {
            // All four inputs are required; if any is missing the existing lists and IsChanged are
            // left as they were.
            if (ReceiveRoom == null || ReceiveItem == null || ReceiveCombo == null || AvatarList == null)
            {
                Debug.LogError("EditManagerの初期化に必要なパラメータがまだセットされていない\n");
                return;
            }
            this.IsChanged = false;

            // 最後にチェックした日付を参照として持っておく
            var lastCheck = _LoadLastCheckDate();


            // ここでEditDataを作成
            EditItemList = new List<EditData_Item>();
            // New lists replace any from an earlier call, so the entries from that call are no
            // longer tracked.
            EditAvatarList = new List<EditData_Avatar>();

            // アイテムは個別で持ってるuidを配置中か否かでデータ作成する
            foreach (var item in ReceiveItem.item_list)
            {
                // max_created is read as seconds since the epoch; with the last check at 1000 s,
                // an item with max_created 1000 counts as new and 999 does not. Every copy of the
                // item shares the flag.
                var isNew = (lastCheck <= _UNIX_EPOCH.AddSeconds(item.max_created));
                // One entry per owned copy: total_count 3 gives three entries, 0 gives none.
                for (int i = 0; i < item.total_count; ++i)
                {
                    EditItemList.Add(new EditData_Item()
                    {
                        Item = item,
                        IsNew = isNew
                    });
                }
            }

            // 全アイテムの初期化が終わったら、現在配置中のアイテムを特定する
            foreach (var item in ReceiveRoom.room_data.item_list)
            {
                // Each placed record claims the first copy with that item_id not yet marked
                // placing, so two placed records of the same item take two separate copies.
                var editData = EditItemList.Find(x => x.Item.item_id == item.item_id && !x.IsPlacing);

                editData.IsPlacing = true;
                // The unsigned server values are cast to int for editing and cast back to uint
                // when the save request is built.
                editData.X = (int)item.position_x;
                editData.Y = (int)item.position_y;
                editData.Direction = (int)item.direction;
                // Any nonzero lock_flag counts as locked.
                editData.IsLocked = (0 < item.lock_flag);
            }


            // アバターもこっちで参照
            foreach (var avatar in AvatarList)
            {
                // The avatar gets a link back to its entry through EditDataAvatar, so each avatar
                // object and its entry point at each other.
                var editData = new EditData_Avatar() { Avatar = avatar };
                avatar.EditDataAvatar = editData;
                EditAvatarList.Add(editData);
            }

            // 現在配置中のアバターを特定する
            foreach (var avatar in ReceiveRoom.room_data.avatar_list)
            {
                // Matched on AvatarId only, since there is just one entry per avatar.
                var editData = EditAvatarList.Find(x => x.Avatar.AvatarPanel.AvatarId == avatar.avatar_id);

                editData.IsPlacing = true;
                editData.X = (int)avatar.position_x;
                editData.Y = (int)avatar.position_y;
                editData.Direction = (int)avatar.direction;
                editData.IsLocked = (0 < avatar.lock_flag);
                // Only avatars get a display refresh here; placed items are marked without one.
                editData.NotifyUpdateDisplay();
            }

            // アイテムに変更を通知するイベントを登録
            foreach (var data in EditItemList)
            {
                // Handlers are attached only after setup, so the placement assignments above
                // cannot set IsChanged through them.
                data.PropertyChanged += (sender, e) => { this.IsChanged = true; };
            }

            // アバターに変更を通知するイベントを登録
            foreach (var data in EditAvatarList)
            {
                data.PropertyChanged += (sender, e) => { this.IsChanged = true; };
            }

            // ここまで来たら最後のチェックを保存
            _SaveLastCheckDate();
        }



        /// <summary>
        /// MyRoomに配置中のアイテム一覧を取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EditData_Item> GetPlacingItemList()
        {
            // The query is lazy and re-run on every enumeration, so it always reflects current
            // IsPlacing values; sorted by subcategory_id, then newest max_created first, which is
            // also the item order of the save request.
            var ret = EditItemList
                .Where(x => x.IsPlacing)
                .OrderBy(x => x.Item.subcategory_id)
                .ThenByDescending(x => x.Item.max_created);
            return ret;
        }


        /// <summary>
        /// カテゴリ序列から、他に持ってる・配置してるアイテムの情報リストを取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EditData_Item> GetItemList_Category(string category_id)
        {
            // Descending on a bool puts placed copies (true) before unplaced ones, then newest
            // first.
            var ret = EditItemList
                .Where(x => x.Item.category_id == category_id)
                .OrderByDescending(x => x.IsPlacing)
                .ThenByDescending(x => x.Item.max_created);
            return ret;
        }

        /// <summary>
        /// サブカテゴリ序列から、他に持ってる・配置してるアイテムの情報リストを取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EditData_Item> GetItemList_Subcategory(string subcategory_id)
        {
            // Same ordering as the category query; TryChangeWallOrFloor uses it to find what is
            // currently placed in a subcategory.
            var ret = EditItemList
                .Where(x => x.Item.subcategory_id == subcategory_id)
                .OrderByDescending(x => x.IsPlacing)
                .ThenByDescending(x => x.Item.max_created);
            return ret;
        }

        /// <summary>
        /// アイテムIDから、アイテムの情報リストを取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EditData_Item> GetItemList_ItemId(string item_id)
        {
            // Every copy of one item, placed or not, in list order and unsorted.
            var ret = EditItemList
                .Where(x => x.Item.item_id == item_id);
            return ret;
        }



        /// <summary>
        /// 壁紙か床材か、任意のアイテム
        /// </summary>
        /// <returns></returns>
        public bool TryChangeWallOrFloor(ItemData itemData)
        {
            bool ret = false;

            bool isPlacing = false;
            EditData unPlacingEditData = null;
            // Records whether any copy of this item is placed and keeps the last copy in list
            // order for the selection made at the end; if none is owned it stays null.
            foreach (var unPlacingData in GetItemList_ItemId(itemData.item_id))
            {
                isPlacing = isPlacing | unPlacingData.IsPlacing;
                unPlacingEditData = unPlacingData;
            }

            // 同じアイテムIDのが配置済みなら何もしない
            if (!isPlacing)
            {
                ItemData oldItemData = null;
                ItemData newItemData = itemData;
                // OrderByDescending buffers the matches before the loop runs, so clearing
                // IsPlacing inside the loop does not change which entries are visited; every
                // placed entry in the subcategory is unplaced.
                foreach (var placingData in GetItemList_Subcategory(itemData.subcategory_id))
                {
                    if (placingData.IsPlacing)
                    {
                        oldItemData = placingData.Item;
                        placingData.IsPlacing = false;
                        placingData.NotifyUpdateDisplay();
                    }
                }
                // Places exactly one copy, the first not marked placing; the break stops the lazy
                // query after it.
                foreach (var newData in GetItemList_ItemId(itemData.item_id))
                {
                    if (!newData.IsPlacing)
                    {
                        newData.IsPlacing = true;
                        newData.NotifyUpdateDisplay();
                        break;
                    }
                }

                // 壁紙か床材、どっち変1更したらそのリクエスト発行
                this.ChangeWallOrFloor(oldItemData, newItemData);


                // そしていったん床材でEditModeにしておく
                NotifyChangeCurrentEditData(unPlacingEditData);

                // True only when a swap was made; false when a copy of this item was already
                // placed.
                ret = true;
            }

            return ret;
        }



        /// <summary>
        /// MyRoomに配置中のアバター一覧を取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EditData_Avatar> GetPlacingAvatarList()
        {
            // Lazy as well, in EditAvatarList order.
            return EditAvatarList.Where(x => x.IsPlacing);
        }




        /// <summary>
        /// 任意のルームIDを指定して、保存リクエスト
        /// </summary>
        /// <param name="roomId"></param>
        /// <returns></returns>
        public RoomItemSaveExecuteSend GetRoomItemSaveExecuteSend(uint roomId)
        {
            var send = new RoomItemSaveExecuteSend();


            // アイテムから作っていきます
            List<ItemData> ilist = new List<ItemData>();
            // Positions and direction are cast back to uint and the lock state is sent as 1 or 0.
            foreach (var item in GetPlacingItemList())
            {
                ilist.Add(new ItemData()
                {
                    item_id = item.Item.item_id,
                    position_x = (uint)item.X,
                    position_y = (uint)item.Y,
                    direction = (uint)item.Direction,
                    lock_flag = (uint)(item.IsLocked ? 1 : 0),
                });
            }

            // アバターでうす
            List<AvatarData> alist = new List<AvatarData>();
            // Avatars follow the order of EditAvatarList, which is the order of AvatarList at
            // initialization.
            foreach (var avatar in GetPlacingAvatarList())
            {
                alist.Add(new AvatarData()
                {
                    avatar_id = (uint)avatar.Avatar.AvatarPanel.AvatarId,
                    position_x = (uint)avatar.X,
                    position_y = (uint)avatar.Y,
                    direction = (uint)avatar.Direction,
                    lock_flag = (uint)(avatar.IsLocked ? 1 : 0),
                });
            }


            // The request holds only placed entries; unplaced copies are not sent.
            send.room_id = roomId;
            send.item_list = ilist.ToArray();
            send.avatar_list = alist.ToArray();

            return send;
        }



        /// <summary>
        /// 保存しようとした時にエラーないか
        /// </summary>
        /// <returns></returns>
        public EditSavingResult GetEditSavingResult()
        {
            // Checks run in this order and only the first failure is reported, e.g. with neither
            // required subcategory placed the result is Error_DoorNotFound.
            EditSavingResult ret = EditSavingResult.Success;


            var placingItems = GetPlacingItemList();
            var placingAvatars = GetPlacingAvatarList();


            // ドアないとは遊べませんね
            if (placingItems.Count(x => x.Item.subcategory_id == "0201") <= 0)
            {
                // Needs at least one placed item in subcategory "0201".
                ret = EditSavingResult.Error_DoorNotFound;
            }
            // おたより箱も無いとちょっと寂しいですねぇ
            else if (placingItems.Count(x => x.Item.subcategory_id == "1301") <= 0)
            {
                // Needs at least one placed item in subcategory "1301".
                ret = EditSavingResult.Error_NoteNotFound;
            }
            // アバターもいない場合は、主人公だけはダメ
            else if (placingAvatars.Count(x => x.Avatar.AvatarPanel.AvatarId == 1) <= 0)
            {
                // Needs the avatar whose AvatarId is 1 to be placed.
                ret = EditSavingResult.Error_AvatarNotFound;
            }

            return ret;
        }



        /// <summary>
        /// 家具類の配置をすべて解除する。（背景、ロック物、プロフ掲示物は対象外）
        /// </summary>
        /// <returns></returns>
        public void ClearRoomLayout()
        {
            // Locked items and items in category "0100" stay placed; ordering buffers the matches,
            // so unplacing them inside the loop is not affected by the filter changing.
            var placingItems = GetPlacingItemList();
            foreach (var data in placingItems.Where(x => !x.IsLocked && x.Item.category_id != "0100"))
            {
                data.IsPlacing = false;
                data.NotifyUpdateDisplay();
            }


            var placingAvatars = GetPlacingAvatarList();
            // Every unlocked avatar is unplaced and refreshed.
            foreach (var data in placingAvatars.Where(x => !x.IsLocked))
            {
                data.IsPlacing = false;
                data.NotifyUpdateDisplay();
            }
        }


        /// <summary>
        /// 編集EditDataが切り替わった時に呼んで通知してください
        /// </summary>
        /// <param name="editData"></param>
        public void NotifyChangeCurrentEditData(EditData editData)
        {
            // The snapshot is taken before the selection changes, so Undo restores the entry as it
            // was when it was selected.
            _CreateUndoEditData(editData);

            this.CurrentEditData = editData;
            // Subscribers are told after CurrentEditData is updated, so they can read the new
            // value.
            this.ChangeCurrentEditData(editData);
        }




        /// <summary>
        /// 現在重なってるか否かをチェック
        /// </summary>
        /// <returns></returns>
        public bool IsOverlappedGridObjects()
        {
            // まず比較対象のデータをリストに踏む
            List<EditData> gridObjectList = new List<EditData>();
            // Items and avatars go into one list so item-avatar pairs are compared too.
            foreach (var data in GetPlacingItemList())
            {
                gridObjectList.Add(data);
            }
            foreach (var data in GetPlacingAvatarList())
            {
                gridObjectList.Add(data);
            }


            bool isOverlapped = false;


            // 要素1件以下なら重なりようがない
            if (gridObjectList.Count < 2)
            {
                // With fewer than two placed entries no pair exists.
                return false;
            }


            // Each unordered pair is compared once, and both loops stop at the first overlap
            // found.
            for (int indexHead = 0; indexHead < gridObjectList.Count - 1; ++indexHead)
            {
                if (isOverlapped)
                {
                    break;
                }
                var head = gridObjectList[indexHead];
                // Entries on layers at or below NonGrid in the enum order never collide.
                if (head.EditDataLayer <= EditDataLayer.NonGrid)
                {
                    continue;
                }

                for (int indexNext = indexHead + 1; indexNext < gridObjectList.Count; ++indexNext)
                {
                    if (isOverlapped)
                    {
                        break;
                    }

                    var next = gridObjectList[indexNext];
                    if (next.EditDataLayer <= EditDataLayer.NonGrid)
                    {
                        continue;
                    }

                    // レイヤーが違ったら例外
                    if (head.EditDataLayer != next.EditDataLayer)
                    {
                        continue;
                    }

                    // どっちも壁面ならさらに例外条件
                    if (head.EditDataLayer == EditDataLayer.Grid_Wall && next.EditDataLayer == EditDataLayer.Grid_Wall)
                    {
                        // Two wall entries with different Direction are never compared.
                        if (head.Direction != next.Direction)
                        {
                            continue;
                        }
                    }


                    bool tryOverlapped = false;
                    if (head.EditDataLayer == EditDataLayer.Grid_Wall)
                    {
                        // Wall entries are compared without direction; the other layers pass each
                        // entry's Direction to the RoomUtil overload.
                        tryOverlapped = RoomUtil.IsOverlappedGridObjects(
                                                       head.X, head.Y, head.SizeX, head.SizeY,
                                                       next.X, next.Y, next.SizeX, next.SizeY
                            );
                    }
                    else
                    {
                        tryOverlapped = RoomUtil.IsOverlappedGridObjects(
                                       head.X, head.Y, head.SizeX, head.SizeY, head.Direction,
                                       next.X, next.Y, next.SizeX, next.SizeY, next.Direction
                            );
                    }


                    if (tryOverlapped)
                    {
                        // 一応、机の上低身長、机の下高身長はOK
                        if ((head.IsAllowLow && next.IsAllowHigh) ||
                            (next.IsAllowLow && head.IsAllowHigh))
                        {
                            continue;
                        }

                        // Logs the names of the first overlapping pair.
                        Debug.Log("e1:" + head.Name + ", e2:" + next.Name);
                        isOverlapped = true;
                        break;
                    }


                }
            }


            return isOverlapped;
        }


        /// <summary>
        /// １つ前に操作したデータに戻す
        /// </summary>
        public void Undo()
        {
            // Nothing happens until a non-null entry has been selected through
            // NotifyChangeCurrentEditData.
            if (this._UndoEditDataTarget == null || this._UndoEditDataParam == null)
            {
                return;
            }

            // All five fields are restored from the snapshot; the snapshot itself is not changed,
            // so repeating Undo gives the same result.
            this._UndoEditDataTarget.X = this._UndoEditDataParam.X;
            this._UndoEditDataTarget.Y = this._UndoEditDataParam.Y;
            this._UndoEditDataTarget.Direction = this._UndoEditDataParam.Direction;
            this._UndoEditDataTarget.IsLocked = this._UndoEditDataParam.IsLocked;
            this._UndoEditDataTarget.IsPlacing = this._UndoEditDataParam.IsPlacing;

            // 戻したら他にぶつかってたら出さない
            if (this.IsOverlappedGridObjects())
            {
                // The check covers the whole room, so any overlap, even one not involving this
                // entry, leaves the restored entry unplaced.
                this._UndoEditDataTarget.IsPlacing = false;
            }

            this._UndoEditDataTarget.NotifyUpdateDisplay();
        }


        /// <summary>
        /// EditDataの情報を保存しておく
        /// </summary>
        void _CreateUndoEditData(EditData editData)
        {
            // The target is stored even when null, which clears the undo state.
            this._UndoEditDataTarget = editData;
            if (editData != null)
            {
                // The snapshot is a new object of the same kind sharing the Item or Avatar
                // reference; anything that is not an EditData_Item is cast as an avatar entry.
                if (editData is EditData_Item)
                {
                    var item = editData as EditData_Item;
                    this._UndoEditDataParam = new EditData_Item()
                    {
                        Item = item.Item
                    };
                }
                else
                {
                    var avatar = editData as EditData_Avatar;
                    this._UndoEditDataParam = new EditData_Avatar()
                    {
                        Avatar = avatar.Avatar
                    };
                }

                this._UndoEditDataParam.X = editData.X;
                this._UndoEditDataParam.Y = editData.Y;
                this._UndoEditDataParam.Direction = editData.Direction;
                this._UndoEditDataParam.IsLocked = editData.IsLocked;
                this._UndoEditDataParam.IsPlacing = editData.IsPlacing;
            }
            else
            {
                this._UndoEditDataParam = null;
            }
        }
    }
}
