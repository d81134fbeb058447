/*
 * Part of the game-server stand-in: login and account transfer.
 */
using Data;

namespace GameServer
{
	public partial class Server
	{
		const int STATUS_NOT_FOUND = 2;

		void AddAccountRoutes()
		{
			On<LoginExecuteSend>("login/execute", (context, send) =>
			{
				User user = Store.users.Find(u => u.owner_id == send.owner_id && u.password == send.password);
				if (user == null)
				{
					return Fail(STATUS_NOT_FOUND, "ユーザー情報が見つかりませんでした。");
				}
				context.StartSession(user);
				// the account's age and the days it logged in on (Option's login info)
				uint now = (uint)System.DateTimeOffset.Now.ToUnixTimeSeconds();
				if (user.profile.created == 0) user.profile.created = now;
				if (user.last_login == 0 || System.DateTimeOffset.FromUnixTimeSeconds(user.last_login).LocalDateTime.Date != System.DateTime.Today) user.profile.login_count++;
				user.last_login = now;
				user.profile.elapsed_days = (uint)(System.DateTime.Today - System.DateTimeOffset.FromUnixTimeSeconds(user.profile.created).LocalDateTime.Date).TotalDays + 1;
				Store.Save();
				return new LoginExecuteReceive { user_id = (uint)user.user_id, timeout = 60, asset_timeout = 60, asset_retry = 3 };
			});

			On<UserTransferExecuteSend>("user_transfer/execute", (context, send) =>
			{
				User user = Store.users.Find(u => u.transfer_code != null && u.transfer_code == send.transfer_code && u.transfer_password == send.transfer_password);
				if (user == null)
				{
					return Fail(STATUS_NOT_FOUND, "引き継ぎコードまたはパスワードが正しくありません。");
				}
				return new UserTransferExecuteReceive { owner_id = user.owner_id, password = user.password };
			});
		}
	}
}
