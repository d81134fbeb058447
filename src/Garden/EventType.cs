namespace Garden
{
	/// <summary>
	/// The kind of garden event (event_type): draws on the beach, or crops harvested at the tree.
	/// </summary>
	public enum EventType
	{
		MembersCount = 1,
		Synthesis = 2,
	}
}
