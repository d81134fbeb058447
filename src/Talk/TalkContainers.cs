using UnityEngine;

namespace Talk
{
	/// <summary>
	/// Names a pooled row by its kind (1 history, 2 friend, 3 comment, 4 edit, 5 date) and index,
	/// and keeps its script.
	/// </summary>
	public abstract class TalkContainer
	{
		static readonly string[] names = { "", "TalkHistory", "TalkFriend", "TalkComment", "TalkEdit", "TalkDate" };

		public GameObject cObject;

		public void NameTagScriptSet(int kind, int index)
		{
			cObject.name = names[kind] + index;
			SetScript();
		}

		protected abstract void SetScript();
	}

	public class TalkHistoryContainer : TalkContainer
	{
		public TalkHistoryScript cScript;

		protected override void SetScript() { cScript = cObject.GetComponent<TalkHistoryScript>(); }
	}

	public class TalkFriendContainer : TalkContainer
	{
		public TalkFriendScript cScript;

		protected override void SetScript() { cScript = cObject.GetComponent<TalkFriendScript>(); }
	}

	public class TalkCommentContainer : TalkContainer
	{
		public TalkCommentScript cScript;
		public UIWidget uiWidget;

		protected override void SetScript()
		{
			cScript = cObject.GetComponent<TalkCommentScript>();
			uiWidget = cObject.GetComponent<UIWidget>();
		}
	}

	/// <summary>
	/// The JSON a talk push carries (read with LitJson, hence the field names).
	/// </summary>
	public class pushNoticeInTalk
	{
		public uint counterpart_user_id;
		public uint comment_id;
	}
}
