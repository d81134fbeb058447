/*
 * A text input whose submit hands itself to TalkControlScript's comment handler.
 */
using UnityEngine;

namespace Talk
{
	public class TalkInput : UIInput {

		public void NewSubmit(TalkControlScript tCS) {
			tCS.TalkCommentOnSubmit(this);
		}

	}

}
