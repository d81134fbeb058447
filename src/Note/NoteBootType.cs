namespace Note
{
	/// <summary>
	/// What started the Note scene (INoteParam.BootType).
	/// </summary>
	public enum NoteBootType
	{
		Normal,
		Closet,
		Room,
		Omikuji,
		Diet,
		StepCount,
	}
}
