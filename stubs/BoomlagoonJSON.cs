// Stand-in for the Boomlagoon.JSON package: JSON objects, arrays and values handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		readonly JsonNode node;
		internal JSONValue(JsonNode node) { this.node = node; }
		public JSONArray Array => new JSONArray(node.AsArray());
		public JSONObject Obj => new JSONObject(node.AsObject());
	}

	public class JSONObject
	{
		internal readonly JsonObject node;
		public JSONObject() : this(new JsonObject()) { }
		internal JSONObject(JsonObject node) { this.node = node; }
		public void Add(string key, bool value) => node[key] = value;
		public bool GetBoolean(string key) => node[key].GetValue<bool>();
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly JsonArray node;
		public JSONArray() : this(new JsonArray()) { }
		internal JSONArray(JsonArray node) { this.node = node; }
		public void Add(JSONObject value) => node.Add(value.node);
		public void Add(JSONArray value) => node.Add(value.node);
		public static JSONArray Parse(string json) => new JSONArray(JsonNode.Parse(json).AsArray());
		public override string ToString() => node.ToJsonString();
		public IEnumerator<JSONValue> GetEnumerator() => node.Select(n => new JSONValue(n)).GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
