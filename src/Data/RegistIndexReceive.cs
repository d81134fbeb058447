/*
 * Registration start reply. It declares result, rid and message itself instead of inheriting
 * BaseReceive.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Common;

namespace Data
{
	[Method(RequestMethod.POST), Uri("regist/index")]
	public class RegistIndexReceive
	{
		public string owner_id;
		public string form_key;

		public uint result;
		public string rid;
		public string message;
	}
}
