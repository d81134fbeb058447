/*
 * Agrees with a note (607 when already agreed) (note_agree_add/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_agree_add/execute")]
	public class NoteAgreeAddExecuteReceive : BaseReceive
	{
	}

	public class NoteAgreeAddExecuteSend : BaseSend
	{
		public uint note_type;
		public uint note_id;
	}
}
