/*
 * Renders two PNG snapshots of the avatar and uploads them together. InitData must run first: it
 * stores the camera, avatar manager and host behaviour, and places the camera off to the side.
 * CreateThumbnail clones the avatar next to the camera and starts a coroutine that renders and
 * crops one image. The first pass stores it as the left image, swaps motions, re-clones and reruns
 * itself; the second pass sends both images and reports back through mOnDone or an error popup.
 */
using UnityEngine;
using System.Collections;

namespace Regist {
	public class RegistAvatarThumbnail {
		private MonoBehaviour					monoBehaviour			= null;
		private Camera							cameraThumbnail			= null;
		private SmileAvatar.SmileAvatarManager	smileAvatarManager		= null;
		private GameObject						tmpThumbnailObject		= null;
		private byte[]							thumbnailTmp			= null;
		private float							screenScale				= 0.0f;

		private const int       BASE_WIDTH      = 640;
		private const int       BASE_HEIGHT     = 1136;
		private const int       AVATAR_WIDTH    = 270;
		private const int       AVATAR_HEIGHT   = 360;
		private const float     AVATAR_Y_POSITION = 44f;

		public FinishedDelegate mOnDone = null;
		
		public delegate void	FinishedDelegate();

		public RegistAvatarThumbnail(){
		}

		public void InitData(Camera c, SmileAvatar.SmileAvatarManager s, MonoBehaviour mono){
			cameraThumbnail			= c;
			smileAvatarManager		= s;
			monoBehaviour			= mono;
			// Scale is taken against a 1136-high base: activeHeight 1136 gives 1.0, so the camera
			// sits at x = 640 + 320 = 960.
			screenScale				= (float)mono.gameObject.GetComponent<UIRoot>().activeHeight / (float)BASE_HEIGHT;
			cameraThumbnail.transform.localPosition = new Vector3((float)BASE_WIDTH * screenScale + (float)BASE_WIDTH * screenScale / 2.0f, 0f, 0f);
		}

		public void CreateThumbnail(){
			smileAvatarManager.MotionChange(0, 0);
			SetTmpThumbnailObject();
			// Clearing this makes the next coroutine pass the first, left-image pass.
			thumbnailTmp = null;
			cameraThumbnail.gameObject.SetActive(true);
			monoBehaviour.StartCoroutine(CreateThumbnailStart());
		}
		
		private void SetTmpThumbnailObject(){
			tmpThumbnailObject = NGUITools.AddChild(monoBehaviour.gameObject, smileAvatarManager.gameObject);
			tmpThumbnailObject.transform.localScale = new Vector3(1.109375f * screenScale, 1.109375f * screenScale, 1f);
			// The clone is placed at the same x as the camera so that the camera frames it.
			tmpThumbnailObject.transform.localPosition = new Vector3((float)BASE_WIDTH * screenScale + (float)BASE_WIDTH * screenScale / 2.0f, 0f, 0f);
		}

		private IEnumerator CreateThumbnailStart() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			RenderTexture rt	= RenderTexture.GetTemporary(1024, 1024);
			Texture2D tex		= new Texture2D(1024, 1024, TextureFormat.RGB24, false);

			cameraThumbnail.targetTexture	= rt;
			cameraThumbnail.Render();

			// ReadPixels copies from the active render texture, so rt must be active here.
			RenderTexture.active = rt;
			tex.ReadPixels(new Rect(0, 0, 1024, 1024), 0, 0);
			tex.Apply();

			Texture2D cut = new Texture2D(512, 512, TextureFormat.RGB24, false);
			// Crops the 512x512 block starting at (377, 468) out of the 1024x1024 render.
			cut.SetPixels(tex.GetPixels(377, 468, 512, 512));
			cut.Apply();

			cameraThumbnail.targetTexture	= null;
			RenderTexture.active			= null;
			// The camera target and the active texture are reset before the temporary texture is
			// released.
			RenderTexture.ReleaseTemporary(rt);
			 
			byte[] data = cut.EncodeToPNG();

			Object.Destroy(tex);
			Object.Destroy(cut);

			if(thumbnailTmp == null){
				//leftのデータを格納
				thumbnailTmp = data;
				//オブジェクの削除
				Object.Destroy(tmpThumbnailObject);
				smileAvatarManager.MotionChange(0, 1);
				SetTmpThumbnailObject();
				smileAvatarManager.MotionChange(0, 0);
				// Reruns this coroutine; thumbnailTmp is now set, so that pass takes the upload
				// branch.
				monoBehaviour.StartCoroutine(CreateThumbnailStart());
			}
			else{
				// オブジェクトの削除
				Object.Destroy(tmpThumbnailObject);
				cameraThumbnail.gameObject.SetActive(false);
	
				//REST通信実行
				Common.WWWClient request = new Common.WWWClient(monoBehaviour, Common.StaticManager.URL_AVATAR_IMAGE_UPLOAD_EXECUTE, false);
				request.AddData("verify_code", Common.WWWEncryption.EncryptSSK());
				request.AddBinaryData("left", thumbnailTmp, "left.png", "image/png");
				request.AddBinaryData("right", data, "right.png", "image/png");
				request.OnDone = new Common.WWWClient.FinishedDelegate(AvatarImageUploadOnDOne);
				request.Request();
			}
		}

		public void AvatarImageUploadOnDOne(WWW www) {
			Data.AvatarImageUploadExecuteReceive root = Common.WWWEncryption.DecryptWWW<Data.AvatarImageUploadExecuteReceive> (www.text, true);
			// On failure the popup's OK loads the Title scene, and mOnDone is not called.
			if (root.result == Common.StaticManager.WWW_STATUS_SUCCESS) {
				if(mOnDone != null)
					mOnDone();
			} else {
				//エラーポップアップ
				Common.Popup popup = Common.Popup.Show(root.message, Common.PopupType.OK, 100, -5);
				popup.OnClickOk += () => {
					Common.CLifeSceneManager.LoadScene("Title");
				};
			}
		}
	}
}
