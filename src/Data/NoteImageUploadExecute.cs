/*
 * Uploads a note's picture (note_image_upload/execute, a form without a Send class: verify_code,
 * note_id and the PNG as "closet" or "room").
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note_image_upload/execute")]
	public class NoteImageUploadExecuteReceive : BaseReceive
	{
		public CoinGainData coin_gain_data;
		public uint gem_reward_quest_clear_flag;
	}
}
