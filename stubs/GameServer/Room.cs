/*
 * Part of the game-server stand-in: rooms (the layout of any user's room), the room items each
 * player owns, the saved room combos, and saving a layout (what room/get answers next).
 */
using System.Collections.Generic;
using System.Linq;
using Data;

namespace GameServer
{
	public class RoomOwnedItem
	{
		public int user_id;
		public string item_id;
		public int count;
		public uint created;
	}

	public class RoomRecord
	{
		public int user_id;
		public List<ItemData> items = new List<ItemData>();
		public List<AvatarData> avatars = new List<AvatarData>();
	}

	public class RoomComboRecord
	{
		public int user_id;
		public uint combo_id;
		public string combo_image_url;   // a path on the download server
	}

	public partial class Store
	{
		public List<ItemData> room_items = new List<ItemData>();
		public List<RoomOwnedItem> room_owned_items = new List<RoomOwnedItem>();
		public List<RoomRecord> rooms = new List<RoomRecord>();
		public List<RoomComboRecord> room_combos = new List<RoomComboRecord>();
		/// <summary>
		/// The room a new player starts with (the items a room needs: wall, floor, a door and a note
		/// box, and avatar 1); user_id unused.
		/// </summary>
		public RoomRecord starter_room = new RoomRecord();

		public RoomRecord RoomOf(int userId)
		{
			RoomRecord room = rooms.Find(r => r.user_id == userId);
			if (room == null) rooms.Add(room = new RoomRecord { user_id = userId });
			return room;
		}
	}

	public partial class Server
	{
		const int STATUS_BAD_LAYOUT = 6;

		void AddRoomRoutes()
		{
			On<RoomGetSend>("room/get", (context, send) =>
			{
				int userId = send.user_id == 0 && context.User != null ? context.User.user_id : (int)send.user_id;
				if (!Store.users.Any(u => u.user_id == userId)) return Fail(STATUS_NO_USER, "ユーザーが見つかりません。");
				RoomRecord room = Store.RoomOf(userId);
				return new RoomGetReceive
				{
					user_id = (uint)userId, room_id = send.room_id,
					room_data = new RoomData { item_list = room.items.Select(_PlacedItem).ToArray(), avatar_list = room.avatars.ToArray() },
				};
			});

			On<ItemRoomGetListSend>("item_room/get_list", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				RoomRecord room = Store.RoomOf(context.User.user_id);
				IEnumerable<ItemData> owned = _RoomOwned(context.User.user_id).Where(o => o.count > 0).Select(o =>
				{
					ItemData item = _CopyItem(Store.room_items.Find(i => i.item_id == o.item_id));
					item.total_count = (uint)o.count;
					item.free_count = (uint)(o.count - room.items.Count(p => p.item_id == o.item_id));
					item.max_created = o.created;
					return item;
				});
				owned = send.sort_direction == "asc" ? owned.OrderBy(i => i.max_created) : owned.OrderByDescending(i => i.max_created);
				ItemData[] list = owned.ToArray();
				ItemData[] page = list.Skip((int)send.from).Take((int)System.Math.Min(send.count, int.MaxValue)).ToArray();
				return new ItemRoomGetListReceive { user_id = (uint)context.User.user_id, item_list = page, total_item_count = (uint)list.Length, from = send.from, count = (uint)page.Length };
			});

			On<RoomComboGetListSend>("room_combo/get_list", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				RoomComboRecord[] all = Store.room_combos.Where(c => c.user_id == context.User.user_id).ToArray();
				ComboData[] page = all.Skip((int)send.from).Take((int)System.Math.Min(send.count, int.MaxValue))
					.Select(c => new ComboData { combo_id = c.combo_id, combo_image_url = Common.StaticManager.dlServerURL + c.combo_image_url }).ToArray();
				return new RoomComboGetListReceive { combo_list = page, total_combo_count = (uint)all.Length, from = send.from, count = (uint)page.Length };
			});

			On<RoomItemSaveExecuteSend>("room_item_save/execute", (context, send) =>
			{
				if (context.User == null) return Fail(STATUS_NO_SESSION, "ログインしてください。");
				int userId = context.User.user_id;
				ItemData[] items = send.item_list ?? new ItemData[0];
				AvatarData[] avatars = send.avatar_list ?? new AvatarData[0];
				foreach (IGrouping<string, ItemData> same in items.GroupBy(i => i.item_id))
				{
					RoomOwnedItem owned = _RoomOwned(userId).FirstOrDefault(o => o.item_id == same.Key);
					if (owned == null || owned.count < same.Count()) return Fail(STATUS_BAD_LAYOUT, "持っていない家具が含まれています。");
				}
				if (avatars.Any(a => Store.FindAvatar(userId, (int)a.avatar_id) == null) || avatars.GroupBy(a => a.avatar_id).Any(g => g.Count() > 1))
				{
					return Fail(STATUS_BAD_LAYOUT, "アバターが正しくありません。");
				}
				RoomRecord room = Store.RoomOf(userId);
				room.items = items.Select(i => new ItemData { item_id = i.item_id, position_x = i.position_x, position_y = i.position_y, direction = i.direction, lock_flag = i.lock_flag }).ToList();
				room.avatars = avatars.Select(a => new AvatarData { avatar_id = a.avatar_id, position_x = a.position_x, position_y = a.position_y, direction = a.direction, lock_flag = a.lock_flag }).ToList();
				Store.Save();
				return new RoomItemSaveExecuteReceive();
			});
		}

		/// <summary>
		/// The room items a user owns: the seeded room items joined with the room items bought in the
		/// shops (Store.owned_items, counted together; those carry no purchase time).
		/// </summary>
		IEnumerable<RoomOwnedItem> _RoomOwned(int userId)
		{
			IEnumerable<RoomOwnedItem> bought = Store.owned_items.Where(o => o.user_id == userId && Store.room_items.Any(i => i.item_id == o.item_id))
				.Select(o => new RoomOwnedItem { user_id = userId, item_id = o.item_id, count = o.count });
			return Store.room_owned_items.Where(o => o.user_id == userId).Concat(bought).GroupBy(o => o.item_id)
				.Select(g => new RoomOwnedItem { user_id = userId, item_id = g.Key, count = g.Sum(o => o.count), created = g.Max(o => o.created) });
		}

		/// <summary>
		/// The sprite names of an interior bundle ("interior_ID": each direction, flipped, back and front,
		/// first animation frame; "interior_ID_disp": the thumbnail); "" for other bundles.
		/// </summary>
		static string InteriorBundleNames(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (!path.Contains("/interior/") || !name.StartsWith("interior_")) return "";
			string id = name.Substring("interior_".Length);
			if (id.EndsWith("_disp")) return id;
			return string.Join("\n", new[] { "0", "1" }.SelectMany(d => new[] { d, d + "_r", d + "_b", d + "_f", d + "_b_r", d + "_f_r", d + "_0" }));
		}

		/// <summary>
		/// The master item with the placement of the stored one.
		/// </summary>
		ItemData _PlacedItem(ItemData placed)
		{
			ItemData item = _CopyItem(Store.room_items.Find(i => i.item_id == placed.item_id));
			item.position_x = placed.position_x;
			item.position_y = placed.position_y;
			item.direction = placed.direction;
			item.lock_flag = placed.lock_flag;
			return item;
		}

		static ItemData _CopyItem(ItemData master)
		{
			var copy = new ItemData();
			foreach (var field in typeof(ItemData).GetFields()) field.SetValue(copy, field.GetValue(master));
			return copy;
		}
	}
}
