using System;
using System.IO;
using System.Runtime.CompilerServices;

// The game keeps its state in statics (PlayerPrefs, SecureStorage, the Instance singletons),
// as under Unity: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestStorage
{
	/// <summary>Each test run keeps its player data and cloud store in folders of its own.</summary>
	[ModuleInitializer]
	internal static void UseOwnFolders()
	{
		string root = Path.Combine(Path.GetTempPath(), "colorflow-tests-" + Environment.ProcessId);
		Environment.SetEnvironmentVariable("COLORFLOW_DATA", Path.Combine(root, "data"));
		Environment.SetEnvironmentVariable("COLORFLOW_PARSE_DATA", Path.Combine(root, "parse"));
	}
}
