/*
 * Part of the game-server stand-in: notices. The list holds the ones running now, newest first;
 * the home screen's popup list holds those marked to pop up.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Data;

namespace GameServer
{
	public partial class Store
	{
		public List<InfoData> infos = new List<InfoData>();
		public List<string> popup_info_ids = new List<string>();
	}

	public partial class Server
	{
		void AddNoticeRoutes()
		{
			On<InfoGetListSend>("info/get_list", (context, send) =>
				new InfoGetListReceive { info_list = RunningInfos().ToArray() });

			On<InfoGetPopupListSend>("info/get_popup_list", (context, send) =>
				new InfoGetPopupListReceive { info_list = RunningInfos().Where(i => Store.popup_info_ids.Contains(i.info_id)).ToArray() });

			On<InfoGetSend>("info/get", (context, send) =>
			{
				InfoData info = RunningInfos().FirstOrDefault(i => i.info_id == send.info_id);
				if (info == null) return Fail(STATUS_NOT_FOUND, "お知らせが見つかりません。");
				return new InfoGetReceive { info_data = info };
			});
		}

		IEnumerable<InfoData> RunningInfos()
		{
			uint now = (uint)GameTime.SharedInstance.Now.ToUnixTime();
			return Store.infos.Where(i => i.start_date <= now && now < i.end_date).OrderByDescending(i => i.start_date);
		}
	}
}
