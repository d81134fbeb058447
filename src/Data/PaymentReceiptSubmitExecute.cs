/*
 * Hands the store's receipt of a paid purchase to the server, which adds the gems.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("payment_receipt_submit/execute")]
	public class PaymentReceiptSubmitExecuteReceive : BaseReceive
	{
		public WalletData wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class PaymentReceiptSubmitExecuteSend : BaseSend
	{
		public string product_id;
		public string receipt;
	}
	#endregion
}
