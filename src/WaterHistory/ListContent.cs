using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Data;

namespace WaterHistory
{
	public class ListContent : MonoBehaviour {

		public WaterHistory waterHistory;
		GameObject loadingRings;

		public GameObject	spriteLineUp;
		public UILabel		labelDate;
		public UILabel		labelName;
		public UI2DSprite	spriteThumbnail;
		public GameObject	spriteWater;
		public GameObject	spriteFriend;
		public GameObject	spriteNew;

		public UIDragScrollView dragScrollView;
		public UIDragScrollView dragScrollView1;
		public UIDragScrollView dragScrollView2;

		public uint userId = 0;
		public string userName = null;

		public uint interactFlag = 0;
		public uint friendFlag = 0;

		public CommonButton btnWater;

		void Start ()
		{

		}


		IEnumerator route = null;
		WWW www = null;

		void OnEnable() {
			if (route != null)
				StartCoroutine(this.ReTry());
		}

		IEnumerator ReTry() {
			yield return www;
			// Resumes the stored iterator from where it stopped rather than restarting it from the
			// beginning.
			StartCoroutine(route);
		}

		private void OnDestroy(){
			if (route != null) {
				if (www != null) {
					www.Dispose ();		// 通信終了時にリソース開放
				}
			}
		}

		public void InitContent(Data.WaterHistoryData data)
		{
			route = LoadDisp (data.user_data.right_image_filename);
			StartCoroutine (route);

			// Elapsed seconds pick the unit; for example, 150 gives Floor(150/60) = 2 and so
			// "2分前", and 7200 gives "2時間前".
			if (data.elapsed < 60) {
				labelDate.text = "\u6570\u79d2\u524d";					// 数秒前
			}else if(data.elapsed < 3600){
				labelDate.text = Mathf.Floor((float)(data.elapsed/60)).ToString() + "\u5206\u524d";;					// XX分前
			}else if(data.elapsed < 86400){
				labelDate.text = Mathf.Floor((float)(data.elapsed/3600)).ToString() + "\u6642\u9593\u524d";		// XX時間前
			}else {
				labelDate.text = Mathf.Floor((float)(data.elapsed/86400)).ToString() + "\u65e5\u524d";				// XX日前
			}

			// created is Unix seconds; the label turns EB5F5F when created and created + elapsed
			// fall on the same local calendar day.
			DateTime creatDate = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( data.created ).ToLocalTime();
			DateTime lastDate = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( data.created + data.elapsed ).ToLocalTime();
			var creatDateText = creatDate.ToString("yyyy.MM.dd"); 
			var lastDateText = lastDate.ToString("yyyy.MM.dd"); 
			if(creatDateText == lastDateText){
				labelDate.color = StringExt.ToColor("EB5F5F");
			}

			// The name goes to both the label and the public userName field.
			labelName.text = userName = data.user_data.name;

			interactFlag = data.interact_flag;
			if(data.interact_flag == 1){
				spriteWater.SetActive(true);
			}else{
				spriteWater.SetActive(false);
			}

			friendFlag = data.user_data.friend_flag;
			if(data.user_data.friend_flag == 1){
				spriteFriend.SetActive(true);
			}else{
				spriteFriend.SetActive(false);
			}

			// Only an available_flag of 1 enables the water button; any other value disables it.
			if(data.available_flag == 1){
				btnWater.isEnabled = true;
			}else{
				btnWater.isEnabled = false;
			}

			if(data.new_flag == 1){
				spriteNew.SetActive(true);
			}else{
				spriteNew.SetActive(false);
			}

			userId = data.user_id;
		}

		IEnumerator LoadDisp(string filename)
		{
			// The rings are hidden after the download whether or not it succeeded.
			loadingRings = NGUITools.AddChild( spriteThumbnail.gameObject, Resources.Load("Prefabs/Common/LoadingRings") as GameObject );
			while (!Caching.ready)
				yield return null;
		
		    // The using block disposes the request when it ends, though the www field still holds
		    // the disposed object afterwards.
		    using (www = new WWW(StaticManager.GetAvatarImageURL(filename, 1)))
		    {
		        while (!www.isDone)
		        {
		            yield return www;
		        }

		        if (www.error == null)
		        {					
			        spriteThumbnail.autoResizeBoxCollider = false;
			        Texture2D tex = www.texture;
			        // The sprite spans the whole texture with a centred pivot; it is then shown
			        // pixel-perfect at depth 2 and scaled to 0.7692.
			        spriteThumbnail.sprite2D = Sprite.Create (tex,new Rect(0,0,tex.width,tex.height), new Vector2(0.5f, 0.5f));
			        spriteThumbnail.MakePixelPerfect();
			        spriteThumbnail.depth = 2; // NGUIにするとカメラ画像が後ろに
					spriteThumbnail.transform.SetLocalScaleXY(0.7692f,0.7692f);

		        } else {
		            Debug.Log(www.error);
		        }
		        loadingRings.SetActive(false);
		    }

		}

		/// <summary>
		/// 訪問ボタンを押す処理
		/// </summary>
		public void OnClickVisit() {

			// The target user id is stored in StaticManager before the fade and the Room scene
			// load.
			StaticManager.roomUserId = userId;

			LoadingManager.Instance.FadeIn(() => {
				CLifeSceneManager.LoadScene("Room");
			});
		}

		public void OnClickThumbnail() {
			Profile.ProfileAvatar.Show(userId, 50, -4f);
		}

		/// <summary>
		/// 「しょくぶつをみずでそだてる」ボタンを押す処理
		/// </summary>
		public void OnClickWater()
		{
		    // Passes this row itself to the owning WaterHistory.
		    waterHistory.GardenWaterExecute(this);
		}
	}
}
