/*
 * Keeps client-wide static state: server status codes, timeouts, platform and version strings, the
 * signed-in user id, shared prefabs and textures, values handed between screens, two fixed legal
 * texts, and a long list of API endpoint properties. Every endpoint property calls GetURL, which
 * joins appServerURL, a relative path, platform and versionName, so platform and versionName must
 * be assigned before any endpoint or bundleURL is read. Item icon paths are built under bundleURL,
 * while avatar images sit directly under dlServerURL. roomUserId and roomIsMyRoom fall back to
 * userID whenever no room owner has been set.
 */
using UnityEngine;
using System;
using Common;
using P31RestKit;
using LitJson;

namespace Common
{
    /// <summary>
    /// All members are static, so their values belong to the class rather than to any scene object
    /// and persist across Unity scene loads for as long as the app domain lives; any code can write
    /// them, and every later reader sees that write.
    /// </summary>
    public static class StaticManager
    {
        /// <summary>
        /// How a request goes out (Data.MethodAttribute).
        /// </summary>
        public enum SENDING_METHOD
        {
            /// <summary>
            /// The only member declared, so any switch over SENDING_METHOD has just this one case
            /// to handle.
            /// </summary>
            WWW,
        }

        /// <summary>
        /// Declared const, so it can be used as a case label in a switch over a response status;
        /// the static readonly codes below cannot, and must be compared with == or if chains
        /// instead.
        /// </summary>
        public const int WWW_STATUS_SUCCESS = 0;
        /// <summary>
        /// These are static readonly rather than const, so the numbers are read from the field at
        /// run time by callers instead of being embedded at their call sites; only their values
        /// here are known, not what the server means by them.
        /// </summary>
        public static readonly int WWW_STATUS_BLOCKLIST = 21;
        public static readonly int WWW_STATUS_BLOCKLIST_LIMIT = 22;
        public static readonly int WWW_STATUS_ERR_VERSION = 31;
        public static readonly int WWW_STATUS_MAINTENANCE = 91;
        public static readonly int WWW_STATUS_TEMPORARY_BAN = 106;
        public static readonly int WWW_STATUS_BAN = 107;

        /// <summary>
        /// Kept apart from the low-numbered codes above; like them it is static readonly, so it is
        /// also unusable as a switch case label.
        /// </summary>
        public static readonly int WWW_STATUS_ROOM_NOTFOUND = 501;

        /// <summary>
        /// Mutable defaults of 60.0f; any caller may reassign them at run time, and every later
        /// reader of the field sees the new value, since nothing here copies or caches them.
        /// </summary>
        public static float timeout = 60.0f;
        public static float assetTimeout = 60.0f;
        public static float assetRetry = 60.0f;

        /// <summary>
        /// Used as a path segment both in bundleURL and in every GetURL result; string
        /// concatenation treats null as empty, so if it is never assigned, bundleURL ends in
        /// "assetbundle/ja//" and endpoints get an empty segment instead of failing.
        /// </summary>
        public static string platform;
        public static string userAgent;
        /// <summary>
        /// Becomes the last segment of every endpoint URL built by GetURL; like platform it is read
        /// on each property access, so a later change affects every URL built afterwards.
        /// </summary>
        public static string versionName;

        public static string clLOGIN;
        public static string clESID;

        /// <summary>
        /// Defaults to 0 until assigned; roomUserId returns it whenever no room owner is stored,
        /// and roomIsMyRoom compares against it.
        /// </summary>
        public static uint userID;

        /// <summary>
        /// References to shared GameObjects held statically so they remain reachable across scenes;
        /// each is null until some caller assigns it, and holding it here keeps the referenced
        /// object alive until the field is overwritten or cleared.
        /// </summary>
        public static GameObject smileAvatarPrefab;
        public static GameObject gachaA;
        public static GameObject gachaB;
        public static GameObject gachaC;
        public static GameObject gachaD;
        /// <summary>
        /// Left at the enum's zero value until assigned.
        /// </summary>
        public static Garden.BootMode gardenBoot;
        /// <summary>
        /// Plain values shared between screens; the ints default to 0 and the texture to null, and
        /// nothing in this class resets them, so a value stays until a caller overwrites it.
        /// </summary>
        public static int closetNoteFlag = 0;
        public static int closetNoteAvatarId = 0;
        /// <summary>
        /// A texture held here stays referenced until the field is replaced or set to null, so
        /// whoever stores a screenshot also decides when to drop it.
        /// </summary>
        public static Texture2D roomNoteScreenShot = null;
        public static int menuNoteSquareParam = 0;

        /// <summary>
        /// eventDigId starts null and eventDigPage starts at 0; both keep their last written values
        /// until changed by a caller.
        /// </summary>
        public static string eventDigId;
        public static int eventDigPage = 0;

        /// <summary>
        /// Starts at 0 and null; this class never writes them, so readers see only what the last
        /// writer stored.
        /// </summary>
        public static int errorScenesId;
        public static string errorScenesMessage;

        /// <summary>
        /// Fixed Japanese disclosure text built from literals, with ■ section headings, sections
        /// separated by an empty line and every break written as \r\n; when editing, keep the \r\n
        /// pairs so the new lines break the same way as the rest of the text.
        /// </summary>
        public static readonly string FUND_SETTLEMENT_METHOD =
            "■氏名、商号又は名称\r\n株式会社サンプルソフト\r\n\r\n■支払可能金額\r\n" +
            "1ジェム＝0.96円とします。(コインの日本円換算額は、為替や経済情勢の影響等により、変動する可能性があります。)\r\n" +
            "ジェムの保有上限：上限無し\r\n" +
            "購入時点での年齢により、１ヶ月ごとに以下の購入制限をしております。\r\n" +
            "16歳未満：5,000円まで\r\n16歳以上20歳未満：30,000円まで\r\n20歳以上：上限なし\r\n※年齢を月単位で数えており、年齢到達月の翌月が満年齢となりますので、ご了承下さい。\r\n\r\n" +
            "■有効期間\r\n無期限\r\n\r\n" +
            "■ご相談の窓口\r\nサポートセンター：000-0000-0000\r\n受付時間：月〜金 10：00〜17：00（土・日・祝日および弊社指定休日を除く）\r\n東京都千代田区見本町1丁目1番1号 見本ビル1F\r\n\r\n" +
            "■使用可能範囲\r\n「チョコッとライフ」のアプリ内\r\n\r\n" +
            "■利用上の必要な注意\r\n詳しくは利用規約（「チョコッとライフ サンプルソフトユーザー規約」）をご覧ください（「バーチャルコイン」に関する規定）。\r\n\r\n" +
            "■未使用残高の確認方法\r\n購入したジェムの残高は本アプリ内にてご確認いただけます。\r\n\r\n" +
            "■利用規約\r\n利用規約（「チョコッとライフ サンプルソフトユーザー規約」）のページでご確認ください。\r\n";

        /// <summary>
        /// A second fixed disclosure text in the same layout as the one above: ■ headings, \r\n
        /// line breaks and a blank line between sections.
        /// </summary>
        public static readonly string SPECIFIC_TRADE_LAW =
            "■販売業者\r\n株式会社サンプルソフト\r\n\r\n■所在地\r\n東京都千代田区見本町1丁目1番1号　見本ビル1Ｆ\r\n\r\n■電話番号\r\nサポートセンター：000-0000-0000\r\n受付時間：月〜金　10:00〜17:00(土・日・祝日および弊社指定休日を除く) \r\n\r\n■運営責任者\r\n山田　太郎\r\n\r\n■連絡先メールアドレス\r\ncl-support@mail.example\r\n\r\n" +
            "■サービスの名称・種類・主な内容\r\n携帯電話端末用デジタルコンテンツの提供\r\n\r\n■販売価格\r\n購入手続きの際に画面に表示されます。\r\n\r\n" +
            "■商品代金以外の必要料金\r\nインターネット接続にかかわる通信回線等の諸経費\r\n\r\n■代金支払い方法・時期\r\n各プラットフォームが定めるお支払い方法に基づきます。\r\n\r\n" +
            "■引渡時期\r\n購入手続き完了後即時\r\n\r\n■返品・交換\r\nデジタルコンテンツという商品の性格上、返品・交換は応じられません。\r\n\r\n" +
            "■動作環境\r\n対応機種をご確認ください。\r\n\r\n■瑕疵責任\r\n" +
            "法令の適用その他の事由により、当社がお客様に対して過失による責任を負う場合（故意又は重過失による場合を除く）、当社のお客様に対する損害賠償責任額は、100円又は損害が発生した月に商品に対してお客様が実際に支払った金額のいずれか高い額を上限とします。\r\n";

        /// <summary>
        /// Backing value for roomUserId; 0 means no room owner has been chosen, and the getter then
        /// substitutes userID.
        /// </summary>
        private static uint _roomUserId = 0;

        /// <summary>
        /// Returns the same literal on each read; it ends with a slash, so GetURL appends relative
        /// paths without adding a separator of its own.
        /// </summary>
        public static string appServerURL
        {
            get { return "https://app.chocottolife.example/"; }
        }

        /// <summary>
        /// Base for both bundleURL and GetAvatarImageURL; it also ends with a slash, so the paths
        /// appended to it start without one.
        /// </summary>
        public static string dlServerURL
        {
            get { return "https://static.chocottolife.example/"; }
        }

        /// <summary>
        /// Rebuilt on every read from dlServerURL and platform; with platform set to "android" the
        /// result is dlServerURL followed by "assetbundle/ja/android/", and GetItemImageURL then
        /// appends the category folder to that.
        /// </summary>
        public static string bundleURL
        {
            get { return dlServerURL + "assetbundle/ja/" + platform + "/"; }
        }

        /// <summary>
        /// Uses the device's local clock through DateTime.Now, so the result follows the user's
        /// time zone, not the server's.
        /// </summary>
        public static bool IsNight
        {
            get
            {
                // Night covers local hours 0 to 5 and 18 to 23: at 05:59 the hour is 5 and the
                // first test returns true, at 06:00 both tests fail and it returns false, and at
                // 18:00 the second test returns true.
                if (DateTime.Now.Hour < 6)
                    return true;
                if (DateTime.Now.Hour >= 18)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// The first two characters of filename pick a subfolder, so filename must have at least
        /// two characters: a shorter string makes Substring throw ArgumentOutOfRangeException, and
        /// null throws NullReferenceException.
        /// </summary>
        public static string GetAvatarImageURL(string filename, int imageType)
        {
            string url = string.Empty;
            url = dlServerURL;
            // Only imageType 0 selects the 270x360 folder; every other value, including negative
            // ones, falls through to the 130x130 folder.
            if (imageType == 0)
            {
                // For filename "ab1234.png" and imageType 0 this yields dlServerURL +
                // "image/avatar/270x360/ab/ab1234.png".
                url += "image/avatar/270x360/" + filename.Substring(0, 2) + "/" + filename;
            }
            else
            {
                url += "image/avatar/130x130/" + filename.Substring(0, 2) + "/" + filename;
            }
            return url;
        }

        /// <summary>
        /// Converts the stored type to int and then to ItemCategoryType, so the numeric values of
        /// the two types must line up; the conversion itself accepts any int, even one no
        /// ItemCategoryType member has.
        /// </summary>
        public static string GetItemImageURL(Data.ItemData itemData)
        {
            return GetItemImageURL((ItemCategoryType)(int)itemData.type, itemData.bundle_version, itemData.item_id);
        }

        /// <summary>
        /// Returns string.Empty for gems, so callers must treat an empty string as "no icon"
        /// instead of requesting it.
        /// </summary>
        public static string GetItemImageURL(ItemCategoryType type, uint bundleVersion, string strItemID)
        {
            // ジェムはアイコン画像のURLを取得していないので返す
            if (type == ItemCategoryType.Gem)
                return string.Empty;
            // A category that is neither Gem nor handled by the switch leaves strPath as plain
            // bundleURL with no {0} or {1} placeholders, so string.Format returns bundleURL
            // unchanged and both arguments are ignored.
            string strPath = bundleURL;
            switch (type)
            {
                // For Avatar with bundleVersion 3 and strItemID "1001", the format string becomes
                // bundleURL + "avatar/v{0}/avatar_{1}_disp" and the result is bundleURL +
                // "avatar/v3/avatar_1001_disp"; Interior follows the same shape, and Ticket has no
                // "_disp" suffix.
                case ItemCategoryType.Avatar: strPath += "avatar/v{0}/avatar_{1}_disp"; break;
                case ItemCategoryType.Interior: strPath += "interior/v{0}/interior_{1}_disp"; break;
                case ItemCategoryType.Ticket: strPath += "ticket/v{0}/ticket_{1}"; break;
            }
            // string.Format inserts bundleVersion in decimal form for {0} and the item id string
            // for {1}; a literal brace anywhere in bundleURL would be read as a format item and
            // make Format throw FormatException.
            return string.Format(strPath, bundleVersion, strItemID);
        }
        /// <summary>
        /// Setting 0 clears the choice: the getter then returns userID, so after roomUserId = 0
        /// with userID 42, reading roomUserId gives 42, not 0.
        /// </summary>
        public static uint roomUserId
        {
            set
            {
                _roomUserId = value;
            }
            get
            {
                return _roomUserId == 0 ? userID : _roomUserId;
            }
        }
        /// <summary>
        /// With userID 42 and no owner set, roomUserId resolves to 42 and this is true; after
        /// roomUserId = 7 it is false; the == 0 test can only succeed while both the stored owner
        /// and userID are 0.
        /// </summary>
        public static bool roomIsMyRoom
        {
            get
            {
                return roomUserId == 0 || roomUserId == userID;
            }
        }
        #region URL

        /// <summary>
        /// Resolves to appServerURL + "regist/index/" + platform + "/" + versionName; a new string
        /// is built on every read, so a change to platform or versionName applies to the next
        /// request.
        /// </summary>
        public static string URL_REGIST_INDEX
        {
            get { return GetURL("regist/index"); }
        }

        /// <summary>
        /// The path starts with "regist_data", not "regist", so this endpoint lives under a
        /// different first segment from its neighbours above.
        /// </summary>
        public static string URL_REGIST_DATA_EXECUTE
        {
            get { return GetURL("regist_data/execute"); }
        }

        public static string URL_REGIST_GET_ITEM_AVATAR_LIST
        {
            get { return GetURL("regist/get_item_avatar_list"); }
        }

        public static string URL_LOGIN_EXECUTE
        {
            get { return GetURL("login/execute"); }
        }

        /// <summary>
        /// These three paths differ only in their first segment (user_transfer_prepare,
        /// user_transfer_code, user_transfer), so a mistyped segment here points at another
        /// endpoint instead of failing locally.
        /// </summary>
        public static string URL_USER_TRANSFER_PREPARE_EXECUTE
        {
            get { return GetURL("user_transfer_prepare/execute"); }
        }

        public static string URL_USER_TRANSFER_CODE_GET
        {
            get { return GetURL("user_transfer_code/get"); }
        }

        public static string URL_USER_TRANSFER_EXECUTE
        {
            get { return GetURL("user_transfer/execute"); }
        }

        public static string URL_TUTORIAL_GARDEN_GET_WATER_CANDIDATE_LIST
        {
            get { return GetURL("tutorial_garden/get_water_candidate_list"); }
        }

        /// <summary>
        /// The first segment is "tutorial_garden_batch_water", a separate name from
        /// "tutorial_garden" used by the list endpoint above.
        /// </summary>
        public static string URL_TUTORIAL_GARDEN_BATCH_WATER_EXECUTE
        {
            get { return GetURL("tutorial_garden_batch_water/execute"); }
        }

        #region user user transfer_prepare user_transfer_code
        /// <summary>
        /// Read endpoints in this file use a "name/get..." shape, while action endpoints use
        /// "name_action/execute"; for example, this one resolves to "user/get/" followed by
        /// platform and versionName.
        /// </summary>
        public static string URL_USER_GET
        {
            get { return GetURL("user/get"); }
        }

        public static string URL_USER_GET_USER_BY_UID
        {
            get { return GetURL("user/get_user_by_uid"); }
        }

        public static string URL_USER_GET_RANDOM_VISIT
        {
            get { return GetURL("user/get_random_visit"); }
        }

        public static string URL_USER_SEARCH_USER
        {
            get { return GetURL("user/search_user"); }
        }

        public static string URL_USER_OPTION_UPDATE_EXECUTE
        {
            get { return GetURL("user_option_update/execute"); }
        }

        public static string URL_USER_PROFILE_UPDATE_EXECUTE
        {
            get { return GetURL("user_profile_update/execute"); }
        }

        public static string URL_USER_BIRTHDAY_SET_EXECUTE
        {
            get { return GetURL("user_birthday_set/execute"); }
        }

        /// <summary>
        /// Present and passbook paths are grouped with the user endpoints even though their first
        /// segments are "present" and "passbook".
        /// </summary>
        public static string URL_PRESENT_GET_RECEIVED_LIST
        {
            get { return GetURL("present/get_received_list"); }
        }

        public static string URL_PASSBOOK_GET_GEM_HISTORY
        {
            get { return GetURL("passbook/get_gem_history"); }
        }

        public static string URL_PASSBOOK_GET_GACHA_TICKET_HISTORY
        {
            get { return GetURL("passbook/get_gacha_ticket_history"); }
        }

        #endregion

        #region Avatar
        public static string URL_AVATAR_GET_LIST
        {
            get { return GetURL("avatar/get_list"); }
        }

        public static string URL_AVATAR_GET
        {
            get { return GetURL("avatar/get"); }
        }

        public static string URL_AVATAR_ITEM_SAVE_EXECUTE
        {
            get { return GetURL("avatar_item_save/execute"); }
        }

        /// <summary>
        /// Batch and single save use different first segments ("avatar_item_batch_save" vs
        /// "avatar_item_save"), both ending in "/execute".
        /// </summary>
        public static string URL_AVATAR_ITEM_BATCH_SAVE_EXECUTE
        {
            get { return GetURL("avatar_item_batch_save/execute"); }
        }

        public static string URL_AVATAR_UPDATE_EXECUTE
        {
            get { return GetURL("avatar_update/execute"); }
        }

        public static string URL_ITEM_AVATAR_GET_LIST
        {
            get { return GetURL("item_avatar/get_list"); }
        }

        public static string URL_ITEM_AVATAR_GET_LIST_BY_CATEGORY
        {
            get { return GetURL("item_avatar/get_list_by_category"); }
        }

        public static string URL_ITEM_AVATAR_GET_LIST_BY_SUBCATEGORY
        {
            get { return GetURL("item_avatar/get_list_by_subcategory"); }
        }

        public static string URL_ITEM_AVATAR_GET_MASTER_LIST
        {
            get { return GetURL("item_avatar/get_master_list"); }
        }

        /// <summary>
        /// Upload endpoints get the same platform and version suffix as every other endpoint, since
        /// they also go through GetURL.
        /// </summary>
        public static string URL_AVATAR_IMAGE_UPLOAD_EXECUTE
        {
            get { return GetURL("avatar_image_upload/execute"); }
        }

        public static string URL_AVATAR_COMBO_SAVE_EXECUTE
        {
            get { return GetURL("avatar_combo_save/execute"); }
        }

        public static string URL_AVATAR_COMBO_GET
        {
            get { return GetURL("avatar_combo/get"); }
        }

        public static string URL_AVATAR_COMBO_GET_LIST
        {
            get { return GetURL("avatar_combo/get_list"); }
        }

        public static string URL_AVATAR_COMBO_DELETE_EXECUTE
        {
            get { return GetURL("avatar_combo_delete/execute"); }
        }

        public static string URL_AVATAR_PROFILE_UPDATE_EXECUTE
        {
            get { return GetURL("avatar_profile_update/execute"); }
        }
        #endregion

        #region Room
        /// <summary>
        /// Room endpoints mirror the avatar ones: a "room" or "item_room" read path and separate
        /// "room_*" segments ending in "/execute".
        /// </summary>
        public static string URL_ROOM_GET
        {
            get { return GetURL("room/get"); }
        }

        public static string URL_ROOM_ITEM_SAVE_EXECUTE
        {
            get { return GetURL("room_item_save/execute"); }
        }

        public static string URL_ITEM_ROOM_GET_LIST
        {
            get { return GetURL("item_room/get_list"); }
        }

        public static string URL_ITEM_ROOM_GET_LIST_BY_CATEGORY
        {
            get { return GetURL("item_room/get_list_by_category"); }
        }

        public static string URL_ITEM_ROOM_GET_LIST_BY_SUBCATEGORY
        {
            get { return GetURL("item_room/get_list_by_subcategory"); }
        }

        public static string URL_ITEM_ROOM_GET_MASTER_LIST
        {
            get { return GetURL("item_room/get_master_list"); }
        }

        public static string URL_ROOM_COMBO_SAVE_EXECUTE
        {
            get { return GetURL("room_combo_save/execute"); }
        }

        /// <summary>
        /// Image upload for room combos has its own "room_combo_image_upload" segment, separate
        /// from the combo save call above.
        /// </summary>
        public static string URL_ROOM_COMBO_IMAGE_UPLOAD_EXECUTE
        {
            get { return GetURL("room_combo_image_upload/execute"); }
        }

        public static string URL_ROOM_COMBO_GET
        {
            get { return GetURL("room_combo/get"); }
        }

        public static string URL_ROOM_COMBO_GET_LIST
        {
            get { return GetURL("room_combo/get_list"); }
        }

        public static string URL_ROOM_COMBO_DELETE_EXECUTE
        {
            get { return GetURL("room_combo_delete/execute"); }
        }
        #endregion

        #region ThemeTalk
        /// <summary>
        /// Every themetalk action (add, member, invite, request, favorite) has its own first
        /// segment ending in "/execute", while the reads share "themetalk" or "themetalk_comment".
        /// </summary>
        public static string URL_THEMETALK_ADD_EXECUTE
        {
            get { return GetURL("themetalk_add/execute"); }
        }

        public static string URL_THEMETALK_GET
        {
            get { return GetURL("themetalk/get"); }
        }

        public static string URL_THEMETALK_GET_LATEST_COMMENTED_LIST
        {
            get { return GetURL("themetalk/get_latest_commented_list"); }
        }

        public static string URL_THEMETALK_COMMENT_ADD_EXECUTE
        {
            get { return GetURL("themetalk_comment_add/execute"); }
        }

        public static string URL_THEMETALK_COMMENT_GET_TIMELINE
        {
            get { return GetURL("themetalk_comment/get_timeline"); }
        }

        public static string URL_THEMETALK_COMMENT_GET
        {
            get { return GetURL("themetalk_comment/get"); }
        }

        public static string URL_THEMETALK_MEMBER_ADD_EXECUTE
        {
            get { return GetURL("themetalk_member_add/execute"); }
        }

        public static string URL_THEMETALK_MEMBER_DELETE_EXECUTE
        {
            get { return GetURL("themetalk_member_delete/execute"); }
        }

        public static string URL_THEMETALK_INVITE_ADD_EXECUTE
        {
            get { return GetURL("themetalk_invite_add/execute"); }
        }

        public static string URL_THEMETALK_INVITE_CANCEL_EXECUTE
        {
            get { return GetURL("themetalk_invite_cancel/execute"); }
        }

        public static string URL_THEMETALK_INVITE_ACCEPT_EXECUTE
        {
            get { return GetURL("themetalk_invite_accept/execute"); }
        }

        public static string URL_THEMETALK_INVITE_REJECT_EXECUTE
        {
            get { return GetURL("themetalk_invite_reject/execute"); }
        }

        public static string URL_THEMETALK_REQUEST_ADD_EXECUTE
        {
            get { return GetURL("themetalk_request_add/execute"); }
        }

        public static string URL_THEMETALK_REQUEST_CANCEL_EXECUTE
        {
            get { return GetURL("themetalk_request_cancel/execute"); }
        }

        public static string URL_THEMETALK_REQUEST_ACCEPT_EXECUTE
        {
            get { return GetURL("themetalk_request_accept/execute"); }
        }

        public static string URL_THEMETALK_REQUEST_REJECT_EXECUTE
        {
            get { return GetURL("themetalk_request_reject/execute"); }
        }

        public static string URL_THEMETALK_FAVORITE_ADD_EXECUTE
        {
            get { return GetURL("themetalk_favorite_add/execute"); }
        }

        public static string URL_THEMETALK_FAVORITE_DELETE_EXECUTE
        {
            get { return GetURL("themetalk_favorite_delete/execute"); }
        }

        #endregion

        #region Note
        /// <summary>
        /// Note actions each use a "note_&lt;action&gt;" segment ending in "/execute"; reads such
        /// as get, timelines and category list share "note/".
        /// </summary>
        public static string URL_NOTE_ADD_EXECUTE
        {
            get { return GetURL("note_add/execute"); }
        }

        public static string URL_NOTE_EXISTS_POST
        {
            get { return GetURL("note/exists_post"); }
        }

        public static string URL_NOTE_UPDATE_EXECUTE
        {
            get { return GetURL("note_update/execute"); }
        }

        public static string URL_NOTE_GET
        {
            get { return GetURL("note/get"); }
        }

        public static string URL_NOTE_DELETE_EXECUTE
        {
            get { return GetURL("note_delete/execute"); }
        }

        public static string URL_NOTE_AGREE_ADD_EXECUTE
        {
            get { return GetURL("note_agree_add/execute"); }
        }

        public static string URL_NOTE_AGREE_CANCEL_EXECUTE
        {
            get { return GetURL("note_agree_cancel/execute"); }
        }

        public static string URL_NOTE_COMMENT_ADD_EXECUTE
        {
            get { return GetURL("note_comment_add/execute"); }
        }

        public static string URL_NOTE_COMMENT_UPDATE_EXECUTE
        {
            get { return GetURL("note_comment_update/execute"); }
        }

        public static string URL_NOTE_COMMENT_DELETE_EXECUTE
        {
            get { return GetURL("note_comment_delete/execute"); }
        }

        public static string URL_NOTE_GET_ALL_TIMELINE
        {
            get { return GetURL("note/get_all_timeline"); }
        }

        public static string URL_NOTE_GET_OTHER_TIMELINE
        {
            get { return GetURL("note/get_other_timeline"); }
        }

        public static string URL_NOTE_GET_FRIENDS_TIMELINE
        {
            get { return GetURL("note/get_friends_timeline"); }
        }

        public static string URL_NOTE_GET_USER_TIMELINE
        {
            get { return GetURL("note/get_user_timeline"); }
        }

        public static string URL_NOTE_GET_ACTION_HISTORY
        {
            get { return GetURL("note/get_action_history"); }
        }

        public static string URL_NOTE_GET_NEW_BIRTHDAY_FRIEND_LIST
        {
            get { return GetURL("note/get_new_birthday_friend_list"); }
        }

        public static string URL_NOTE_IMAGE_UPLOAD_EXECUTE
        {
            get { return GetURL("note_image_upload/execute"); }
        }

        public static string URL_NOTE_GET_CATEGORY_LIST
        {
            get { return GetURL("note/get_category_list"); }
        }

        public static string URL_NOTE_GET_USER_OPTION
        {
            get { return GetURL("note/get_user_option"); }
        }

        public static string URL_NOTE_USER_OPTION_UPDATE_EXECUTE
        {
            get { return GetURL("note_user_option_update/execute"); }
        }

        public static string URL_NOTE_BATCH_UPDATE_EXECUTE
        {
            get { return GetURL("note_batch_update/execute"); }
        }

        /// <summary>
        /// The marketplace reads use "note_marketplace" as their first segment rather than "note".
        /// </summary>
        public static string URL_NOTE_MARKETPLACE_GET_SUMMARY
        {
            get { return GetURL("note_marketplace/get_summary"); }
        }

        public static string URL_NOTE_MARKETPLACE_GET_NEW_NOTE_LIST
        {
            get { return GetURL("note_marketplace/get_new_note_list"); }
        }

        public static string URL_NOTE_MARKETPLACE_GET_NEW_NOTE_LIST_BY_CATEGORY
        {
            get { return GetURL("note_marketplace/get_new_note_list_by_category"); }
        }

        public static string URL_NOTE_MARKETPLACE_SEARCH_NOTE
        {
            get { return GetURL("note_marketplace/search_note"); }
        }
        #endregion

        #region Talk
        public static string URL_TALK_COMMENT_ADD_EXECUTE
        {
            get { return GetURL("talk_comment_add/execute"); }
        }

        public static string URL_TALK_COMMENT_UPDATE_EXECUTE
        {
            get { return GetURL("talk_comment_update/execute"); }
        }

        public static string URL_TALK_COMMENT_DELETE_EXECUTE
        {
            get { return GetURL("talk_comment_delete/execute"); }
        }

        public static string URL_TALK_GET
        {
            get { return GetURL("talk/get"); }
        }

        public static string URL_TALK_GET_LIST
        {
            get { return GetURL("talk/get_list"); }
        }

        /// <summary>
        /// Placed among the talk endpoints, yet its path starts with "item_stamp".
        /// </summary>
        public static string URL_ITEM_STAMP_GET_LIST
        {
            get { return GetURL("item_stamp/get_list"); }
        }

        public static string URL_TALK_GET_USER_OPTION
        {
            get { return GetURL("talk/get_user_option"); }
        }

        public static string URL_TALK_USER_OPTION_UPDATE_EXECUTE
        {
            get { return GetURL("talk_user_option_update/execute"); }
        }

        public static string URL_TALK_MEMBER_OPTION_UPDATE_EXECUTE
        {
            get { return GetURL("talk_member_option_update/execute"); }
        }
        #endregion

        #region Friend

        /// <summary>
        /// Friend reads share "friend/" or "friend_request/", and each action uses its own
        /// "friend_*" segment ending in "/execute".
        /// </summary>
        public static string URL_FRIEND_GET_LIST
        {
            get { return GetURL("friend/get_list"); }
        }

        public static string URL_FRIEND_GET_SUMMARY
        {
            get { return GetURL("friend/get_summary"); }
        }

        public static string URL_FRIEND_SEARCH_USER
        {
            get { return GetURL("friend/search_user"); }
        }

        public static string URL_FRIEND_GET_CANDIDATE_LIST
        {
            get { return GetURL("friend/get_candidate_list"); }
        }

        public static string URL_FRIEND_REQUEST_GET_SENT_LIST
        {
            get { return GetURL("friend_request/get_sent_list"); }
        }

        public static string URL_FRIEND_REQUEST_GET_RECEIVED_LIST
        {
            get { return GetURL("friend_request/get_received_list"); }
        }

        public static string URL_FRIEND_REQUEST_ADD_EXECUTE
        {
            get { return GetURL("friend_request_add/execute"); }
        }

        public static string URL_FRIEND_REQUEST_CANCEL_EXECUTE
        {
            get { return GetURL("friend_request_cancel/execute"); }
        }

        public static string URL_FRIEND_REQUEST_ACCEPT_EXECUTE
        {
            get { return GetURL("friend_request_accept/execute"); }
        }

        public static string URL_FRIEND_REQUEST_REJECT_EXECUTE
        {
            get { return GetURL("friend_request_reject/execute"); }
        }

        public static string URL_FRIEND_CANCEL_EXECUTE
        {
            get { return GetURL("friend_cancel/execute"); }
        }

        public static string URL_FRIEND_BATCH_CANCEL_EXECUTE
        {
            get { return GetURL("friend_batch_cancel/execute"); }
        }

        public static string URL_FRIEND_FAVORITE_UPDATE_EXECUTE
        {
            get { return GetURL("friend_favorite_update/execute"); }
        }

        public static string URL_FRIEND_NOTE_UPDATE_EXECUTE
        {
            get { return GetURL("friend_note_update/execute"); }
        }

        #endregion

        #region Shop
        /// <summary>
        /// Shop and payment paths here all take the same GetURL suffix, so the platform and version
        /// segments are part of every purchase and receipt URL.
        /// </summary>
        public static string URL_SHOP_AVATAR_GET_LIST
        {
            get { return GetURL("shop_avatar/get_list"); }
        }

        public static string URL_SHOP_GET_WALLET
        {
            get { return GetURL("shop/get_wallet"); }
        }

        public static string URL_SHOP_AVATAR_PURCHASE_EXECUTE
        {
            get { return GetURL("shop_avatar_purchase/execute"); }
        }

        /// <summary>
        /// The payment paths start with "payment" or "payment_receipt_submit", not "shop", despite
        /// sitting in the Shop region.
        /// </summary>
        public static string URL_PAYMENT_GET_LIST
        {
            get { return GetURL("payment/get_list"); }
        }

        public static string URL_PAYMENT_GET_HISTORY
        {
            get { return GetURL("payment/get_history"); }
        }

        public static string URL_PAYMENT_RECEIPT_SUBMIT_EXECUTE
        {
            get { return GetURL("payment_receipt_submit/execute"); }
        }
        #endregion

        #region Abuse
        public static string URL_ABUSE_GET_REASON_LIST
        {
            get { return GetURL("abuse/get_reason_list"); }
        }

        public static string URL_ABUSE_REPORT_EXECUTE
        {
            get { return GetURL("abuse_report/execute"); }
        }
        #endregion

        #region Blocklist
        /// <summary>
        /// Block list reads use "blocklist/" and changes use "blocklist_add" or "blocklist_delete"
        /// ending in "/execute".
        /// </summary>
        public static string URL_BLOCKLIST_GET_LIST
        {
            get { return GetURL("blocklist/get_list"); }
        }

        public static string URL_BLOCKLIST_ADD_EXECUTE
        {
            get { return GetURL("blocklist_add/execute"); }
        }

        public static string URL_BLOCKLIST_DELETE_EXECUTE
        {
            get { return GetURL("blocklist_delete/execute"); }
        }
#endregion

        #region Mission
        /// <summary>
        /// The region is named Mission, but every path in it starts with "quest" or
        /// "quest_reward_receive".
        /// </summary>
        public static string URL_QUEST_GET_OPEN_LIST
        {
            get { return GetURL("quest/get_open_list"); }
        }

        public static string URL_QUEST_GET_ACHIEVED_LIST
        {
            get { return GetURL("quest/get_achieved_list"); }
        }

        public static string URL_QUEST_GET_RECEIVED_LIST
        {
            get { return GetURL("quest/get_received_list"); }
        }

        public static string URL_QUEST_GET_BEGINNER_LIST
        {
            get { return GetURL("quest/get_beginner_list"); }
        }

        public static string URL_QUEST_REWARD_RECEIVE_EXECUTE
        {
            get { return GetURL("quest_reward_receive/execute"); }
        }
        #endregion

        #region Event
        /// <summary>
        /// The event crop actions each have their own "event_crop_*" segment; harvest and harvest
        /// purchase differ only by the "_purchase" suffix.
        /// </summary>
        public static string URL_EVENT_GET_LIST
        {
            get { return GetURL("event/get_list"); }
        }

        public static string URL_EVENT_GET
        {
            get { return GetURL("event/get"); }
        }

        public static string URL_EVENT_GET_GARDEN
        {
            get { return GetURL("event/get_garden"); }
        }

        public static string URL_EVENT_QUEST_REWARD_RECEIVE_EXECUTE
        {
            get { return GetURL("event_quest_reward_receive/execute"); }
        }

        public static string URL_EVENT_GACHA_EXECUTE
        {
            get { return GetURL("event_gacha/execute"); }
        }

        public static string URL_EVENT_CROP_HARVEST_EXECUTE
        {
            get { return GetURL("event_crop_harvest/execute"); }
        }

        public static string URL_EVENT_CROP_HARVEST_PURCHASE_EXECUTE
        {
            get { return GetURL("event_crop_harvest_purchase/execute"); }
        }

        public static string URL_EVENT_CROP_SYNTHESIS_EXECUTE
        {
            get { return GetURL("event_crop_synthesis/execute"); }
        }

        public static string URL_EVENT_CROP_EXCHANGE_EXECUTE
        {
            get { return GetURL("event_crop_exchange/execute"); }
        }
        #endregion

        #region Garden
        /// <summary>
        /// Watering uses "garden_water/execute", while both watering lists are reads under
        /// "garden/".
        /// </summary>
        public static string URL_GARDEN_GET
        {
            get { return GetURL("garden/get"); }
        }

        public static string URL_GARDEN_WATER_EXECUTE
        {
            get { return GetURL("garden_water/execute"); }
        }

        public static string URL_GARDEN_GET_WATER_RECEIVED_LIST
        {
            get { return GetURL("garden/get_water_received_list"); }
        }

        public static string URL_GARDEN_GET_WATER_LIST
        {
            get { return GetURL("garden/get_water_list"); }
        }
        #endregion

        #region Gacha
        /// <summary>
        /// Gacha themes and categories are read under "shop_gacha/", and purchases go through
        /// either "shop_gacha_purchase" or "ticket_gacha_purchase".
        /// </summary>
        public static string URL_SHOP_GACHA_GET_THEME_LIST
        {
            get { return GetURL("shop_gacha/get_theme_list"); }
        }

        public static string URL_SHOP_GACHA_GET_CATEGORY_LIST
        {
            get { return GetURL("shop_gacha/get_category_list"); }
        }

        public static string URL_SHOP_GACHA_PURCHASE_EXECUTE
        {
            get { return GetURL("shop_gacha_purchase/execute"); }
        }

        public static string URL_TICKET_GACHA_PURCHASE_EXECUTE
        {
            get { return GetURL("ticket_gacha_purchase/execute"); }
        }
        #endregion

        #region Info
        public static string URL_INFO_GET_LIST
        {
            get { return GetURL("info/get_list"); }
        }

        public static string URL_INFO_GET
        {
            get { return GetURL("info/get"); }
        }

        public static string URL_INFO_GET_POPUP_LIST
        {
            get { return GetURL("info/get_popup_list"); }
        }
        #endregion

        #region Bonus
        /// <summary>
        /// The region is named Bonus, yet its paths start with "mandatory_dist" or "login_stamp".
        /// </summary>
        public static string URL_MANDATORY_DIST_GET_LIST
        {
            get { return GetURL("mandatory_dist/get_list"); }
        }

        public static string URL_MANDATORY_DIST_RECEIVE_EXECUTE
        {
            get { return GetURL("mandatory_dist_receive/execute"); }
        }

        public static string URL_LOGIN_STAMP_GET_LIST
        {
            get { return GetURL("login_stamp/get_list"); }
        }

        public static string URL_LOGIN_STAMP_RECEIVE_EXECUTE
        {
            get { return GetURL("login_stamp_receive/execute"); }
        }

        public static string URL_LOGIN_STAMP_GET
        {
            get { return GetURL("login_stamp/get"); }
        }
        #endregion

        #region shop
        /// <summary>
        /// Kept in its own lowercase "shop" region apart from the Shop region above, but it
        /// resolves the same way, under the "shop/" segment.
        /// </summary>
        public static string URL_SHOP_GET_BANNER_LIST
        {
            get { return GetURL("shop/get_banner_list"); }
        }
        #endregion

        #region menu
        public static string URL_MENU_GET_GLOBAL_STATE
        {
            get { return GetURL("menu/get_global_state"); }
        }
        #endregion

        #region cruise
        public static string URL_CRUISE_GET_NEXT_FRIEND
        {
            get { return GetURL("cruise/get_next_friend"); }
        }

        public static string URL_CRUISE_GET_NEXT_WATERING_USER
        {
            get { return GetURL("cruise/get_next_watering_user"); }
        }
        #endregion

        #region npc
        public static string URL_NPC_GET_LIST
        {
            get { return GetURL("npc/get_list"); }
        }

        public static string URL_NPC_GET
        {
            get { return GetURL("npc/get"); }
        }

        public static string URL_NPC_REWARD_RECEIVE_EXECUTE
        {
            get { return GetURL("npc_reward_receive/execute"); }
        }
        #endregion

        #region omikuji
        /// <summary>
        /// Reading uses "omikuji/get" and drawing uses "omikuji_draw/execute", following the file's
        /// read/action split.
        /// </summary>
        public static string URL_OMIKUJI_GET
        {
            get { return GetURL("omikuji/get"); }
        }

        public static string URL_OMIKUJI_DRAW_EXECUTE
        {
            get { return GetURL("omikuji_draw/execute"); }
        }
        #endregion

        #region diet memo
        /// <summary>
        /// Diet search is an "/execute" path even though it is a search, so it follows the action
        /// shape rather than the "name/get..." read shape.
        /// </summary>
        public static string URL_DIET_GET_NPC
        {
            get { return GetURL("diet/get_npc"); }
        }
        public static string URL_DIET_GET_LIST
        {
            get { return GetURL("diet/get_list"); }
        }
        public static string URL_DIET_SEARCH_EXECUTE
        {
            get { return GetURL("diet_search/execute"); }
        }
        public static string URL_DIET_MEMO_ADD_EXECUTE
        {
            get { return GetURL("diet_memo_add/execute"); }
        }
        public static string URL_DIET_MEMO_DELETE_EXECUTE
        {
            get { return GetURL("diet_memo_delete/execute"); }
        }
        #endregion

        /// <summary>
        /// Sits outside every region; it still resolves through GetURL like the rest.
        /// </summary>
        public static string URL_AVATAR_DANCE_EXECUTE
        {
            get { return GetURL("avatar_dance/execute"); }
        }

        #region Trade
        /// <summary>
        /// Three exchange directions (item to coin, coin to item, coin) each get their own
        /// "system_trade_exchange_*" segment, while every list read shares "system_trade/".
        /// </summary>
        public static string URL_SYSTEM_TRADE_GET_TRADE_COIN_LIST
        {
            get { return GetURL("system_trade/get_trade_coin_list"); }
        }

        public static string URL_SYSTEM_TRADE_GET_TRADE_ITEM_LIST
        {
            get { return GetURL("system_trade/get_trade_item_list"); }
        }

        public static string URL_SYSTEM_TRADE_EXCHANGE_ITEM_TO_COIN_EXECUTE
        {
            get { return GetURL("system_trade_exchange_item_to_coin/execute"); }
        }

        public static string URL_SYSTEM_TRADE_EXCHANGE_COIN_TO_ITEM_EXECUTE
        {
            get { return GetURL("system_trade_exchange_coin_to_item/execute"); }
        }

        public static string URL_SYSTEM_TRADE_EXCHANGE_COIN_EXECUTE
        {
            get { return GetURL("system_trade_exchange_coin/execute"); }
        }

        public static string URL_SYSTEM_TRADE_GET_AVATAR_ITEM_LIST
        {
            get { return GetURL("system_trade/get_avatar_item_list"); }
        }

        public static string URL_SYSTEM_TRADE_GET_AVATAR_ITEM_LIST_BY_CATEGORY
        {
            get { return GetURL("system_trade/get_avatar_item_list_by_category"); }
        }

        public static string URL_SYSTEM_TRADE_GET_AVATAR_ITEM_LIST_BY_SUBCATEGORY
        {
            get { return GetURL("system_trade/get_avatar_item_list_by_subcategory"); }
        }

        public static string URL_SYSTEM_TRADE_GET_ROOM_ITEM_LIST
        {
            get { return GetURL("system_trade/get_room_item_list"); }
        }

        public static string URL_SYSTEM_TRADE_GET_ROOM_ITEM_LIST_BY_CATEGORY
        {
            get { return GetURL("system_trade/get_room_item_list_by_category"); }
        }

        public static string URL_SYSTEM_TRADE_GET_ROOM_ITEM_LIST_BY_SUBCATEGORY
        {
            get { return GetURL("system_trade/get_room_item_list_by_subcategory"); }
        }
        #endregion

        #region Pedometer
        /// <summary>
        /// The step count update uses "pedometer_step_count_update/execute", while status and
        /// history are reads under "pedometer/".
        /// </summary>
        public static string URL_PEDOMETER_GET_STATUS
        {
            get { return GetURL("pedometer/get_status"); }
        }

        public static string URL_PEDOMETER_STEP_COUNT_UPDATE_EXECUTE
        {
            get { return GetURL("pedometer_step_count_update/execute"); }
        }

        public static string URL_PEDOMETER_GET_HISTORY
        {
            get { return GetURL("pedometer/get_history"); }
        }
        #endregion

        #region System
        public static string URL_SYSTEM_EVENT_REPORT_EXECUTE
        {
            get { return GetURL("system_event_report/execute"); }
        }
        #endregion

        #region Room Shop
        /// <summary>
        /// The room shop uses "shop_room" and "shop_room_purchase", separate from the avatar shop's
        /// "shop_avatar" segments.
        /// </summary>
        public static string URL_SHOP_ROOM_GET_LIST
        {
            get { return GetURL("shop_room/get_list"); }
        }

        public static string URL_SHOP_ROOM_PURCHASE_EXECUTE
        {
            get { return GetURL("shop_room_purchase/execute"); }
        }
        #endregion

        /// <summary>
        /// Outside every region, like URL_AVATAR_DANCE_EXECUTE, and built the same way through
        /// GetURL.
        /// </summary>
        public static string URL_SNS_POST_EXECUTE
        {
            get { return GetURL("sns_post/execute"); }
        }

        #region Reward Ad
        public static string URL_REWARD_AD_GET
        {
            get { return GetURL("reward_ad/get"); }
        }

        /// <summary>
        /// Begin and complete playback are separate segments, each ending in "/execute"; nothing in
        /// this class ties one call to the other.
        /// </summary>
        public static string URL_REWARD_AD_BEGIN_PLAYBACK_EXECUTE
        {
            get { return GetURL("reward_ad_begin_playback/execute"); }
        }

        public static string URL_REWARD_AD_COMPLETE_PLAYBACK_EXECUTE
        {
            get { return GetURL("reward_ad_complete_playback/execute"); }
        }
        #endregion

        /// <summary>
        /// Joins appServerURL, the relative path, "/", platform, "/", versionName; for "user/get"
        /// with platform "android" the result is appServerURL + "user/get/android/" + versionName.
        /// The path must not start with a slash, since appServerURL already ends with one.
        /// </summary>
        private static string GetURL(string url)
        {
            return appServerURL + url + "/" + StaticManager.platform + "/" + StaticManager.versionName;
        }
        #endregion
    }
}
