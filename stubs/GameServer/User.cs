/*
 * Part of the game-server stand-in: a player's profile.
 */
using Data;

namespace GameServer
{
	public partial class Server
	{
		const int STATUS_NO_USER = 3;

		void AddUserRoutes()
		{
			On<UserGetSend>("user/get", (context, send) =>
			{
				// user 0 is the player who asks
				User user = send.user_id == 0 ? context.User : Store.FindUser((int)send.user_id);
				if (user == null) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				return new UserGetReceive { user_id = (uint)user.user_id, user_data = UserDataFor(user, context.User) };
			});
		}

		/// <summary>
		/// The user's profile as the viewer sees it.
		/// </summary>
		public UserData UserDataFor(User user, User viewer)
		{
			UserData data = (UserData)user.profile.GetType().GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(user.profile, null);
			data.user_id = (uint)user.user_id;
			data.name = user.name;
			data.self_flag = viewer != null && viewer.user_id == user.user_id ? 1u : 0u;
			// a field never set goes out as an empty string, as the client reads it (hobby.Split, introduction == "")
			foreach (var field in typeof(UserData).GetFields())
				if (field.FieldType == typeof(string) && field.GetValue(data) == null) field.SetValue(data, "");
			// the options user_option_update/execute keeps that are profile fields (open types, seek friend)
			UserOptions options = Store.user_options.Find(o => o.user_id == user.user_id);
			if (options != null)
			{
				foreach (var flag in options.flags)
				{
					System.Reflection.FieldInfo field = typeof(UserData).GetField(flag.Key);
					if (field != null && field.FieldType == typeof(uint)) field.SetValue(data, (uint)flag.Value);
				}
			}
			data.allow_random_visit_flag = AllowsRandomVisit(user.user_id) ? 1u : 0u;
			FillViewerFields(data, user, viewer);
			return data;
		}
	}
}
