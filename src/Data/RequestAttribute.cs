using System;
using Common;

namespace Data
{
	/// <summary>
	/// How a request class is sent. Metadata beside the class: the URL actually called is the
	/// StaticManager.URL_* one.
	/// </summary>
	public enum RequestMethod
	{
		POST,
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MethodAttribute : Attribute
	{
		public RequestMethod Method { get; private set; }
		public StaticManager.SENDING_METHOD SendingMethod { get; private set; }

		public MethodAttribute(RequestMethod method, StaticManager.SENDING_METHOD sendingMethod = StaticManager.SENDING_METHOD.WWW)
		{
			Method = method;
			SendingMethod = sendingMethod;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class UriAttribute : Attribute
	{
		public string Path { get; private set; }

		public UriAttribute(string path)
		{
			Path = path;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class AliasAttribute : Attribute
	{
		public string Name { get; private set; }

		public AliasAttribute(string name)
		{
			Name = name;
		}
	}
}
