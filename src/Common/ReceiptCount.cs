namespace Common
{
	/// <summary>
	/// How many list rows have been made (and taken out), per list.
	/// </summary>
	public class ReceiptCount
	{
		public int noticeContainer;
		public int blocklist;
		public int receiveList;
		public int talkHistory, friendList, talkEdit, talkComment, talkDate;
	}
}
