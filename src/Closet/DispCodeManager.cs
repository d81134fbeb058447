/*
 * Backs one ComboData slot in the closet, showing a frame, a loading ring and an avatar, and
 * passing clicks to the closet. init stores the closet and must run before any click. Clicks do
 * nothing until avatarLoad is true. After that, mode 1 passes comboData to CodeCall and any other
 * mode hands this slot to CodeDeleteCount. SetDeleteEnabled switches the delete mark and frame
 * sprite together, and ClearDisp resets both.
 */
namespace Closet
{
    using UnityEngine;
    using SmileAvatar;
    using Enum;
	using Common;
	using Data;

    /// <summary>
    /// DispManager
    /// </summary>
    public class DispCodeManager : MonoBehaviour
    {
        private Closet closet;
        public UIDragScrollView uiDragScrollView;
        public GameObject loadingRings;
        public UISprite frame;
		private const string frameName0 = "fra_thum";
		private const string frameName1 = "fra_red";
		public SmileAvatarManager smileAvatarManager;
        public bool avatarLoad;						//アバター読み込みフラグ
		public ComboData comboData;					//プレビューデータ
		public int mode;
		public bool deleteEnable = false;

		/// <summary>
		/// 初期化
		/// </summary>
		public void init(Closet c)
        {
            closet = c;
            avatarLoad = false;
            frame.spriteName = frameName0;
            deleteEnable = false;
            loadingRings.gameObject.SetActive(false);
			// Adds an instance of the common loading ring prefab under loadingRings, which stays
			// hidden until it is switched on.
			NGUITools.AddChild(loadingRings, Resources.Load("Prefabs/Common/LoadingRings") as GameObject);
		}

        /// <summary>
        /// 解放
        /// </summary>
        public void ClearDisp()
        {
            frame.spriteName = frameName0;
			deleteEnable = false;
			loadingRings.gameObject.SetActive(false);
			// The avatar's items are cleared only when one was loaded, and the flag drops back so
			// AvatarLoad will load again.
			if (avatarLoad)
            {
                smileAvatarManager.ItemClear();
                avatarLoad = false;
            }
		}
		
        /// <summary>
        /// アバター読み込み
        /// </summary>
        public void AvatarLoad()
        {
            if(avatarLoad == false)
            {
				smileAvatarManager.ItemLoadAll();
			}
        }

        /// <summary>
        /// コールバック
        /// </summary>
        public void OnClickEvent()
        {
			if (avatarLoad)
            {
                if (mode == 1)
                {
					closet.CodeCall(comboData);
				}
                else
                {
					closet.CodeDeleteCount(this);
                }

			}
        }

        public void SetDeleteEnabled()
        {
            if  (deleteEnable == true )
            {
                frame.spriteName = frameName0;
                deleteEnable = false;
            }
            else    
            {
                frame.spriteName = frameName1;
                deleteEnable = true;
            }
        }
    }
}
