/*
 * Static helpers for room layout editing: they save and load a last-check time in PlayerPrefs and
 * build asset URLs for interior items from an item id and bundle version. The time is stored as
 * the string form of DateTime.ToBinary.
 */
using Common;
using Data;
using Room;
using System;
using UnityEngine;


/// **************************** ///
/// 
/// ルームレイアウト編集関係でよく使う系
/// 
/// **************************** ///
namespace RoomLayout
{
    public static class RoomLayoutUtil
    {

        const string _PPKEY_LAST_CHECK_DATE = "ROOMLAYOUT_LAST_CHECK_DATE";


        /// <summary>
        /// ルームレイアウトデータから、最後にチェック表示した日付を取得
        /// </summary>
        /// <returns></returns>
        public static DateTime LoadLastCheckDate()
        {
            // MinValue is returned when nothing is stored, so any real date compares as later.
            var ret = DateTime.MinValue;

            if (PlayerPrefs.HasKey(_PPKEY_LAST_CHECK_DATE))
            {
                // Reverses SaveLastCheckDate; long.Parse throws if the stored string is not an
                // integer.
                ret = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(_PPKEY_LAST_CHECK_DATE)));
            }

            return ret;
        }


        /// <summary>
        /// ルームレイアウトデータに、最後にチェック表示した日付を保存
        /// </summary>
        public static void SaveLastCheckDate()
        {
            // Stores local time; ToBinary keeps the DateTimeKind, so loading restores it as local
            // time.
            PlayerPrefs.SetString(_PPKEY_LAST_CHECK_DATE, DateTime.Now.ToBinary().ToString());
        }


        /// <summary>
        /// ItemDataインスタンスから、UIRoomGridObjectにセットするTextureとか生成するためのURLを取得
        /// </summary>
        public static string GetUrl_Interior(ItemData itemData)
        {
            // Uses the item's own id and bundle_version.
            return GetUrl_Interior(itemData.item_id, itemData.bundle_version);
        }
        /// <summary>
        /// アイテムIDから、家具リストスプライト生成するためのURLを取得
        /// </summary>
        public static string GetUrl_Interior(string item_id, uint bundle_version)
        {
            // E.g. item_id "abc" with bundle_version 3 gives bundleURL followed by
            // "interior/v3/interior_abc".
            return StaticManager.bundleURL + "interior/v" + bundle_version + "/interior_" + item_id;
        }

        /// <summary>
        /// ItemDataインスタンスから、UIRoomGridObjectにセットするTextureとか生成するためのURLを取得
        /// </summary>
        public static string GetUrl_InteriorDisp(ItemData itemData)
        {
            // Same inputs as GetUrl_Interior, for the detail image.
            return GetUrl_InteriorDisp(itemData.item_id, itemData.bundle_version);
        }
        /// <summary>
        /// アイテムIDから、家具詳細モーダルカットスプライト生成するためのURLを取得
        /// </summary>
        public static string GetUrl_InteriorDisp(string item_id, uint bundle_version)
        {
            // Same path as GetUrl_Interior with "_disp" appended, e.g.
            // "interior/v3/interior_abc_disp".
            return StaticManager.bundleURL + "interior/v" + bundle_version + "/interior_" + item_id + "_disp";
        }


    }

}
