/*
 * Wraps one event reward entry with typed accessors and loads its item picture from the event's
 * asset bundle. The sprite is cached after the first load, so later calls reuse it. The number
 * given at construction selects which asset inside the bundle belongs to this reward.
 */
using Common;
using Data;
using System;
using UnityEngine;

namespace StepCount
{
    /// <summary>
    /// 歩数報酬();
    /// </summary>
    public class WalkRewardData
    {
        private Sprite m_itemSprite;
        private RewardData m_data;

        private string m_eventId;
        private int m_num;

        public WalkRewardData(RewardData info, string eventId, int num)
        {
            m_data = info;
            m_eventId = eventId;
            m_num = num;
        }

        /// <summary>
        /// With m_data null, the string accessors return null and bAchieve returns false. The int
        /// accessors instead fail, because casting a null nullable to int throws.
        /// </summary>
        public int StepCount { get { return (int)m_data?.step_count; } }
        public int DayCount { get { return (int)m_data?.day_count; } }
        /// <summary>
        /// Only an achieve_flag of exactly 1 counts as achieved.
        /// </summary>
        public bool bAchieve { get { return m_data?.achieve_flag == 1; } }
        public int ItemType { get { return (int)m_data?.item_type; } }
        public string ItemID { get { return m_data?.item_id; } }
        public string ItemName { get { return m_data?.item_name; } }
        public int ItemCount { get { return (int)m_data?.item_count; } }
        public int BundleVersion { get { return (int)m_data.bundle_version; } }

        public void GetSprite(Action<Sprite> didLoad)
        {
            if (m_itemSprite == null)
            {
                // The folder and file name match the event banner, so one downloaded bundle holds
                // both the banner and the items.
                string url = StaticManager.bundleURL + "walkevent/v" + BundleVersion + "/" + "walk_event_" + m_eventId;
                AssetBundleLoader.SharedInstance.Download(url, (int)m_data.bundle_version, (bundle) => {
                    //ダウンロードしたバンドルからテクスチャーを読み込み
                    string bundleName = "item0" + m_num.ToString();
                    Texture2D tex = bundle.LoadAsset(bundleName) as Texture2D;
                    Rect rect = new Rect(0, 0, tex.width, tex.height);
                    tex.filterMode = FilterMode.Bilinear;
                    m_itemSprite = Sprite.Create(tex, rect, Vector2.zero);

                    didLoad(m_itemSprite);
                });
            }
            else
            {
                didLoad(m_itemSprite);
            }
        }
    }
}
