using System;

/// <summary>
/// The game's clock: Now, and Today as its date.
/// </summary>
public class GameTime
{
	private static readonly GameTime _sharedInstance = new GameTime();

	public static GameTime SharedInstance
	{
		get { return _sharedInstance; }
	}

	public DateTime Now
	{
		get { return DateTime.Now; }
	}

	public DateTime Today
	{
		get { return Now.Date; }
	}
}
