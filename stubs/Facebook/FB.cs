// Stand-in for the Facebook Unity SDK's FB class: a local sign-in that reads the user from a settings file.
// Reads COLORFLOW_FACEBOOK_USER: path of a JSON file
//   {"id":"...","name":"First Last","email":"...","gender":"male","canShare":true,
//    "friends":[{"id":"...","name":"..."}]}
// (email, gender and canShare are optional). With no such file a login or share answers cancelled.
// Profile pictures are blank PNG files written under <temp>/colorflow-facebook.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	/// <summary>
	/// The SDK entry point. Every answer is computed from the settings file and given to the
	/// callback before the call returns.
	/// </summary>
	public static class FB
	{
		public const string UserFileVariable = "COLORFLOW_FACEBOOK_USER";

		private static UserSettings mUser;
		private static List<string> mGrantedPermissions = new List<string>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return mUser != null; }
		}

		/// <summary>
		/// onHideUnity and authResponse are ignored; the SDK calls onHideUnity when its own views
		/// cover the game, which never happens here.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("FB (stand-in) -> initialized");
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>Signs in the user the settings file names; with no file the dialog answers cancelled.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
		{
			// Nothing checks IsInitialized, unlike the SDK, which throws when FB is used before
			// FB.Init. No dialog is shown, and every requested permission is granted, where a real
			// user may decline some.
			FacebookResult result;
			string error;
			var user = loadUser(out error);
			if (error != null)
			{
				result = new FacebookResult(null, error);
			}
			else if (user == null)
			{
				result = new FacebookResult(serialize(new Dictionary<string, object> { { "cancelled", true } }));
			}
			else
			{
				mUser = user;
				// A permission list may come as one comma-joined entry.
				mGrantedPermissions = (permissions ?? Enumerable.Empty<string>())
					.SelectMany(p => p.Split(','))
					.Select(p => p.Trim())
					.Where(p => p.Length > 0)
					.Distinct()
					.ToList();
				result = new FacebookResult(serialize(new Dictionary<string, object>
				{
					{ "user_id", user.Id },
					{ "granted_permissions", mGrantedPermissions }
				}));
			}
			Debug.Log("FB (stand-in) -> login: " + (result.Error ?? result.RawResult));
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			mUser = null;
			mGrantedPermissions = new List<string>();
			Debug.Log("FB (stand-in) -> logged out");
		}

		/// <summary>Answers "me", "me/friends", "me/permissions" and "{id}/picture" for the signed-in user.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// formData is ignored and only GET is answered, where the Graph API also takes POST
			// and DELETE; every answer is computed locally instead of fetched.
			var result = answerGraph(query, method);
			Debug.Log("FB (stand-in) -> API " + query + ": " + (result.Error ?? result.RawResult));
			if (callback != null)
			{
				callback(result);
			}
		}

		/// <summary>Posts only when the settings file has "canShare": true; otherwise the dialog answers cancelled.</summary>
		public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
			string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
		{
			FacebookResult result;
			string error;
			// No share dialog opens: toId, picture, linkCaption and mediaSource are unused, and a
			// settings file is read even when nobody is logged in.
			var user = mUser ?? loadUser(out error);
			if (user == null || !user.CanShare)
			{
				result = new FacebookResult(serialize(new Dictionary<string, object> { { "cancelled", true } }));
			}
			else
			{
				var postId = user.Id + "_" + DateTime.UtcNow.Ticks;
				result = new FacebookResult(serialize(new Dictionary<string, object> { { "postId", postId } }), null, postId);
				Debug.Log("FB (stand-in) -> posted to the feed of " + user.Name + ": " + linkName + " " + link + " " + linkDescription);
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		private static FacebookResult answerGraph(string query, HttpMethod method)
		{
			if (method != HttpMethod.GET)
			{
				return new FacebookResult(null, "Only GET requests are answered");
			}
			var queryParts = (query ?? string.Empty).Split(new[] { '?' }, 2);
			var path = queryParts[0].Trim('/').Split('/');
			var parameters = queryParts.Length > 1 ? parseParameters(queryParts[1]) : new Dictionary<string, string>();

			if (path.Length == 2 && path[1] == "picture")
			{
				return answerPicture(path[0] == "me" && mUser != null ? mUser.Id : path[0], parameters);
			}
			if (mUser == null)
			{
				return new FacebookResult(null, "An active access token must be used to query information about the current user.");
			}
			if (path.Length == 1 && path[0] == "me")
			{
				var nameParts = (mUser.Name ?? string.Empty).Split(new[] { ' ' }, 2);
				var me = new Dictionary<string, object>
				{
					{ "id", mUser.Id },
					{ "name", mUser.Name },
					{ "first_name", nameParts[0] }
				};
				if (nameParts.Length > 1)
				{
					me["last_name"] = nameParts[1];
				}
				if (mUser.Email != null && mGrantedPermissions.Contains("email"))
				{
					me["email"] = mUser.Email;
				}
				if (mUser.Gender != null)
				{
					me["gender"] = mUser.Gender;
				}
				return new FacebookResult(serialize(me));
			}
			if (path.Length == 2 && path[0] == "me" && path[1] == "friends")
			{
				if (!mGrantedPermissions.Contains("user_friends"))
				{
					return new FacebookResult(null, "The user_friends permission was not granted");
				}
				var friends = (mUser.Friends ?? new List<FriendSettings>())
					.Select(f => (object)new Dictionary<string, object> { { "id", f.Id }, { "name", f.Name } })
					.ToList();
				return new FacebookResult(serialize(new Dictionary<string, object>
				{
					{ "data", friends },
					{ "summary", new Dictionary<string, object> { { "total_count", friends.Count } } }
				}));
			}
			if (path.Length == 2 && path[0] == "me" && path[1] == "permissions")
			{
				var data = mGrantedPermissions
					.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } })
					.ToList();
				return new FacebookResult(serialize(new Dictionary<string, object> { { "data", data } }));
			}
			return new FacebookResult(null, "Unsupported request: " + query);
		}

		private static FacebookResult answerPicture(string userId, Dictionary<string, string> parameters)
		{
			int width = readSize(parameters, "width");
			int height = readSize(parameters, "height");
			var folder = Path.Combine(Path.GetTempPath(), "colorflow-facebook");
			var file = Path.Combine(folder, string.Format("picture-{0}x{1}.png", width, height));
			if (!File.Exists(file))
			{
				Directory.CreateDirectory(folder);
				File.WriteAllBytes(file, blankPng(width, height));
			}
			return new FacebookResult(serialize(new Dictionary<string, object>
			{
				{ "data", new Dictionary<string, object>
					{
						{ "url", new Uri(file).AbsoluteUri },
						{ "width", width },
						{ "height", height },
						{ "is_silhouette", true }
					}
				}
			}));
		}

		private static int readSize(Dictionary<string, string> parameters, string name)
		{
			string text;
			int size;
			if (parameters.TryGetValue(name, out text) && int.TryParse(text, out size) && size > 0 && size <= 1024)
			{
				return size;
			}
			return 50;
		}

		private static Dictionary<string, string> parseParameters(string text)
		{
			var parameters = new Dictionary<string, string>();
			foreach (var pair in text.Split('&'))
			{
				var kv = pair.Split(new[] { '=' }, 2);
				parameters[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
			}
			return parameters;
		}

		/// <summary>Reads the settings file; null with no error when the variable or the file is missing.</summary>
		private static UserSettings loadUser(out string error)
		{
			error = null;
			var path = Environment.GetEnvironmentVariable(UserFileVariable);
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			try
			{
				var user = JsonSerializer.Deserialize<UserSettings>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
				if (user == null || string.IsNullOrEmpty(user.Id))
				{
					error = "The Facebook settings file names no user id: " + path;
					return null;
				}
				return user;
			}
			catch (Exception e)
			{
				error = "The Facebook settings file cannot be read: " + e.Message;
				return null;
			}
		}

		private static string serialize(object value)
		{
			return JsonSerializer.Serialize(value);
		}

		/// <summary>A white, opaque RGB PNG of the given size.</summary>
		private static byte[] blankPng(int width, int height)
		{
			var rows = new MemoryStream();
			using (var zlib = new ZLibStream(rows, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 3];
				for (int i = 1; i < row.Length; i++)
				{
					row[i] = 255;
				}
				for (int y = 0; y < height; y++)
				{
					zlib.Write(row, 0, row.Length);
				}
			}
			var header = new byte[13];
			writeBigEndian(header, 0, (uint)width);
			writeBigEndian(header, 4, (uint)height);
			header[8] = 8; // bit depth
			header[9] = 2; // colour type: RGB

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			writeChunk(png, "IHDR", header);
			writeChunk(png, "IDAT", rows.ToArray());
			writeChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void writeChunk(Stream stream, string type, byte[] data)
		{
			var length = new byte[4];
			writeBigEndian(length, 0, (uint)data.Length);
			stream.Write(length, 0, 4);
			var body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++)
			{
				body[i] = (byte)type[i];
			}
			Array.Copy(data, 0, body, 4, data.Length);
			stream.Write(body, 0, body.Length);
			var crc = new byte[4];
			writeBigEndian(crc, 0, crc32(body));
			stream.Write(crc, 0, 4);
		}

		private static uint crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (var b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
				}
			}
			return ~crc;
		}

		private static void writeBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private sealed class UserSettings
		{
			public string Id { get; set; }
			public string Name { get; set; }
			public string Email { get; set; }
			public string Gender { get; set; }
			public bool CanShare { get; set; }
			public List<FriendSettings> Friends { get; set; }
		}

		private sealed class FriendSettings
		{
			public string Id { get; set; }
			public string Name { get; set; }
		}
	}
}
