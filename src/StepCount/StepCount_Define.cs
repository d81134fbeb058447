/*
 * Shared constants for the step-count screens: graph placement, the walking event banner size and
 * graph settings used by WalkingEventPopup, a set of speech lines, and the help title and image
 * address.
 */
using Common;

namespace StepCount
{
    public class StepCount_Define
    {
        public static readonly float POS_Y_GRAPH = -80;

        // こんげつの歩数計
        public static readonly int NUM_THIS_MONTH = 0;

        // 歩数ウォーキングバナー

        public static readonly int EVENT_BANNER_WIDTH = 620;

        public static readonly int EVENT_BANNER_HEIGHT = 228;
        public static readonly int EVENT_GRAPH_BAR_HEIGHT = 200;

        /// <summary>
        /// Passed to GraphParamStepCount.SetX_ShowBy by the walking event graph, while
        /// EVENT_GRAPH_BAR_HEIGHT goes to SetBarHeight.
        /// </summary>
        public static readonly int EVENT_GRAPH_X_SHOW_BY = 5;

        // ひとこと吹き出しランダム

        public static readonly string[] RANDOM_SPEECH_PURIN =
        {
            "たくさん歩くのって\n素敵だよね♪",
            "歩いて健康促進♪",
            "暑さ、寒さ対策は\nしっかりしよう♪",
            "マイペースでいこう♪",
            "休息は大事だよ♪",
            "小さな努力が\n大きな宝になるんだ♪",
            "今日も良い日で\nありますように♪"
        };

        // 歩数計とは？
        public static readonly string HELP_VIEW_TITLE = "歩数計とは？";
        /// <summary>
        /// Built once during static initialization from StaticManager.dlServerURL, so a later
        /// change to that value is not reflected here.
        /// </summary>
        public static readonly string[] HELP_VIEW_URL = { StaticManager.dlServerURL + "image/tutorial/tutorial14.png" };
    }
}
