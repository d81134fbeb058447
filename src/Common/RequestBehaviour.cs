using System;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// A component that calls the server: one encrypted request, and onSuccess with the reply when
	/// its result is success; any other result shows the server's message.
	/// </summary>
	public class RequestBehaviour : BaseBehaviour
	{
		protected void _CommonSend<TReceive>(object send, string url, Action<TReceive> onSuccess)
		{
			var client = new WWWClient(this, url, false);
			client.AddData("crypt", WWWEncryption.EncryptWWW(send));
			client.OnDone = (WWW www) =>
			{
				TReceive receive = WWWEncryption.DecryptWWW<TReceive>(www.text);
				int result = Convert.ToInt32(typeof(TReceive).GetField("result").GetValue(receive));
				if (result == StaticManager.WWW_STATUS_SUCCESS)
				{
					if (onSuccess != null) onSuccess(receive);
				}
				else
				{
					Popup.Show(Convert.ToString(typeof(TReceive).GetField("message").GetValue(receive)), PopupType.OK, 100, -5f);
				}
			};
			client.Request();
		}
	}
}
