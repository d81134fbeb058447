using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// The audio clips of one downloaded bundle, by asset name, shared by reference count: the last
	/// Release disposes of the pool.
	/// </summary>
	public class AudioClipPool
	{
		private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();
		private int _refCount;

		public event EventHandler Disposed;

		public AudioClipPool(AssetBundle bundle)
		{
			foreach (string name in bundle.GetAllAssetNames())
			{
				AudioClip clip = bundle.LoadAsset<AudioClip>(name);
				if (clip != null) _clips[name] = clip;
			}
		}

		public AudioClip this[string key]
		{
			get
			{
				AudioClip clip;
				return _clips.TryGetValue(key, out clip) ? clip : null;
			}
		}

		public IEnumerable<string> Keys
		{
			get { return _clips.Keys; }
		}

		public void AddRef()
		{
			_refCount++;
		}

		public void Release()
		{
			if (--_refCount <= 0) Dispose();
		}

		public void Dispose()
		{
			_clips.Clear();
			if (Disposed != null) Disposed(this, EventArgs.Empty);
		}
	}
}
