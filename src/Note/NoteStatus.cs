namespace Note
{
	/// <summary>
	/// The screen NoteControlScript (the older flow) shows.
	/// </summary>
	public enum NoteStatus
	{
		Timeline,
		Detail,
		Agree,
		Input,
		Preview,
		Option,
	}

	/// <summary>
	/// What NoteControlScript's input screen writes.
	/// </summary>
	public enum InputMode
	{
		NoteInput,
		NoteUpdate,
		DirectInput,
		DirectUpdate,
		PhotoInput,
		OmikujiInput,
		CommentInput,
		CommentUpdate,
	}

	/// <summary>
	/// The page of NoteControlScript's settings.
	/// </summary>
	public enum OptionStatus
	{
		Top,
		Notice,
		Permit,
		AccessType,
	}

	/// <summary>
	/// The input screen kinds of View_Note_Input.
	/// </summary>
	public enum InputType
	{
		NormalInput,
		NormalUpdate,
		ImageInput,
		ImageUpdate,
		GreetingInput,
		GreetingUpdate,
	}

	/// <summary>
	/// The tabs of another user's note (the tab sprite index).
	/// </summary>
	public enum NoteTimelineType
	{
		UserTimeline = 0,
		GreetingTimeline = 1,
	}
}
