namespace Enum
{
	/// <summary>
	/// Closet's Disp*Manager files open namespace Enum (`using Enum;`) and use none of its members;
	/// this keeps the namespace in being. Code outside it names System.Enum in full.
	/// </summary>
	internal static class EnumNamespace
	{
	}
}
