/*
 * Stand-in for the Android pedometer plugin (Java class com.valralix.androidstep.AndroidStep),
 * reached through AndroidJavaObject. The phone walks StepsPerDay steps each day (a setting: the
 * Player's --steps, default 0; a negative value means the phone has no step sensor), all counted at
 * the day's first second, so a span holds the steps of each day start inside it. Like the device,
 * getStepDataAsync answers on a later frame with a message to the named object.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Plugins
{
	public static class AndroidStep
	{
		public const string ClassName = "com.valralix.androidstep.AndroidStep";
		public static int StepsPerDay;
		public static bool Running;

		public static void Register()
		{
			Running = false;
			StepsPerDay = 0;
			Engine.JavaClasses[ClassName] = Call;
		}

		static object Call(string method, object[] args)
		{
			switch (method)
			{
				case "startStepCount": Running = true; return null;
				case "stopStepCount": Running = false; return null;
				case "IsRunning": return Running;
				case "addSchedule": return "";
				case "getStepDataAsync":
					var target = GameObject.Find((string)args[0]);
					if (target == null) return null;
					var reply = target.AddComponent<AndroidStepReply>();
					reply.method = (string)args[1];
					reply.json = Json((string)args[2], (double)args[3], (double)args[4]);
					return null;
			}
			return null;
		}

		static string Json(string taskId, double start, double end)
		{
			int steps = StepsPerDay;
			if (steps >= 0)
			{
				DateTime from = Common.UnixAndDateTimeExtention.UnixToDateTime((uint)start);
				DateTime to = Common.UnixAndDateTimeExtention.UnixToDateTime((uint)end);
				DateTime day = from.Date == from ? from : from.Date.AddDays(1);
				int days = 0;
				for (; day <= to; day = day.AddDays(1)) days++;
				steps *= days;
			}
			return string.Format(CultureInfo.InvariantCulture, "{{\"task_id\":\"{0}\",\"step\":{1},\"start\":{2:0.0},\"end\":{3:0.0}}}", taskId, steps, start, end);
		}
	}

	/// <summary>
	/// Delivers one answer of the pedometer on the frame after the ask, then goes.
	/// </summary>
	public class AndroidStepReply : MonoBehaviour
	{
		public string method;
		public string json;

		void Update()
		{
			SendMessage(method, json);
			Destroy(this);
		}
	}
}
