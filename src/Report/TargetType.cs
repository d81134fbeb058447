namespace Report {
	/// <summary>
	/// What a report is about; sent as abuse_report/execute's target_type.
	/// </summary>
	public enum TargetType {
		Profile = 1,
		Note = 2,
		Talk = 3,
	}
}
