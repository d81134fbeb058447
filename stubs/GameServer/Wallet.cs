/*
 * Part of the game-server stand-in: each player's gems, coins and gacha tickets.
 */
using System.Collections.Generic;
using Data;

namespace GameServer
{
	public class Wallet
	{
		public int user_id;
		public int paid_gem_count;
		public int free_gem_count;
		public int coin_count;
		public List<GachaTicketData> gacha_tickets = new List<GachaTicketData>();
	}

	public partial class Store
	{
		public List<Wallet> wallets = new List<Wallet>();

		/// <summary>
		/// The user's wallet; an empty one the first time.
		/// </summary>
		public Wallet WalletOf(int userId)
		{
			Wallet wallet = wallets.Find(w => w.user_id == userId);
			if (wallet == null)
			{
				wallet = new Wallet { user_id = userId };
				wallets.Add(wallet);
			}
			return wallet;
		}
	}

	public partial class Server
	{
		void AddWalletRoutes()
		{
			On<ShopGetWalletSend>("shop/get_wallet", (context, send) =>
			{
				Wallet wallet = Store.WalletOf(context.User.user_id);
				return new ShopGetWalletReceive
				{
					wallet_data = WalletDataOf(wallet),
					gacha_ticket_wallet_data = new GachaTicketWalletData { gacha_ticket_list = wallet.gacha_tickets.ToArray() },
				};
			});
		}

		public static WalletData WalletDataOf(Wallet wallet)
		{
			return new WalletData
			{
				total_gem_count = (uint)(wallet.paid_gem_count + wallet.free_gem_count),
				paid_gem_count = (uint)wallet.paid_gem_count,
				free_gem_count = (uint)wallet.free_gem_count,
				coin_count = (uint)wallet.coin_count,
			};
		}
	}
}
