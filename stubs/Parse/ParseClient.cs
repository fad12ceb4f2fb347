// Stand-in for the Parse .NET SDK's client, exception and local object store: the game's cloud server
// kept in one JSON file. Reads COLORFLOW_PARSE_DATA: folder of the store (default <temp>/colorflow-parse);
// the objects are in parse-objects.json there, so a second run or a second player sees what was saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace Parse
{
	public static class ParseClient
	{
		public const string DataFolderVariable = "COLORFLOW_PARSE_DATA";

		public static string ApplicationId { get; private set; }

		public static void Initialize(string applicationId, string dotnetKey)
		{
			ApplicationId = applicationId;
			Debug.Log("Parse (stand-in) -> store at " + ParseStore.FilePath);
		}
	}

	public class ParseException : Exception
	{
		public enum ErrorCode
		{
			OtherCause = -1,
			ObjectNotFound = 101
		}

		public ParseException(ErrorCode code, string message) : base(message)
		{
			Code = code;
		}

		public ErrorCode Code { get; private set; }
	}

	/// <summary>
	/// The stored objects: class name -> object id -> fields. Every read reloads the file and every
	/// write is a read-modify-write under an exclusive file handle, so processes see each other's saves.
	/// </summary>
	internal static class ParseStore
	{
		private static readonly object mLock = new object();

		public static string FilePath
		{
			get
			{
				var folder = Environment.GetEnvironmentVariable(ParseClient.DataFolderVariable);
				if (string.IsNullOrEmpty(folder))
				{
					folder = Path.Combine(Path.GetTempPath(), "colorflow-parse");
				}
				return Path.Combine(folder, "parse-objects.json");
			}
		}

		public static List<KeyValuePair<string, Dictionary<string, object>>> Load(string className)
		{
			lock (mLock)
			{
				using (var file = open())
				{
					Dictionary<string, object> objects;
					if (!read(file).TryGetValue(className, out var found) || (objects = found as Dictionary<string, object>) == null)
					{
						return new List<KeyValuePair<string, Dictionary<string, object>>>();
					}
					return objects.Select(o => new KeyValuePair<string, Dictionary<string, object>>(o.Key, (Dictionary<string, object>)o.Value)).ToList();
				}
			}
		}

		/// <summary>Runs update on the stored fields of one object (a new empty one if absent) and writes the file.</summary>
		public static Dictionary<string, object> Update(string className, string objectId, Action<Dictionary<string, object>> update)
		{
			lock (mLock)
			{
				using (var file = open())
				{
					var all = read(file);
					if (!all.TryGetValue(className, out var found) || !(found is Dictionary<string, object>))
					{
						found = new Dictionary<string, object>();
						all[className] = found;
					}
					var objects = (Dictionary<string, object>)found;
					if (!objects.TryGetValue(objectId, out var fields) || !(fields is Dictionary<string, object>))
					{
						fields = new Dictionary<string, object>();
						objects[objectId] = fields;
					}
					update((Dictionary<string, object>)fields);
					file.SetLength(0);
					JsonSerializer.Serialize(file, all, new JsonSerializerOptions { WriteIndented = true });
					return (Dictionary<string, object>)fields;
				}
			}
		}

		/// <summary>Turns a value into what the store gives back: long, double, string, bool, null, List or Dictionary.</summary>
		public static object Normalize(object value)
		{
			return fromElement(JsonSerializer.SerializeToElement(value));
		}

		private static FileStream open()
		{
			var path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
				}
				catch (IOException) when (attempt < 200)
				{
					// Another process holds the file for its own read or write.
					Thread.Sleep(10);
				}
			}
		}

		private static Dictionary<string, object> read(FileStream file)
		{
			if (file.Length == 0)
			{
				return new Dictionary<string, object>();
			}
			using (var document = JsonDocument.Parse(file))
			{
				file.Position = 0;
				return fromElement(document.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
			}
		}

		private static object fromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => fromElement(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(fromElement).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integer;
					return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
