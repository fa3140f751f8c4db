using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zenmetor.Localization
{
	public static class Strings
	{
		private static Dictionary<string, string> _strings = new Dictionary<string, string>();

		public static void Load(string json)
		{
			_strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
		}

		/// <summary>
		/// The text for lid, or lid itself when the strings file has none.
		/// </summary>
		public static string GetString(string lid)
		{
			string text;
			return lid != null && _strings.TryGetValue(lid, out text) ? text : lid;
		}
	}
}
