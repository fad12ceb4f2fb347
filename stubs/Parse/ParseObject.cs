// Stand-in for the Parse .NET SDK's ParseObject and ParseQuery<T>, backed by the JSON store of ParseClient.cs
// (reads COLORFLOW_PARSE_DATA through it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>
	/// One object of a class. Values are kept as the store gives them back (whole numbers as long);
	/// changes stay local until SaveAsync, which sends the set fields and appends the added list items.
	/// </summary>
	public class ParseObject
	{
		private readonly object mLock = new object();
		private Dictionary<string, object> mData = new Dictionary<string, object>();
		private Dictionary<string, object> mSetValues = new Dictionary<string, object>();
		private Dictionary<string, List<object>> mAddedItems = new Dictionary<string, List<object>>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		internal ParseObject(string className, string objectId, Dictionary<string, object> data)
		{
			ClassName = className;
			ObjectId = objectId;
			mData = data;
		}

		public string ClassName { get; private set; }

		/// <summary>Null until the first save.</summary>
		public string ObjectId { get; private set; }

		public object this[string key]
		{
			get
			{
				lock (mLock)
				{
					object value;
					if (!mData.TryGetValue(key, out value))
					{
						throw new KeyNotFoundException("The ParseObject has no value for " + key);
					}
					return value;
				}
			}
			set
			{
				var stored = ParseStore.Normalize(value);
				lock (mLock)
				{
					mData[key] = stored;
					mSetValues[key] = stored;
					mAddedItems.Remove(key);
				}
			}
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public T Get<T>(string key)
		{
			return (T)convert(this[key], typeof(T));
		}

		/// <summary>Appends the values to the list under key; on save they are appended to the stored list.</summary>
		public void AddRangeToList<T>(string key, IEnumerable<T> values)
		{
			var items = values.Select(v => ParseStore.Normalize(v)).ToList();
			lock (mLock)
			{
				object current;
				var list = mData.TryGetValue(key, out current) && current is List<object> ? new List<object>((List<object>)current) : new List<object>();
				list.AddRange(items);
				mData[key] = list;
				if (mSetValues.ContainsKey(key))
				{
					mSetValues[key] = list;
				}
				else
				{
					List<object> added;
					if (!mAddedItems.TryGetValue(key, out added))
					{
						added = mAddedItems[key] = new List<object>();
					}
					added.AddRange(items);
				}
			}
		}

		public Task SaveAsync()
		{
			return Task.Run(() => save());
		}

		private void save()
		{
			lock (mLock)
			{
				if (ObjectId == null)
				{
					// The id is made here from the first ten hex digits of a new GUID, unlike
					// Parse, where the server assigns the objectId on the first save.
					ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
				}
				var setValues = mSetValues;
				var addedItems = mAddedItems;
				var stored = ParseStore.Update(ClassName, ObjectId, fields =>
				{
					foreach (var pair in setValues)
					{
						fields[pair.Key] = pair.Value;
					}
					foreach (var pair in addedItems)
					{
						object current;
						var list = fields.TryGetValue(pair.Key, out current) && current is List<object> ? (List<object>)current : new List<object>();
						list.AddRange(pair.Value);
						fields[pair.Key] = list;
					}
				});
				mSetValues = new Dictionary<string, object>();
				mAddedItems = new Dictionary<string, List<object>>();
				mData = (Dictionary<string, object>)ParseStore.Normalize(stored);
			}
		}

		private static object convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
			{
				return value;
			}
			var list = value as List<object>;
			if (list != null && type.IsGenericType && type.GetGenericArguments().Length == 1)
			{
				var element = type.GetGenericArguments()[0];
				var converted = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				if (type.IsAssignableFrom(converted.GetType()))
				{
					foreach (var item in list)
					{
						converted.Add(convert(item, element));
					}
					return converted;
				}
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			{
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("Cannot read " + value.GetType().Name + " as " + type.Name);
		}
	}

	/// <summary>A query over one class; each Where returns a new query, and the answers come from the store as it is when they run.</summary>
	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string mClassName;
		private readonly List<Func<Dictionary<string, object>, bool>> mConditions;

		public ParseQuery(string className) : this(className, new List<Func<Dictionary<string, object>, bool>>())
		{
		}

		private ParseQuery(string className, List<Func<Dictionary<string, object>, bool>> conditions)
		{
			mClassName = className;
			mConditions = conditions;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var expected = toJson(value);
			// Matching compares the whole stored value as JSON text, so a list field matches only
			// an equal list, unlike Parse, where an equality condition on an array field also
			// matches any array that contains the value.
			return where(fields => fields.ContainsKey(key) && toJson(fields[key]) == expected);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var expected = new HashSet<string>(values.Select(v => toJson(v)));
			return where(fields => fields.ContainsKey(key) && expected.Contains(toJson(fields[key])));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.Run(() => find());
		}

		/// <summary>Fails with ParseException ObjectNotFound when nothing matches.</summary>
		public Task<T> FirstAsync()
		{
			return Task.Run(() =>
			{
				var first = find().FirstOrDefault();
				if (first == null)
				{
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No results matched the query.");
				}
				return first;
			});
		}

		private ParseQuery<T> where(Func<Dictionary<string, object>, bool> condition)
		{
			return new ParseQuery<T>(mClassName, new List<Func<Dictionary<string, object>, bool>>(mConditions) { condition });
		}

		private IEnumerable<T> find()
		{
			// Every stored match is returned, in store order, unlike Parse, whose queries return
			// at most 100 results unless a limit is set.
			return ParseStore.Load(mClassName)
				.Where(o => mConditions.All(c => c(o.Value)))
				.Select(o => (T)new ParseObject(mClassName, o.Key, o.Value))
				.ToList();
		}

		private static string toJson(object value)
		{
			return JsonSerializer.Serialize(ParseStore.Normalize(value));
		}
	}
}
