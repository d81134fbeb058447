/*
 * Base for requests. Each new instance gets a fresh random GUID string as its rid.
 */
using MsgPack;
namespace Data
{
	/// <summary>
	/// 送信用
	/// </summary>
	public class BaseSend
	{
		public string rid;

		/// <summary>
		/// sendを作成時時のみ、呼び出してください。（妥協案）
		/// </summary>
		public BaseSend()
		{
			rid = System.Guid.NewGuid().ToString();
		}
	}
}
