namespace Option
{
	/// <summary>
	/// The gem passbook's tabs, in tab order.
	/// </summary>
	public enum PassbookGemViewMode
	{
		Buy,
		Gift,
		Use,
	}

	/// <summary>
	/// The gacha-ticket passbook's tabs, in tab order.
	/// </summary>
	public enum PassbookTicketViewMode
	{
		Buy,
		Gift,
		Use,
	}
}
