// Stand-in for dentedpixel's LeanLoader: loads a file path, file:// url or loopback http url into a Texture2D, with an in-memory cache.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads images through WWW and hands the texture to the options' onLoad together with its
/// onLoadParam. The stand-in's WWW reads at once, so onLoad runs before load returns; a failed load
/// is logged and onLoad is not called.
/// </summary>
public static class LeanLoader
{
	private static readonly Dictionary<string, KeyValuePair<Texture2D, DateTime>> sCache = new Dictionary<string, KeyValuePair<Texture2D, DateTime>>();

	/// <summary>Starts the loader afresh, with an empty cache.</summary>
	public static void init()
	{
		sCache.Clear();
	}

	public static LeanLoading load(string url, LLOptions options)
	{
		var loading = new LeanLoading();
		loading.cacheName = url;

		KeyValuePair<Texture2D, DateTime> cached;
		if (options.useCache && sCache.TryGetValue(url, out cached) && (DateTime.UtcNow - cached.Value).TotalSeconds < options.cacheLife)
		{
			loading.cacheUsed = true;
			loading.fakeProgress = 1f;
			done(cached.Key, options);
			return loading;
		}

		loading.www = new WWW(url);
		if (loading.www.error != null)
		{
			Debug.LogWarning("LeanLoader: could not load " + url + ": " + loading.www.error);
			return loading;
		}

		var texture = new Texture2D(2, 2);
		texture.LoadImage(loading.www.bytes);
		if (options.useCache) sCache[url] = new KeyValuePair<Texture2D, DateTime>(texture, DateTime.UtcNow);
		done(texture, options);
		return loading;
	}

	private static void done(Texture2D texture, LLOptions options)
	{
		if (options.onLoad != null) options.onLoad(texture, options.onLoadParam);
	}
}

/// <summary>Options of one load; each setter returns the options so calls chain.</summary>
public class LLOptions
{
	public Action<Texture2D, Dictionary<string, object>> onLoad;
	public Dictionary<string, object> onLoadParam;
	public bool useCache;
	/// <summary>Seconds a cached texture stays valid.</summary>
	public int cacheLife;

	public LLOptions setOnLoad(Action<Texture2D, Dictionary<string, object>> onLoad)
	{
		this.onLoad = onLoad;
		return this;
	}

	public LLOptions setOnLoadParam(Dictionary<string, object> onLoadParam)
	{
		this.onLoadParam = onLoadParam;
		return this;
	}

	public LLOptions setUseCache(bool useCache)
	{
		this.useCache = useCache;
		return this;
	}

	public LLOptions setCacheLife(int seconds)
	{
		cacheLife = seconds;
		return this;
	}
}
