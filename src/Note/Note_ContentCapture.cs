/*
 * Renders a note's attachment to a cropped thumbnail texture. A Create overload builds the capture
 * prefab and places a subject: either a generated view (an omikuji result, diet memo or step-count
 * view, chosen by SwitchType) or a given sprite. Init then positions the subject and the logo in
 * front of a dedicated camera and starts the capture coroutine. The coroutine renders once into a
 * temporary 1024-square texture, copies a centred crop, and hands it to the callback with the text
 * and post type. It then destroys the subject and disposes the capture object, unless debug
 * display is on.
 */
using UnityEngine;
using Common;
using System;
using System.Collections;
using Valralix.StepCount;
using Diet;
using Omikuji;

namespace Note
{
	public class Note_ContentCapture : ViewBase
	{
		public static Note_ContentCapture SharedInstance { get; private set; }
		GameObject m_subject;
		UISprite m_logo;
		Vector3 m_logoPos;
		float m_screenScale;
		Camera m_camera;
		UIRoot m_root;
		Vector3 m_objPos;
		Vector3 m_objSize;
		bool m_bSprite;
		int m_subjectType;
		readonly int TMP_SIZE = 1024;
		readonly int BASE_WIDTH = 640;
		readonly int BASE_HEIGHT = 1136;
		readonly float POS_TIMES = 1.5f;
		readonly int SIZE_X_CONTENT = 520;
		readonly int SIZE_X_SPRITE = 512;
		readonly int SIZE_Y = 400;
		bool m_debug;
		UI2DSprite m_debugSprite;

		public static Note_ContentCapture Create (Data.NoteData data, string text, Action<Texture2D, string, int> didCreated)
		{
			var createObj = GameObjectEx.LoadAndCreateObject ("Prefabs/Note/Note_ContentCapture");
			var script = createObj.GetComponent<Note_ContentCapture>();
			// The subject, logo position and post type must be set before Init, because Init's
			// SetTransform places m_subject.
			script.SwitchType(data);
			script.Init(text, didCreated);
			return script;
		}

		public static Note_ContentCapture Create (Sprite sp, string text, Action<Texture2D, string, int> didCreated)
		{
			var createObj = GameObjectEx.LoadAndCreateObject ("Prefabs/Note/Note_ContentCapture");
			var script = createObj.GetComponent<Note_ContentCapture>();
			script.CreateTexture(text, sp);
			script.Init(text, didCreated);
			return script;
		}

		void Init (string text, Action<Texture2D, string, int> didCreated)
		{
			m_camera = GetScript<Camera>("CameraThumbnail");
			m_root = GetComponent<UIRoot>();
			m_logo = GetScript<UISprite>("Logo");
			// The logo is the room variant when the text contains NoteDefine.TEXT_SNS_ROOM and the
			// avatar variant otherwise.
			m_logo.spriteName = text.Contains(NoteDefine.TEXT_SNS_ROOM) ? "img_rogo_room" : "img_rogo_avatar";
			m_debugSprite = GetComponentInChildren<UI2DSprite>(true);
			m_debugSprite.gameObject.SetActive(m_debug);
			// For example, an active height of 1136 gives a scale of 1, which puts the camera and
			// subject at x 960 and scales the subject by 1136/1024, about 1.11.
			m_screenScale = (float)m_root.activeHeight / BASE_HEIGHT;
			m_objPos = new Vector3(BASE_WIDTH * m_screenScale * POS_TIMES, 0, 0);
			m_camera.transform.localPosition = m_objPos;
			float _s = BASE_HEIGHT / (float)TMP_SIZE * m_screenScale;
			m_objSize = new Vector3(_s, _s, 1);
			SetTransform ();
			StartCoroutine(CreateTexture(text, didCreated));
		}

		void SwitchType (Data.NoteData data)
		{
			// The fields are checked in this order and the first non-null one wins; if all three
			// are null, m_subject is never assigned.
			if (data.omikuji_data != null) 
			{
				CreateOmikuji(data.omikuji_data);
			}
			else if (data.diet_memo_data != null) 
			{
				CreateDiet(data.diet_memo_data);
			}
			else if (data.pedometer_daily_data != null) 
			{
				CreatePedometer(data.pedometer_daily_data);
			}
		}

		void SetTransform ()
		{
			m_subject.transform.parent = transform;
			m_subject.transform.localScale = m_objSize;
			m_subject.transform.localPosition = m_objPos;
			// The logo becomes a child of the subject, so it scales and moves with it.
			m_logo.transform.parent = m_subject.transform;
			m_logo.transform.localScale = Vector3.one;
			m_logo.transform.localPosition = m_logoPos;
		}

		void CreateOmikuji (Data.OmikujiData data)
		{
			m_subject = GameObjectEx.LoadAndCreateObject ("Prefabs/Omikuji/View_Omikuji_Result");
			var script = m_subject.GetComponent<Omikuji.View_Omikuji_Result>();
			script.Init(data);
			m_logoPos = new Vector3(176f, 178f, 0);
			m_subjectType = NoteDefine.SNS_POST_TYPE_OMIKUJI;
		}

		void CreateDiet (Data.DietMemoData data)
		{
			m_subject = GameObjectEx.LoadAndCreateObject ("Prefabs/Diet/ListItem_Diet_Memo");
			var script = m_subject.GetComponent<Diet.ListItem_Diet_Memo>();
			script.Init(data, Diet.DispMode.Note, null, null);
			m_logoPos = new Vector3(176f, 178f, 0);
			m_subjectType = NoteDefine.SNS_POST_TYPE_DIET;
		}

		void CreatePedometer (Data.DailyData data)
		{
			m_subject = GameObjectEx.LoadAndCreateObject ("Prefabs/StepCount/View_StepCount_Note");
			var script = m_subject.GetComponent<StepCount.ListItem_StepCount_History>();
			var _d = new DateAndStepCount();
			_d.date = Common.UnixAndDateTimeExtention.StrIdToDateTime(data.date_id);
			// The step and coin counts are cast to int.
			_d.step = (int)data.step_count;_d.coin = (int)data.coin_count;
			script.Init(_d,true);
			m_logoPos = new Vector3(176f, 178f, 0);
			m_subjectType = NoteDefine.SNS_POST_TYPE_STEPCOUNT;
		}

		void CreateTexture (string text, Sprite sp)
		{
			m_bSprite = true;
			var sprite = GetScript<UI2DSprite>("ImageSprite");
			sprite.sprite2D = sp;
			sprite.MakePixelPerfect();
			m_subject = sprite.gameObject;
			m_logoPos = new Vector3(178f, -180f, 0);
			// The post type follows the same room-text check that picks the logo.
			m_subjectType = text.Contains(NoteDefine.TEXT_SNS_ROOM) ? NoteDefine.SNS_POST_TYPE_ROOM : NoteDefine.SNS_POST_TYPE_AVATAR;
		}

		IEnumerator CreateTexture (string text, Action<Texture2D, string, int> didCreated)
		{
			m_camera.gameObject.SetActive(true);
			// Waits one frame after turning on the camera so the placed objects get an update
			// before the render.
			yield return null;
			RenderTexture rt = RenderTexture.GetTemporary(TMP_SIZE, TMP_SIZE);
			Texture2D tex = new Texture2D(TMP_SIZE, TMP_SIZE, TextureFormat.RGB24, false);
			m_camera.targetTexture = rt;
			m_camera.Render ();
			// ReadPixels reads from the active render texture, so the camera's target is made
			// active first.
			RenderTexture.active = rt;
			tex.ReadPixels (new Rect (0, 0, TMP_SIZE, TMP_SIZE), 0, 0);
			tex.Apply ();
			var size_x = m_bSprite ? SIZE_X_SPRITE : SIZE_X_CONTENT;
			var cut = new Texture2D(size_x, SIZE_Y, TextureFormat.RGB24, false);
			// Crops the centre: a 520x400 content crop starts at (252, 312), and a 512-wide sprite
			// crop starts at (256, 312).
			cut.SetPixels(tex.GetPixels((TMP_SIZE - size_x)/2, (TMP_SIZE - SIZE_Y)/2, size_x, SIZE_Y));
			cut.Apply();
			// Only the full-size texture is destroyed here; the crop goes to didCreated.
			Destroy(tex);
			didCreated(cut, text, m_subjectType);
			if(m_debug)
			{
				m_debugSprite.sprite2D = Sprite.Create(cut, new Rect(0, 0, cut.width, cut.height), Vector2.zero);
				m_debugSprite.MakePixelPerfect();
			}
			// Resets the active texture and the camera target and returns the temporary texture.
			RenderTexture.active = null;
			m_camera.targetTexture = null;
			RenderTexture.ReleaseTemporary(rt);
			m_camera.gameObject.SetActive(false);
			// In debug mode the subject stays and the crop is shown in the debug sprite; otherwise
			// the subject is destroyed and Dispose runs one frame later.
			if(!m_debug)
			{
				Destroy(m_subject);
				yield return null;
				Dispose();
			}
			
		}
	}
}
