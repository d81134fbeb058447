/*
 * Converts the server's event record into an ID, status, bundle version, start and end dates and a
 * numbered reward list. It also loads the event banner from an asset bundle on demand. Start and
 * end come from Unix times. Rewards are numbered from 1 in server order, and WalkRewardData uses
 * that number to pick its sprite. The banner sprite is cached after the first download, so later
 * calls return it without loading again.
 */
using Data;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace StepCount
{
    public class WalkEventData
    {
        /// <summary>
        /// イベントの状態
        /// </summary>
        public string EventID { get; private set; }
        public int EventStatus { get; private set; }

        public DateTime StartDate { get; private set; }
        public DateTime EndDate { get; private set; }

        private Sprite m_bannerSprite;

        /// <summary>
        /// ランキング報酬リスト
        /// </summary>
        public List<WalkRewardData> RewardList { get; private set; }

        /// <summary>
        /// 次に取るべき報酬の歩数
        /// </summary>
        public int RewardStepCount { get; private set; }
        public int BundleVersion { get; private set; }

        public WalkEventData(EventData data)
        {
            EventID = data.event_id;
            EventStatus = (int)data.event_status;
            BundleVersion = (int)data.bundle_version;
            StartDate = Common.UnixAndDateTimeExtention.UnixToDateTime(data.start_date);
            EndDate = Common.UnixAndDateTimeExtention.UnixToDateTime(data.end_date);

            RewardList = new List<WalkRewardData>();
            // reward_list is read without a null check, so the server record must include it, even
            // if empty.
            for (int i = 0; i < data.reward_list.Length; ++i)
            {
                RewardList.Add(new WalkRewardData(data.reward_list[i], EventID, i + 1));
            }
            // With an empty list RewardStepCount stays 0. Otherwise it takes the first entry's
            // threshold, so the server's order decides which reward is next.
            if (RewardList.Count > 0) {
                RewardStepCount = (int)RewardList[0].StepCount;
            }

        }

        /// <summary>
        /// イベント用のバナー画像を得る
        /// </summary>
        /// <param name="didLoad"></param>
        public void GetBannerSprite(Action<Sprite> didLoad)
        {
            if (m_bannerSprite == null)
            {
                // For example, version 3 and ID "abc" give bundleURL +
                // "walkevent/v3/walk_event_abc", the same bundle that the reward sprites use.
                string url = StaticManager.bundleURL + "walkevent/v" + BundleVersion + "/" + "walk_event_" + EventID;
                AssetBundleLoader.SharedInstance.Download(url, BundleVersion, (bundle) => {
                    //ダウンロードしたバンドルからテクスチャーを読み込み
                    string bundleName = "top_banner";
                    Texture2D tex = bundle.LoadAsset(bundleName) as Texture2D;
                    Rect rect = new Rect(0, 0, tex.width, tex.height);
                    tex.filterMode = FilterMode.Bilinear;
                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner.
                    m_bannerSprite = Sprite.Create(tex, rect, Vector2.zero);

                    didLoad(m_bannerSprite);
                });
            }
            else
            {
                didLoad(m_bannerSprite);
            }
        }
    }
}
