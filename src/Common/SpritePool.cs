/*
 * Loads each sprite of a bundle into a dictionary keyed by name and sets the filter mode on each
 * sprite's texture. Lookups by name are then served from that dictionary. Holders pair AddRef with
 * Release, and when the count drops to zero or below, the dictionary is emptied and Disposed is
 * raised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// The sprites of one downloaded bundle, by name, shared by reference count: the last Release
	/// disposes of the pool.
	/// </summary>
	public class SpritePool
	{
		private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
		private int _refCount;

		public event EventHandler Disposed;

		public SpritePool(AssetBundle bundle, FilterMode filterMode)
		{
			foreach (Sprite sprite in bundle.LoadAllAssets<Sprite>())
			{
				sprite.texture.filterMode = filterMode;
				// A later sprite with a name already seen replaces the earlier one.
				_sprites[sprite.name] = sprite;
			}
		}

		public Sprite this[string key]
		{
			get
			{
				Sprite sprite;
				return _sprites.TryGetValue(key, out sprite) ? sprite : null;
			}
		}

		public bool ContainsKey(string key)
		{
			return _sprites.ContainsKey(key);
		}

		public int SpriteCount
		{
			get { return _sprites.Count; }
		}

		public IEnumerable<string> Keys
		{
			get { return _sprites.Keys; }
		}

		public void AddRef()
		{
			_refCount++;
		}

		public void Release()
		{
			// The count starts at 0, so a first Release with no AddRef takes it to -1 and disposes
			// at once.
			if (--_refCount <= 0) Dispose();
		}

		public void Dispose()
		{
			_sprites.Clear();
			if (Disposed != null) Disposed(this, EventArgs.Empty);
		}
	}
}
