/*
 * Reply to the coin-to-item trade; it holds nothing beyond BaseReceive.
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("system_trade_exchange_coin_to_item/execute")]
	public class SystemTradeExchangeCoinToItemExecuteReceive : BaseReceive
	{
	}
}
