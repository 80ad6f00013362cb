using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace RalraTra.Basic.Util
{
	/// <summary>
	/// Builds a flat JSON object of named values and reads single values back.
	/// </summary>
	public class JsonUtil
	{
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public JsonUtil AddValue(string name, string value)
		{
			_values[name] = value;
			return this;
		}

		public override string ToString()
		{
			return new JavaScriptSerializer().Serialize(_values);
		}

		/// <summary>
		/// The value of name in the JSON object as text; null when it is not there. Text that is
		/// not a JSON object throws.
		/// </summary>
		public static string ReadValue(string name, string json)
		{
			var values = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
			object value;
			return values.TryGetValue(name, out value) ? value?.ToString() : null;
		}
	}
}
