/*
 * Tests the game model without pages. Graphs are built from JSON or a level loader and played with
 * ColorFlowBehaviour. stroke plays one stroke — StartFlow on the first tag, ContinueWithNode for
 * each later tag, EndFlow — and each call adds one move, so tests can compare Moves with stroke
 * counts. firstPack initialises SecureStorage and a new PlayerMeta instance before building the
 * first pack. The last test boots a host so the time-trial grid layouts exist, then replays every
 * shipped hint.
 */
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.Behaviour;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;
using Xunit;

public class ModelTests
{
	// How-to-play card 6: hub 4 joined to red 1, blue 2 and yellow 6.
	const string cHub = "{\"B\":0,\"N\":[{\"T\":\"1\",\"x\":-50,\"y\":27,\"C\":{\"S\":1}},{\"T\":\"2\",\"x\":50,\"y\":27,\"C\":{\"S\":5}},{\"T\":\"4\",\"x\":0,\"y\":-17},{\"T\":\"6\",\"x\":0,\"y\":-77,\"C\":{\"S\":3}}],\"E\":[{\"U\":\"6\",\"V\":\"4\"},{\"U\":\"2\",\"V\":\"4\"},{\"U\":\"4\",\"V\":\"1\"}]}";

	/// <summary>
	/// Parses cHub again on each call, so no test sees colours or moves from another.
	/// </summary>
	static FlowGraph hub() { return ColorGraphGenerator.GraphFromDefinition(new LevelDescriptor("hub", cHub)); }

	static LevelPack firstPack()
	{
		SecureStorage.Initialize();
		PlayerMeta.Instance = new PlayerMeta();
		return new LevelPack(1, "ModelTests", "", "pack1-icon", ColorCode.Blue, false, DesignerDefinitions.GetLevelLoader("FirstPackDefinitions"), "ModelTests");
	}

	/// <summary>
	/// tags[0] is read first, so an empty tag list throws.
	/// </summary>
	static void stroke(IFlowBehaviour behaviour, FlowGraph graph, params string[] tags)
	{
		behaviour.StartFlow(graph.GetNode(tags[0]));
		foreach (string tag in tags.Skip(1))
			behaviour.ContinueWithNode(graph.GetNode(tag));
		behaviour.EndFlow();
	}

	[Fact]
	public void FirstPackLevelSolvedInBestStrokesIsPerfect()
	{
		LevelPack pack = firstPack();
		FlowGraph graph = pack.GetGraph(2); // "Color Mix": blue and yellow make the green target, Best 1
		var status = new GameStatus(graph, pack, 2, GameMode.FreePlay);
		var behaviour = new ColorFlowBehaviour(graph, status);
		GameCompletedEventArgs result = null;
		// The score arrives through OnGameGoalAchieved, which is handled here and read after
		// EndLevel.
		status.OnGameGoalAchieved += (s, e) => result = e;
		status.StartLevel();

		// One stroke through 12 nodes. Best is 1, so Moves equals Best and the score is Perfect.
		stroke(behaviour, graph, "2", "5", "1", "5", "8", "81", "9", "6", "3", "4", "7", "10");
		Assert.True(status.GameGoalAchieved);
		Assert.Equal(graph.Best, graph.Moves);

		status.EndLevel();
		Assert.Equal(LevelScoreType.Perfect, result.Score);
		Assert.False(result.IsLastInPackage);
	}

	[Fact]
	public void StrokesFollowEdgesAndClashingColoursClearAndStop()
	{
		FlowGraph graph = hub();
		var behaviour = new ColorFlowBehaviour(graph, new GameStatus(graph));

		behaviour.StartFlow(graph.GetNode("2"));
		// There is no edge 2-6, so the step is refused and node 6 keeps its yellow. The stroke
		// then goes on to 4, colouring it blue. Blue from 2 plus yellow from 6 gives green on hub
		// 4.
		Assert.False(behaviour.CanContinueWithNode(graph.GetNode("6"))); // no edge 2-6
		behaviour.ContinueWithNode(graph.GetNode("6"));
		Assert.Equal(ColorCode.Yellow, graph.GetNode("6").Color.CurrentColor);
		behaviour.ContinueWithNode(graph.GetNode("4"));
		behaviour.EndFlow();
		stroke(behaviour, graph, "6", "4");
		Assert.Equal(ColorCode.Green, graph.GetNode("4").Color.CurrentColor);

		// Red and green do not mix: the node is cleared and the stroke goes no further.
		behaviour.StartFlow(graph.GetNode("1"));
		behaviour.ContinueWithNode(graph.GetNode("4"));
		Assert.Null(graph.GetNode("4").Color.CurrentColor);
		Assert.False(behaviour.CanContinueWithNode(graph.GetNode("2")));
		behaviour.EndFlow();
		// Three strokes: 2 to 4, 6 to 4, and the clashing 1 to 4.
		Assert.Equal(3, graph.Moves);
	}

	[Fact]
	public void UndoAndRestartRestoreTheBoard()
	{
		FlowGraph graph = hub();
		var behaviour = new ColorFlowBehaviour(graph, new GameStatus(graph));
		stroke(behaviour, graph, "2", "4");
		stroke(behaviour, graph, "6", "4", "1");

		// Undo drops only the last stroke (6, 4, 1). Node 4 is blue again, node 1 red, and moves
		// go from 2 to 1.
		behaviour.Undo();
		Assert.Equal(ColorCode.Blue, graph.GetNode("4").Color.CurrentColor);
		Assert.Equal(ColorCode.Red, graph.GetNode("1").Color.CurrentColor);
		Assert.Equal(1, graph.Moves);

		// Restart clears node 4 and every edge colour, and moves return to 0.
		behaviour.Restart();
		Assert.Null(graph.GetNode("4").Color.CurrentColor);
		Assert.All(graph.Edges, e => Assert.Null(e.Color.CurrentColor));
		Assert.Equal(0, graph.Moves);
	}

	[Fact]
	public void ComputeBridgesFindsTheCrossingOnce()
	{
		// First pack "Bridge": pipes 5-6 and 7-8 cross in the middle.
		FlowGraph graph = DesignerDefinitions.GetLevelLoader("FirstPackDefinitions")[19];
		// Index 19 of the first pack's loader is the Bridge level.
		GraphPositioning.ComputeBridges(graph);

		List<BridgeDescriptor> bridges = graph.Edges.SelectMany(e => e.Bridges).ToList();
		Assert.Single(bridges);
		// The single crossing lies near the middle of its edge, between 0.4 and 0.6 along the
		// line, at a non-zero angle.
		Assert.InRange(bridges[0].LineT, 0.4f, 0.6f);
		Assert.NotEqual(0f, bridges[0].IntersectAngle);
	}

	[Fact]
	public void ShippedHintMovesSolveTheirLevelsInBestStrokes()
	{
		// The time trial's grid layouts behind the hints are laid out on the screen.
		UnityEngine.EngineLoop.Reset();
		new GameHost().Boot();
		// The time trial (key 0) shares the first pack's hints, in its shuffled level order.
		string[] loaders = { null, "FirstPackDefinitions", "SecondPackDefinitions" };
		foreach (var pack in AnimatedHintDefinitions.Hints.Where(p => p.Key > 0))
		{
			// The loader is picked by pack key. Key 0 is filtered out above, so the null entry is
			// never used.
			List<FlowGraph> levels = DesignerDefinitions.GetLevelLoader(loaders[pack.Key]);
			for (int l = 0; l < pack.Value.Count; l++)
			{
				// A level's hints are joined in order, and each move sequence is one stroke.
				// Levels with no moves are skipped.
				var moves = pack.Value[l].Where(h => h.MoveSequence != null).SelectMany(h => h.MoveSequence).ToList();
				if (moves.Count == 0)
					continue;
				// The behaviour runs without a status; a new GameStatus checks the goal afterward.
				// The assert message names the failing level as key/level, for example 1/20.
				var behaviour = new ColorFlowBehaviour(levels[l], null);
				moves.ForEach(m => stroke(behaviour, levels[l], m.ToArray()));
				Assert.True(new GameStatus(levels[l]).GameGoalAchieved && levels[l].Moves <= levels[l].Best, pack.Key + "/" + (l + 1));
			}
		}
	}
}
