using UnityEngine;

namespace FriendList {
	public class PanelSort : FriendListPop {

		public	int			status;
		public	UIButton	btn0;
		public	UIButton	btn1;
		public	UILabel		targetLabel;

		private const string listSortPPKey = "FriendListSortPPKey";

		public void Init() {
			status = PlayerPrefs.GetInt(listSortPPKey, 0);
			switch(status) {
			case 0:
				targetLabel.text	= "新しい順";
				btn0.isEnabled		= false;
				btn1.isEnabled		= true;
				break;
			case 1:
				targetLabel.text	= "古い順";
				btn0.isEnabled		= true;
				btn1.isEnabled		= false;
				break;
			}
		}

		public void btnClick0() {
			status = 0;

			btn0.isEnabled = false;
			btn1.isEnabled = true;

			this.targetLabel.text = "新しい順";
			Close(true);
			PopupClose	+= () => {
				Debug.Log("!!!?!?!?!");
				friendList.ChangeMenu(0, false);
				PlayerPrefs.SetInt(listSortPPKey, status);
			};
		}

		public void btnClick1() {
			status = 1;

			btn0.isEnabled = true;
			btn1.isEnabled = false;

			this.targetLabel.text = "古い順";

			Close(true);
			PopupClose	+= () => {
				Debug.Log("!!!?!?!?!");
				friendList.ChangeMenu(0, false);
				PlayerPrefs.SetInt(listSortPPKey, status);
			};
		}

	}
}
