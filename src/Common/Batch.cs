/*
 * Shows a count badge on a panel: each frame Update compares batchCount with the last value seen
 * and, on a change, hides the panel for zero or less, shows sprite batch_1 to batch_9 for counts 1
 * to 9, or batch_N for 10 and above, sizing the sprite to its atlas entry.
 */
using UnityEngine;

namespace Common
{
	public class Batch : MonoBehaviour
	{
		#region public field

		public int		batchCount;
		public UISprite spriteNum;
		public UIPanel	panel;

		#endregion

		private int m_prevBatchCount;

		#region Unity events.

		void Start()
		{

		}
	
		// Update is called once per frame
		void Update()
		{
			if( m_prevBatchCount != batchCount )
			{
				m_prevBatchCount = batchCount;
				_OnChangeBatchCount();
			}
		}

		#endregion

		#region private method

		void _OnChangeBatchCount()
		{
			if( batchCount <= 0 )
			{
				panel.alpha = 0;
				return;
			}

			if( 0 < batchCount && batchCount < 10 )
			{
				panel.alpha = 1.0f;
				spriteNum.spriteName = "batch_" + batchCount;
				_AdjustSpriteNum( spriteNum );
				return;
			}

			panel.alpha = 1.0f;
			spriteNum.spriteName = "batch_N";
			_AdjustSpriteNum( spriteNum );
		}

		void _AdjustSpriteNum( UISprite sprite )
		{
			var data			= sprite.GetAtlasSprite();
			sprite.width		= data.width;
			sprite.height		= data.height;
		}

		#endregion
	}
}
