/*
 * Request shapes for user/profile_update_execute; the path attribute sits only on the reply. Each
 * shape wraps its fields in a field named update_list. The options are name, tweet or introduction
 * alone, or a full edit with or without name.
 */
using UnityEngine;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST), Uri("user/profile_update_execute")]
	public class UserProfileUpdateExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region リクエストクラス

	public class UserProfileUpdateExecuteSend : BaseSend
	{
		public UpdateList update_list;

	}

	public class UserProfileUpdateExecuteSendName : BaseSend
	{
		public UpdateListName update_list;
	}

	public class UpdateListName
	{
		public string name;
	}

	public class UserProfileUpdateExecuteSendTweet : BaseSend
	{
		public UpdateListTweet update_list;
	}

	public class UpdateListTweet
	{
		public string tweet;
	}

	public class UserProfileUpdateExecuteSendIntroduction : BaseSend
	{
		public UpdateListIntroduction update_list;
	}

	public class UpdateListIntroduction
	{
		public string introduction;
	}

	public class UserProfileUpdateExecuteSendEdit : BaseSend
	{
		public UpdateListProfileEdit update_list;
	}


	public class UpdateListProfileEdit
	{
		public string name;
		public string introduction;
		/// <summary>
		/// generation, job and blood_type are nullable uints, so a caller can leave them null
		/// instead of 0.
		/// </summary>
		public uint? generation;
		public uint? job;
		public uint? blood_type;
		public string hobby;
	}

	public class UserProfileUpdateExecuteSendEditExceptName : BaseSend
	{
		public UpdateListProfileEditExceptName update_list;
	}


	public class UpdateListProfileEditExceptName
	{
		public string introduction;
		public uint? generation;
		public uint? job;
		public uint? blood_type;
		public string hobby;
	}
	#endregion
}
