namespace Data
{
	/// <summary>
	/// One memo of the calorie checker (a Note can be started from it); its fields come with the Diet screens.
	/// </summary>
	public class DietMemoData
	{
	}
}
