using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Background music by id. The clips are not part of the source, so playing sets the state and
	/// reports the start at once.
	/// </summary>
	public class BgmManager : SingletonMonoBehaviour<BgmManager>
	{
		public enum Id
		{
			shopPortal = 5,
		}

		private AudioSource _source;
		private int _playingId;

		public bool IsPlaying
		{
			get { return _playingId != 0; }
		}

		public float Volume
		{
			set { _Source.volume = value; }
		}

		private AudioSource _Source
		{
			get
			{
				if (_source == null)
				{
					_source = gameObject.AddComponent<AudioSource>();
					_source.volume = PlayerPrefs.GetFloat("BGMVolume", 1.0f);
				}
				return _source;
			}
		}

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void Play(int id)
		{
			Play(id, true, null);
		}

		public void Play(int id, bool loop)
		{
			Play(id, loop, null);
		}

		/// <summary>
		/// onPlay gets whether a new tune started and whether only the loop setting changed.
		/// </summary>
		public void Play(int id, bool loop, Action<bool, bool> onPlay)
		{
			bool isPlayStart = id != _playingId;
			bool isChangeLoop = _Source.loop != loop;
			_playingId = id;
			_Source.loop = loop;
			if (isPlayStart) _Source.Play();
			if (onPlay != null) onPlay(isPlayStart, isChangeLoop);
		}
	}
}
