using UnityEngine;

/// <summary>
/// Uni clipboard.
/// </summary>
public class UniClipboard
{
	/// <summary>
	/// The _board.
	/// </summary>
    static IBoard _board;

	/// <summary>
	/// Gets the board.
	/// </summary>
	/// <value>The board.</value>
    static IBoard board
    {
        get
        {
            if (_board == null)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    _board = new AndroidBoard();
                }
                else
                {
                    _board = new EditorBoard();
                }
            }
            return _board;
        }
    }

	/// <summary>
	/// クリップボードにテキストをセットする
	/// </summary>
	/// <param name="str">文字列</param>
    public static void SetText(string str)
    {
		Debug.Log("SetText");
        board.SetText(str);
    }

	/// <summary>
	/// クリップボードにあるテキストを返す
	/// </summary>
	/// <returns>The text.</returns>
    public static string GetText()
    {
        return board.GetText();
    }
}

/// <summary>
/// Editor board.
/// </summary>
class EditorBoard : IBoard
{
	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="str">String.</param>
    public void SetText(string str)
    {
        GUIUtility.systemCopyBuffer = str;
    }

	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <returns>The text.</returns>
    public string GetText()
    {
        return GUIUtility.systemCopyBuffer;
    }
}

/// <summary>
/// Android board.
/// </summary>
class AndroidBoard : IBoard
{
	/// <summary>
	/// The cb.
	/// </summary>
    AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	
	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="str">String.</param>
    public void SetText(string str)
    {
		Debug.Log ("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }
	
	/// <summary>
	/// Gets the text.
	/// </summary>
	/// <returns>The text.</returns>
    public string GetText()
    {
		return cb.CallStatic<string>("getText");
    }
}
