namespace RoomLayout
{
	/// <summary>
	/// Which grid an edited object lies on (only objects on the same one can overlap).
	/// </summary>
	public enum EditDataLayer { None, NonGrid, Grid_Wall, Grid_Mat, Grid_Floor }

	/// <summary>
	/// Why a layout can or can't be saved.
	/// </summary>
	public enum EditSavingResult { Success, Error_DoorNotFound, Error_NoteNotFound, Error_AvatarNotFound }

	/// <summary>
	/// What the combo list is opened for.
	/// </summary>
	public enum FooterComboViewMode { Load, Delete }
}
