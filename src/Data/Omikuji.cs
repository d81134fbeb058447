/*
 * Omikuji: today's fortune with the fox NPC (omikuji/get) and the once-a-day draw
 * (omikuji_draw/execute), which may earn coins.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("omikuji/get")]
	public class OmikujiGetReceive : BaseReceive
	{
		public NpcData npc_data;
		public OmikujiData omikuji_data;
		public string speech;
	}

	[Method(RequestMethod.POST), Uri("omikuji_draw/execute")]
	public class OmikujiDrawExecuteReceive : BaseReceive
	{
		public OmikujiData omikuji_data;
		public string speech;
		public CoinGainData coin_gain_data;
	}
	#endregion

	#region  リクエストクラス
	public class OmikujiGetSend : BaseSend
	{
	}

	public class OmikujiDrawExecuteSend : BaseSend
	{
	}
	#endregion
}
