using UnityEngine;

namespace FriendList {
	public class PanelNameId : FriendListPop {

		public	int			status;
		public	UIButton	btn0;
		public	UIButton	btn1;
		public	UILabel		targetLabel;
		public	UIInput		targetInput;

		public void Init() {
			status = 0;

			btn0.isEnabled = false;
			btn1.isEnabled = true;

			this.targetLabel.text = "ニックネーム";
			this.targetInput.defaultText = "ニックネームで検索";
		}

		public void btnClick0() {
			status = 0;

			btn0.isEnabled = false;
			btn1.isEnabled = true;

			this.targetLabel.text = "ニックネーム";
			this.targetInput.defaultText = "ニックネームで検索";

			Close();
		}

		public void btnClick1() {
			status = 1;

			btn0.isEnabled = true;
			btn1.isEnabled = false;

			this.targetLabel.text = "友だちコード";
			this.targetInput.defaultText = "友だちコードで検索";

			Close();
		}
	}
}
