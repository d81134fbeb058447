/*
 * Holds the constants shared by the note screens: server codes and IDs, display texts, sprite
 * names, layout numbers and SNS post kinds. The uint TRUE and FALSE values are compared with
 * server flag fields such as self_flag and agree_flag. NoteType gives names to the three note_type
 * values.
 */
using Common;
using UnityEngine;

namespace Note
{
    /// <summary>
    /// ノート関連の定義クラス
    /// </summary>
    public static class NoteDefine
    {
        #region 通知定数
        /// <summary>
        /// Result codes the agree callbacks accept alongside success: 607 when adding an agree, 608
        /// when cancelling one.
        /// </summary>
        public static readonly uint WWW_ERROR_ALREADY_AGREE = 607;
        public static readonly uint WWW_ERROR_NOT_AGREE_YET = 608;
        #endregion

        #region タイムライン制御定数
        public static readonly float WAIT_TIME = 0.7f;
        public static readonly float VALUE_RELOAD_DISTANCE = 0.38f;
        public static readonly float VALUE_REQUEST_DISTANCE = -0.38f;
        #endregion

        #region サーバーと同定数
        /// <summary>
        /// These values must match the server. They are const so that switch statements can use
        /// them, as the notice description does with the note types.
        /// </summary>
        public const int NUM_ALL_TIMELINE = 0;
        public const int NUM_GREETING_TIMELINE = 1;
        public const int NUM_MY_TIMELINE = 2;
        public const int NUM_FRIEND_TIMELINE = 3;
        public const int NUM_USER_TIMELINE = 4;
        public const int NUM_USER_GREETING_TIMELINE = 5;
        public const int NUM_NOTICE_TIMELINE = 6;

        /// <summary>
        /// No note type 2 is defined here, and the notice description logs an error for any type
        /// outside these three.
        /// </summary>
        public const uint NUM_NOTE_TYPE_NORMAL = 1;
        public const uint NUM_NOTE_TYPE_BIRTHDAY = 3;
        public const uint NUM_NOTE_TYPE_GREETING = 4;
        public const uint NUM_ACCESS_TYPE_ALL_SQUARE = 1;
        public const uint NUM_ACCESS_TYPE_ALL = 2;
        public const uint NUM_ACCESS_TYPE_FRIEND = 3;
        public const uint NUM_ACCESS_TYPE_PRIVATE = 4;

        public const int NUM_TIMELINE_MODE_ALL = 0;
        public const int NUM_TIMELINE_MODE_SELF = 1;
        public const int NUM_TIMELINE_MODE_FRIEND = 2;

        public static readonly uint ID_CATEGORY_COORDINATE = 2;
        public static readonly uint ID_CATEGORY_ROOM = 3;
        public static readonly uint ID_CATEGORY_OMIKUJI = 26;
        public static readonly uint ID_CATEGORY_GOURMET = 8;
        public static readonly uint ID_CATEGORY_SPORTS = 11;
        #endregion

        #region プロパティ定数
        public static readonly string TEXT_ACCESS_TYPE_ALL_SQUARE = "全体と広場";
        public static readonly string TEXT_ACCESS_TYPE_ALL = "全体";
        public static readonly string TEXT_ACCESS_TYPE_FRIEND = "友だちのみ";
        public static readonly string TEXT_ACCESS_TYPE_PRIVATE = "非公開";

        public static readonly string TEXT_NOTICE_AGREE = "共感しました。";
        public static readonly string TEXT_NOTICE_COMMENT = "コメントしました。";
        public static readonly string TEXT_NOTICE_REPLY = "返信しました。";
        public static readonly string TEXT_NOTICE_GREETING = "伝言板に投稿しました。";

        public static readonly string TEXT_SNS_BASE = "\n\n＃チョコッとライフ\nhttp://app.example/";
        public static readonly string TEXT_SNS_AVATAR = "アバターを着替えたよ♪";
        public static readonly string TEXT_SNS_ROOM = "今のお部屋はこんな感じ♪";
        public static readonly string TEXT_SNS_DIET = "カロリー計算してみたよ♪";
        public static readonly string TEXT_SNS_OMIKUJI = "今日の運勢は…♪";
        public static readonly string TEXT_SNS_STEPCOUNT = "これだけ歩いたよ♪";

        public static readonly int SNS_POST_TYPE_AVATAR = 1;
        public static readonly int SNS_POST_TYPE_ROOM = 2;
        public static readonly int SNS_POST_TYPE_DIET = 3;
        public static readonly int SNS_POST_TYPE_STEPCOUNT = 4;
        public static readonly int SNS_POST_TYPE_OMIKUJI = 5;

        public static readonly int READ_BY = 1;
        public static readonly int NOTICE_READ_BY = 3;

        /// <summary>
        /// Downward offsets for the description label: 217 with no image, 670 with an image or any
        /// attachment.
        /// </summary>
        public static readonly float NOTE_DESCRIPTION_START_NORMAL = 56f + 161f; //画像なし
        public static readonly float NOTE_DESCRIPTION_START_IMAGE = 670f; //画像あり
        /// <summary>
        /// List-mode truncation: text taller than 105 is cut to 3 lines.
        /// </summary>
        public static readonly int NOTE_DESCRIPTION_NORMAL_LINE = 3; //画像なし:初期表示行数
        public static readonly int NOTE_DESCRIPTION_NORMAL_HEIGHT = 105; //line * 35(1行分の高さ)
        /// <summary>
        /// [u] is NGUI underline markup, so both read-all labels render underlined.
        /// </summary>
        public static readonly string NOTE_READALL_OPEN = "[u]…続きを読む";
        public static readonly string NOTE_READALL_CLOSE = "[u]閉じる";

        public static readonly string TEXT_NO_POST_YET = "まだ投稿はありません";

        /// <summary>
        /// Agree button sprite names for the agreed (ON) and not-agreed (OFF) states.
        /// </summary>
        public static readonly string SPRITE_NAME_AGREE_ON = "img_empathy02";
        public static readonly string SPRITE_NAME_AGREE_OFF = "img_empathy01";

        public static readonly string SPRITE_NAME_TAB_ON = "bt_tab01";
        public static readonly string SPRITE_NAME_TAB_OFF = "bt_tab02";

        public static readonly string SPRITE_NAME_TIMELINE_ALL_ON = "txt_refine_n01_on";
        public static readonly string SPRITE_NAME_TIMELINE_ALL_OFF = "txt_refine_n01_off";
        public static readonly string SPRITE_NAME_TIMELINE_SELF_ON = "txt_refine_n02_on";
        public static readonly string SPRITE_NAME_TIMELINE_SELF_OFF = "txt_refine_n02_off";
        public static readonly string SPRITE_NAME_TIMELINE_FRIEND_ON = "txt_refine_n03_on";
        public static readonly string SPRITE_NAME_TIMELINE_FRIEND_OFF = "txt_refine_n03_off";

        public static readonly string TEXT_VISIT_NPC_ISLAND = "の島に行きますか？";
        public static readonly string TEXT_NOTE_INPUT_ERROR = "500文字以内で入力してください。";
        public static readonly string TEXT_COMMENT_INPUT_ERROR = "コメントは10行以内で投稿してください。";
        public static readonly string TEXT_NO_TEXT_INPUT_ERROR = "文字を入力してください。";

        public static readonly string PPKEY_CATEGORY = "NoteCategoryPPInt";
        public static readonly string PPKEY_ACCESS_TYPE = "NoteAccessTypePPInt";

        public static readonly string TEXT_CAUTION_GAIN_GEM_NOTE = "※獲得したジェムは\nクエスト画面で\nお受け取りください。";
        public static readonly string TEXT_CAUTION_GAIN_GEM_COMMENT = "\n※コメントボーナスは\n1日10回までです。";

        public static readonly int REWARD_GEM_COUNT = 0;

        /// <summary>
        /// Server flags are uint 0 or 1 and are compared with these values. Some checks use !=
        /// FALSE, so any non-zero value counts as set.
        /// </summary>
        public static readonly uint TRUE = 1;
        public static readonly uint FALSE = 0;

        public static readonly Rect AVATAR_RECT_L = new Rect(0, 16, 240, 312);
        public static readonly Rect AVATAR_RECT_R = new Rect(30, 16, 240, 312);
        public static readonly Rect AGREE_RECT_L = new Rect(0, 0, 130, 130);
        public static readonly Rect AGREE_RECT_R = new Rect(0, 0, 130, 130);

        public static readonly Rect IMAGE_RECT = new Rect(0, 0, 512, 400);
        #endregion

        /// <summary>note_type の種別</summary>
        public enum NoteType : uint
        {
            /// <summary>
            /// The enum values reuse the const note types, so the two always stay in step.
            /// </summary>
            Normal = NUM_NOTE_TYPE_NORMAL,
            Birthday = NUM_NOTE_TYPE_BIRTHDAY,
            Greeting = NUM_NOTE_TYPE_GREETING,
        }
    }
}
