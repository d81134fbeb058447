/*
 * Draws with gacha tickets by ticket_gacha_id; the reply lists the items won but, unlike the gem
 * draw, no wallet.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("ticket_gacha_purchase/execute")]
	public class TicketGachaPurchaseExecuteReceive : BaseReceive
	{
		public WinItemData[] win_item_list;
	}
	#endregion

	#region  リクエストクラス
	public class TicketGachaPurchaseExecuteSend : BaseSend
	{
		public string ticket_gacha_id;
	}
	#endregion
}
