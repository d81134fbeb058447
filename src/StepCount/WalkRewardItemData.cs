/*
 * Wraps one reward item returned by a step-count update, exposing its fields. It loads the item's
 * display image from the item-image bundle and caches the sprite once loaded, so later calls
 * return it directly.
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
    public class WalkRewardItemData
    {
        private Sprite m_itemSprite;
        private RewardItemData m_data;

        public WalkRewardItemData(RewardItemData info)
        {
            m_data = info;
        }

        public int Type { get { return (int)m_data?.type; } }
        public string ItemID { get { return m_data?.item_id; } }
        public string Name { get { return m_data?.name; } }
        public int ItemCount { get { return (int)m_data?.count; } }
        public int BundleVersion { get { return (int)m_data?.bundle_version; } }
        public string Description { get { return m_data?.description; } }

        public void GetSprite(Action<Sprite> didLoad)
        {
            if (m_itemSprite == null)
            {
                // Unlike event rewards, the URL is built by StaticManager from the item category,
                // bundle version and item ID.
                string url = StaticManager.GetItemImageURL((ItemCategoryType)m_data.type, m_data.bundle_version, m_data.item_id);
                AssetBundleLoader.SharedInstance.Download(url, (int)m_data.bundle_version, (bundle) => {
                    //ダウンロードしたバンドルからテクスチャーを読み込み
                    string bundleName;
                    // Type 18 assets carry a "ticket_" prefix. For example, item "x" of type 18
                    // loads "ticket_x_disp", while other types load "x_disp".
                    if (m_data.type == 18)
                    {
                        bundleName = "ticket_" + m_data.item_id + "_disp";
                    }
                    else
                    {
                        bundleName = m_data.item_id + "_disp";
                    }
                    Texture2D tex = bundle.LoadAsset(bundleName) as Texture2D;
                    Rect rect = new Rect(0, 0, tex.width, tex.height);
                    tex.filterMode = FilterMode.Bilinear;
                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner.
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
