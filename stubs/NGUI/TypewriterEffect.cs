// Part of the NGUI replacement (a stand-in for NGUI: no drawing). TypewriterEffect: shows its
// label's text a few characters at a time over virtual time, then fires onFinished.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;

    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = "";
    int mShown;
    float mNext;
    bool mActive;

    public bool isActive { get { return mActive; } }

    bool mReset = true;

    void OnEnable() { mReset = true; }

    public void ResetToBeginning() { mReset = true; }

    // The text is taken on the first frame, so a text the code sets after enabling is typed too.
    void Update()
    {
        if (mReset) Begin();
        if (!mActive) return;
        while (mShown < mFullText.Length && Time.time >= mNext)
        {
            mShown++;
            mNext += 1f / Mathf.Max(1, charsPerSecond);
        }
        mLabel.text = mFullText.Substring(0, mShown);
        if (mShown >= mFullText.Length) Finish();
    }

    void Begin()
    {
        mReset = false;
        mLabel = GetComponent<UILabel>();
        mFullText = mLabel.text ?? "";
        mShown = 0;
        mNext = Time.time;
        mActive = true;
    }

    /// <summary>Shows the whole text at once and fires onFinished.</summary>
    public void Finish()
    {
        if (mReset) Begin();
        if (!mActive) return;
        mActive = false;
        mShown = mFullText.Length;
        if (mLabel != null) mLabel.text = mFullText;
        current = this;
        EventDelegate.Execute(onFinished);
        current = null;
    }
}
