/*
 * Clears the closet note flag when it is set, then fades out and loads the Room scene.
 */
namespace Closet{
	using UnityEngine;

	public class BtnPostClose : MonoBehaviour {

		public void OnClickEvent(){
            if (Common.StaticManager.closetNoteFlag == 1) {
               Common.StaticManager.closetNoteFlag = 0;
            }
			Common.SingletonMonoBehaviour<Common.LoadingManager>.Instance.FadeIn(()=>{Common.CLifeSceneManager.LoadScene("Room");});
		}
	}
}
