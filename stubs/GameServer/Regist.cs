/*
 * Part of the game-server stand-in: registration (a new owner id and form key, the avatar items to
 * pick from, the new account with its friend code and first room), the avatars of each player,
 * their pictures, and the tutorial's watering of other players' gardens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class RegistForm
	{
		public string owner_id;
		public string form_key;
	}

	public class RegistSet
	{
		public string shop_item_id;
		public string name;
		public List<string> item_ids = new List<string>();
	}

	public class AvatarRecord
	{
		public int user_id;
		public int avatar_id;
		public string name;
		public string tweet;
		public string introduction;
		public List<string> item_ids = new List<string>();
		public ColorData color_data = new ColorData();
		public PositionData position_data = new PositionData();
		public string right_image_filename;
		public string left_image_filename;
	}

	public partial class Store
	{
		public List<ItemData> avatar_items = new List<ItemData>();
		public List<RegistSet> regist_sets = new List<RegistSet>();
		public List<RegistForm> regist_forms = new List<RegistForm>();
		public List<AvatarRecord> avatars = new List<AvatarRecord>();

		public ItemData FindAvatarItem(string itemId)
		{
			return avatar_items.Find(i => i.item_id == itemId);
		}

		public AvatarRecord FindAvatar(int userId, int avatarId)
		{
			return avatars.Find(a => a.user_id == userId && a.avatar_id == avatarId);
		}
	}

	public partial class Server
	{
		const int STATUS_BAD_FORM = 4;
		const int STATUS_NO_SESSION = 5;
		const int TUTORIAL_WATER_CANDIDATES = 10;
		static readonly Random _UidRandom = new Random();

		/// <summary>
		/// A route whose request carries no "crypt" (form fields only).
		/// </summary>
		void OnForm(string path, Func<Context, object> handler)
		{
			_routes[path] = (context, plain) => handler(context);
		}

		void AddRegistRoutes()
		{
			OnForm("regist/index", context =>
			{
				var form = new RegistForm { owner_id = Guid.NewGuid().ToString("N"), form_key = Guid.NewGuid().ToString("N") };
				Store.regist_forms.Add(form);
				Store.Save();
				return new RegistIndexReceive { owner_id = form.owner_id, form_key = form.form_key };
			});

			On<RegistGetItemAvatarListSend>("regist/get_item_avatar_list", (context, send) =>
			{
				if (FindForm(send.owner_id, send.form_key) == null) return Fail(STATUS_BAD_FORM, "登録をはじめからやり直してください。");
				return new RegistGetItemAvatarListReceive
				{
					set_item_list = Store.regist_sets.Select(s => new SetItemData { shop_item_id = s.shop_item_id, name = s.name, item_list = s.item_ids.Select(Store.FindAvatarItem).ToArray() }).ToArray(),
					face_item_list = Store.avatar_items.Where(i => i.category_id == "7000").ToArray(),
				};
			});

			On<RegistDataExecuteSend>("regist_data/execute", (context, send) =>
			{
				RegistForm form = FindForm(send.owner_id, send.form_key);
				if (form == null) return Fail(STATUS_BAD_FORM, "登録をはじめからやり直してください。");
				if (string.IsNullOrEmpty(send.name) || string.IsNullOrEmpty(send.password)) return Fail(STATUS_BAD_FORM, "ニックネームを入力してください。");
				if (send.item_id_list == null || send.item_id_list.Length == 0 || send.item_id_list.Any(id => Store.FindAvatarItem(id) == null)) return Fail(STATUS_BAD_FORM, "アバターのアイテムが正しくありません。");
				var user = new User { user_id = Store.next_user_id++, owner_id = form.owner_id, password = send.password, name = send.name };
				user.profile.beginner_flag = 1;
				// the friend code: four capital letters and the user id, as the seed's codes are
				user.profile.uid = new string(Enumerable.Range(0, 4).Select(i => (char)('A' + _UidRandom.Next(26))).ToArray()) + user.user_id;
				Store.users.Add(user);
				Store.avatars.Add(new AvatarRecord
				{
					user_id = user.user_id, avatar_id = 1, name = send.name, item_ids = send.item_id_list.ToList(),
					color_data = send.color_data ?? new ColorData(), position_data = send.position_data ?? new PositionData(),
				});
				// the first room: the starter room's items, owned and placed, with avatar 1
				Store.rooms.Add(new RoomRecord { user_id = user.user_id, items = Store.starter_room.items.ToList(), avatars = Store.starter_room.avatars.ToList() });
				foreach (ItemData item in Store.starter_room.items) Store.room_owned_items.Add(new RoomOwnedItem { user_id = user.user_id, item_id = item.item_id, count = 1, created = Now });
				Store.regist_forms.Remove(form);
				Store.Save();
				context.StartSession(user);
				return new RegistDataExecuteReceive();
			});

			OnForm("avatar_image_upload/execute", context =>
			{
				AvatarRecord avatar = context.User == null ? null : Store.FindAvatar(context.User.user_id, 1);
				if (avatar == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				byte[] left = Picture(context, "left"), right = Picture(context, "right");
				if (left == null || right == null) return Fail(STATUS_BAD_FORM, "画像が送られていません。");
				Keep(avatar.left_image_filename = context.User.user_id + "_left.png", left);
				Keep(avatar.right_image_filename = context.User.user_id + "_right.png", right);
				context.User.profile.left_image_filename = avatar.left_image_filename;
				context.User.profile.right_image_filename = avatar.right_image_filename;
				Store.Save();
				return new AvatarImageUploadExecuteReceive();
			});

			On<AvatarGetSend>("avatar/get", (context, send) =>
			{
				// user 0 is the player who asks
				int userId = send.user_id == 0 && context.User != null ? context.User.user_id : (int)send.user_id;
				AvatarRecord avatar = Store.FindAvatar(userId, (int)send.avatar_id);
				if (avatar == null) return Fail(STATUS_NO_USER, "アバターが見つかりません。");
				return new AvatarGetReceive
				{
					user_id = (uint)userId, avatar_id = send.avatar_id,
					avatar_data = new AvatarData
					{
						avatar_id = send.avatar_id, name = avatar.name, tweet = avatar.tweet, introduction = avatar.introduction,
						item_list = avatar.item_ids.Select(Store.FindAvatarItem).Where(i => i != null).ToArray(),
						color_data = avatar.color_data, position_data = avatar.position_data,
					},
				};
			});

			On<TutorialGardenGetWaterCandidateListSend>("tutorial_garden/get_water_candidate_list", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				return new TutorialGardenGetWaterCandidateListReceive
				{
					user_image_list = WaterCandidates(context.User).Select(a => new UserImageData { user_id = (uint)a.user_id, right_image_filename = a.right_image_filename }).ToArray(),
				};
			});

			On<TutorialGardenBatchWaterExecuteSend>("tutorial_garden_batch_water/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				List<int> candidates = WaterCandidates(context.User).Select(a => a.user_id).ToList();
				if (send.user_id_list == null || send.user_id_list.Length == 0 || send.user_id_list.Any(id => !candidates.Contains((int)id))) return Fail(STATUS_BAD_FORM, "水やりできないユーザーが含まれています。");
				foreach (uint id in send.user_id_list) Store.waters.Add(new PairRecord { user_id = context.User.user_id, target_user_id = (int)id, created = Now });
				Store.Save();
				return new TutorialGardenBatchWaterExecuteReceive { quest_id = "" };
			});
		}

		RegistForm FindForm(string ownerId, string formKey)
		{
			return Store.regist_forms.Find(f => f.owner_id == ownerId && f.form_key == formKey);
		}

		/// <summary>
		/// Other players whose avatar has a picture and whose garden the player has not watered yet.
		/// </summary>
		IEnumerable<AvatarRecord> WaterCandidates(User user)
		{
			return Store.avatars.Where(a => a.avatar_id == 1 && a.user_id != user.user_id && !string.IsNullOrEmpty(a.right_image_filename)
				&& !Store.waters.Any(w => w.user_id == user.user_id && w.target_user_id == a.user_id)).Take(TUTORIAL_WATER_CANDIDATES);
		}
	}
}
