/// <summary>
/// Chance draws.
/// </summary>
public static class ProbabilityCalclator
{
	/// <summary>
	/// True with the given chance in percent.
	/// </summary>
	public static bool Lottery(int percent)
	{
		return UnityEngine.Random.Range(0, 100) < percent;
	}
}
