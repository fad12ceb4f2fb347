using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ColorFlowGame;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// Store, language file and update notices, on a scene built and started as the host does it.
/// </summary>
public class InfraTests
{
	const string cManyHints = "Pelmebex.WaterColors.ManyHints";
	const string cProPack = "Pelmebex.WaterColors.ProPack";

	public InfraTests()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		boot();
	}

	static void boot()
	{
		new GameHost().Boot();
		frames(2);
	}

	[Fact]
	public void BoughtHintsAreKeptAndSpent()
	{
		var products = StoreManager.Instance.Products;
		var before = products.Hints;

		buy(cManyHints, "Cancel");
		Assert.Equal(before, products.Hints);

		buy(cManyHints, "Ok");
		Assert.Equal(before + 20, products.Hints);
		Assert.Equal(before + 20, new ProductManager().Hints);

		products.UseHint();
		Assert.Equal(before + 19, new ProductManager().Hints);
	}

	[Fact]
	public void PaidPackUnlocksOnlyWhenThePurchaseIsReported()
	{
		bool locked()
		{
			// GetPaidPacks refreshes the lock flag of the shared pack objects.
			ColorGraphGenerator.GetPaidPacks();
			return ColorGraphGenerator.paidPacks[cProPack].IsLocked;
		}
		Assert.True(locked());

		StoreManager.Instance.PurchaseProduct(cProPack);
		frames(30);
		Assert.True(locked());

		tap("Ok");
		Assert.False(locked());
	}

	[Fact]
	public void EveryTextKeyHasAText()
	{
		var keys = Directory.GetFiles(Path.Combine(repoRoot(), "002_ColorFlowGame", "src"), "*.cs", SearchOption.AllDirectories)
			.SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetTextForKey\\s*\\(\\s*\"([^\"]+)\"").Select(m => m.Groups[1].Value))
			.Distinct().ToList();

		Assert.True(keys.Count > 100);
		Assert.Empty(keys.Where(k => FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey(k) == k));
	}

	[Fact]
	public void UpdateNoticeIsShownOnce()
	{
		Assert.Null(UpdateNotifier.GetUpdateNotificationType());

		// A player from before the notice: past login and tutorial, nothing shown yet.
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		SecureStorage.Initialize();
		SecureStorage.SetInt(PlayerMeta.cFacebookLoginKey, 1);
		SecureStorage.SetInt(PlayerMeta.cIntroTutorialKey, 1);
		UpdateNotifier.IsNewInstall = false;
		boot();
		Assert.IsType<UpdateNotificationView>(FSceneManager.Instance.TopScene());

		EngineLoop.Reset();
		boot();
		Assert.IsType<StartPageView>(FSceneManager.Instance.TopScene());
	}

	static void buy(string productId, string answer)
	{
		StoreManager.Instance.PurchaseProduct(productId);
		frames(30);
		tap(answer);
	}

	/// <summary>Touches the centre of the top scene's button labelled text, as a finger would.</summary>
	static void tap(string text)
	{
		var button = ((FContainer)FSceneManager.Instance.TopScene()).children.OfType<FButton>().Single(b => b.label != null && b.label.text == text);
		var r = button.hitRect;
		var at = Futile.screen.StageToPixel(button.sprite.LocalToGlobal(new Vector2(r.x + r.width / 2f, r.y + r.height / 2f)));
		foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
		{
			Input.SetTouches(new Touch { fingerId = 0, tapCount = 1, phase = phase, position = at });
			frames(1);
		}
		frames(30);
	}

	static void frames(int count)
	{
		for (int i = 0; i < count; i++) EngineLoop.RunFrame(1f / 60f);
	}

	static string repoRoot([CallerFilePath] string path = "")
	{
		return Path.GetDirectoryName(Path.GetDirectoryName(path));
	}
}
