/*
 * Boots the game host on a reset engine loop and empty prefs, then collects every literal key
 * passed to GetTextForKey in the game's source files. It checks that there are more than 100 such
 * keys and that each one gets a translation. A lookup that returns the key unchanged counts as
 * missing.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ColorFlowGame;
using UnityEngine;
using Xunit;

/// <summary>
/// The language file, on a scene built and started as the host does it.
/// </summary>
public class InfraTests
{
	public InfraTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		new GameHost().Boot();
		frames(2);
	}

	[Fact]
	public void EveryTextKeyHasAText()
	{
		var keys = Directory.GetFiles(Path.Combine(repoRoot(), "ColorFlowGame", "src"), "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetTextForKey\\s*\\(\\s*\"([^\"]+)\"").Select(m => m.Groups[1].Value))
			.Distinct().ToList();

		Assert.True(keys.Count > 100);
		Assert.Empty(keys.Where(k => FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey(k) == k));
	}

	static void frames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.RunFrame(1f / 60f);
	}

	static string repoRoot([CallerFilePath] string path = "")
	{
		// CallerFilePath fills path with this source file's path at compile time. The two
		// GetDirectoryName calls drop the file name and then the tests folder, leaving the folder
		// that holds ColorFlowGame.
		return Path.GetDirectoryName(Path.GetDirectoryName(path));
	}
}
