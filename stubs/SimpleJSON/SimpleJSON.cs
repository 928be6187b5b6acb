// Stand-in for the SimpleJSON asset: JSON.Parse and JSONNode's int and string indexers and string cast, on System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonElement element;

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public JSONNode this[int index]
		{
			get
			{
				if (element.ValueKind == JsonValueKind.Array)
					return index >= 0 && index < element.GetArrayLength() ? new JSONNode(element[index]) : null;
				if (element.ValueKind == JsonValueKind.Object)
				{
					JsonProperty[] props = element.EnumerateObject().ToArray();
					return index >= 0 && index < props.Length ? new JSONNode(props[index].Value) : null;
				}
				return null;
			}
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonElement value;
				return element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value) ? new JSONNode(value) : null;
			}
		}

		public string Value
		{
			// For an object or array this stub gives the raw JSON text, while SimpleJSON gives an
			// empty string.
			get { return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText(); }
		}

		public static explicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			return new JSONNode(JsonDocument.Parse(aJSON).RootElement.Clone());
		}
	}
}
