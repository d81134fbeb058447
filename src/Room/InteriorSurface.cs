using System;
using Common;
using Data;
using RoomLayout;
using UnityEngine;

namespace Room
{
	/// <summary>
	/// The room's wallpaper or floor: loads the item's sprites when it is set, draws them, then
	/// raises OnLoaded.
	/// </summary>
	public class InteriorSurface : MonoBehaviour, IPoolReceiver
	{
		public event Action OnLoaded = delegate {};

		SpritePool _SpritePool;

		public bool IsSuspended { get; set; }

		public ItemData ItemData
		{
			set
			{
				SingletonMonoBehaviour<SpritePoolManager>.Instance.Load(this, RoomLayoutUtil.GetUrl_Interior(value), (int)value.bundle_version, RoomUtil.FILTER_MODE, pool =>
				{
					if (pool != null)
					{
						_SpritePool = pool;
						var sprite = new GameObject("0").AddComponent<UI2DSprite>();
						sprite.transform.SetParent(transform, false);
						sprite.sprite2D = pool["0"];
					}
					OnLoaded();
				});
			}
		}

		void OnDestroy()
		{
			if (_SpritePool != null)
			{
				_SpritePool.Release();
			}
		}
	}
}
