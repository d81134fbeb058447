namespace Bonus
{
	/// <summary>
	/// Where the login bonus is shown: after login (Home, one's own Room) or from Option's history.
	/// </summary>
	public enum ShowIn
	{
		Home,
		Option,
	}
}
