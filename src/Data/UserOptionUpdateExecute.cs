/*
 * Gives four request shapes for the same POST user/option_update_execute path. Each one wraps a
 * different subset of uint option fields in a field named update_list. Every class tagged with
 * that path also passes StaticManager.SENDING_METHOD.WWW to Method. The reply adds nothing to
 * BaseReceive, and every Alias repeats its field's own name.
 */
using UnityEngine;
using System;
using Common;

namespace Data
{
	#region レスポンスクラス
	[Method(RequestMethod.POST, StaticManager.SENDING_METHOD.WWW), Uri("user/option_update_execute")]
	public class UserOptionUpdateExecuteReceive : BaseReceive
	{
	}
	#endregion

	#region リクエストクラス

	[Method(RequestMethod.POST, StaticManager.SENDING_METHOD.WWW), Uri("user/option_update_execute")]
	public class UserOptionUpdateExecuteSendProfileWin : BaseSend
	{
		[Alias("update_list")]
		public UpdateListUserOptionProfileWin update_list;
	}
	/// <summary>
	/// Holds only seek_friend_flag and birthday_open_type, which the ProfileEdit and Profile lists
	/// also carry.
	/// </summary>
	public class UpdateListUserOptionProfileWin
	{
		[Alias("seek_friend_flag")]
		public uint seek_friend_flag;

		[Alias("birthday_open_type")]
		public uint birthday_open_type;
	}

	[Method(RequestMethod.POST, StaticManager.SENDING_METHOD.WWW), Uri("user/option_update_execute")]
	public class UserOptionUpdateExecuteSendProfileEdit : BaseSend
	{
		[Alias("update_list")]
		public UpdateListUserOptionProfileEdit update_list;
	}
	/// <summary>
	/// Adds five more open_type values to the two shared fields: zodiac, generation, job,
	/// blood_type and hobby.
	/// </summary>
	public class UpdateListUserOptionProfileEdit
	{
		[Alias("seek_friend_flag")]
		public uint seek_friend_flag;

		[Alias("birthday_open_type")]
		public uint birthday_open_type;

		[Alias("zodiac_open_type")]
		public uint zodiac_open_type;

		[Alias("generation_open_type")]
		public uint generation_open_type;

		[Alias("job_open_type")]
		public uint job_open_type;

		[Alias("blood_type_open_type")]
		public uint blood_type_open_type;

		[Alias("hobby_open_type")]
		public uint hobby_open_type;
	}


	[Method(RequestMethod.POST, StaticManager.SENDING_METHOD.WWW), Uri("user/option_update_execute")]
	public class UserOptionUpdateExecuteSendProfile : BaseSend
	{
		[Alias("update_list")]
		public UpdateListUserOptionProfile update_list;
	}
	/// <summary>
	/// Adds prefer_close_start_flag, allow_random_visit_flag and three pn_ flags to the two shared
	/// fields.
	/// </summary>
	public class UpdateListUserOptionProfile
	{
		[Alias("seek_friend_flag")]
		public uint seek_friend_flag;

		[Alias("birthday_open_type")]
		public uint birthday_open_type;

		[Alias("prefer_close_start_flag")]
		public uint prefer_close_start_flag;

		[Alias("allow_random_visit_flag")]
		public uint allow_random_visit_flag;

		[Alias("pn_friend_request_flag")]
		public uint pn_friend_request_flag;

		[Alias("pn_friend_accept_flag")]
		public uint pn_friend_accept_flag;

		[Alias("pn_garden_water_flag")]
		public uint pn_garden_water_flag;
	}

	[Method(RequestMethod.POST, StaticManager.SENDING_METHOD.WWW), Uri("user/option_update_execute")]
	public class UserOptionUpdateExecuteSendRandomVisit : BaseSend
	{
		[Alias("update_list")]
		public UpdateListUserOptionRandomVisit update_list;
	}
	/// <summary>
	/// Holds only prefer_close_start_flag, which UpdateListUserOptionProfile also carries.
	/// </summary>
	public class UpdateListUserOptionRandomVisit
	{
		[Alias("prefer_close_start_flag")]
		public uint prefer_close_start_flag;
	}

	#endregion
}
