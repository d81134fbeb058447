using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// An animal (NPC) drawn from its downloaded bundle: PlayStartNPC loads npc_{id}_{branch}_disp,
/// shows it on the UI2DSprite named "Sprite" and then calls didPlay.
/// </summary>
public class CLife2DSpriteAnimation : ViewBase
{
	public void PlayStartNPC(Data.NpcData data, Action didPlay)
	{
		StartCoroutine(LoadNPC(data, didPlay));
	}

	public void SetSpritePosition(Vector3 position)
	{
		GetScript<UI2DSprite>("Sprite").transform.localPosition = position;
	}

	/// <summary>
	/// Loops the frames Resources/{prefix}0 .. {prefix}{count - 1} on "Sprite" until the object is hidden.
	/// </summary>
	public void PlayStartLoadLocalResources(string prefix, int count)
	{
		var frames = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			var texture = Resources.Load<Texture2D>(prefix + i);
			frames[i] = texture == null ? null : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
		StartCoroutine(PlayFrames(frames));
	}

	IEnumerator PlayFrames(Sprite[] frames)
	{
		for (int i = 0; frames.Length > 0; i = (i + 1) % frames.Length)
		{
			GetScript<UI2DSprite>("Sprite").sprite2D = frames[i];
			yield return new WaitForSeconds(0.1f);
		}
	}

	IEnumerator LoadNPC(Data.NpcData data, Action didPlay)
	{
		string name = "npc_" + data.npc_id + "_" + data.npc_branch_id + "_disp";
		string url = Common.StaticManager.bundleURL + "npc/v" + data.bundle_version + "/" + name;
		using (WWW www = WWW.LoadFromCacheOrDownload(url, (int)data.bundle_version))
		{
			yield return www;
			if (www.error == null)
			{
				var texture = www.assetBundle.LoadAsset(name) as Texture2D;
				if (texture != null)
				{
					GetScript<UI2DSprite>("Sprite").sprite2D = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				}
				www.assetBundle.Unload(false);
			}
		}
		if (didPlay != null) didPlay();
	}
}
