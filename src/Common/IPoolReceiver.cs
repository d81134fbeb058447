namespace Common
{
	/// <summary>
	/// A loader's owner: while suspended, downloads it asked for are dropped instead of handed on.
	/// </summary>
	public interface IPoolReceiver
	{
		bool IsSuspended { get; set; }
	}
}
