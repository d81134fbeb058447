/*
 * Pedometer: the reward status (last fixed day, next reward, walking event), sending the days'
 * steps, and one month's history.
 */
namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("pedometer/get_status")]
	public class PedometerGetStatusReceive : BaseReceive
	{
		public uint latest_report_step_count;
		public string first_fix_date_id;
		public string latest_fix_date_id;
		public uint next_reward_step_count;
		public EventData event_data;
	}

	[Method(RequestMethod.POST), Uri("pedometer_step_count_update/execute")]
	public class PedometerStepCountUpdateExecuteReceive : BaseReceive
	{
		public RewardItemData[] reward_item_list;
		public CoinGainData coin_gain_data;
	}

	[Method(RequestMethod.POST), Uri("pedometer/get_history")]
	public class PedometerGetHistoryReceive : BaseReceive
	{
		public string start_date_id;
		public string end_date_id;
		public DailyData[] daily_list;
	}

	/// <summary>
	/// A walking event: status 1 while it runs, its dates as unix times, its rewards.
	/// </summary>
	public class EventData
	{
		public string event_id;
		public uint event_status;
		public uint bundle_version;
		public uint start_date;
		public uint end_date;
		public RewardData[] reward_list;
	}

	public class RewardData
	{
		public uint step_count;
		public uint day_count;
		public uint achieve_flag;
		public uint item_type;
		public string item_id;
		public string item_name;
		public uint item_count;
		public uint bundle_version;
	}
	#endregion

	#region  リクエストクラス
	public class PedometerGetStatusSend : BaseSend
	{
	}

	public class PedometerStepCountUpdateExecuteSend : BaseSend
	{
		public UpdateData[] update_list;
	}

	public class PedometerGetHistorySend : BaseSend
	{
		public string date_id;
	}

	public class UpdateData
	{
		public string date_id;
		public uint step_count;
	}
	#endregion
}
