/*
 * Common reply fields. DecryptWWW reads result, and reads message for maintenance or ban, by
 * reflection.
 */
using MsgPack;

namespace Data
{
	/// <summary>
	/// レシーブ用
	/// </summary>
	public class BaseReceive
	{
		public uint result;
		public string message;
		public string sk;
		public string rid;
	}
}
