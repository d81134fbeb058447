/*
 * Reports a user, or a note, comment or talk message of theirs (abuse_report/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("abuse_report/execute")]
	public class AbuseReportExecuteReceive : BaseReceive
	{
	}

	public class AbuseReportExecuteSend : BaseSend
	{
		public uint user_id;
		public uint reason_id;
		public uint target_type;
		public uint primary_id;
		public uint secondary_id;
		public uint tertiary_id;
	}
}
