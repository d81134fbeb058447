/*
 * Changes the visibility of all the player's notes (note_batch_update/execute).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_batch_update/execute")]
	public class NoteBatchUpdateExecuteReceive : BaseReceive
	{
	}

	public class NoteBatchUpdateExecuteSend : BaseSend
	{
		public UpdateList update_list;
	}
}
