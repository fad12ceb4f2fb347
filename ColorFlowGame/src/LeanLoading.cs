using UnityEngine;

public class LeanLoading
{
	public string cacheName;
	public bool   cacheUsed;
	public WWW    www;
	// Used for progress before the download is guaranteed to exist
	public float  fakeProgress;

	public LeanLoading()
	{
		fakeProgress = -1.0f;
	}

	// Retrieve loading progress
	public float progress
	{
		get
		{
			// The request wins. A negative fakeProgress means it is unset, so 0 is reported.
			if (www != null)
			{
				return www.progress;
			}
			else if (fakeProgress >= 0)
			{
				return fakeProgress;
			}
			else
			{
				return 0;
			}
		}
	}
}
