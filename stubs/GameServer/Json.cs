// Stand-in for the game's server, written for this project: JSON helpers (plain values, the game data tables).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public static class Json
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions {
			CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true,
		};

		/// <summary>A JSON value as plain objects: Dictionary, List, int (long when too large), double, string, bool, null.</summary>
		public static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				var dic = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					dic[p.Name] = ToObject(p.Value);
				return dic;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		/// <summary>
		/// A game data table of the patch (`{"<id>": [cells]}`, the form the client reads); an empty
		/// table when the file is missing.
		/// </summary>
		public static Dictionary<string, List<object>> LoadTable(string path)
		{
			var table = new Dictionary<string, List<object>>();
			if (!File.Exists(path))
				return table;
			using (var doc = JsonDocument.Parse(File.ReadAllText(path), options))
				foreach (JsonProperty row in doc.RootElement.EnumerateObject())
					table[row.Name] = ToObject(row.Value) as List<object> ?? new List<object>();
			return table;
		}

		/// <summary>Cell col of a table row as an int (0 when the row or cell is missing or not a number).</summary>
		public static int Cell(Dictionary<string, List<object>> table, int id, int col)
		{
			List<object> row;
			if (!table.TryGetValue(id.ToString(), out row) || col >= row.Count || !(row[col] is int))
				return 0;
			return (int)row[col];
		}
	}
}
