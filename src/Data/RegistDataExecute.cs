/*
 * Registration request carrying owner_id, form_key, password, ua, name and the starting items with
 * their color and position data. The reply is only BaseReceive.
 */
using UnityEngine;

namespace Data
{
	#region レシーブ
	public class RegistDataExecuteReceive : BaseReceive
	{
	}
	#endregion
	#region  リクエストクラス
	[Method(RequestMethod.POST), Uri("regist/data_execute")]
	public class RegistDataExecuteSend : BaseSend
	{
		public string owner_id;
		public string form_key;
		public string password;
		public string ua;
		public string name;
		public string[] item_id_list; 
		public ColorData color_data;
		public PositionData position_data;
	}
	#endregion
}
