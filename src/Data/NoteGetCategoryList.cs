/*
 * The note categories (note/get_category_list).
 */
namespace Data
{
	[Method(RequestMethod.POST), Uri("note/get_category_list")]
	public class NoteGetCategoryListReceive : BaseReceive
	{
		/// <summary>
		/// Answers with CategoryData, not the NoteCategoryData tiles that
		/// note_marketplace/get_summary returns.
		/// </summary>
		public CategoryData[] category_list;
	}

	public class NoteGetCategoryListSend : BaseSend
	{
	}
}
