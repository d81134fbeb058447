namespace Regist
{
	/// <summary>
	/// The registration pages, in the order NextButtonOnClick and BackButtonOnClick step through them.
	/// </summary>
	public enum PanelType
	{
		Opening,
		Welcome,
		MakeAvatar,
		Terms,
		NameInput,
		Complete,
		Water,
	}
}
