/*
 * What the player paid for gems this month, checked against the monthly cap of their age.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("payment/get_history")]
	public class PaymentGetHistoryReceive : BaseReceive
	{
		public uint month_total_price;
	}
	#endregion

	#region  リクエストクラス
	public class PaymentGetHistorySend : BaseSend
	{
	}
	#endregion
}
