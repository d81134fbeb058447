namespace Config
{
	/// <summary>
	/// The game's settings namespace; the garden views import it without naming anything in it.
	/// </summary>
	internal static class ConfigNamespace
	{
	}
}
