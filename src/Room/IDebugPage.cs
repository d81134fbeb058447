namespace Room
{
	/// <summary>
	/// A page of the debug window: its tab name, and what it draws.
	/// </summary>
	public interface IDebugPage
	{
		string Name { get; }
		void OnGUI();
	}
}
