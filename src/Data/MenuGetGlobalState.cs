/*
 * What the menus show: unread notices, the running and past events, the special-menu banners
 * (push, gacha, campaign), today's omikuji, the quests and the footer's badges.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("menu/get_global_state")]
	public class MenuGetGlobalStateReceive : BaseReceive
	{
		public InfoState info_state;
		public RunningEventState running_event_state;
		public PastEventState past_event_state;
		public PushState push_state;
		public GachaState gacha_state;
		public CampaignState campaign_state;
		public OmikujiState omikuji_state;
		public QuestState quest_state;
		public BadgeState badge_state;
	}

	public class InfoState
	{
		public string[] info_id_list;
	}

	public class RunningEventState
	{
		public uint event_type;
		public string event_id;
		public uint total_score;
		public string bundlename;
		public uint bundle_version;
		public uint achieved_quest_count;
	}

	public class PastEventState
	{
		public string event_id;
		public string bundlename;
		public uint bundle_version;
		public uint achieved_quest_count;
	}

	public class PushState
	{
		public string bundlename;
		public uint bundle_version;
		public string link;
	}

	public class GachaState
	{
		public string bundlename;
		public uint bundle_version;
		public string link;
	}

	public class CampaignState
	{
		public string bundlename;
		public uint bundle_version;
	}

	public class OmikujiState
	{
		public uint omikuji_flag;
	}

	/// <summary>
	/// The quests whose rewards wait, and the name of the quest to do next.
	/// </summary>
	public class QuestState
	{
		public uint achieved_quest_count;
		public string open_quest_name;
	}

	/// <summary>
	/// The counts the footer's buttons show: friend requests received, unread talks, new notes.
	/// </summary>
	public class BadgeState
	{
		public uint friend_request_count;
		public uint talk_unread_count;
		public uint note_new_count;
	}
	#endregion

	#region  リクエストクラス
	public class MenuGetGlobalStateSend : BaseSend
	{
	}
	#endregion
}
