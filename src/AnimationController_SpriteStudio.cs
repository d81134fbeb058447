/*
 * Plays a SpriteStudio animation on a root object and reports when it ends. The first
 * AnimationStart call creates the user-data dictionary and hooks MixerControl and AnimationEnd
 * into the root's callbacks. Every call then unhides the root and plays the named animation
 * playTimes times. When playback ends, OnFinishAnim subscribers are notified and the root is
 * force-hidden again. MixerControl records the number of each text user-data key that starts with
 * "s" in the dictionary, under a slot index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationController_SpriteStudio : ViewBase {

	public event System.Action OnFinishAnim;

	[SerializeField]
	bool isPlayAutomatically;

	[Header("再生回数.0=ループ,1だと単発再生.")]
	[SerializeField]
	int playTimes = 1;

	[SerializeField]
	Script_SpriteStudio_Root partsRootAnim;

	Dictionary<int, uint> seActionTmp;

	void OnEnable() {
		if (isPlayAutomatically) {
			Debug.Log("OnEnable Automatically");
			AnimationStart();
		}
	}

	public void AnimationStart(string animName = null) {

		// The null check makes the callback hookup happen once, however many times the animation
		// is restarted.
		if (seActionTmp == null) {
			seActionTmp = new Dictionary<int, uint>();
			partsRootAnim.FunctionUserData = MixerControl;
			partsRootAnim.FunctionPlayEnd = AnimationEnd;
		}
		partsRootAnim.FlagHideForce = false;
		partsRootAnim.AnimationPlay(partsRootAnim.IndexGetAnimation(animName), playTimes);
	}

	bool AnimationEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl) {
		if (OnFinishAnim != null) OnFinishAnim();
		// Hiding after the event lets a restart from OnFinishAnim still show the root, because
		// AnimationStart clears the flag first.
		partsRootAnim.FlagHideForce = true;
		return true;
	}

	public void MixerControl(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack) {
		if (Data.IsText) {
			if (Data.Text.Substring(0, 1) == "s") {
				if (Data.Text.Length == 1) {
					if (seActionTmp.ContainsKey(0)) {
						seActionTmp[0] = Data.Number;
					} else {
						seActionTmp.Add(0, Data.Number);
					}
				} else {
					string[] strSE = Data.Text.Split( new string[] {"_"} , System.StringSplitOptions.None );
					// The slot is the suffix after the underscore minus one. For example, "s_3"
					// stores under key 2, and a bare "s" stores under key 0, so "s" and "s_1"
					// share the same slot.
					int tmpNum = int.Parse(strSE[1]) - 1;
					if (seActionTmp.ContainsKey(tmpNum)) {
						seActionTmp[tmpNum] = Data.Number;
					} else {
						seActionTmp.Add(tmpNum, Data.Number);
					}
				}
			}
		}
	}
}
