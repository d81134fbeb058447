namespace Garden
{
	/// <summary>
	/// How the Garden scene opens: plainly, or showing the named animal
	/// (StaticManager.gardenBoot, set by the screens that lead back to the garden).
	/// </summary>
	public enum BootMode
	{
		Default,
		Inarin,
		Jimuusa,
		Louie,
		Meeko,
		Mikeo,
		Mirco,
		Zenichi,
	}
}
