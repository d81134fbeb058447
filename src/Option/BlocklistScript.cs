using UnityEngine;
using Data;

namespace Option
{
	/// <summary>
	/// A block-list row: the blocked user's icon and name.
	/// </summary>
	public class BlocklistScript : MonoBehaviour
	{
		public View_Option_BlockList _oCS;
		public UserData userData;
		public UI2DSprite avatarSprite;
		public UILabel nameLabel;

		public void UserDataSet(UserData data)
		{
			userData = data;
			nameLabel.text = data.name;
		}
	}
}
