/*
 * Part of the game-server stand-in: the closet. The avatar items each player owns (how many, and
 * when the last one came), the outfits saved on the player's avatars, and saved coordinates.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using LitJson;

namespace GameServer
{
	public class OwnedAvatarItem
	{
		public int user_id;
		public string item_id;
		public int count;
		/// <summary>Unix seconds when the player last got one.</summary>
		public int created;
	}

	public class AvatarCombo
	{
		public int user_id;
		public int combo_id;
		public List<string> item_ids = new List<string>();
		public ColorData color_data = new ColorData();
		public PositionData position_data = new PositionData();
	}

	public partial class Store
	{
		public List<OwnedAvatarItem> owned_avatar_items = new List<OwnedAvatarItem>();
		public List<AvatarCombo> avatar_combos = new List<AvatarCombo>();
		public int next_combo_id = 1;

		/// <summary>
		/// The player's avatar items by id: the owned records, and whatever an avatar wears without
		/// one (the registration outfit) counts as one.
		/// </summary>
		public Dictionary<string, OwnedAvatarItem> OwnedAvatarItems(int userId)
		{
			var owned = owned_avatar_items.Where(o => o.user_id == userId).ToDictionary(o => o.item_id);
			foreach (string id in avatars.Where(a => a.user_id == userId).SelectMany(a => a.item_ids))
			{
				if (!owned.ContainsKey(id)) owned[id] = new OwnedAvatarItem { user_id = userId, item_id = id, count = 1 };
			}
			return owned;
		}
	}

	public partial class Server
	{
		void AddClosetRoutes()
		{
			On<ItemAvatarGetMasterListSend>("item_avatar/get_master_list", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				var owned = Store.OwnedAvatarItems(context.User.user_id);
				return new ItemAvatarGetMasterListReceive { item_list = (send.item_id_list ?? new string[0]).Select(id => OwnedItem(id, owned)).Where(i => i != null).ToArray() };
			});

			On<ItemAvatarGetListBySubcategorySend>("item_avatar/get_list_by_subcategory", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				var owned = Store.OwnedAvatarItems(context.User.user_id);
				var items = owned.Keys.Select(id => OwnedItem(id, owned)).Where(i => i != null && i.subcategory_id == send.subcategory_id);
				items = send.sort_direction == "asc" ? items.OrderBy(i => i.max_created).ThenBy(i => i.item_id) : items.OrderByDescending(i => i.max_created).ThenByDescending(i => i.item_id);
				List<ItemData> all = items.ToList();
				return new ItemAvatarGetListBySubcategoryReceive
				{
					user_id = (uint)context.User.user_id, subcategory_id = send.subcategory_id, from = send.from, count = send.count,
					item_list = all.Skip((int)send.from).Take((int)send.count).ToArray(), total_item_count = (uint)all.Count,
				};
			});

			On<AvatarItemBatchSaveExecuteSend>("avatar_item_batch_save/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				int userId = context.User.user_id;
				if (send.avatar_list == null || send.avatar_list.Length == 0) return Fail(STATUS_BAD_FORM, "保存するアバターがありません。");
				if (send.avatar_list.Any(a => Store.FindAvatar(userId, (int)a.avatar_id) == null)) return Fail(STATUS_NO_USER, "アバターが見つかりません。");
				var owned = Store.OwnedAvatarItems(userId);
				// an item may be worn by as many avatars as the player has copies of it
				var worn = send.avatar_list.SelectMany(a => (a.item_id_list ?? new string[0]).Distinct()).GroupBy(id => id);
				if (worn.Any(g => !owned.ContainsKey(g.Key) || g.Count() > owned[g.Key].count)) return Fail(STATUS_BAD_FORM, "持っていないアイテムが含まれています。");
				foreach (AvatarData data in send.avatar_list)
				{
					AvatarRecord avatar = Store.FindAvatar(userId, (int)data.avatar_id);
					avatar.item_ids = data.item_id_list.ToList();
					avatar.color_data = data.color_data ?? avatar.color_data;
					avatar.position_data = data.position_data ?? avatar.position_data;
				}
				Store.Save();
				return new AvatarItemBatchSaveExecuteReceive();
			});

			On<AvatarComboSaveExecuteSend>("avatar_combo_save/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				var owned = Store.OwnedAvatarItems(context.User.user_id);
				if (send.item_id_list == null || send.item_id_list.Length == 0 || send.item_id_list.Any(id => !owned.ContainsKey(id))) return Fail(STATUS_BAD_FORM, "持っていないアイテムが含まれています。");
				Store.avatar_combos.Add(new AvatarCombo
				{
					user_id = context.User.user_id, combo_id = Store.next_combo_id++, item_ids = send.item_id_list.ToList(),
					color_data = send.color_data ?? new ColorData(), position_data = send.position_data ?? new PositionData(),
				});
				Store.Save();
				return new AvatarComboSaveExecuteReceive();
			});

			On<AvatarComboGetListSend>("avatar_combo/get_list", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				var owned = Store.OwnedAvatarItems(context.User.user_id);
				// newest first
				List<AvatarCombo> combos = Store.avatar_combos.Where(c => c.user_id == context.User.user_id).OrderByDescending(c => c.combo_id).ToList();
				return new AvatarComboGetListReceive
				{
					from = send.from, count = send.count, total_combo_count = (uint)combos.Count,
					combo_list = combos.Skip((int)send.from).Take((int)send.count).Select(c => new ComboData
					{
						combo_id = (uint)c.combo_id, color_data = c.color_data, position_data = c.position_data,
						item_list = c.item_ids.Select(id => OwnedItem(id, owned)).Where(i => i != null).ToArray(),
					}).ToArray(),
				};
			});

			On<AvatarComboDeleteExecuteSend>("avatar_combo_delete/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				List<AvatarCombo> mine = Store.avatar_combos.Where(c => c.user_id == context.User.user_id).ToList();
				if (send.combo_id_list == null || send.combo_id_list.Length == 0 || send.combo_id_list.Any(id => !mine.Any(c => c.combo_id == id))) return Fail(STATUS_BAD_FORM, "コーデが見つかりません。");
				Store.avatar_combos.RemoveAll(c => c.user_id == context.User.user_id && send.combo_id_list.Contains((uint)c.combo_id));
				Store.Save();
				return new AvatarComboDeleteExecuteReceive();
			});
		}

		/// <summary>
		/// The master record of an item with the player's count and date, or null when the player
		/// doesn't own it.
		/// </summary>
		ItemData OwnedItem(string itemId, Dictionary<string, OwnedAvatarItem> owned)
		{
			ItemData master = Store.FindAvatarItem(itemId);
			OwnedAvatarItem mine;
			if (master == null || !owned.TryGetValue(itemId, out mine)) return null;
			ItemData item = JsonMapper.ToObject<ItemData>(JsonMapper.ToJson(master));
			item.total_count = (uint)mine.count;
			item.max_created = (uint)mine.created;
			return item;
		}
	}
}
