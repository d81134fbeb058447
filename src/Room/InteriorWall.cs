namespace Room
{
	/// <summary>
	/// The room's wallpaper (0101).
	/// </summary>
	public class InteriorWall : InteriorSurface
	{
	}
}
