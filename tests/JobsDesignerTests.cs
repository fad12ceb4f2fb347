/*
 * Drives the game through a GameHost with taps, drags, key presses and label taps, then checks the
 * designer's FlowGraph and the scene on top of FSceneManager. Each test gets a new instance whose
 * constructor wipes PlayerPrefs, boots, dismisses the opening prompts and opens the designer, so
 * each test starts on the designer page. launch() is called again inside tests to stand for a
 * fresh start of the game, which is how the saving tests see what storage kept.
 */
using System.Reflection;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// The level designer, opened from the start page as a player does it.
/// </summary>
public class JobsDesignerTests
{
	/// <summary>
	/// Replaced by each launch(), so later steps in a test act on the new host.
	/// </summary>
	GameHost h;

	public JobsDesignerTests()
	{
		// Without this, levels saved by an earlier test would show up on this test's board.
		PlayerPrefs.DeleteAll();
		launch();
		h.TapLabel("Not now");
		h.Wait(1);
		for (int i = 0; i < 3; i++) { h.TapLabel("Ok"); h.Wait(2); }
		designer();
	}

	// A launch reads the designer pack again from storage.
	void launch()
	{
		EngineLoop.Reset();
		h = new GameHost();
		h.Boot();
		h.Frame(2);
		// Nulling the private static sDesignerPack drops the in-memory pack, so the next read
		// comes from storage and a second launch really checks what was saved.
		typeof(ColorGraphGenerator).GetField("sDesignerPack", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	void designer()
	{
		Assert.True(h.TapLabel("Designer"));
		h.Wait(1);
	}

	static string page() { return FSceneManager.Instance.TopScene().GetType().Name; }

	static FlowGraph board()
	{
		// The cast throws InvalidCastException if any page other than GraphEditorView is on top.
		return ((GraphEditorView)FSceneManager.Instance.TopScene()).GraphEditorViewModel.GraphEditViewModel.FlowGraph;
	}

	void twoJoinedNodes()
	{
		h.Tap(0, 0);
		h.Tap(60, 0);
		h.Drag(60, 0, 0, 0);
	}

	[Fact]
	public void DesignerFromStartAndFromLevelEditsTheBoard()
	{
		h.Tap(22, -215); // snap to grid
		h.Tap(-62, -58);
		h.Tap(58, 62);
		h.Drag(60, 60, -60, -60);
		h.Tap(-60, 60);
		h.Tap(60, -60);
		h.Drag(60, -60, -60, 60);
		var g = board();
		// With snapping on, the tap at (-62,-58) lands on (-60,-60).
		Assert.Equal(new Vector2(-60, -60), g.Nodes[0].Position);
		Assert.Equal(2, g.Edges.Count);
		// The two diagonal edges cross at the origin, so the second gets one bridge.
		Assert.Single(g.Edges[1].Bridges);
		Assert.True(h.TapLabel("C"));
		Assert.True(h.TapLabel("G"));
		Assert.Equal(FlowColors.Colors[0], g.Nodes[2].Color.StartColor);
		Assert.Equal(FlowColors.Colors[0], g.Nodes[2].Color.GoalColor);
		Assert.True(h.TapLabel("*"));
		h.Drag(60, -60, 100, -60);
		h.Key(KeyCode.UpArrow);
		Assert.Equal(new Vector2(100, -59.5f), g.Nodes[3].Position);
		// Node 3 is now at (100,-59.5); its edge to (-60,60) meets y = x at 0.571 of the way from
		// node 3, that is 0.429 from the other end.
		Assert.Equal(0.429f, g.Edges[1].Bridges[0].LineT, 3);
		h.Drag(0, -120, 100, -100); // on the empty canvas: moves the selected node, adds none
		Assert.Equal(4, g.Nodes.Count);
		Assert.Equal(new Vector2(100, -100), g.Nodes[3].Position);
		Assert.True(h.TapLabel("M"));
		h.Wait(1);
		h.Tap(0, 100);
		h.Wait(1);
		h.Tap(0, 100);
		h.Tap(0, 100);
		Assert.Equal(4, board().Nodes.Count);
		Assert.True(h.TapLabel("TG"));
		Assert.DoesNotContain(FSceneManager.Instance.TopScene().children, n => n is FDrawingSprite && n.isVisible);
		h.Tap(-106, 211);
		h.Wait(1);
		Assert.True(h.TapLabel("Packs"));
		h.Wait(3);
		h.Tap(0, 0);
		h.Wait(3);
		h.Tap(-75, 95);
		h.Wait(3);
		// Stored so that pressing E can be checked to open this same level in the designer.
		int nodes = ((InGameView)FSceneManager.Instance.TopScene()).InGameViewModel.GraphViewModel.FlowGraph.Nodes.Count;
		h.Key(KeyCode.E);
		h.Wait(1);
		Assert.Equal(nodes, board().Nodes.Count);
	}

	[Fact]
	public void PlayOpensTheDesignedLevelAndTheBackArrowReturnsToIt()
	{
		twoJoinedNodes();
		h.Tap(112, -215);
		h.Wait(1);
		var game = ((InGameView)FSceneManager.Instance.TopScene()).InGameViewModel;
		Assert.IsType<DesignerLevelPack>(game.Pack);
		Assert.Single(game.GraphViewModel.FlowGraph.Edges);
		h.Tap(-106, 206);
		h.Wait(1);
		Assert.Equal("GraphEditorView", page());
		Assert.Equal(new Vector2(30, 0), board().Nodes[1].Position);
		Assert.Single(board().Edges);
	}

	[Fact]
	public void ASolvedLevelIsKeptForTheNextLaunchAndMailed()
	{
		twoJoinedNodes();
		Assert.True(h.TapLabel("C"));
		h.Wait(1);
		h.Tap(60, 0);
		Assert.True(h.TapLabel("G"));
		Assert.True(h.TapLabel("SendLevel"));
		// URL-encoded "x":60.
		Assert.Contains("%22x%22%3A60", Application.LastOpenedURL);
		h.Tap(112, -215);
		h.Wait(1);
		h.Drag(-30, 0, 30, 2);
		h.Wait(2);
		Assert.True(h.TapLabel("Select pack"));
		h.Wait(1);
		launch();
		designer();
		Assert.Single(board().Edges);
		h.Key(KeyCode.Escape);
		h.Wait(1);
		Assert.True(h.TapLabel("Send levels"));
		Assert.StartsWith("mailto:", Application.LastOpenedURL);
		Assert.Contains("%5C%22x%5C%22:30", Application.LastOpenedURL);
		// The mail body is the designer levels' text as it is saved.
		string body = Application.LastOpenedURL.Substring(Application.LastOpenedURL.IndexOf("&body=") + 6);
		Assert.Equal(ColorGraphGenerator.GetDesignerPack().SaveDesignerLevels(), System.Uri.UnescapeDataString(body));
	}

	[Fact]
	public void DeleteRemovesTheSelectedNodeAndSaveKeepsTheLevelForTheNextLaunch()
	{
		twoJoinedNodes();
		Assert.True(h.TapLabel("D"));
		// Deleting a node also removes its edge.
		Assert.Equal("2", Assert.Single(board().Nodes).Tag);
		Assert.Empty(board().Edges);
		Assert.True(h.TapLabel("S"));
		launch();
		designer();
		Assert.Single(board().Nodes);
	}
}
