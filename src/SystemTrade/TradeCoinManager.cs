/*
 * Fetches the trade coin list from the server and holds the coin counts and one exchange entry for
 * other trade code to read. Reload clears IsLoaded and starts a coroutine that waits until Start
 * has run, then sends the request. The response callback fills StarPieceCount, StarGrainCount and
 * ExchangeData_FromGrain, sets IsLoaded and finally calls onDone.
 */
using System.Collections;
using Data;

namespace SystemTrade
{
	/// <summary>
	/// 取引用コイン管理クラス
	/// </summary>
	public class TradeCoinManager : Common.RequestBehaviour
	{
		//スタープロップの数
		public int StarPieceCount { get; private set; } = -1;
		//スタープロップの素の数
		public int StarGrainCount { get; private set; } = -1;

		/// <summary>
		/// ロード済みか
		/// </summary>
		public bool IsLoaded { get; private set; }
		// 交換情報受信データ
		public Data.SystemTradeGetTradeCoinListReceive ReceiveData { get; private set; }
		// スタープロップの素からの交換情報
		public Data.TradeCoinExchangeData ExchangeData_FromGrain { get; private set; }


		/// <summary>
		/// Start
		/// </summary>
		private void Start()
		{
			IsStart = true;
		}

		/// <summary>
		/// 取引用コイン一覧のリロード
		/// </summary>
		public void Reload(System.Action onDone)
		{
			IsLoaded = false;
			StartCoroutine(_Request(onDone));
		}

		/// <summary>
		/// サーバーに情報をリクエストする
		/// </summary>
		private IEnumerator _Request(System.Action onDone)
		{
			//呼び出し前にStartが必ず呼ばれているとは限らないため、ここで待機させる
			while (!IsStart)
			{
				yield return null;
			}

			var send = new Data.SystemTradeGetTradeCoinListSend();
			var url = Common.StaticManager.URL_SYSTEM_TRADE_GET_TRADE_COIN_LIST;

			_CommonSend<Data.SystemTradeGetTradeCoinListReceive>(send, url, (receive) =>
			{
				IsLoaded = true;

				// Both counts start at -1 and change only when the response holds a matching
				// entry, so -1 means no such coin has been received. A later reload whose list
				// lacks the entry keeps the previous value.
				foreach(var temporaryReceive in receive.trade_coin_list)
				{
					if(temporaryReceive.IsStarPiece() == true)
					{
						StarPieceCount = (int)temporaryReceive.count;
						continue;
					}

					if (temporaryReceive.IsStarGrain() == true)
					{
						StarGrainCount = (int)temporaryReceive.count;
						continue;
					}
				}

				foreach(var temporaryReceive in receive.trade_coin_exchange_rate_list)
				{
					// Only the first entry whose trade_coin_id equals this fixed id is kept.
					if(temporaryReceive.trade_coin_id == "000002" )
					{
						ExchangeData_FromGrain = temporaryReceive;
						break;
					}
				}
				
				// onDone runs only from the response callback, after every field has been updated.
				onDone?.Invoke();
			});
		}
	}
}
