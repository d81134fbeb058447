// SpriteStudio player stand-in (a renderer; not the real SpriteStudio runtime). It draws nothing:
// Script_SpriteStudio_Root counts the frames of the animation it plays over the engine's virtual
// time and, when a play that is not a loop has run its times, calls FunctionPlayEnd. The animation
// data lives in prefabs that are not here, so every animation is FramesPerAnimation frames long at
// FramePerSecond, and an animation name gets the next free index the first time it is asked for.
// No user data is keyed, so FunctionUserData is kept but never called.
using System.Collections.Generic;
using UnityEngine;

namespace Library_SpriteStudio
{
	public delegate void FunctionCallBackUserData(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Data.AttributeUserData Data, bool FlagWayBack);
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);

	namespace Data
	{
		public class AttributeUserData
		{
			public bool IsText;
			public string Text = "";
			public uint Number;
			public int NumberInt { get { return (int)Number; } }
		}
	}
}

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle { NO_CHANGE = -1, NORMAL = 0, PINGPONG = 1 }

	public Library_SpriteStudio.FunctionCallBackUserData FunctionUserData;
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	public bool FlagHideForce;
	public int FramePerSecond = 30;
	public int FramesPerAnimation = 30;
	public List<string> AnimationNames = new List<string>();

	public int AnimationNo { get; private set; } = -1;
	public int FrameNo { get; private set; }
	int timesPlay = 1, timesPlayed;
	float frameTime;
	bool playing;

	public int IndexGetAnimation(string name)
	{
		if (name == null) return 0;
		int index = AnimationNames.IndexOf(name);
		if (index < 0) { AnimationNames.Add(name); index = AnimationNames.Count - 1; }
		return index;
	}

	// timesPlay: 0 loops, n plays n times; -1 (with NO_CHANGE) keeps the last value.
	public bool AnimationPlay(int animationNo = -1, int timesPlay = -1, int frameInitial = -1, float rateTime = 0f, PlayStyle kindStylePlay = PlayStyle.NO_CHANGE, string labelStart = "", int frameOffsetStart = 0, string labelEnd = "", int frameOffsetEnd = 0)
	{
		if (animationNo >= 0) AnimationNo = animationNo;
		if (AnimationNo < 0) return false;
		if (timesPlay >= 0) this.timesPlay = timesPlay;
		timesPlayed = 0;
		FrameNo = frameInitial > 0 ? frameInitial : 0;
		frameTime = 0f;
		playing = true;
		return true;
	}

	public void AnimationStop() { playing = false; }

	public bool AnimationCheckPlay() { return playing; }

	void Update()
	{
		if (!playing) return;
		frameTime += Time.deltaTime * FramePerSecond;
		while (playing && frameTime >= 1f) {
			frameTime -= 1f;
			if (++FrameNo < FramesPerAnimation) continue;
			FrameNo = 0;
			if (timesPlay == 0 || ++timesPlayed < timesPlay) continue;
			playing = false;
			if (FunctionPlayEnd != null) FunctionPlayEnd(this, gameObject);
		}
	}
}
