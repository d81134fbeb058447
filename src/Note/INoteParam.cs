namespace Note
{
	/// <summary>
	/// The start parameter of the Note scene (ToNoteSceneParam.data); NoteParam.cs holds the kinds.
	/// </summary>
	public interface INoteParam
	{
		uint UserId { get; }
		NoteTabType Tab { get; }
		NoteBootType BootType { get; }
		bool IsExist();
		void SetDidAddNote<T>(System.Action<T> didLoad) where T : Data.BaseReceive;
		System.Action<T> GetDidAddNote<T>() where T : Data.BaseReceive;
	}
}
