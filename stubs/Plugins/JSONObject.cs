// Stand-in for Defective Studios' JSONObject: parses JSON text (System.Text.Json) into a tree of JSONObjects.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
	public List<JSONObject> list;	// items of an array or values of an object; null for a bad or empty string
	public string str;
	public float n;
	List<string> keys;
	string text = "null";

	public JSONObject(string json)
	{
		try { using (JsonDocument doc = JsonDocument.Parse(json ?? "")) Read(doc.RootElement); }
		catch (JsonException) { }
	}

	JSONObject(JsonElement e) { Read(e); }

	void Read(JsonElement e)
	{
		text = e.GetRawText();
		switch (e.ValueKind)
		{
			case JsonValueKind.Array: list = e.EnumerateArray().Select(x => new JSONObject(x)).ToList(); break;
			case JsonValueKind.Object:
				keys = e.EnumerateObject().Select(p => p.Name).ToList();
				list = e.EnumerateObject().Select(p => new JSONObject(p.Value)).ToList();
				break;
			case JsonValueKind.String: str = e.GetString(); break;
			case JsonValueKind.Number: n = e.GetSingle(); break;
		}
	}

	public JSONObject this[string key] { get { int k = keys == null ? -1 : keys.IndexOf(key); return k < 0 ? null : list[k]; } }
	public JSONObject this[int index] => list[index];
	public int Count => list == null ? -1 : list.Count;
	/// <summary>
	/// The source text as written, spacing included; the library prints the tree anew.
	/// </summary>
	public override string ToString() => text;
}
