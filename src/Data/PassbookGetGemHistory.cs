/*
 * Request with only rid. The reply returns payment, in and out HistoryData lists along with
 * WalletData.
 */
using MsgPack;

namespace Data
{
	#region レスポンスクラス
	public class PassbookGetGemHistoryReceive : BaseReceive
	{
		public HistoryData[] payment_history_list;
		public HistoryData[] in_history_list;
		public HistoryData[] out_history_list;

		public WalletData wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class PassbookGetGemHistorySend : BaseSend
	{
	}
	#endregion
}
