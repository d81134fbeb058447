/*
 * Shows a dance tutorial screen from a Resources prefab and destroys it when its close button is
 * pressed.
 */
using UnityEngine;

namespace Room
{
	/// <summary>
	/// ダンスチュートリアルクラス.
	/// <summary>
	public class DanceTutorial : MonoBehaviour
	{
		#region define

		/// <summary>
		/// リソースにあるPrefabのパス.
		/// <summary>
		private const string _PREFAB_PATH		= "Prefabs/Room/DanceTutorial";

		#endregion define

		#region serialize

		/// <summary>
		/// UIButton. (Close)
		/// <summary>
		[SerializeField] private UIButton _closeButton;

		#endregion serialize

		/// <summary>
		/// Start関数.
		/// </summary>
		private void Start()
		{
			// 閉じるボタンのイベント登録
			_closeButton.onClick.Clear();
			// NGUI looks up the handler by its method name, so renaming _OnClickCloseButton breaks
			// closing.
			_closeButton.onClick.Add( new EventDelegate( this, "_OnClickCloseButton" ) );
		}

		/// <summary>
		/// 閉じるボタンクリック.
		/// </summary>
		private void _OnClickCloseButton()
		{
			Destroy( gameObject );
		}

		#region public system method

		/// <summary>
		/// ダンスチュートリアルを表示.
		/// <summary>
		public static DanceTutorial Show()
		{
			// プレハブを取得・生成
			DanceTutorial prefab	= Resources.Load<DanceTutorial>( _PREFAB_PATH );
			// Created without a parent, so it keeps the prefab's own transform.
			DanceTutorial clone		= Instantiate( prefab );

			return clone;
		}

		#endregion public system method
	}
}
