/*
 * A button that reports its own id to a callback when selected, and whose selected state is read
 * from its background sprite name. Init must run first to set the id, sound and sprite. The
 * callback, not the button, decides the new selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選択ボタン.
/// </summary>
[RequireComponent(typeof(UISprite))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIPlaySound))]
public class SelectButton : ViewBase
{
    public int ID { get; private set; }
    public bool IsSelect
    {
        // True only while the background shows onSpriteName; there is no separate flag.
        get { return m_sptBtnBG.spriteName == onSpriteName; }
        set
        {
            m_sptBtnBG.spriteName = value ? onSpriteName : offSpriteName;
            foreach (var spt in spriteActivePanels)
            {
                spt.gameObject.SetActive(value);
            }
        }
    }

    [SerializeField]
    private string onSpriteName;

    [SerializeField]
    private string offSpriteName;

    [SerializeField]
    private List<UISprite> spriteActivePanels;

    private UIPlaySound m_seSource;
    private UISprite m_sptBtnBG;
    private Action<int> m_didSelect;

    public void Init(int id, Action<int> didSelect)
    {
        // Without both sprite names the method logs and returns before setting the id, sound or
        // sprite.
        if (string.IsNullOrEmpty(onSpriteName) || string.IsNullOrEmpty(offSpriteName))
        {
            Debug.LogError("[SelectButton] Init Error!! : on/offそれぞれの状態で切り替わる背景スプライト名をInspectorから予め設定してください.");
            return;
        }

        ID = id;
        m_seSource = GetComponent<UIPlaySound>();
        m_seSource.volume = PlayerPrefs.GetFloat("SEVolume", 1f);
        // With the Custom trigger the sound plays only from the explicit Play in OnSelect.
        m_seSource.trigger = UIPlaySound.Trigger.Custom;
        m_sptBtnBG = GetComponent<UISprite>();
        m_didSelect = didSelect;
    }

    private void OnSelect(bool bSelect)
    {
        // Ignored while already selected, so selecting again gives no sound and no callback.
        if (IsSelect)
        {
            return;
        }

        m_seSource.Play();

        if (m_didSelect != null)
        {
            m_didSelect(ID);
        }
    }
}
