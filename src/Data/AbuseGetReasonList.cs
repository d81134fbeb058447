/*
 * The reasons a user can give when reporting (abuse/get_reason_list).
 */
namespace Data
{
	public class ReasonData
	{
		public uint reason_id;
		public string name;
	}

	[Method(RequestMethod.POST), Uri("abuse/get_reason_list")]
	public class AbuseGetReasonListReceive : BaseReceive
	{
		public ReasonData[] reason_list;
	}

	public class AbuseGetReasonListSend : BaseSend
	{
	}
}
