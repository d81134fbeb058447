/*
 * The caller fills a form, then Request starts a coroutine on the owner that posts the form with
 * the stored session cookies. It waits until the reply arrives or StaticManager.timeout seconds of
 * real time pass. On a timeout or an error it calls OnFail; otherwise it saves any new session
 * cookies and then calls OnDone. The form data and callbacks must be set before Request, because
 * the coroutine reads them as it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// One POST to the game server, run as a coroutine of its owner. The server's session
	/// (cookies clESID and clLOGIN, given at login) is kept and sent back with every request.
	/// </summary>
	public class WWWClient
	{
		public delegate void FinishedDelegate(WWW www);

		public FinishedDelegate OnDone;
		public FinishedDelegate OnFail;
		public Action OnDisposed;

		private readonly MonoBehaviour _owner;
		private readonly string _url;
		private readonly bool _isDebugLog;
		private readonly WWWForm _form = new WWWForm();

		public WWWClient(MonoBehaviour owner, string url, bool isDebugLog = true)
		{
			_owner = owner;
			_url = url;
			_isDebugLog = isDebugLog;
		}

		public void AddData(string key, string value)
		{
			_form.AddField(key, value);
		}

		public void AddBinaryData(string key, byte[] data)
		{
			_form.AddBinaryData(key, data);
		}

		public void AddBinaryData(string key, byte[] data, string fileName, string mimeType)
		{
			_form.AddBinaryData(key, data, fileName, mimeType);
		}

		public void Request()
		{
			_owner.StartCoroutine(_Request());
		}

		private IEnumerator _Request()
		{
			Dictionary<string, string> headers = _form.headers;
			// The Cookie header goes out when either id is set, and an unset one is sent as an
			// empty value.
			if (!string.IsNullOrEmpty(StaticManager.clESID) || !string.IsNullOrEmpty(StaticManager.clLOGIN))
			{
				headers["Cookie"] = "clESID=" + StaticManager.clESID + "; clLOGIN=" + StaticManager.clLOGIN;
			}
			if (_isDebugLog)
			{
				Debug.Log("WWWClient: " + _url);
			}

			WWW www = new WWW(_url, _form.data, headers);
			bool isAnswered = false;
			try
			{
				// Real time is used, so the timeout still runs while Time.timeScale is 0.
				float limit = Time.realtimeSinceStartup + StaticManager.timeout;
				while (!www.isDone && Time.realtimeSinceStartup < limit)
				{
					yield return null;
				}

				isAnswered = true;
				// A timed-out request is still not done here, so it reaches OnFail even with no
				// error text.
				if (!www.isDone || !string.IsNullOrEmpty(www.error))
				{
					if (OnFail != null) OnFail(www);
				}
				else
				{
					_KeepSession(www.responseHeaders);
					if (OnDone != null) OnDone(www);
				}
			}
			finally
			{
				www.Dispose();
				// only a request dropped unanswered (its owner destroyed) reports its release
				if (!isAnswered && OnDisposed != null) OnDisposed();
			}
		}

		private static void _KeepSession(Dictionary<string, string> responseHeaders)
		{
			if (responseHeaders == null) return;
			foreach (KeyValuePair<string, string> header in responseHeaders)
			{
				if (!string.Equals(header.Key, "SET-COOKIE", StringComparison.OrdinalIgnoreCase)) continue;
				foreach (string cookie in header.Value.Split('\n'))
				{
					// Only the name=value part before the first ';' counts, and splitting at the
					// first '=' keeps any '=' in the value: "clESID=ab=c; path=/" gives clESID
					// "ab=c".
					string[] pair = cookie.Split(';')[0].Split(new[] { '=' }, 2);
					if (pair.Length < 2) continue;
					if (pair[0].Trim() == "clESID") StaticManager.clESID = pair[1].Trim();
					if (pair[0].Trim() == "clLOGIN") StaticManager.clLOGIN = pair[1].Trim();
				}
			}
		}
	}
}
