/*
 * Supplies the game's puzzle content in two parts: static free, paid and time-trial level packs,
 * and hand-built FlowGraph layouts. The lock flags of the packs are recomputed from player scores
 * and store purchases. The pack getters write IsLocked on the same static LevelPack objects, so
 * the latest call decides what every holder of a pack sees. GetHighestUnlockedPack feeds both lock
 * getters and reads PlayerMeta scores and StoreManager purchases each time it runs. Graphs come
 * either from JSON descriptors through GraphFromDefinition or from the private builders, most of
 * which start from GetMatrixGraph's row-major tagged grid and then color, add or remove nodes and
 * edges by tag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using ColorFlowGame;
using SimpleJSON;
using Parse;
using ColorFlowGame.Utilities;
using P31;

namespace ColorFlowGame.Model.Generator
{
    /// <summary>
    /// Builds level packs and hand-made puzzle graphs. Pack lists are static and shared, so lock
    /// flags set by GetFreePacks and GetPaidPacks persist on the same LevelPack objects across
    /// calls.
    /// </summary>
    public class ColorGraphGenerator
    {
        /// <summary>
        /// GetGraph indexes this list (1-based after adjustment, wrapping by Count). Inserting or
        /// reordering entries changes which layout a given graph id returns. It is declared
        /// first because the grid and time-trial packs below are loaded from it.
        /// </summary>
        internal static List<Func<FlowGraph>> oooldLevels = new List<Func<FlowGraph>>
        {
            getSingleColor_9nodes,
            get2Color_Sherpalau,
            get2Colors_Sherpalau_X,
            get2Colors_4Triangles,
            getV3E2_3_5,
            getV4E4_1_2,
            getV5E4_1_2,
            get2Colors_InnerGoals3x4_AllColors,
            get2Colors_4x4FirstBridge,
            get2Colors_4x4Bridges,
            get2Color4x5Nodes,
            get2Color3x4Nodes,
            get2Color4x4NodesWithBridge,
            get2ColorInnerGoals2x4,
            get4x4FlowGraph1,
            get5x5FlowGraph3,
            get5x5FlowGraph1,
            get5x5FlowGraph2,
            get5x4FlowGraph1,
            get4x5FlowGraph1,
            get4x4FlowGraph2
        };

        // Designer level pack - lazy initialized
        private static DesignerLevelPack sDesignerPack;
        /// <summary>
        /// The time-trial pack is a single shared instance. GetRandomizedTimeTrialPack reshuffles
        /// this same object, so earlier callers see the new order too.
        /// </summary>
        public static LevelPack TimeTrialPack = new LevelPack(0, "Time Trial", "easy - medium", "pack1-icon", ColorCode.Blue, false, DesignerDefinitions.GetLevelLoader("TimeTrialPackDefinitions"), "Time Trial");

        /// <summary>
        /// Order matters: GetFreePacks indexes this list by position 0..2 and
        /// isPaidPackWithUnlockable reads index 2. Reordering or removing entries shifts which pack
        /// gates which.
        /// </summary>
        public static List<LevelPack> freePacks = new List<LevelPack>
        {
            new LevelPack(1, "Two Colors", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.easy-med"), "pack1-icon", ColorCode.Blue, false, DesignerDefinitions.GetLevelLoader("FirstPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.1.Name")),
            new LevelPack(2, "Three Colors", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.med-hard"), "pack2-icon", ColorCode.Red, false, DesignerDefinitions.GetLevelLoader("SecondPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.2.Name")),
            new LevelPack(3, "Grid Pack", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.bonus"), "pack3-icon", ColorCode.Yellow, false, DesignerDefinitions.GetLevelLoader("ThirdPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.3.Name"))
        };

        /// <summary>
        /// Keys are store product ids matched against GetPurchasedPackIds. Ids run 4..8 in
        /// sequence; isPaidPackWithUnlockable finds the previous pack by Id - 1, so ids must stay
        /// contiguous.
        /// </summary>
        public static Dictionary<string, LevelPack> paidPacks = new Dictionary<string, LevelPack>()
        {
            {"Pelmebex.WaterColors.ColorsFrenzy", new LevelPack(4, "Colors Frenzy", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.med-hard"), "pack4-icon", ColorCode.Green, false, DesignerDefinitions.GetLevelLoader("FourthPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.4.Name"))},
            {"Pelmebex.WaterColors.CrazyGrids", new LevelPack(5, "Crazy Grids", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.medium"), "pack6-icon", ColorCode.Purple, false, DesignerDefinitions.GetLevelLoader("FifthPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.5.Name"))},
            {"Pelmebex.WaterColors.ProPack", new LevelPack(6, "Pro Pack", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.hard"), "pack5-icon", ColorCode.Orange, false, DesignerDefinitions.GetLevelLoader("SixthPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.6.Name"))},
            {"Pelmebex.WaterColors.Constelations", new LevelPack(7, "Constelations", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.medium"), "pack7-icon", ColorCode.Blue, false, DesignerDefinitions.GetLevelLoader("SeventhPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.7.Name"))},
            {"Pelmebex.WaterColors.Xmas", new LevelPack(8, "Xmas Pack", FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.Difficulty.bonus"), "pack8-icon", ColorCode.Red, false, DesignerDefinitions.GetLevelLoader("EighthPackDefinitions"), FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Pack.8.Name"))}
        };

        /// <summary>
        /// A paid pack counts as unlockable once level 45 of the pack before it has a score. Pack 4
        /// is preceded by the third free pack; others by the paid pack whose Id is one lower.
        /// Example: packID 6 checks the pack with Id 5.
        /// </summary>
        public static bool isPaidPackWithUnlockable(int packID)
        {
            // Pack 4 has no paid predecessor, so it is special-cased to look at freePacks[2].
            if (packID == 4)
                return PlayerMeta.Instance.GetScore(freePacks[2].Name, 45).Score != LevelScoreType.None;

            // Dictionary enumeration order does not matter here because the match is by Id, not
            // position.
            foreach (var pp in paidPacks)
            {
                // GetScore receives the predecessor's Name, not its Id, so scores are looked up by
                // pack name. Renaming a pack therefore also changes which stored scores gate the
                // pack after it.
                if (pp.Value.Id == packID - 1)
                    return PlayerMeta.Instance.GetScore(pp.Value.Name, 45).Score != LevelScoreType.None;
            }

            // Ids with no predecessor in either list, such as free pack ids, yield false.
            return false;
        }

        /// <summary>
        /// Free pack names come first, then paid names in dictionary enumeration order.
        /// </summary>
        public static List<string> allPackNames()
        {
            // A new list is built on each call, so callers may change it without touching
            // freePacks or paidPacks. With the packs declared above it holds 3 free names followed
            // by 5 paid ones.
            List<string> packNames = new List<string>();
            foreach (var pack in freePacks)
            {
                packNames.Add(pack.Name);
            }

            foreach (var pack in paidPacks)
            {
                packNames.Add(pack.Value.Name);
            }

            return packNames;
        }

        /// <summary>
        /// Exact, case-sensitive name match; free packs are searched first, so a free pack wins if
        /// a name appears in both. Returns null when nothing matches.
        /// </summary>
        public static LevelPack FindLevelPackWithName(string name)
        {
            // The argument goes to string.Equals on each pack's Name. As long as the names are
            // set, a null argument matches nothing and the method falls through to return null.
            foreach (var p in freePacks)
            {
                if (p.Name.Equals(name))
                    return p;
            }

            foreach (var p in paidPacks)
            {
                if (p.Value.Name.Equals(name))
                    return p.Value;
            }

            // Callers get null rather than an exception for an unknown name, so each caller has to
            // check the result itself.
            return null;
        }

        /// <summary>
        /// Mutates and returns the shared TimeTrialPack rather than a copy.
        /// </summary>
        public static LevelPack GetRandomizedTimeTrialPack()
        {
            // The shuffle runs before the return, so the returned object already has the new
            // order. A second call shuffles the same pack again.
            TimeTrialPack.RandomizeLevelOrder();
            return TimeTrialPack;
        }

        /// <summary>
        /// Union removes duplicates by reference equality here, and runs both getters, so lock
        /// flags are refreshed as a side effect.
        /// </summary>
        public static List<LevelPack> GetAvailablePacks()
        {
            // Union keeps first-seen order, so the result lists the free packs first and then the
            // paid packs in dictionary order. Building it calls GetHighestUnlockedPack several
            // times, each of which queries the store and player scores again.
            return GetFreePacks().Union(GetPaidPacks()).ToList();
        }

        /// <summary>
        /// Returns the shared list itself, after updating lock flags in place; the first pack is
        /// never locked here.
        /// </summary>
        public static List<LevelPack> GetFreePacks()
        {
            // A pack stays locked only while all three hold: the previous pack's level 45 is
            // unscored, this pack's level 1 is unscored, and no higher pack has been unlocked. Any
            // one of them unlocks it.
            freePacks[1].IsLocked = PlayerMeta.Instance.GetScore(freePacks[0].Name, 45).Score == LevelScoreType.None && PlayerMeta.Instance.GetScore(freePacks[1].Name, 1).Score == LevelScoreType.None && GetHighestUnlockedPack() < freePacks[1].Id;
            // Example for freePacks[1]: a score on level 45 of freePacks[0] makes the first clause
            // false, so it unlocks whatever the rest says. A purchased paid pack makes
            // GetHighestUnlockedPack return at least 4, and since 4 < 2 and 4 < 3 are false, both
            // free packs unlock. freePacks[2] is computed independently of freePacks[1]'s flag, so
            // it can unlock while freePacks[1] stays locked, for instance when its own level 1
            // already has a score.
            freePacks[2].IsLocked = PlayerMeta.Instance.GetScore(freePacks[1].Name, 45).Score == LevelScoreType.None && PlayerMeta.Instance.GetScore(freePacks[2].Name, 1).Score == LevelScoreType.None && GetHighestUnlockedPack() < freePacks[2].Id;

            // Because the shared list itself comes back, a caller that adds, removes or reorders
            // entries changes freePacks for GetHighestUnlockedPack, isPaidPackWithUnlockable and
            // every later caller.
            return freePacks;
        }

        /// <summary>
        /// Builds a new list each call, but the LevelPack objects are the shared ones and their
        /// IsLocked is overwritten.
        /// </summary>
        public static List<LevelPack> GetPaidPacks()
        {
            // A fresh list per call, so adding to or clearing it does not affect the paidPacks
            // dictionary. Only the LevelPack objects inside are shared.
            List<LevelPack> packs = new List<LevelPack>();
            // Fetched once before the loop so every pack is checked against the same purchase
            // snapshot.
            var purchasedPacks = StoreManager.Instance.Products.GetPurchasedPackIds();
            // Each purchased id is logged once per call, before any lock flag is computed.
            purchasedPacks.ForEach(pack => {
                Debug.Log("Generator -> Pack id: " + pack);
            });
            // Example: pack Id 6 that is not purchased, with GetHighestUnlockedPack returning 7,
            // ends unlocked because 6 > 7 is false. With 5 returned it stays locked unless
            // PlayerMeta reports pack 6 unlocked. Each later check runs only while the pack is
            // still locked, so a purchase short-circuits both.
            foreach (var pid in paidPacks.Keys)
            {
                // The dictionary key pid, not a field of the pack, is what gets compared with the
                // purchased ids. A pack is therefore recognised as bought only by its store key.
                var pack = paidPacks[pid];
                // Purchased packs are unlocked and skip the further checks.
                pack.IsLocked = !purchasedPacks.Any(p => pid == p); // set the lock status
                // Check if pack isn't previously unlocked
                if (pack.IsLocked)
                {
                    // Check if level is not lower than previous unlocks
                    pack.IsLocked = pack.Id > GetHighestUnlockedPack();

                    // Check if level is unlocked for this session
                    if (pack.IsLocked)
                        pack.IsLocked = !PlayerMeta.Instance.IsPackUnlocked(pack.Id);
                }

                // Every paid pack is added whether locked or not; callers decide how to show
                // locked ones.
                packs.Add(pack); // add the pack to our collection

            }

            // Order follows paidPacks.Keys enumeration, the same order allPackNames and
            // GetHighestUnlockedPack use.
            return packs;
        }

        /// <summary>
        /// Returns the Id of the highest pack the player has reached, or 0 if none. Three sources
        /// feed it in order: free packs with a scored level 1, purchased paid packs, then paid
        /// packs with a scored level 1.
        /// </summary>
        public static int GetHighestUnlockedPack()
        {
            // Stays 0 when no free pack has a scored level 1 and no paid pack is purchased or
            // scored. GetFreePacks then relies only on the level-45 and level-1 checks.
            var highestUnlocked = 0;

            // One purchase snapshot serves both paid-pack passes below.
            var purchasedPacks = StoreManager.Instance.Products.GetPurchasedPackIds();

            // Plain assignment, not a max, relies on freePacks being in ascending Id order.
            foreach (var pack in freePacks)
            {
                // Example: scores on level 1 of packs 1 and 3 but not 2 leave 3, since later free
                // packs overwrite earlier ones.
                if (PlayerMeta.Instance.GetScore(pack.Name, 1).Score != LevelScoreType.None)
                    highestUnlocked = pack.Id;
            }

            foreach (var pid in paidPacks.Keys)
            {
                var pack = paidPacks[pid];
                // Only purchased packs count in this pass and only raise the value.
                if (purchasedPacks.Any(p => pid == p) && pack.Id > highestUnlocked)
                {
                    highestUnlocked = pack.Id;
                }
            }

            // Plain assignment again: a scored paid pack overwrites the value even when lower than
            // a purchased one seen above, so the final value depends on dictionary enumeration
            // order, not a true maximum.
            foreach (var pp in paidPacks)
            {
                if (PlayerMeta.Instance.GetScore(pp.Value.Name, 1).Score != LevelScoreType.None)
                    highestUnlocked = pp.Value.Id;
            }

            // GetFreePacks and GetPaidPacks compare LevelPack.Id values against this result, so it
            // must stay on the same Id scale as the packs.
            return highestUnlocked;
        }

        /// <summary>
        /// Get the designer pack.
        /// </summary>
        /// <returns>The designer pack.</returns>
        public static DesignerLevelPack GetDesignerPack()
        {
            // Lazy loading
            if (sDesignerPack == null)
            {
                // Create the instance.
                sDesignerPack = new DesignerLevelPack();

                // Initialize it with level data
                sDesignerPack.Initialize();
            }

            // Logs on every call, not just the first load.
            Debug.Log("Loading designer pack: " + sDesignerPack.LevelCount);
            // Initialize runs only on the first call. sDesignerPack is never cleared here, so
            // later calls return that same instance with whatever state it has gathered.
            return sDesignerPack;
        }

        /// <summary>
        /// graphId is 1-based. Values of 0 or below map to the first layout and larger ones wrap.
        /// Example: with 21 layouts, id 23 becomes 22 % 21 = 1, the second layout.
        /// </summary>
        public static FlowGraph GetGraph(int graphId)
        {
            // The decrement turns the 1-based id into a 0-based list index before clamping and
            // wrapping.
            graphId--;
            // Clamping has to come before the modulo. In C#, % keeps the sign of the left operand,
            // so a negative index would survive it and fail on the list lookup.
            if (graphId < 0)
            {
                graphId = 0;
            }
            // With the 21 entries listed, id 21 gives index 20, the last entry, and id 22 gives 0
            // again. An empty list would make this modulo throw DivideByZeroException.
            graphId %= oooldLevels.Count;
            // The stored function is invoked here, so every call builds a new graph and callers
            // never share one layout instance.
            return oooldLevels[graphId]();
        }

        /// <summary>
        /// Parses the descriptor's JSON and names the graph after the descriptor. Centering runs
        /// before bridge computation, so bridges are found on final positions.
        /// </summary>
        public static FlowGraph GraphFromDefinition(LevelDescriptor descriptor)
        {
            // Definition is read at call time. The SimpleJSON node tree goes straight to
            // FlowGraph.FromJson with no checks in between.
            var parsedJson = JSON.Parse(descriptor.Definition);
            FlowGraph g = FlowGraph.FromJson(parsedJson);
            // Assigned after FromJson, so the descriptor's name replaces any name the JSON
            // produced.
            g.Name = descriptor.Name;
            GraphPositioning.CenterGraph(g);
            GraphPositioning.ComputeBridges(g);
            return g;
        }

        /// <summary>
        /// Defers parsing until the returned function is called; each call parses again and returns
        /// a fresh graph.
        /// </summary>
        public static Func<FlowGraph> GraphGeneratorFromDefinition(LevelDescriptor descriptor)
        {
            // The lambda holds a reference to descriptor and reads Definition only when invoked.
            // Changes made to the descriptor afterwards therefore show up in graphs built later.
            return () => { return GraphFromDefinition(descriptor); };
        }

        /// <summary>
        /// Tags are looked up with GetNode; an unknown tag gives a null node and the overload below
        /// then returns null without adding an edge.
        /// </summary>
        public static FlowEdge CreateEdge(FlowGraph graph, string n1Tag, string n2Tag, FlowColorState color)
        {
            // Both tags are resolved before the node overload runs, and the given color is passed
            // through unchanged.
            return ColorGraphGenerator.CreateEdge(graph, graph.GetNode(n1Tag), graph.GetNode(n2Tag), color);
        }

        /// <summary>
        /// Colorless tag version: it resolves both tags and falls through to the node overload,
        /// which supplies a new empty FlowColorState.
        /// </summary>
        public static FlowEdge CreateEdge(FlowGraph graph, string n1Tag, string n2Tag)
        {
            return ColorGraphGenerator.CreateEdge(graph, graph.GetNode(n1Tag), graph.GetNode(n2Tag));
        }

        /// <summary>
        /// Default edge color is a new empty FlowColorState.
        /// </summary>
        public static FlowEdge CreateEdge(FlowGraph graph, FlowNode n1, FlowNode n2)
        {
            // A separate FlowColorState is created for each edge, so edges built without a color
            // never share one state object.
            return ColorGraphGenerator.CreateEdge(graph, n1, n2, new FlowColorState());
        }

        /// <summary>
        /// Returns null and adds nothing when the graph or either node is null, or the two nodes
        /// are already joined, so duplicate calls are harmless. The edge is registered on both
        /// nodes and the graph so all three views stay consistent.
        /// </summary>
        public static FlowEdge CreateEdge(FlowGraph graph, FlowNode n1, FlowNode n2, FlowColorState color)
        {
            // The null checks come first so that GetEdge is never called on a null n1. The
            // duplicate test asks only from n1's side.
            if (graph == null || n1 == null || n2 == null || n1.GetEdge(n2) != null)
                return null;

            // The same FlowEdge object is added to n1, n2 and the graph, so all three lists hold
            // one shared edge rather than copies.
            FlowEdge e = new FlowEdge(n1, n2, color);
            n1.Edges.Add(e);
            n2.Edges.Add(e);
            graph.Edges.Add(e);
            return e;
        }

        /// <summary>
        /// Node tags are 1-based row-major numbers: tag = r * columns + c, with c from 1. Example
        /// for 3 columns: row 0 holds 1,2,3 and row 1 holds 4,5,6. The hand-made layouts below
        /// address nodes by these tags.
        /// </summary>
        public static FlowGraph GetMatrixGraph(int rows, int columns, GraphPositioning graphPositioning = null)
        {
            // Nodes are appended column by column while tags run row by row, so the order of
            // graph.Nodes differs from tag order. Example for 2 rows and 3 columns: Nodes holds
            // tags 1, 4, 2, 5, 3, 6.
            FlowGraph graph = new FlowGraph();

            // By default spacing is derived from the column count alone.
            if (graphPositioning == null)
                graphPositioning = new GraphPositioning(columns);

            for (int c = 1; c <= columns; c++)
                for (int r = 0; r < rows; r++)
                {
                    // Example: row 2, column 3 of a 4-column grid gets tag 2 * 4 + 3 = 11. Tags
                    // are decimal strings, so builders must look them up as "11", not by number.
                    var tag = (r * columns + c).ToString();
                    // GetPosition is given the 0-based column, the row index and the total row
                    // count, which is why c is shifted down by one here.
                    FlowNode n = new FlowNode(tag, graphPositioning.GetPosition(c - 1, r, rows));
                    graph.Nodes.Add(n);
                }

            // Vertical edges join each node to the one directly below, tag + columns.
            for (int c = 1; c <= columns; c++)
                for (int r = 0; r < rows - 1; r++)
                {
                    // Example in a 4x4 grid: column 2 gives edges 2-6, 6-10 and 10-14. A grid has
                    // columns * (rows - 1) vertical edges, 12 for 4x4, and none when there is only
                    // one row.
                    var tag1 = (r * columns + c).ToString();
                    var tag2 = ((r + 1) * columns + c).ToString();
                    // Every tag computed in these loops was created in the first loop, so
                    // CreateEdge never receives a null node from this method.
                    ColorGraphGenerator.CreateEdge(graph, graph.GetNode(tag1), graph.GetNode(tag2));
                }

            // Horizontal edges join each node to its right neighbour, tag + 1. No diagonals are
            // added here; layouts add them as bridges.
            for (int c = 1; c <= columns - 1; c++)
                for (int r = 0; r < rows; r++)
                {
                    // Example in a 3-column grid: c = 1 joins 2-1 on row 0 and 5-4 on row 1. There
                    // are (columns - 1) * rows horizontal edges, 12 for 4x4, which gives a 4x4
                    // grid 24 edges in all.
                    var tag1 = (r * columns + c + 1).ToString();
                    var tag2 = (r * columns + c).ToString();
                    ColorGraphGenerator.CreateEdge(graph, graph.GetNode(tag1), graph.GetNode(tag2));
                }

            return graph;
        }

        //Tip to complete
        private static FlowGraph primaryColorsCompineTip()
        {
            // Blue node 1 and yellow node 2 share column 0, and both join the single node 3 in
            // column 1. Node 3 alone reaches node 4, whose goal is green. The sources are placed
            // with a 2-row count while nodes 3 and 4 use 3 rows.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(3);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 1, 3));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(2, 1, 3), new FlowColorState(null, ColorCode.Green));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);

            CreateEdge(g, n1, n3);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n3, n4);

            return g;
        }

        //Tip to complete
        private static FlowGraph when3ColorsCombineIAmCaptainPlanetTip()
        {
            // Blue starts at node 1 and runs along the chain 1-2-3. Node 3 then branches to yellow
            // node 4 and red node 5, which are stacked in column 3. None of the five nodes is
            // given a goal color.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(4);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 3), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(1, 1, 3));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(2, 1, 3));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(3, 1, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n5 = new FlowNode("5", gp.GetPosition(3, 0, 2), new FlowColorState(ColorCode.Red, null));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);

            CreateEdge(g, n1, n2);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n3, n4);
            CreateEdge(g, n3, n5);

            return g;
        }

        //Tip to complete
        private static FlowGraph notMinimumMovesTip()
        {
            // Node 2 is the hub: blue source 1, yellow source 4 and the green goal at node 3 each
            // connect only to it, so every color must pass through node 2.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(3);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(1, 1, 2));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 0, 2), new FlowColorState(null, ColorCode.Green));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(2, 1, 2), new FlowColorState(ColorCode.Yellow, null));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);

            CreateEdge(g, n1, n2);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n2, n4);

            return g;
        }

        //Tip to complete
        private static FlowGraph compositePlusPrimaryColorTip()
        {
            // Red node 1 and orange node 2 both join node 3, which leads on to node 4 with an
            // orange goal. Node 4 is placed with a 1-row count while node 3 uses 3.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(3);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Red, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Orange, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 1, 3));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(2, 0, 1), new FlowColorState(null, ColorCode.Orange));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);

            CreateEdge(g, n1, n3);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n3, n4);

            return g;
        }

        //Tip to complete
        private static FlowGraph firstTimeSeeObjectiveLevelTip()
        {
            // Nine-column spacing with nodes only in columns 0, 4 and 8, two per column. The edges
            // form one chain, 1-2-4-3-5-6, from the blue source to the blue goal, switching rows
            // between columns.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(9);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 0, 2));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(4, 1, 2));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(4, 0, 2));
            FlowNode n5 = new FlowNode("5", gp.GetPosition(8, 1, 2));
            FlowNode n6 = new FlowNode("6", gp.GetPosition(8, 0, 2), new FlowColorState(null, ColorCode.Blue));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);
            g.Nodes.Add(n6);

            CreateEdge(g, n1, n2);
            CreateEdge(g, n2, n4);
            CreateEdge(g, n3, n4);
            CreateEdge(g, n3, n5);
            CreateEdge(g, n5, n6);

            return g;
        }

        //Tip to complete
        private static FlowGraph firstTimeSeeBridgesTip()
        {
            // Two disjoint paths: blue runs 1-3-6 and yellow runs 2-4-5. Edge 3-6 goes from row 1
            // to row 0 and edge 4-5 from row 0 to row 1 across the same column gap, so the two
            // edges cross.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(9);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(4, 1, 2));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(4, 0, 2));
            FlowNode n5 = new FlowNode("5", gp.GetPosition(8, 1, 2), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n6 = new FlowNode("6", gp.GetPosition(8, 0, 2), new FlowColorState(null, ColorCode.Blue));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);
            g.Nodes.Add(n6);

            CreateEdge(g, n1, n3);
            CreateEdge(g, n2, n4);
            CreateEdge(g, n3, n6);
            CreateEdge(g, n4, n5);

            return g;
        }

        private static FlowGraph get2ColorBasicsSimple()
        {
            // Smallest layout here: a single edge from a blue source to a blue goal, both placed
            // with a 1-row count.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(2);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(1, 0, 1), new FlowColorState(null, ColorCode.Blue));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);

            CreateEdge(g, n1, n2);

            return g;
        }

        /// <summary>
        /// Blue and yellow both feed node 3, whose goal is green.
        /// </summary>
        private static FlowGraph get2ColorSimpleCombine()
        {
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(2);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 0, 1), new FlowColorState(null, ColorCode.Green));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);

            CreateEdge(g, n1, n3);
            CreateEdge(g, n2, n3);

            return g;
        }

        private static FlowGraph get2ColorSimpleBridge()
        {
            // Blue node 1 and yellow node 2 meet at node 3, which splits toward a yellow goal at
            // node 4 and a green goal at node 5. Both goals connect only to node 3.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(3);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 0, 1));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(2, 0, 2), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n5 = new FlowNode("5", gp.GetPosition(2, 1, 2), new FlowColorState(null, ColorCode.Green));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);

            CreateEdge(g, n1, n3);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n3, n4);
            CreateEdge(g, n3, n5);

            return g;
        }

        private static FlowGraph get2ColorSimple4Nodes()
        {
            // Blue node 1 reaches the goals only through yellow node 2, which is also joined to
            // the green goal 3 and the yellow goal 4.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(2);
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 1, 2), new FlowColorState(null, ColorCode.Green));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(1, 0, 2), new FlowColorState(null, ColorCode.Yellow));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);

            CreateEdge(g, n1, n2);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n2, n4);

            return g;
        }

        /// <summary>
        /// Tags follow GetMatrixGraph numbering for 2 rows by 3 columns: 1..3 on row 0 and 4..6 on
        /// row 1.
        /// </summary>
        private static FlowGraph get2Color2x3Nodes()
        {
            // Yellow source 1 and yellow goal 3 share row 0, and blue source 4 and green goal 6
            // share row 1. The rows are joined only by the grid's vertical edges 1-4, 2-5 and 3-6.
            FlowGraph g = GetMatrixGraph(2, 3);
            g.GetNode("4").Color.Restore(ColorCode.Blue);
            g.GetNode("1").Color.Restore(ColorCode.Yellow);

            g.GetNode("6").Color.GoalColor = ColorCode.Green;
            g.GetNode("3").Color.GoalColor = ColorCode.Yellow;

            return g;
        }

        private static FlowGraph get2Color2x4NodesWithBridge()
        {
            // Edges 2-7 and 3-6 are added as diagonals crossing the middle of the 2x4 grid.
            FlowGraph g = GetMatrixGraph(2, 4);

            // Sources are in column 1, yellow at 1 above and blue at 5 below. Goals are in column
            // 4 with the colors swapped across rows: blue at 4 and yellow at 8.
            g.GetNode("5").Color.Restore(ColorCode.Blue);
            g.GetNode("1").Color.Restore(ColorCode.Yellow);

            g.GetNode("8").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("4").Color.GoalColor = ColorCode.Blue;

            // Tag math for 4 columns: 2 is row 0 column 2 and 7 is row 1 column 3, while 3 is row
            // 0 column 3 and 6 is row 1 column 2. The two new edges therefore form an X inside the
            // grid's middle square.
            CreateEdge(g, g.GetNode("2"), g.GetNode("7"));
            CreateEdge(g, g.GetNode("3"), g.GetNode("6"));

            return g;
        }

        private static FlowGraph get2Color3x4Nodes()
        {
            // Grid changes follow in order: extra diagonals first, then edge 6-7 is removed, so 6
            // reaches 7 only through those diagonals.
            FlowGraph g = GetMatrixGraph(3, 4);
            // Best is assigned after construction because GetMatrixGraph builds its graph with the
            // parameterless FlowGraph constructor.
            g.Best = 2;

            g.GetNode("1").Color.Restore(ColorCode.Yellow);
            g.GetNode("5").Color.Restore(ColorCode.Blue);
            g.GetNode("9").Color.Restore(ColorCode.Blue);

            g.GetNode("4").Color.GoalColor = ColorCode.Blue;
            g.GetNode("8").Color.GoalColor = ColorCode.Green;
            g.GetNode("10").Color.GoalColor = ColorCode.Green;
            g.GetNode("12").Color.GoalColor = ColorCode.Yellow;

            // Tag math for 4 columns: 6 is row 1 column 2 and 3 is row 0 column 3. Edges 2-7 and
            // 4-7 join row 0 to node 7 in row 1, and 6-11 drops to row 2 column 3.
            CreateEdge(g, g.GetNode("6"), g.GetNode("3"));
            CreateEdge(g, g.GetNode("2"), g.GetNode("7"));
            CreateEdge(g, g.GetNode("4"), g.GetNode("7"));
            CreateEdge(g, g.GetNode("6"), g.GetNode("11"));
            // Nodes 6 and 7 are horizontal neighbours in row 1. The edge exists only because
            // GetMatrixGraph created it, so this removal has to come after the grid is built.
            g.RemoveEdge(g.GetNode("6"), g.GetNode("7"));

            return g;
        }

        private static FlowGraph get2Color4x5Nodes()
        {
            // With 5 columns, tags 1, 6, 11 and 16 form column 1 and tags 5, 10, 15 and 20 form
            // column 5. Sources alternate red and blue down the left side, and each row has its
            // goal on the right edge.
            FlowGraph g = GetMatrixGraph(4, 5);
            g.Best = 2;

            g.GetNode("1").Color.Restore(ColorCode.Red);
            g.GetNode("6").Color.Restore(ColorCode.Blue);
            g.GetNode("11").Color.Restore(ColorCode.Red);
            g.GetNode("16").Color.Restore(ColorCode.Blue);

            g.GetNode("5").Color.GoalColor = ColorCode.Purple;
            g.GetNode("10").Color.GoalColor = ColorCode.Red;
            g.GetNode("15").Color.GoalColor = ColorCode.Purple;
            g.GetNode("20").Color.GoalColor = ColorCode.Blue;

            return g;
        }

        private static FlowGraph get2Color4x4NodesWithBridge()
        {
            // With 4 columns the sources 1, 5, 9 and 13 fill column 1, alternating yellow and red.
            // The goals 4, 8, 12 and 16 fill column 4 with the colors reversed on each row.
            FlowGraph g = GetMatrixGraph(4, 4);
            g.Best = 2;

            g.GetNode("1").Color.Restore(ColorCode.Yellow);
            g.GetNode("5").Color.Restore(ColorCode.Red);
            g.GetNode("9").Color.Restore(ColorCode.Yellow);
            g.GetNode("13").Color.Restore(ColorCode.Red);

            g.GetNode("4").Color.GoalColor = ColorCode.Red;
            g.GetNode("8").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("12").Color.GoalColor = ColorCode.Red;
            g.GetNode("16").Color.GoalColor = ColorCode.Yellow;

            // 6 is row 1 column 2 and 11 is row 2 column 3, while 10 is row 2 column 2 and 7 is
            // row 1 column 3. The two diagonals cross in the centre square.
            CreateEdge(g, g.GetNode("6"), g.GetNode("11"));
            CreateEdge(g, g.GetNode("10"), g.GetNode("7"));

            return g;
        }

        private static FlowGraph get2Color3x5NodesWithBridge()
        {
            // Node 8 is removed before the new edges so they can reroute the centre. GetNode("8")
            // would fail to find it afterwards.
            FlowGraph g = GetMatrixGraph(3, 5);

            // Column 1 holds the sources and column 5 the goals: tags 1, 6 and 11 and tags 5, 10
            // and 15 for rows 0 to 2.
            g.GetNode("1").Color.Restore(ColorCode.Yellow);
            g.GetNode("6").Color.Restore(ColorCode.Blue);
            g.GetNode("11").Color.Restore(ColorCode.Yellow);

            g.GetNode("5").Color.GoalColor = ColorCode.Blue;
            g.GetNode("10").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("15").Color.GoalColor = ColorCode.Green;

            // With 5 columns, tag 8 is row 1 column 3, the centre of the 3x5 grid. Its grid
            // neighbours are 3 above, 13 below, 7 to the left and 9 to the right.
            g.RemoveNode(g.GetNode("8"));

            // The four new edges join the centre's former neighbours around the gap as a diamond,
            // 7 and 9 each to 3 and 13. The path from left to right now has to go up or down
            // around the missing node.
            CreateEdge(g, g.GetNode("7"), g.GetNode("13"));
            CreateEdge(g, g.GetNode("7"), g.GetNode("3"));
            CreateEdge(g, g.GetNode("9"), g.GetNode("13"));
            CreateEdge(g, g.GetNode("9"), g.GetNode("3"));

            return g;
        }

        private static FlowGraph get2ColorInnerGoalsSimple()
        {
            // Each source colors three goals; diagonals 2-7, 4-7, 6-3 and 8-3 link the inner goals
            // across rows.
            FlowGraph g = GetMatrixGraph(2, 4);

            // Yellow starts at 5 (row 1, column 1) and blue at 1 (row 0, column 1). Goals fill the
            // remaining six nodes.
            g.GetNode("5").Color.Restore(ColorCode.Yellow);
            g.GetNode("1").Color.Restore(ColorCode.Blue);

            g.GetNode("2").Color.GoalColor = ColorCode.Blue;
            g.GetNode("7").Color.GoalColor = ColorCode.Blue;
            g.GetNode("4").Color.GoalColor = ColorCode.Blue;

            g.GetNode("6").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("3").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("8").Color.GoalColor = ColorCode.Yellow;

            // 2 is row 0 column 2, 7 is row 1 column 3 and 4 is row 0 column 4, so the blue goals
            // 2 and 4 both gain a direct link to blue goal 7.
            CreateEdge(g, g.GetNode("2"), g.GetNode("7"));
            CreateEdge(g, g.GetNode("4"), g.GetNode("7"));

            // Mirror of the pair above across the rows: yellow goals 6 and 8 on row 1 both reach
            // yellow goal 3 on row 0.
            CreateEdge(g, g.GetNode("6"), g.GetNode("3"));
            CreateEdge(g, g.GetNode("8"), g.GetNode("3"));

            return g;
        }

        private static FlowGraph get2ColorInnerGoals2x4()
        {
            FlowGraph g = GetMatrixGraph(2, 4);
            // Sources occupy all four corners of the 2x4 grid, red at 5 and 4 and blue at 1 and 8.
            // That leaves goals only on the four middle nodes.
            g.Best = 2;

            g.GetNode("5").Color.Restore(ColorCode.Red);
            g.GetNode("1").Color.Restore(ColorCode.Blue);
            g.GetNode("4").Color.Restore(ColorCode.Red);
            g.GetNode("8").Color.Restore(ColorCode.Blue);

            g.GetNode("2").Color.GoalColor = ColorCode.Purple;
            g.GetNode("3").Color.GoalColor = ColorCode.Blue;

            g.GetNode("6").Color.GoalColor = ColorCode.Blue;
            g.GetNode("7").Color.GoalColor = ColorCode.Purple;

            return g;
        }

        private static FlowGraph get2ColorInnerGoals4x4()
        {
            FlowGraph g = GetMatrixGraph(4, 4);
            // Columns 1 and 4 are all sources, yellow on the left (1, 5, 9, 13) and blue on the
            // right (4, 8, 12, 16). The eight inner nodes of columns 2 and 3 are all goals, with
            // green at 2, 7, 10 and 15.
            g.GetNode("1").Color.Restore(ColorCode.Yellow);
            g.GetNode("5").Color.Restore(ColorCode.Yellow);
            g.GetNode("9").Color.Restore(ColorCode.Yellow);
            g.GetNode("13").Color.Restore(ColorCode.Yellow);
            g.GetNode("4").Color.Restore(ColorCode.Blue);
            g.GetNode("8").Color.Restore(ColorCode.Blue);
            g.GetNode("12").Color.Restore(ColorCode.Blue);
            g.GetNode("16").Color.Restore(ColorCode.Blue);

            g.GetNode("2").Color.GoalColor = ColorCode.Green;
            g.GetNode("3").Color.GoalColor = ColorCode.Blue;
            g.GetNode("6").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("7").Color.GoalColor = ColorCode.Green;

            g.GetNode("10").Color.GoalColor = ColorCode.Green;
            g.GetNode("11").Color.GoalColor = ColorCode.Blue;
            g.GetNode("14").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("15").Color.GoalColor = ColorCode.Green;

            return g;
        }

        /// <summary>
        /// Both nodes carry a starting color and a goal, and the edge itself is created already
        /// colored.
        /// </summary>
        private static FlowGraph get2GraphRY()
        {
            FlowGraph graph = new FlowGraph(1);
            GraphPositioning graphPositioning = new GraphPositioning(2);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode nodeY = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Green));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR, nodeY, new FlowColorState(ColorCode.Green));

            return graph;
        }

        private static FlowGraph get2GraphRYOYY()
        {
            // Same shape as get2GraphRY, but node 2's goal and the edge color are yellow instead
            // of green.
            FlowGraph graph = new FlowGraph(1);
            GraphPositioning graphPositioning = new GraphPositioning(2);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode nodeY = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR, nodeY, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get3GraphR_YRYY()
        {
            // A three-node chain. The middle node 2 gets a single-argument FlowColorState and no
            // goal, and both edges are created yellow.
            FlowGraph graph = new FlowGraph(1);
            GraphPositioning graphPositioning = new GraphPositioning(3);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode nodeY1 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Yellow));
            FlowNode nodeY2 = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(nodeY1);
            graph.Nodes.Add(nodeY2);
            CreateEdge(graph, nodeR, nodeY1, new FlowColorState(ColorCode.Yellow));
            CreateEdge(graph, nodeY1, nodeY2, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get3GraphR_YROO()
        {
            // Chain 1-2-3: node 1 starts and ends blue, node 2 gets a green single-argument state,
            // and node 3 starts yellow with a green goal. The edges are created blue, then green.
            FlowGraph graph = new FlowGraph(1);
            GraphPositioning graphPositioning = new GraphPositioning(3);
            FlowNode nodeR1 = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Blue));
            FlowNode nodeR2 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Green));

            graph.Nodes.Add(nodeR1);
            graph.Nodes.Add(nodeR2);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR1, nodeR2, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR2, nodeY, new FlowColorState(ColorCode.Green));

            return graph;
        }

        private static FlowGraph get3GraphRY_ROY()
        {
            // Same chain as get3GraphR_YROO, but node 3's goal is yellow and the second edge is
            // created yellow.
            FlowGraph graph = new FlowGraph(2);
            GraphPositioning graphPositioning = new GraphPositioning(3);
            FlowNode nodeR1 = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Blue));
            FlowNode nodeR2 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY1 = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR1);
            graph.Nodes.Add(nodeR2);
            graph.Nodes.Add(nodeY1);
            CreateEdge(graph, nodeR1, nodeR2, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR2, nodeY1, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get4GraphR_Y_ROYY()
        {
            // Four-node chain whose edges are created blue, green and yellow in order. Node 3
            // starts yellow with a green goal, and node 4 gets only a yellow single-argument
            // state.
            FlowGraph graph = new FlowGraph(2);
            GraphPositioning graphPositioning = new GraphPositioning(4);
            FlowNode nodeR1 = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Blue));
            FlowNode nodeR2 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY1 = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Green));
            FlowNode nodeY2 = new FlowNode("4", graphPositioning.GetPosition(3, 0, 1), new FlowColorState(ColorCode.Yellow));

            graph.Nodes.Add(nodeR1);
            graph.Nodes.Add(nodeR2);
            graph.Nodes.Add(nodeY1);
            graph.Nodes.Add(nodeY2);
            CreateEdge(graph, nodeR1, nodeR2, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR2, nodeY1, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, nodeY1, nodeY2, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get4GraphR__YROOY()
        {
            // Differs from get4GraphR_Y_ROYY only in nodes 3 and 4: node 3 carries only a green
            // state, and node 4 starts and ends yellow.
            FlowGraph graph = new FlowGraph(2);
            GraphPositioning graphPositioning = new GraphPositioning(4);
            FlowNode nodeR1 = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Blue));
            FlowNode nodeR2 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY1 = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY2 = new FlowNode("4", graphPositioning.GetPosition(3, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR1);
            graph.Nodes.Add(nodeR2);
            graph.Nodes.Add(nodeY1);
            graph.Nodes.Add(nodeY2);
            CreateEdge(graph, nodeR1, nodeR2, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR2, nodeY1, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, nodeY1, nodeY2, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get4GraphR__YOOOY()
        {
            // Two green middle nodes sit between node 1, which starts blue with a green goal, and
            // node 4, which starts and ends yellow. The first two edges are green and the last is
            // yellow.
            FlowGraph graph = new FlowGraph(1);
            GraphPositioning graphPositioning = new GraphPositioning(4);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode node1 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode node2 = new FlowNode("3", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Green));
            FlowNode nodeY = new FlowNode("4", graphPositioning.GetPosition(3, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(node1);
            graph.Nodes.Add(node2);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR, node1, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, node1, node2, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, node2, nodeY, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get121GraphR__YROOY()
        {
            // Nodes 2 and 3 share column 1 with 2 rows, giving a diamond of edges between nodes 1
            // and 4.
            FlowGraph graph = new FlowGraph(3);
            // Edges out of node 1 are created blue, the cross edge 2-3 green, and both edges into
            // node 4 yellow.
            GraphPositioning graphPositioning = new GraphPositioning(3);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Blue));
            FlowNode node1 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 2), new FlowColorState(ColorCode.Green));
            FlowNode node2 = new FlowNode("3", graphPositioning.GetPosition(1, 1, 2), new FlowColorState(ColorCode.Green));
            FlowNode nodeY = new FlowNode("4", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Yellow));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(node1);
            graph.Nodes.Add(node2);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR, node1, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR, node2, new FlowColorState(ColorCode.Blue));

            CreateEdge(graph, node1, node2, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, node1, nodeY, new FlowColorState(ColorCode.Yellow));
            CreateEdge(graph, node2, nodeY, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get121GraphR__YOOOO()
        {
            // Same five-edge diamond as get121GraphR__YROOY, but nodes 1 and 4 both have green
            // goals. Edge colors are 1-2 blue, 1-3 green, 2-3 green, 2-4 green and 3-4 yellow.
            FlowGraph graph = new FlowGraph(2);
            GraphPositioning graphPositioning = new GraphPositioning(3);
            FlowNode nodeR = new FlowNode("1", graphPositioning.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode node1 = new FlowNode("2", graphPositioning.GetPosition(1, 0, 2), new FlowColorState(ColorCode.Green));
            FlowNode node2 = new FlowNode("3", graphPositioning.GetPosition(1, 1, 2), new FlowColorState(ColorCode.Green));
            FlowNode nodeY = new FlowNode("4", graphPositioning.GetPosition(2, 0, 1), new FlowColorState(ColorCode.Yellow, ColorCode.Green));

            graph.Nodes.Add(nodeR);
            graph.Nodes.Add(node1);
            graph.Nodes.Add(node2);
            graph.Nodes.Add(nodeY);
            CreateEdge(graph, nodeR, node1, new FlowColorState(ColorCode.Blue));
            CreateEdge(graph, nodeR, node2, new FlowColorState(ColorCode.Green));

            CreateEdge(graph, node1, node2, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, node1, nodeY, new FlowColorState(ColorCode.Green));
            CreateEdge(graph, node2, nodeY, new FlowColorState(ColorCode.Yellow));

            return graph;
        }

        private static FlowGraph get5x5FlowGraph1()
        {
            // In a 5x5 grid, sources 2, 3 and 4 lie in row 0 and sources 7 and 9 in row 1. Goals
            // 18 and 20 are in row 3 and goals 21, 23 and 25 in row 4, so every color has to
            // travel down the board.
            FlowGraph graph = GetMatrixGraph(5, 5);
            graph.Best = 3;

            graph.GetNode("2").Color.Restore(ColorCode.Red);
            graph.GetNode("3").Color.Restore(ColorCode.Blue);
            graph.GetNode("4").Color.Restore(ColorCode.Orange);
            graph.GetNode("7").Color.Restore(ColorCode.Green);
            graph.GetNode("9").Color.Restore(ColorCode.Yellow);

            graph.GetNode("18").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("20").Color.GoalColor = ColorCode.Orange;
            graph.GetNode("21").Color.GoalColor = ColorCode.Red;
            graph.GetNode("23").Color.GoalColor = ColorCode.Green;
            graph.GetNode("25").Color.GoalColor = ColorCode.Yellow;

            return graph;
        }

        private static FlowGraph get5x4FlowGraph1()
        {
            // Five rows of 4 columns: source 1 is row 0 column 1, and sources 6 and 7 are row 1
            // columns 2 and 3. Goal 14 is row 3 column 2, goal 16 row 3 column 4, and goals 17, 18
            // and 20 lie in row 4.
            FlowGraph graph = GetMatrixGraph(5, 4);
            graph.Best = 3;

            graph.GetNode("1").Color.Restore(ColorCode.Red);
            graph.GetNode("6").Color.Restore(ColorCode.Blue);
            graph.GetNode("7").Color.Restore(ColorCode.Yellow);

            graph.GetNode("14").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("16").Color.GoalColor = ColorCode.Orange;
            graph.GetNode("17").Color.GoalColor = ColorCode.Red;
            graph.GetNode("18").Color.GoalColor = ColorCode.Green;
            graph.GetNode("20").Color.GoalColor = ColorCode.Yellow;

            return graph;
        }

        private static FlowGraph get5x5FlowGraph2()
        {
            // In the 5x5 grid the red source 13 is row 2 column 3, the centre of the board. The
            // other sources are on the top two rows, and the goals are 9 and 19 in column 4 plus
            // 22, 23 and 24 on the bottom row.
            FlowGraph graph = GetMatrixGraph(5, 5);
            graph.Best = 3;

            graph.GetNode("1").Color.Restore(ColorCode.Blue);
            graph.GetNode("3").Color.Restore(ColorCode.Orange);
            graph.GetNode("4").Color.Restore(ColorCode.Green);
            graph.GetNode("6").Color.Restore(ColorCode.Yellow);
            graph.GetNode("13").Color.Restore(ColorCode.Red);

            graph.GetNode("9").Color.GoalColor = ColorCode.Orange;
            graph.GetNode("19").Color.GoalColor = ColorCode.Red;
            graph.GetNode("22").Color.GoalColor = ColorCode.Yellow;
            graph.GetNode("23").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("24").Color.GoalColor = ColorCode.Green;

            return graph;
        }

        private static FlowGraph get4x5FlowGraph1()
        {
            // Four rows of 5 columns: sources 1, 6 and 7 lie at the top left. Goals 9 and 14 are
            // in column 4, and goals 17, 18 and 19 fill columns 2 to 4 of the bottom row.
            FlowGraph graph = GetMatrixGraph(4, 5);
            graph.Best = 3;

            graph.GetNode("1").Color.Restore(ColorCode.Blue);
            graph.GetNode("6").Color.Restore(ColorCode.Yellow);
            graph.GetNode("7").Color.Restore(ColorCode.Red);

            graph.GetNode("9").Color.GoalColor = ColorCode.Red;
            graph.GetNode("14").Color.GoalColor = ColorCode.Orange;
            graph.GetNode("17").Color.GoalColor = ColorCode.Yellow;
            graph.GetNode("18").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("19").Color.GoalColor = ColorCode.Green;

            return graph;
        }

        private static FlowGraph get4x4FlowGraph1()
        {
            // In the 4x4 grid, sources 1, 5 and 6 sit in the top-left corner. Goals are 7 (row 1
            // column 3), 10 (row 2 column 2) and 16, the bottom-right corner.
            FlowGraph graph = GetMatrixGraph(4, 4);
            graph.Best = 3;

            graph.GetNode("1").Color.Restore(ColorCode.Red);
            graph.GetNode("5").Color.Restore(ColorCode.Yellow);
            graph.GetNode("6").Color.Restore(ColorCode.Blue);

            graph.GetNode("7").Color.GoalColor = ColorCode.Yellow;
            graph.GetNode("10").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("16").Color.GoalColor = ColorCode.Red;

            return graph;
        }

        private static FlowGraph get4x4FlowGraph2()
        {
            // The only layout here that sets Best to 4. Source 15 shares the bottom row with all
            // three goals 13, 14 and 16, while sources 1 and 6 start near the top.
            FlowGraph graph = GetMatrixGraph(4, 4);
            graph.Best = 4;

            graph.GetNode("1").Color.Restore(ColorCode.Red);
            graph.GetNode("15").Color.Restore(ColorCode.Yellow);
            graph.GetNode("6").Color.Restore(ColorCode.Blue);

            graph.GetNode("13").Color.GoalColor = ColorCode.Yellow;
            graph.GetNode("14").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("16").Color.GoalColor = ColorCode.Red;

            return graph;
        }

        private static FlowGraph get5x5FlowGraph3()
        {
            // Sources 13, 19 and 20 are the centre and the right side of row 3. Goals 16 and 17
            // lie on the left of row 3, and the two yellow goals 21 and 25 sit at the bottom
            // corners, both fed by the single yellow source.
            FlowGraph graph = GetMatrixGraph(5, 5);
            graph.Best = 3;

            graph.GetNode("13").Color.Restore(ColorCode.Yellow);
            graph.GetNode("19").Color.Restore(ColorCode.Blue);
            graph.GetNode("20").Color.Restore(ColorCode.Red);

            graph.GetNode("16").Color.GoalColor = ColorCode.Red;
            graph.GetNode("17").Color.GoalColor = ColorCode.Blue;
            graph.GetNode("21").Color.GoalColor = ColorCode.Yellow;
            graph.GetNode("25").Color.GoalColor = ColorCode.Yellow;

            return graph;
        }

        /// <summary>
        /// Two separate two-node components; the second goal node starts yellow and must turn
        /// green.
        /// </summary>
        private static FlowGraph getV2E1_1_2()
        {
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(2);

            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 1, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n21 = new FlowNode("2", gp.GetPosition(1, 1, 2), new FlowColorState(null, ColorCode.Blue));
            g.Nodes.Add(n11);
            g.Nodes.Add(n21);
            CreateEdge(g, n11, n21);

            FlowNode n12 = new FlowNode("3", gp.GetPosition(0, 0, 2), new FlowColorState(ColorCode.Blue, null));
            FlowNode n22 = new FlowNode("4", gp.GetPosition(1, 0, 2), new FlowColorState(ColorCode.Yellow, ColorCode.Green));
            g.Nodes.Add(n12);
            g.Nodes.Add(n22);
            CreateEdge(g, n12, n22);

            return g;
        }


        private static FlowGraph getV2E1_3_5()
        {
            // Three independent one-edge pairs stacked in rows 2, 1 and 0, with tags 5 to 10. Each
            // right-hand node has a green goal, and so does the left node of the bottom pair.
            FlowGraph g = new FlowGraph(4);
            GraphPositioning gp = new GraphPositioning(2);

            FlowNode n15 = new FlowNode("5", gp.GetPosition(0, 2, 3), new FlowColorState(ColorCode.Green, null));
            FlowNode n25 = new FlowNode("6", gp.GetPosition(1, 2, 3), new FlowColorState(ColorCode.Yellow, ColorCode.Green));
            g.Nodes.Add(n15);
            g.Nodes.Add(n25);
            CreateEdge(g, n15, n25);

            FlowNode n17 = new FlowNode("7", gp.GetPosition(0, 1, 3), new FlowColorState(ColorCode.Green, null));
            FlowNode n27 = new FlowNode("8", gp.GetPosition(1, 1, 3), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            g.Nodes.Add(n17);
            g.Nodes.Add(n27);
            CreateEdge(g, n17, n27);

            FlowNode n19 = new FlowNode("9", gp.GetPosition(0, 0, 3), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            FlowNode n29 = new FlowNode("10", gp.GetPosition(1, 0, 3), new FlowColorState(ColorCode.Yellow, ColorCode.Green));
            g.Nodes.Add(n19);
            g.Nodes.Add(n29);
            CreateEdge(g, n19, n29);

            return g;
        }

        /// <summary>
        /// Local variable names do not match the tags: n12 holds tag "1" and n11 holds tag "2".
        /// </summary>
        private static FlowGraph getV3E2_1_2()
        {
            // Node 2 (column 0, row 1) has no color state and links blue source 5 with blue goal
            // 4. Green goal 1 links goal 4 with yellow source 3.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(2);

            FlowNode n12 = new FlowNode("1", gp.GetPosition(0, 0, 2), new FlowColorState(null, ColorCode.Green));
            FlowNode n11 = new FlowNode("2", gp.GetPosition(0, 1, 2));
            FlowNode n21 = new FlowNode("3", gp.GetPosition(1, 0, 3), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n22 = new FlowNode("4", gp.GetPosition(1, 1, 3), new FlowColorState(null, ColorCode.Blue));
            FlowNode n23 = new FlowNode("5", gp.GetPosition(1, 2, 3), new FlowColorState(ColorCode.Blue, null));

            g.Nodes.Add(n11);
            g.Nodes.Add(n12);
            g.Nodes.Add(n21);
            g.Nodes.Add(n22);
            g.Nodes.Add(n23);

            CreateEdge(g, n11, n23);
            CreateEdge(g, n11, n22);
            CreateEdge(g, n12, n22);
            CreateEdge(g, n12, n21);

            return g;
        }

        private static FlowGraph getV3E2_3_5()
        {
            // Six nodes across five columns: yellow source 1 on the far left, blue source 6 on the
            // far right, and goals 2 to 5 between them. Node 4 has five edges, the most of any
            // node here.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(5);

            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n21 = new FlowNode("2", gp.GetPosition(1, 0, 3), new FlowColorState(null, ColorCode.Green));
            FlowNode n32 = new FlowNode("3", gp.GetPosition(2, 2, 3), new FlowColorState(null, ColorCode.Blue));
            FlowNode n22 = new FlowNode("4", gp.GetPosition(2, 1, 3), new FlowColorState(null, ColorCode.Green));
            FlowNode n23 = new FlowNode("5", gp.GetPosition(3, 0, 3), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n12 = new FlowNode("6", gp.GetPosition(4, 0, 1), new FlowColorState(ColorCode.Blue, null));

            g.Nodes.Add(n11);
            g.Nodes.Add(n21);
            g.Nodes.Add(n32);
            g.Nodes.Add(n22);
            g.Nodes.Add(n23);
            g.Nodes.Add(n12);
            CreateEdge(g, n11, n32);
            CreateEdge(g, n11, n22);
            CreateEdge(g, n21, n22);
            CreateEdge(g, n21, n23);
            CreateEdge(g, n32, n12);
            CreateEdge(g, n32, n22);
            CreateEdge(g, n22, n12);
            CreateEdge(g, n22, n23);

            return g;
        }

        /// <summary>
        /// Layout in three rows of four nodes, each row a simple chain.
        /// </summary>
        private static FlowGraph getV4E3_1_3()
        {
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(4);

            //Up
            FlowNode n12 = new FlowNode("1", gp.GetPosition(0, 2, 3), new FlowColorState(ColorCode.Blue, null));
            FlowNode n22 = new FlowNode("2", gp.GetPosition(1, 2, 3), new FlowColorState(null, ColorCode.Blue));
            FlowNode n32 = new FlowNode("3", gp.GetPosition(2, 2, 3), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n42 = new FlowNode("4", gp.GetPosition(3, 2, 3), new FlowColorState(null, ColorCode.Green));
            g.Nodes.Add(n12);
            g.Nodes.Add(n22);
            g.Nodes.Add(n32);
            g.Nodes.Add(n42);

            // The three rows are never joined to each other, so each chain forms its own
            // component.
            CreateEdge(g, n12, n22);
            CreateEdge(g, n22, n32);
            CreateEdge(g, n32, n42);

            //Down
            FlowNode n13 = new FlowNode("5", gp.GetPosition(0, 1, 3), new FlowColorState(ColorCode.Blue, null));
            FlowNode n23 = new FlowNode("6", gp.GetPosition(1, 1, 3), new FlowColorState(null, ColorCode.Green));
            FlowNode n33 = new FlowNode("7", gp.GetPosition(2, 1, 3), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n43 = new FlowNode("8", gp.GetPosition(3, 1, 3), new FlowColorState(ColorCode.Yellow, null));

            g.Nodes.Add(n13);
            g.Nodes.Add(n23);
            g.Nodes.Add(n33);
            g.Nodes.Add(n43);

            CreateEdge(g, n13, n23);
            CreateEdge(g, n23, n33);
            CreateEdge(g, n33, n43);

            //More Down
            FlowNode n14 = new FlowNode("9", gp.GetPosition(0, 0, 3), new FlowColorState(null, ColorCode.Blue));
            FlowNode n24 = new FlowNode("10", gp.GetPosition(1, 0, 3), new FlowColorState(ColorCode.Blue, ColorCode.Green));
            // This node is tagged "1", the same tag as the first node, so GetNode("1") can resolve
            // to either.
            FlowNode n34 = new FlowNode("1", gp.GetPosition(2, 0, 3), new FlowColorState(ColorCode.Yellow, ColorCode.Green));
            FlowNode n44 = new FlowNode("12", gp.GetPosition(3, 0, 3), new FlowColorState(null, ColorCode.Yellow));
            g.Nodes.Add(n14);
            g.Nodes.Add(n24);
            g.Nodes.Add(n34);
            g.Nodes.Add(n44);

            CreateEdge(g, n14, n24);
            CreateEdge(g, n24, n34);
            CreateEdge(g, n34, n44);

            return g;
        }

        private static FlowGraph getV4E4_1_2()
        {
            // Two columns of three, with red source 1 and yellow source 4 on the top row. Node 2
            // links to 1, 3, 5 and 6, the most edges of any node here.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(2);

            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 2, 3), new FlowColorState(ColorCode.Red, null));
            FlowNode n21 = new FlowNode("2", gp.GetPosition(0, 1, 3), new FlowColorState(null, ColorCode.Orange));
            FlowNode n31 = new FlowNode("3", gp.GetPosition(0, 0, 3), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n12 = new FlowNode("4", gp.GetPosition(1, 2, 3), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n22 = new FlowNode("5", gp.GetPosition(1, 1, 3), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n32 = new FlowNode("6", gp.GetPosition(1, 0, 3), new FlowColorState(null, ColorCode.Orange));

            g.Nodes.Add(n11);
            g.Nodes.Add(n21);
            g.Nodes.Add(n31);
            g.Nodes.Add(n12);
            g.Nodes.Add(n22);
            g.Nodes.Add(n32);

            CreateEdge(g, n11, n21);
            CreateEdge(g, n11, n12);
            CreateEdge(g, n21, n31);
            CreateEdge(g, n21, n22);
            CreateEdge(g, n21, n32);
            CreateEdge(g, n31, n32);
            CreateEdge(g, n12, n22);
            CreateEdge(g, n22, n32);

            return g;
        }

        private static FlowGraph getV4E5_1_1()
        {
            // One blue source and three blue goals. Node 1 fans out to 2 and 3, which are joined
            // to each other and both lead on to 4.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(3);

            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Blue, null));
            FlowNode n12 = new FlowNode("2", gp.GetPosition(1, 1, 2), new FlowColorState(null, ColorCode.Blue));
            FlowNode n22 = new FlowNode("3", gp.GetPosition(1, 0, 2), new FlowColorState(null, ColorCode.Blue));
            FlowNode n13 = new FlowNode("4", gp.GetPosition(2, 0, 1), new FlowColorState(null, ColorCode.Blue));

            g.Nodes.Add(n11);
            g.Nodes.Add(n12);
            g.Nodes.Add(n22);
            g.Nodes.Add(n13);

            CreateEdge(g, n11, n12);
            CreateEdge(g, n11, n22);
            CreateEdge(g, n12, n22);
            CreateEdge(g, n12, n13);
            CreateEdge(g, n22, n13);

            return g;
        }

        /// <summary>
        /// Local variable names do not follow their tags or positions; go by the tag strings.
        /// </summary>
        private static FlowGraph getV5E4_1_2()
        {
            // Node 4 links blue source 1 and red goal 2 to red source 7 and purple goal 8. Blue
            // source 3 feeds 5 and 6, which lead on to 10 and 9, and edge 8-9 joins the two purple
            // goals.
            FlowGraph g = new FlowGraph(2);
            GraphPositioning gp = new GraphPositioning(3);

            FlowNode n13 = new FlowNode("1", gp.GetPosition(0, 3, 4), new FlowColorState(ColorCode.Blue, null));
            FlowNode n12 = new FlowNode("2", gp.GetPosition(0, 2, 4), new FlowColorState(null, ColorCode.Red));
            FlowNode n11 = new FlowNode("3", gp.GetPosition(0, 1, 4), new FlowColorState(ColorCode.Blue, null));
            // Node 4 is created with an explicit empty color state.
            FlowNode n22 = new FlowNode("4", gp.GetPosition(1, 2, 4), new FlowColorState());
            FlowNode n21 = new FlowNode("5", gp.GetPosition(1, 0, 4), new FlowColorState(null, ColorCode.Blue));
            FlowNode n23 = new FlowNode("6", gp.GetPosition(1, 1, 4), new FlowColorState(null, ColorCode.Red));
            FlowNode n33 = new FlowNode("7", gp.GetPosition(2, 3, 4), new FlowColorState(ColorCode.Red, null));
            FlowNode n31 = new FlowNode("8", gp.GetPosition(2, 2, 4), new FlowColorState(null, ColorCode.Purple));
            FlowNode n32 = new FlowNode("9", gp.GetPosition(2, 1, 4), new FlowColorState(null, ColorCode.Purple));
            FlowNode n24 = new FlowNode("10", gp.GetPosition(2, 0, 4), new FlowColorState(null, ColorCode.Blue));

            g.Nodes.Add(n13);
            g.Nodes.Add(n12);
            g.Nodes.Add(n11);
            g.Nodes.Add(n22);
            g.Nodes.Add(n21);
            g.Nodes.Add(n23);
            g.Nodes.Add(n33);
            g.Nodes.Add(n31);
            g.Nodes.Add(n32);
            g.Nodes.Add(n24);

            CreateEdge(g, n13, n22);
            CreateEdge(g, n12, n22);

            CreateEdge(g, n11, n21);
            CreateEdge(g, n11, n23);

            CreateEdge(g, n22, n33);
            CreateEdge(g, n22, n31);

            CreateEdge(g, n21, n24);
            CreateEdge(g, n23, n32);
            CreateEdge(g, n31, n32);

            return g;
        }

        /// <summary>
        /// Node 5 sits alone in column 2 as a bridge between the outer columns.
        /// </summary>
        private static FlowGraph getSingleColor_9nodes()
        {
            // The eight edges form one path through all nine nodes, 2-1-6-7-5-3-4-9-8, so blue
            // source 2 and blue goal 8 are its two ends.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(5);

            //1
            FlowNode n11 = new FlowNode("1", gp.GetPosition(1, 3, 4));
            FlowNode n12 = new FlowNode("2", gp.GetPosition(1, 2, 4), new FlowColorState(ColorCode.Blue, null));
            FlowNode n13 = new FlowNode("3", gp.GetPosition(1, 1, 4));
            FlowNode n14 = new FlowNode("4", gp.GetPosition(1, 0, 4));
            FlowNode n41 = new FlowNode("5", gp.GetPosition(2, 0, 1));
            FlowNode n31 = new FlowNode("6", gp.GetPosition(3, 3, 4));
            FlowNode n32 = new FlowNode("7", gp.GetPosition(3, 2, 4));
            FlowNode n33 = new FlowNode("8", gp.GetPosition(3, 1, 4), new FlowColorState(null, ColorCode.Blue));
            FlowNode n34 = new FlowNode("9", gp.GetPosition(3, 0, 4));

            g.Nodes.Add(n11);
            g.Nodes.Add(n12);
            g.Nodes.Add(n13);
            g.Nodes.Add(n14);
            g.Nodes.Add(n41);
            g.Nodes.Add(n31);
            g.Nodes.Add(n32);
            g.Nodes.Add(n33);
            g.Nodes.Add(n34);

            CreateEdge(g, n11, n31);
            CreateEdge(g, n11, n12);

            CreateEdge(g, n13, n41);
            CreateEdge(g, n13, n14);

            CreateEdge(g, n14, n34);

            CreateEdge(g, n41, n32);
            CreateEdge(g, n31, n32);

            CreateEdge(g, n33, n34);

            return g;
        }

        /// <summary>
        /// Removes six corner and inner nodes from a 5x4 grid; removed tags can no longer be looked
        /// up.
        /// </summary>
        private static FlowGraph get2Colors_25nodes()
        {
            // A 5x4 grid has 20 nodes, so 14 remain after the six removals. Only two sources are
            // set and no goal colors.
            FlowGraph g = GetMatrixGraph(5, 4);
            g.Best = 1;
            g.RemoveNode(g.GetNode("1"));
            g.RemoveNode(g.GetNode("5"));
            g.RemoveNode(g.GetNode("7"));
            g.RemoveNode(g.GetNode("14"));
            g.RemoveNode(g.GetNode("16"));
            g.RemoveNode(g.GetNode("20"));

            // Replaces the color state outright instead of calling Restore.
            g.GetNode("17").Color = new FlowColorState(ColorCode.Blue, null);
            g.GetNode("4").Color = new FlowColorState(ColorCode.Yellow, null);
            return g;
        }

        private static FlowGraph get2Colors_2Circlesnodes()
        {
            // Two rings share the edge 5-6 between the red and yellow sources: 1-3-5-6-4-2 on the
            // left and 5-7-9-10-8-6 on the right. No goals are set.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(5);

            //1
            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 2, 4));
            FlowNode n12 = new FlowNode("2", gp.GetPosition(0, 1, 4));
            FlowNode n13 = new FlowNode("3", gp.GetPosition(1, 4, 6));
            FlowNode n14 = new FlowNode("4", gp.GetPosition(1, 1, 6));
            FlowNode n21 = new FlowNode("5", gp.GetPosition(2, 2, 4), new FlowColorState(ColorCode.Red, null));
            FlowNode n22 = new FlowNode("6", gp.GetPosition(2, 1, 4), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n31 = new FlowNode("7", gp.GetPosition(3, 4, 6));
            FlowNode n32 = new FlowNode("8", gp.GetPosition(3, 1, 6));
            FlowNode n33 = new FlowNode("9", gp.GetPosition(4, 2, 4));
            FlowNode n34 = new FlowNode("10", gp.GetPosition(4, 1, 4));
            g.Nodes.Add(n11);
            g.Nodes.Add(n12);
            g.Nodes.Add(n13);
            g.Nodes.Add(n14);
            g.Nodes.Add(n21);
            g.Nodes.Add(n22);
            g.Nodes.Add(n31);
            g.Nodes.Add(n32);
            g.Nodes.Add(n33);
            g.Nodes.Add(n34);
            CreateEdge(g, n11, n12);
            CreateEdge(g, n11, n13);
            CreateEdge(g, n12, n14);
            CreateEdge(g, n13, n21);
            CreateEdge(g, n14, n22);
            CreateEdge(g, n21, n22);
            CreateEdge(g, n21, n31);
            CreateEdge(g, n22, n32);
            CreateEdge(g, n31, n33);
            CreateEdge(g, n32, n34);
            CreateEdge(g, n33, n34);

            return g;
        }

        private static FlowGraph get2Colors_3Zigzags()
        {
            // Three diamonds are chained left to right: 1 splits to 2 and 3 and rejoins at 4, then
            // splits to 5 and 6 and rejoins at 7, then splits to 8 and 9 and rejoins at 10. Red
            // starts at the left end and blue at the right, with no goals.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(7);

            //1
            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 0, 1), new FlowColorState(ColorCode.Red, null));
            FlowNode n12 = new FlowNode("2", gp.GetPosition(1, 2, 4));
            FlowNode n13 = new FlowNode("3", gp.GetPosition(1, 1, 4));
            FlowNode n21 = new FlowNode("4", gp.GetPosition(2, 0, 1));
            FlowNode n22 = new FlowNode("5", gp.GetPosition(3, 2, 4));
            FlowNode n23 = new FlowNode("6", gp.GetPosition(3, 1, 4));
            FlowNode n31 = new FlowNode("7", gp.GetPosition(4, 0, 1));
            FlowNode n32 = new FlowNode("8", gp.GetPosition(5, 2, 4));
            FlowNode n33 = new FlowNode("9", gp.GetPosition(5, 1, 4));
            FlowNode n41 = new FlowNode("10", gp.GetPosition(6, 0, 1), new FlowColorState(ColorCode.Blue, null));

            g.Nodes.Add(n11);
            g.Nodes.Add(n12);
            g.Nodes.Add(n13);
            g.Nodes.Add(n21);
            g.Nodes.Add(n22);
            g.Nodes.Add(n23);
            g.Nodes.Add(n31);
            g.Nodes.Add(n32);
            g.Nodes.Add(n33);
            g.Nodes.Add(n41);

            CreateEdge(g, n11, n12);
            CreateEdge(g, n11, n13);

            CreateEdge(g, n12, n21);
            CreateEdge(g, n13, n21);
            CreateEdge(g, n21, n22);
            CreateEdge(g, n21, n23);

            CreateEdge(g, n22, n31);
            CreateEdge(g, n23, n31);
            CreateEdge(g, n31, n32);
            CreateEdge(g, n31, n33);

            CreateEdge(g, n32, n41);
            CreateEdge(g, n33, n41);

            return g;
        }

        private static FlowGraph get2Color_Sherpalau()
        {
            // The edges form one long path, 5-8-81-9-6-3-4-7-10, ending at the green goal 10. Blue
            // node 1 and yellow node 2 both join it at node 5.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(5);

            //1
            FlowNode n1 = new FlowNode("1", gp.GetPosition(1, 7, 8), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(1, 5, 8), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(1, 3, 8));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(1, 1, 8));

            FlowNode n5 = new FlowNode("5", gp.GetPosition(2, 6, 8));
            FlowNode n6 = new FlowNode("6", gp.GetPosition(2, 3, 8));
            FlowNode n7 = new FlowNode("7", gp.GetPosition(2, 1, 8));

            FlowNode n8 = new FlowNode("8", gp.GetPosition(3, 6, 8));
            // Node 81 gets its column from a grid with 11 rows, then its y is set to the midpoint
            // of nodes 8 and 9.
            FlowNode n81 = new FlowNode("81", gp.GetPosition(3, 6, 11));
            FlowNode n9 = new FlowNode("9", gp.GetPosition(3, 3, 8));
            n81.Position = new Vector2(n81.Position.x, (n8.Position.y + n9.Position.y) / 2);
            FlowNode n10 = new FlowNode("10", gp.GetPosition(3, 1, 8), new FlowColorState(null, ColorCode.Green));
            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);
            g.Nodes.Add(n6);
            g.Nodes.Add(n7);
            g.Nodes.Add(n8);
            g.Nodes.Add(n81);
            g.Nodes.Add(n9);
            g.Nodes.Add(n10);

            CreateEdge(g, n1, n5);
            CreateEdge(g, n2, n5);

            CreateEdge(g, n3, n6);
            CreateEdge(g, n3, n4);
            CreateEdge(g, n4, n7);

            CreateEdge(g, n5, n8);
            CreateEdge(g, n6, n9);
            CreateEdge(g, n7, n10);

            CreateEdge(g, n8, n81);
            CreateEdge(g, n81, n9);
            return g;
        }

        private static FlowGraph get2Colors_Sherpalau_X()
        {
            FlowGraph g = new FlowGraph(1);

            
            GraphPositioning gp = new GraphPositioning(6);
            // Columns 1 and 2 form the left half. Columns 3 and 4, whose tags carry an x prefix,
            // mirror it on the right.
            FlowNode n1 = new FlowNode("1",gp.GetPosition(1, 5, 6));
            FlowNode n2 = new FlowNode("2",gp.GetPosition(1, 4, 6));
            FlowNode n3 = new FlowNode("3",gp.GetPosition(1, 3, 6));
            FlowNode n4 = new FlowNode("4",gp.GetPosition(1, 2, 6));
            FlowNode n5 = new FlowNode("5", gp.GetPosition(1, 0, 6),new FlowColorState(null,ColorCode.Orange));
            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);

            FlowNode n11=new FlowNode("11",gp.GetPosition(2, 5, 6), new FlowColorState(ColorCode.Yellow, null));
            FlowNode n21=new FlowNode("21",gp.GetPosition(2, 4, 6));
            FlowNode n31=new FlowNode("31",gp.GetPosition(2, 3, 6));
            g.Nodes.Add(n11);
            g.Nodes.Add(n21);
            g.Nodes.Add(n31);

            
            FlowNode n1x=new FlowNode("x1",gp.GetPosition(4, 5, 6));
            FlowNode n2x=new FlowNode("x2",gp.GetPosition(4, 4, 6));
            FlowNode n3x=new FlowNode("x3",gp.GetPosition(4, 3, 6));
            FlowNode n4x=new FlowNode("x4",gp.GetPosition(4, 2, 6));
            FlowNode n5x=new FlowNode("x5",gp.GetPosition(4, 0, 6),new FlowColorState(null,ColorCode.Yellow));
            g.Nodes.Add(n1x);
            g.Nodes.Add(n2x);
            g.Nodes.Add(n3x);
            g.Nodes.Add(n4x);
            g.Nodes.Add(n5x);

            FlowNode n12x=new FlowNode("x12",gp.GetPosition(3, 5, 6), new FlowColorState(ColorCode.Red, null));
            FlowNode n22x=new FlowNode("x22",gp.GetPosition(3, 4, 6));
            FlowNode n32x=new FlowNode("x32",gp.GetPosition(3, 3, 6));
            g.Nodes.Add(n12x);
            g.Nodes.Add(n22x);
            g.Nodes.Add(n32x);

          

            // Left chain from yellow source 11: 11-1-2-21-31-3-4, switching between columns 1 and
            // 2.
            CreateEdge(g,n1,n11);
            CreateEdge(g,n1,n2);
            CreateEdge(g,n2,n21);
            CreateEdge(g,n21,n31);
            CreateEdge(g,n3,n31);
            CreateEdge(g,n3,n4);

            // The right chain mirrors it from red source x12: x12-x1-x2-x22-x32-x3-x4.
            CreateEdge(g,n1x,n12x);
            CreateEdge(g,n1x,n2x);
            CreateEdge(g,n2x,n22x);
            CreateEdge(g,n22x,n32x);
            CreateEdge(g,n3x,n32x);
            CreateEdge(g,n3x,n4x);

            FlowNode n1p=new FlowNode("x",gp.GetPosition(3, 1, 6));
            // Node "x" is placed midway between the bottom nodes 5 and x5 horizontally, and
            // between 5 and 4 vertically. The GetPosition call above only provides a starting
            // value.
            n1p.Position=new Vector2(n5.Position.x/2+ n5x.Position.x / 2, n5.Position.y/2+n4.Position.y/2);
            g.Nodes.Add(n1p);

            // Node x is the only link between the two halves and the only neighbour of the goals 5
            // and x5.
            CreateEdge(g,n4,n1p);
            CreateEdge(g,n4x,n1p);
            CreateEdge(g,n5x,n1p);
            CreateEdge(g,n5,n1p);



            return g;
        }

        private static FlowGraph get2Colors_4Triangles()
        {
            // Blue node 1 reaches red source 3 through node 2. Node 3 links to 5 and 6, which are
            // also joined. Node 4 joins 5 to the red goal 7, and node 6 leads through 8 to the
            // purple goal 9.
            FlowGraph g = new FlowGraph(1);
            GraphPositioning gp = new GraphPositioning(7);

            //1
            FlowNode n1 = new FlowNode("1", gp.GetPosition(0, 2, 4), new FlowColorState(ColorCode.Blue, null));
            FlowNode n2 = new FlowNode("2", gp.GetPosition(1, 3, 4));
            FlowNode n3 = new FlowNode("3", gp.GetPosition(2, 2, 4), new FlowColorState(ColorCode.Red, null));
            FlowNode n4 = new FlowNode("4", gp.GetPosition(2, 0, 4));

            FlowNode n5 = new FlowNode("5", gp.GetPosition(3, 1, 4));
            FlowNode n6 = new FlowNode("6", gp.GetPosition(4, 2, 4));
            FlowNode n7 = new FlowNode("7", gp.GetPosition(4, 0, 4), new FlowColorState(null, ColorCode.Red));
            FlowNode n8 = new FlowNode("8", gp.GetPosition(5, 3, 4));
            FlowNode n9 = new FlowNode("9", gp.GetPosition(6, 2, 4), new FlowColorState(null, ColorCode.Purple));

            g.Nodes.Add(n1);
            g.Nodes.Add(n2);
            g.Nodes.Add(n3);
            g.Nodes.Add(n4);
            g.Nodes.Add(n5);
            g.Nodes.Add(n6);
            g.Nodes.Add(n7);
            g.Nodes.Add(n8);
            g.Nodes.Add(n9);
            CreateEdge(g, n1, n2);
            CreateEdge(g, n2, n3);
            CreateEdge(g, n3, n5);
            CreateEdge(g, n3, n6);
            CreateEdge(g, n5, n6);
            CreateEdge(g, n4, n5);
            CreateEdge(g, n4, n7);
            CreateEdge(g, n6, n8);
            CreateEdge(g, n8, n9);

            return g;
        }

        private static FlowGraph get2Colors_4x4FirstBridge()
        {
            // Rows 2 and 3 of the 5-row spacing are left empty, so the middle diagonals cross that
            // gap.
            FlowGraph g = new FlowGraph(2);
            // Columns 0 to 3 each hold four nodes at rows 4, 3, 1 and 0 of a 5-row spacing. Tags
            // count down each column, so column 0 holds tags 1 to 4.
            GraphPositioning gp = new GraphPositioning(4);

            //1row
            FlowNode n11 = new FlowNode("1", gp.GetPosition(0, 4, 5));
            FlowNode n21 = new FlowNode("2", gp.GetPosition(0, 3, 5));
            FlowNode n31 = new FlowNode("3", gp.GetPosition(0, 1, 5));
            FlowNode n41 = new FlowNode("4", gp.GetPosition(0, 0, 5));

            //2row
            FlowNode n12 = new FlowNode("5", gp.GetPosition(1, 4, 5));
            FlowNode n22 = new FlowNode("6", gp.GetPosition(1, 3, 5));
            FlowNode n32 = new FlowNode("7", gp.GetPosition(1, 1, 5));
            FlowNode n42 = new FlowNode("8", gp.GetPosition(1, 0, 5));

            //3row
            FlowNode n13 = new FlowNode("9", gp.GetPosition(2, 4, 5));
            FlowNode n23 = new FlowNode("10", gp.GetPosition(2, 3, 5), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n33 = new FlowNode("11", gp.GetPosition(2, 1, 5), new FlowColorState(null, ColorCode.Blue));
            FlowNode n43 = new FlowNode("12", gp.GetPosition(2, 0, 5));

            //4row

            FlowNode n14 = new FlowNode("13", gp.GetPosition(3, 4, 5), new FlowColorState(ColorCode.Blue, null));
            FlowNode n24 = new FlowNode("14", gp.GetPosition(3, 3, 5), new FlowColorState(null, ColorCode.Blue));
            FlowNode n34 = new FlowNode("15", gp.GetPosition(3, 1, 5), new FlowColorState(null, ColorCode.Yellow));
            FlowNode n44 = new FlowNode("16", gp.GetPosition(3, 0, 5), new FlowColorState(ColorCode.Yellow, null));

            g.Nodes.Add(n11);
            g.Nodes.Add(n21);
            g.Nodes.Add(n31);
            g.Nodes.Add(n41);
            g.Nodes.Add(n12);
            g.Nodes.Add(n22);
            g.Nodes.Add(n32);
            g.Nodes.Add(n42);
            g.Nodes.Add(n13);
            g.Nodes.Add(n23);
            g.Nodes.Add(n33);
            g.Nodes.Add(n43);
            g.Nodes.Add(n14);
            g.Nodes.Add(n24);
            g.Nodes.Add(n34);
            g.Nodes.Add(n44);

            // Top part: 1-2, 1-5, 2-6, 5-9 and 9-13. Bottom part: 3-4, 3-7, 4-8, 8-12 and 12-16.
            // The parts meet only through the crossing edges around goals 10 and 11.
            CreateEdge(g, n11, n21);
            CreateEdge(g, n11, n12);
            CreateEdge(g, n21, n22);
            CreateEdge(g, n31, n32);
            CreateEdge(g, n31, n41);
            CreateEdge(g, n41, n42);
            CreateEdge(g, n12, n13);
            // Nodes 6 and 7 each reach both 10 and 11, and nodes 10 and 11 each reach both 14 and
            // 15, so the paths cross twice between columns.
            CreateEdge(g, n22, n23);
            CreateEdge(g, n22, n33);
            CreateEdge(g, n32, n23);
            CreateEdge(g, n32, n33);
            CreateEdge(g, n42, n43);
            CreateEdge(g, n13, n14);
            CreateEdge(g, n23, n24);
            CreateEdge(g, n23, n34);
            CreateEdge(g, n33, n24);
            CreateEdge(g, n33, n34);
            CreateEdge(g, n43, n44);
            return g;
        }

        private static FlowGraph get2Colors_4x4Bridges()
        {
            // Two nodes are removed and two diagonals added before rotation.
            FlowGraph g = GetMatrixGraph(4, 4);
            g.Best = 2;

            // Tags 1 and 13 are the column-1 nodes of rows 0 and 3. The red and yellow sources 5
            // and 9 are therefore the only nodes left in column 1.
            g.RemoveNode(g.GetNode("1"));
            g.RemoveNode(g.GetNode("13"));
            g.GetNode("5").Color.Restore(ColorCode.Red);
            g.GetNode("9").Color.Restore(ColorCode.Yellow);

            g.GetNode("4").Color.GoalColor = ColorCode.Red;
            g.GetNode("8").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("12").Color.GoalColor = ColorCode.Red;
            g.GetNode("16").Color.GoalColor = ColorCode.Yellow;

            // Same crossing pair as get2Color4x4NodesWithBridge, 6-11 and 10-7, added before the
            // rotation below.
            CreateEdge(g, g.GetNode("6"), g.GetNode("11"));
            CreateEdge(g, g.GetNode("10"), g.GetNode("7"));

            // Rotation must run last, after the grid-based tag layout and edges are fixed. It
            // swaps axes, (x, y) to (y, -x), turning the grid a quarter turn.
            g.Nodes.ForEach(n =>
            {
                //Rotate Coordinates
                n.Position = new Vector2(n.Position.y, -n.Position.x);
            });

            // Rotation example: a node at (1, 0) moves to (0, -1), and one at (0, 1) moves to (1,
            // 0).
            return g;
        }

        private static FlowGraph get2Colors_InnerGoals3x4_AllColors()
        {
            // Uses a custom positioning height, derived from the Futile screen height minus 160,
            // instead of the default.
            FlowGraph g = GetMatrixGraph(3, 4, new GraphPositioning(4, Futile.screen.height - 160f));
            // Sources sit at both ends of every row. Column 1 holds yellow 1, blue 5 and red 9,
            // and column 4 holds blue 4, red 8 and yellow 12. The middle columns hold the goals.
            g.Best = 3;

            g.GetNode("1").Color.Restore(ColorCode.Yellow);
            g.GetNode("5").Color.Restore(ColorCode.Blue);
            g.GetNode("9").Color.Restore(ColorCode.Red);

            g.GetNode("4").Color.Restore(ColorCode.Blue);
            g.GetNode("8").Color.Restore(ColorCode.Red);
            g.GetNode("12").Color.Restore(ColorCode.Yellow);

            g.GetNode("2").Color.GoalColor = ColorCode.Yellow;
            g.GetNode("3").Color.GoalColor = ColorCode.Green;

            g.GetNode("6").Color.GoalColor = ColorCode.Purple;
            g.GetNode("7").Color.GoalColor = ColorCode.Purple;

            g.GetNode("10").Color.GoalColor = ColorCode.Orange;
            g.GetNode("11").Color.GoalColor = ColorCode.Yellow;

            // Removing every vertical edge splits the grid into three separate row chains.
            g.RemoveEdge(g.GetNode("1"), g.GetNode("5"));
            // GetMatrixGraph made 4 * (3 - 1) = 8 vertical edges for this grid, and these eight
            // calls remove each one, leaving every row a chain between its two sources.
            g.RemoveEdge(g.GetNode("2"), g.GetNode("6"));
            g.RemoveEdge(g.GetNode("3"), g.GetNode("7"));
            g.RemoveEdge(g.GetNode("4"), g.GetNode("8"));

            g.RemoveEdge(g.GetNode("9"), g.GetNode("5"));
            g.RemoveEdge(g.GetNode("10"), g.GetNode("6"));
            g.RemoveEdge(g.GetNode("11"), g.GetNode("7"));
            g.RemoveEdge(g.GetNode("12"), g.GetNode("8"));



            return g;
        }


    }
}
