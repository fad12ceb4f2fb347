// Stand-in for Unity's asset types (Resources, AudioSource, AudioClip, Texture, Texture2D, WWW): blank placeholders, nothing is played or drawn.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	/// <summary>Loads blank placeholders named after the path.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(AudioClip));
		}

		public static Object Load(string path, Type type)
		{
			var obj = (Object)Activator.CreateInstance(type == typeof(Object) ? typeof(AudioClip) : type, true);
			obj.name = path;
			return obj;
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}
	}

	/// <summary>A blank sound.</summary>
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	/// <summary>Plays nothing; keeps its state.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>A texture that keeps its pixels and the bytes it was loaded from.</summary>
	public class Texture2D : Texture
	{
		private Color[] mPixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			mPixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>The bytes given to LoadImage.</summary>
		public byte[] Bytes { get; private set; }

		/// <summary>Keeps the bytes; the size is read from a PNG header when there is one.</summary>
		public bool LoadImage(byte[] data)
		{
			Bytes = data;
			if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				mPixels = new Color[width * height];
			}
			return true;
		}

		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
		public void SetPixels(Color[] colors) { mPixels = (Color[])colors.Clone(); }
		public Color GetPixel(int x, int y) { return mPixels[y * width + x]; }
		public void SetPixel(int x, int y, Color color) { mPixels[y * width + x] = color; }
		public void Apply() { }
	}

	/// <summary>Reads file:// urls (and plain paths) for real, and Facebook Graph urls through the Facebook stand-in; any other url ends with an error.</summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			try
			{
				Uri uri;
				if (!url.Contains("://"))
				{
					bytes = File.ReadAllBytes(url);
				}
				else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				}
				else if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsLoopback && (uri.Scheme == "http" || uri.Scheme == "https"))
				{
					using (var client = new HttpClient())
					{
						bytes = client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
					}
				}
				else if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Host == "graph.facebook.com")
				{
					// The Graph API is the Facebook stand-in: a picture request answers the url of a local image.
					string answer = null;
					Facebook.Unity.FB.API(uri.PathAndQuery, Facebook.Unity.HttpMethod.GET, r => { error = r.Error; answer = r.RawResult; });
					if (error == null)
					{
						var image = System.Text.Json.JsonDocument.Parse(answer).RootElement.GetProperty("data").GetProperty("url").GetString();
						bytes = File.ReadAllBytes(new Uri(image).LocalPath);
					}
				}
				else
				{
					error = "WWW stand-in: no network access for " + url;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}

		public string url { get; private set; }
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(2, 2);
				if (bytes != null) tex.LoadImage(bytes);
				return tex;
			}
		}

		public void Dispose() { }
	}
}
