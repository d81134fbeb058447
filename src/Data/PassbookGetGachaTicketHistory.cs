/*
 * Same shape as the gem history call, except the reply's balance is a GachaTicketWalletData named
 * gacha_ticket_wallet_data.
 */
using MsgPack;

namespace Data
{
	#region レスポンスクラス
	public class PassbookGetGachaTicketHistoryReceive : BaseReceive
	{
		public HistoryData[] payment_history_list;
		public HistoryData[] in_history_list;
		public HistoryData[] out_history_list;

		public GachaTicketWalletData gacha_ticket_wallet_data;
	}
	#endregion

	#region  リクエストクラス
	public class PassbookGetGachaTicketHistorySend : BaseSend
	{
	}
	#endregion
}
