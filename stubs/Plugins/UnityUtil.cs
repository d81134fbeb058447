/*
 * Stand-in for the UnityUtil library: NoteControlScript opens its namespace and uses nothing from it.
 */
namespace UnityUtil
{
	internal static class UnityUtilNamespace
	{
	}
}
