/*
 * Numbers its active child SelectButtons in hierarchy order, keeps the one the user picks
 * selected, and passes its id on to didChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選択ボタングループ.
/// 簡易的にラジオボタンの動きをするUIで、指定したグループ内のどれかのボタンが常に選択状態になる.
/// 選択した時に「はい/いいえ」ボタンなど２択にしたい時に便利.
/// </summary>
public class SelectButtonGroup : ViewBase
{
    public int GroupID;
    private Action<int> m_didChange;
    private List<SelectButton> m_btnList = new List<SelectButton>();

    public void Init(Action<int> didChange, int bootIdx = 0)
    {
        m_didChange = didChange;
        var id = 0;
        // Inactive children are skipped and get no id.
        foreach (var btn in GetComponentsInChildren<SelectButton>())
        {
            btn.Init(id, DidChangeSelect);
            // bootIdx picks the first selected button by this order; no callback fires for it.
            btn.IsSelect = bootIdx == id;
            m_btnList.Add(btn);
            ++id;
        }
    }

    private void DidChangeSelect(int selectId)
    {
        foreach (var btn in m_btnList)
        {
            btn.IsSelect = btn.ID == selectId;
        }

        if (m_didChange != null)
        {
            m_didChange(selectId);
        }
    }
}
