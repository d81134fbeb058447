/*
 * Shows earned walking event rewards one at a time in a single popup instance. Create loads the
 * prefab and shows the first item. Each close tap plays the close animation, then either fills the
 * popup with the next item and replays the open animation, or calls didClose after the last one.
 * Buttons stay disabled while any animation runs, so taps cannot skip items or advance twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace StepCount
{
    /// <summary>
    /// 歩数ウォーキングの報酬ポップアップ.
    /// </summary>
    public class View_WalkRewardPopup : ViewBase
    {

        Action m_didClose;
        List<WalkRewardItemData> m_list;
        UI2DSprite m_sprite;
        UILabel m_itemName;
        UILabel m_itemCount;
        UILabel m_tips;
        /// <summary>
        /// Index of the item on screen, starting at 0.
        /// </summary>
        int m_num;

        /// <summary>
        /// list must hold at least one item, since the first one is read at once; didClose must be
        /// non-null, since it is called without a check.
        /// </summary>
        public static View_WalkRewardPopup Create(List<WalkRewardItemData> list, Action didClose)
        {
            var go = GameObjectEx.LoadAndCreateObject("Prefabs/StepCount/View_WalkRewardPopup", null);
            var view = go.GetOrAddComponent<View_WalkRewardPopup>();
            view.InitInternal(list, didClose);
            return view;
        }

        void InitInternal(List<WalkRewardItemData> list, Action didClose)
        {
            m_itemName = GetScript<UILabel>("ItemNameLabel");
            m_itemCount = GetScript<UILabel>("ItemCountLabel");
            m_tips = GetScript<UILabel>("TipsLabel");
            m_sprite = GetScript<UI2DSprite>("ItemSprite");
            SetButtonMsg("BtnClose", DidTapClose);

            m_list = list;
            m_didClose = didClose;

            SetData(list[m_num]);
        }

        private void SetData(WalkRewardItemData data)
        {
            IsEnableButton = false;
            // A null name becomes empty text, and <br> markers become label line breaks.
            m_itemName.text = data.Name == null ? string.Empty : data.Name.Replace("<br>", "\n");
            m_itemCount.text = "×" + data.ItemCount.ToString();
            m_tips.text = "ウォーキングイベントの\n" + data.Description + " 達成報酬を\n受け取りました。";

            // 画像の読み込みとセット
            data.GetSprite(SetSprite);
            // アニメーション再生
            PlayAnimation("anim_pop_open", () =>
            {
                IsEnableButton = true;
            });
        }

        private void SetSprite(Sprite sprite)
        {
            m_sprite.sprite2D = sprite;
        }

        private void DidTapClose()
        {
            IsEnableButton = false;
            PlayAnimation("anim_close_pop",OnFinishClose);
        }

        private void OnFinishClose()
        {
            m_num++;
            if (m_num < m_list.Count)
            {
                SetData(m_list[m_num]);
            }
            else
            {
                m_didClose();
            }
        }

        private void PlayAnimation(string animName, Action didEnd)
        {
            StartCoroutine(PlayAnimationProc(animName, didEnd));
        }

        private IEnumerator PlayAnimationProc(string animName, Action didEnd)
        {
            // Needs an Animation component on this object that holds the named clips.
            var anim = GetComponent<Animation>();

            anim.Play(animName);
            // Waiting one frame first means didEnd never runs inside the call that started the
            // animation.
            yield return null;
            while (anim.isPlaying)
            {
                yield return null;
            }

            didEnd();
        }

    }
}
