/*
 * Stand-in for the JsonFx JSON library: the reader the code names, handing on to LitJson.
 */
namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string json)
		{
			return LitJson.JsonMapper.ToObject<T>(json);
		}
	}
}
