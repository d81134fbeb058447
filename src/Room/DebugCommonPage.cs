/*
 * Supplies the Common tab that DebugWindow adds in its Start, printing frame rate, screen size and
 * memory usage each time the tab is drawn.
 */
using Common;
using UnityEngine;
using UnityEngine.Profiling;

namespace Room
{  
    public class DebugCommonPage : IDebugPage
    {
        /// <summary>
        /// Bytes per megabyte (1024 × 1024), used to turn profiler byte counts into MB.
        /// </summary>
        private const float _UNIT = 1048576;
        private const string _UNIT_TEXT = "MB";

        public string Name
        {
            get { return "Common"; }
        }

        public void OnGUI()
        {
            // Uses the smoothed frame time, so a smoothDeltaTime of 0.016 s shows 62.5.
            float fFPS = 1.0f / Time.smoothDeltaTime;
            GUILayout.Label("FPS : " + fFPS);

            Vector2 vSize = Vector2.zero;
            vSize.x = Screen.width;
            vSize.y = Screen.height;
            GUILayout.Label("ScreenSize : " + vSize);

            float current_mono = Profiler.GetMonoUsedSizeLong() / _UNIT;
            float total_mono = Profiler.GetMonoHeapSizeLong() / _UNIT;
            // Share of the reserved Mono heap in use, e.g. 12 MB used of 48 MB gives 25.0%.
            float percent = (current_mono / total_mono) * 100;
            GUILayout.Label(string.Format("Mono : {0, 6:F3} / {1, 6:F3} {2} ({3:F1}%)",
                                                current_mono, total_mono, _UNIT_TEXT, percent));

            float current_total = Profiler.GetTotalAllocatedMemoryLong() / _UNIT;
            float total_total = Profiler.GetTotalReservedMemoryLong() / _UNIT;
            float percent_total = (current_total / total_total) * 100;
            GUILayout.Label(string.Format("Total : {0, 7:F3} / {1, 7:F3} {2} ({3:F1}%)",
                                                current_total, total_total, _UNIT_TEXT, percent_total));
        }
    }
}// end namespace
