/*
 * Stand-in for the Android runtime-permission plugin: answers whether the user has granted a
 * permission. The stand-in phone has granted everything the game asks for.
 */
public static class AndroidPermission
{
	public static bool CheckSelfPermission(string permission)
	{
		return true;
	}
}
