using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Keeps the AudioClipPools by bundle name, so one downloaded bundle of sounds is shared by its users.
	/// </summary>
	public class AudioClipPoolManager : SingletonMonoBehaviour<AudioClipPoolManager>
	{
		readonly Dictionary<string, AudioClipPool> _poolDic = new Dictionary<string, AudioClipPool>();
		readonly HashSet<string> _isLoadingSet = new HashSet<string>();

		void Start()
		{
			DontDestroyOnLoad(this.gameObject);
		}

		void OnDestroy()
		{
			Clear();
		}

		/// <summary>
		/// Disposes of every pool (a scene that starts afresh).
		/// </summary>
		public void Clear(bool isLaunchUnloadUnusedAssets = false)
		{
			foreach (AudioClipPool pool in new List<AudioClipPool>(_poolDic.Values))
			{
				pool.Dispose();
			}
			_poolDic.Clear();
			if (isLaunchUnloadUnusedAssets) Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Hands onLoad the pool of the bundle at url (downloaded once), or null when it fails or the
		/// owner has gone or is suspended.
		/// </summary>
		public void Load(MonoBehaviour owner, string url, int version, Action<AudioClipPool> onLoad)
		{
			StartCoroutine(_Load(owner, url.Substring(url.LastIndexOf('/') + 1), url, version, onLoad));
		}

		IEnumerator _Load(MonoBehaviour owner, string key, string url, int version, Action<AudioClipPool> onLoad)
		{
			var receiver = owner as IPoolReceiver;

			while (_isLoadingSet.Contains(key))
			{
				yield return null;
			}
			if (owner == null || (receiver != null && receiver.IsSuspended))
			{
				if (owner != null) onLoad(null);
				yield break;
			}

			AudioClipPool pool;
			if (_poolDic.TryGetValue(key, out pool))
			{
				pool.AddRef();
				onLoad(pool);
				yield break;
			}

			_isLoadingSet.Add(key);
			using (var www = WWW.LoadFromCacheOrDownload(url, version))
			{
				yield return www;

				_isLoadingSet.Remove(key);
				if (!string.IsNullOrEmpty(www.error) || owner == null || (receiver != null && receiver.IsSuspended))
				{
					if (string.IsNullOrEmpty(www.error)) www.assetBundle.Unload(true);
					if (owner != null) onLoad(null);
					yield break;
				}
				pool = new AudioClipPool(www.assetBundle);
				www.assetBundle.Unload(false);
				_poolDic.Add(key, pool);
				pool.Disposed += (sender, e) => _poolDic.Remove(key);
				pool.AddRef();
				onLoad(pool);
			}
		}
	}
}
