/*
 * Takes an agree back (608 when not agreed) (note_agree_cancel/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_agree_cancel/execute")]
	public class NoteAgreeCancelExecuteReceive : BaseReceive
	{
	}

	public class NoteAgreeCancelExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
	}
}
