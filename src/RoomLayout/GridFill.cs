using UnityEngine;

namespace RoomLayout
{
	/// <summary>
	/// One cell of the edit grid: clear, green (taken once) or red (overlapping).
	/// </summary>
	public class GridFill : MonoBehaviour
	{
		[SerializeField] UISprite _sprite;

		Color _Color = Color.clear;

		public Color Color
		{
			get { return _Color; }
			set
			{
				_Color = value;
				_sprite.color = value;
			}
		}

		public bool IsFlip
		{
			set { _sprite.flip = value ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing; }
		}
	}
}
