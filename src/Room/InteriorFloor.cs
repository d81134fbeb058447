namespace Room
{
	/// <summary>
	/// The room's floor (0102).
	/// </summary>
	public class InteriorFloor : InteriorSurface
	{
	}
}
