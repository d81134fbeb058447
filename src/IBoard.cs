/// <summary>
/// A clipboard UniClipboard writes to and reads from.
/// </summary>
public interface IBoard
{
	void SetText(string str);
	string GetText();
}
