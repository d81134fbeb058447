/*
 * Six classes describe how a note screen is opened. Each gives a boot type, a payload, whether
 * that payload counts as present, a user id and a starting tab. SetDidAddNote stores the caller's
 * typed completion action inside a wrapper that casts the response to that type with `as`. The
 * action returned by GetDidAddNote casts its argument to the class's receive type and calls that
 * stored wrapper. So SetDidAddNote must run before that action is invoked; otherwise m_didLoad is
 * null and the call throws NullReferenceException.
 */
namespace Note
{
	public class NoteParamCloset : INoteParam
	{
		bool m_flag;
		int m_avatarId;
		
		System.Action<Data.NoteImageUploadExecuteReceive> m_didLoad;
		
		public NoteParamCloset(bool flag, int id)
		{
			// Presence comes from the caller's flag, not from the id, so IsExist can be true for
			// any avatar id, including 0.
			m_flag = flag;
			m_avatarId = id;
		}
		
		public int Data{ get { return m_avatarId; } }
		
		public bool IsExist(){ return m_flag; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.Closet; } }

		public uint UserId{ get { return 0; } }
		
		public NoteTabType Tab{ get { return NoteTabType.Timeline; } }
		
		/// <summary>
		/// The caller's T can differ from the stored receive type. A response that is not a T
		/// reaches didLoad as null rather than throwing.
		/// </summary>
		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			// The action's argument is cast to NoteImageUploadExecuteReceive. Any other receive
			// type is passed on as null.
			return (t)=>{ m_didLoad(t as Data.NoteImageUploadExecuteReceive); };
		}
	}






	public class NoteParamDiet : INoteParam
	{
		Data.DietMemoData m_data;
		
		System.Action<Data.NoteAddExecuteReceive> m_didLoad;
		
		public NoteParamDiet(Data.DietMemoData data)
		{
			m_data = data;
		}
		
		public Data.DietMemoData Data{ get { return m_data; } }
		
		/// <summary>
		/// Presence here means a memo was supplied; a null memo makes IsExist false.
		/// </summary>
		public bool IsExist(){ return m_data != null; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.Diet; } }

		public uint UserId{ get { return 0; } }
		
		public NoteTabType Tab{ get { return NoteTabType.Timeline; } }
		
		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			return (t)=>{ m_didLoad(t as Data.NoteAddExecuteReceive); };
		}
	}

	public class NoteParamOmikuji : INoteParam
	{
		Data.OmikujiData m_data;
		
		System.Action<Data.NoteAddExecuteReceive> m_didLoad;
		
		public NoteParamOmikuji(Data.OmikujiData data)
		{
			m_data = data;
		}
		
		public Data.OmikujiData Data{ get { return m_data; } }
		
		public bool IsExist(){ return m_data != null; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.Omikuji; } }

		public uint UserId{ get { return 0; } }
		
		public NoteTabType Tab{ get { return NoteTabType.Timeline; } }

		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			return (t)=>{ m_didLoad(t as Data.NoteAddExecuteReceive); };
		}
	}

	public class NoteParamRoom : INoteParam
	{
		UnityEngine.Texture2D m_data;
		
		System.Action<Data.NoteImageUploadExecuteReceive> m_didLoad;
		
		public NoteParamRoom(UnityEngine.Texture2D data)
		{
			m_data = data;
		}
		
		public UnityEngine.Texture2D Data{ get { return m_data; } }
		
		/// <summary>
		/// A null texture makes IsExist false.
		/// </summary>
		public bool IsExist(){ return m_data != null; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.Room; } }

		public uint UserId{ get { return 0; } }
		
		public NoteTabType Tab{ get { return NoteTabType.Timeline; } }
		
		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			return (t)=>{ m_didLoad(t as Data.NoteImageUploadExecuteReceive); };
		}
	}

	public class NoteParamStepCount : INoteParam
	{
		Valralix.StepCount.DateAndStepCount m_data;
		
		System.Action<Data.NoteAddExecuteReceive> m_didLoad;
		
		public NoteParamStepCount(Valralix.StepCount.DateAndStepCount data)
		{
			m_data = data;
		}
		
		public Valralix.StepCount.DateAndStepCount Data{ get { return m_data; } }
		
		/// <summary>
		/// Reports a payload for any value passed in, unlike the classes that test their data
		/// against null.
		/// </summary>
		public bool IsExist(){ return true; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.StepCount; } }

		public uint UserId{ get { return 0; } }
		
		public NoteTabType Tab{ get { return NoteTabType.Timeline; } }
		
		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			return (t)=>{ m_didLoad(t as Data.NoteAddExecuteReceive); };
		}
	}

	public class NoteParamUser : INoteParam
	{
		uint m_userId;
		
		NoteTabType m_tab;
		
		System.Action<Data.BaseReceive> m_didLoad;
		
		/// <summary>
		/// Tab defaults to Timeline, which every other class returns as a constant.
		/// </summary>
		public NoteParamUser(uint userId, NoteTabType tab = NoteTabType.Timeline)
		{
			// The signed-in user's own id is stored as 0, the value every other class returns from
			// UserId. For example, with StaticManager.userID equal to 42, new NoteParamUser(42)
			// gives UserId 0 and new NoteParamUser(7) gives 7.
			m_userId = userId == Common.StaticManager.userID ? 0 : userId;
			m_tab = tab;
		}
		
		
		/// <summary>
		/// This class carries no payload, so IsExist is always false.
		/// </summary>
		public bool IsExist(){ return false; }
		
		
		public NoteBootType BootType{ get { return NoteBootType.Normal; } }

		public uint UserId{ get { return m_userId; } }
		
		public NoteTabType Tab{ get { return m_tab; } }
		
		public void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive
		{
			m_didLoad = (res)=>{ didLoad(res as T); };
		}
		
		public System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive
		{
			// The stored wrapper accepts any BaseReceive, but this action casts its argument to
			// NoteAddExecuteReceive, so other receive types arrive at the callback as null.
			return (t)=>{ m_didLoad(t as Data.NoteAddExecuteReceive); };
		}
	}

}
