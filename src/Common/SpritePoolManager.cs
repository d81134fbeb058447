using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// <para>SpritePoolのオブジェクトを管理します。</para>
	/// <para>１つのプールを複数箇所で取り出すのにも対応してます。</para>
	/// </summary>
	public class SpritePoolManager : SingletonMonoBehaviour<SpritePoolManager>
	{
		[SerializeField] int _connectionCount;
		[SerializeField] int _maxConnectionCount = 256;

		Dictionary<string, SpritePool> _SpritePoolDic { get; set; }
		Dictionary<SpritePool, string> _SpritePoolKeyDic { get; set; }
		HashSet<string> _IsLoadingSet { get; set; }

		/// <summary>
		/// プールを取り出します。
		/// </summary>
		public SpritePool this[string key] 
		{ 
			get 
			{
				SpritePool sp = _SpritePoolDic[key];
				sp.AddRef();
				return sp; 
			}
		}

		void Awake()
		{
			Debug.Log("[SpritePoolManager.Start]");

			DontDestroyOnLoad(this.gameObject);

			_SpritePoolDic = new Dictionary<string, SpritePool>();
			_SpritePoolKeyDic = new Dictionary<SpritePool, string>();
			_IsLoadingSet = new HashSet<string>();
		}

		void OnDestroy()
		{
			Debug.Log("[SpritePoolManager.OnDestroy]");
			Clear();
		}

		void _SpritePool_Disposed(object sender, EventArgs e)
		{
			SpritePool sp = sender as SpritePool;
			string key = _SpritePoolKeyDic[sp];
			_SpritePoolDic.Remove(key);
			_SpritePoolKeyDic.Remove(sp);
		}

		/// <summary>
		/// 全てのデータを破棄します。
		/// </summary>
		public void Clear(bool isLaunchUnloadUnusedAssets = false)
		{
			foreach (string key in _SpritePoolDic.Keys)
			{
				SpritePool sp = _SpritePoolDic[key];
				sp.Disposed -= _SpritePool_Disposed;
				_SpritePoolDic[key].Dispose();
			}
			_SpritePoolDic.Clear();
			_SpritePoolKeyDic.Clear();

			if (isLaunchUnloadUnusedAssets)
			{
				Resources.UnloadUnusedAssets();
			}
		}

		/// <summary>
		/// 指定したキーのプールが存在するかどうか判定します。
		/// </summary>
		public bool ContainsKey(string key)
		{
			return _SpritePoolDic.ContainsKey(key);
		}

		/// <summary>
		/// プールを管理クラスに登録します。
		/// </summary>
		public void Add(string key, SpritePool spritePool)
		{
			if (!ContainsKey(key))
			{
				_SpritePoolDic.Add(key, spritePool);
				_SpritePoolKeyDic.Add(spritePool, key);
				spritePool.Disposed += _SpritePool_Disposed;
			}
		}

		/// <summary>
		/// 指定した URL の AssetBundle を利用して SpritePoolを作成します。
		/// </summary>
		public void Load(MonoBehaviour mono, string url, int version, FilterMode filterMode, Action<SpritePool> onLoad)
		{
			var key = url.Substring(url.LastIndexOf('/') + 1);

			Load(mono, key, url, version, filterMode, onLoad);
		}

		public void Load(MonoBehaviour mono, string key, string url, int version, FilterMode filterMode, Action<SpritePool> onLoad)
		{
			StartCoroutine(_Load(mono, key, url, version, filterMode, onLoad));
		}

		IEnumerator _Load(MonoBehaviour mono, string key, string url, int version, FilterMode filterMode, Action<SpritePool> onLoad)
		{
			var receiver = mono as IPoolReceiver;

			if (receiver == null)
			{
				Debug.LogWarning("receiver == null");
			}

			while (_IsLoadingSet.Contains(key) || _maxConnectionCount <= _connectionCount)
			{
				yield return null;
			}

			if (mono == null || (receiver != null && receiver.IsSuspended))
			{
				Debug.LogWarning("<color=red>[中止(ダウンロード前)]</color>\n");

				if (mono != null)
				{
					onLoad(null);
				}

				yield break;
			}

			_IsLoadingSet.Add(key);

			if (ContainsKey(key))
			{
				SpritePool sp = this[key];
				onLoad(sp);
			}
			else
			{
				_connectionCount++;

				while (!Caching.ready)
				{
					yield return null;
				}

				using (var www = WWW.LoadFromCacheOrDownload(url, version))
				{
					yield return www;

					if (string.IsNullOrEmpty(www.error))
					{
						if (mono == null || (receiver != null && receiver.IsSuspended))
						{
							Debug.LogWarning("<color=red>[中止]</color>\n");
							www.assetBundle.Unload(true);

							if (mono != null)
							{
								onLoad(null);
							}
						}
						else
						{
							SpritePool sp = new SpritePool(www.assetBundle, filterMode);
							www.assetBundle.Unload(false);
							Add(key, sp);
							sp.AddRef();
							onLoad(sp);
						}
					}
					else
					{
						if (mono != null)
						{
							onLoad(null);
						}
					}
				    _connectionCount--;
				}
			}
			_IsLoadingSet.Remove(key);
		}
	}
}
