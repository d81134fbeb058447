/*
 * Marks one floor tile with its grid coordinates and places it on the isometric floor, giving it a
 * 2D collider that the avatar's point test can hit.
 */
using UnityEngine;
using Common;

namespace Room
{
	[RequireComponent( typeof( PolygonCollider2D ) )]
    public class FloorCollider : MonoBehaviour
    {
	    #region property

	    /// <summary>
	    /// マス目上でのX座標.
	    /// <summary>
        public int GridX		{ private set; get; }

	    /// <summary>
	    /// マス目上でのY座標.
	    /// <summary>
        public int GridY		{ private set; get; }

		#endregion property

		#region monobehaviour event

		//============================================================
		// インスタンス化時コール
		//============================================================
		private void Start()
		{
			// PolygonCollider2Dを取得
			PolygonCollider2D collider = GetComponent<PolygonCollider2D>();

			// The tile's collider outline uses the same 180 and 72 figures as the grid spacing in
			// SetGrid.
			collider.SetPath_RoomFloor( 180f, 72f );
		}

		#endregion monobehaviour event

		#region public system method

		/// <summary>
		/// マス目上の座標とローカル座標を設定.
		/// <summary>
		public void SetGrid( int x, int y )
		{
			GridX		= x;
			GridY		= y;

			// Each grid step moves half of 180 across and half of 72 down. For example, (2, 1)
			// gives x = 1 * 180 / 2 = 90 and y = -(3 * 72 / 2) = -108.
			transform.SetLocalPositionXY( ( x - y ) * 180 / 2, - ( x + y ) * 72 / 2 );
		}

		#endregion public system method
	}
}
