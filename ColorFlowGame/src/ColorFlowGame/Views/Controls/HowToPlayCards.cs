/*
 * Eight tutorial cards, each built entirely in its constructor the same way. A small flow graph is
 * parsed from an inline level definition with ColorGraphGenerator.GraphFromDefinition. A list of
 * ActiveFlow paths is then built from that graph's nodes, looked up by id. Finally the
 * HowToPlayCard helpers are called in the order AddCard with a theme colour, AddLabel with a y
 * value and the text, and AddAnimation with the graph, the flows and two numbers. The ids passed
 * to GetNode are the "T" values in the definition, so changing one means changing the other.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using ColorFlowGame.Model.Generator;

namespace ColorFlowGame.Views.Controls
{
    public class HowToPlayCard1 : HowToPlayCard
    {
        /// <summary>
        /// Fetches the localized SL.HowToPlay.1 text and hands it to the overload below, which also
        /// accepts other text.
        /// </summary>
        public HowToPlayCard1(float width, float height)
            : this(width, height, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.1"))
        {
        }

        /// <summary>
        /// Text given here changes only the label; the graph, flows, colour and animation stay
        /// fixed.
        /// </summary>
        public HowToPlayCard1(float width, float height, string text) : base(width, height)
        {
            // Six nodes in two columns at x -40 and 40 and rows y 35, -25 and -85, joined in one
            // chain 6-5-4-3-2-1 that zigzags up the grid; node 4 is the only one with a C entry.
            var graph = ColorGraphGenerator.GraphFromDefinition(new LevelDescriptor("b", "{\"B\":0,\"N\":[{\"T\":\"1\",\"x\":-40,\"y\":35},{\"T\":\"2\",\"x\":40,\"y\":35},{\"T\":\"3\",\"x\":40,\"y\":-25},{\"T\":\"4\",\"x\":-40,\"y\":-25,\"C\":{\"S\":5}},{\"T\":\"5\",\"x\":-40,\"y\":-85},{\"T\":\"6\",\"x\":40,\"y\":-85}],\"E\":[{\"U\":\"6\",\"V\":\"5\"},{\"U\":\"5\",\"V\":\"4\"},{\"U\":\"4\",\"V\":\"3\"},{\"U\":\"3\",\"V\":\"2\"},{\"U\":\"2\",\"V\":\"1\"}]}"));
            // Three flows cover every node: 4 to 5, 4 up through 3 and 2 to 1, and 5 to 6. Node 4
            // starts two flows, node 5 ends one and starts another, and each step follows an edge
            // of the chain.
            List<ActiveFlow> animationFlows = new List<ActiveFlow>
                                                  {
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("4"),
                                                                          graph.GetNode("5"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("4"),
                                                                          graph.GetNode("3"),
                                                                          graph.GetNode("2"),
                                                                          graph.GetNode("1"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("5"),
                                                                          graph.GetNode("6"),
                                                                      }
                                                          }
                                                  };

            // Red card; every card calls these three helpers in this same order.
            AddCard(Theme.Instance.Red);
            AddLabel(-100, text);
            // Passes 40 and 0.5, as cards 5 to 8 do; cards 2 to 4 pass 60 instead of 40.
            AddAnimation(graph, animationFlows, 40, 0.5f);
        }
    }

    public class HowToPlayCard2 : HowToPlayCard
    {
        
        /// <summary>
        /// Same pattern as card 1: the localized SL.HowToPlay.2 text goes to the overload that also
        /// takes custom text.
        /// </summary>
        public HowToPlayCard2(float width, float height) :
            this(width, height, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.2"))
        {
        }

        /// <summary>
        /// Text given here changes only the label; graph, flows and animation stay as defined.
        /// </summary>
        public HowToPlayCard2(float width, float height, string text)
            : base(width, height)
        {

            // Four nodes: 1 and 2 stacked at x -60, 5 in the middle at (2, -26) and 8 at (60,
            // -26), with edges from 1 and from 2 into 5 and from 5 to 8. Nodes 1 and 2 carry S
            // entries and node 8 a G entry; node 5 has none.
            var graph =
                ColorGraphGenerator.GraphFromDefinition(
                    new LevelDescriptor("b", "{\"B\":1,\"N\":[{\"T\":\"1\",\"x\":-60,\"y\":14,\"C\":{\"S\":5}},{\"T\":\"2\",\"x\":-60,\"y\":-64,\"C\":{\"S\":3}},{\"T\":\"5\",\"x\":2,\"y\":-26},{\"T\":\"8\",\"x\":60,\"y\":-26,\"C\":{\"G\":4}}],\"E\":[{\"U\":\"1\",\"V\":\"5\"},{\"U\":\"2\",\"V\":\"5\"},{\"U\":\"5\",\"V\":\"8\"}]}"));
            // Two flows meet at node 5: 1 to 5 stops there, while 2 continues through 5 to 8, the
            // only flow that reaches 8.
            List<ActiveFlow> animationFlows = new List<ActiveFlow>
                                                  {
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("1"),
                                                                          graph.GetNode("5"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("2"),
                                                                          graph.GetNode("5"),
                                                                          graph.GetNode("8"),
                                                                      }
                                                          },
                                                  };


            AddCard(Theme.Instance.Orange);
            // The label sits at -80, higher than the -100 of the six-node cards, and the animation
            // call passes 60 instead of 40; cards 3 and 4 use the same values.
            AddLabel(-80, text);
            AddAnimation(graph, animationFlows, 60, 0.5f);
        }
    }

    public class HowToPlayCard3 : HowToPlayCard
    {

        /// <summary>
        /// Unlike cards 1 and 2 there is no overload taking text; the SL.HowToPlay.3 text is
        /// fetched inline when AddLabel is called.
        /// </summary>
        public HowToPlayCard3(float width, float height)
            : base(width, height)
        {

            // Same layout and edges as card 2. Only the numbers in the C entries differ: S 1 and S
            // 3 on nodes 1 and 2, and G 2 on node 8.
            var graph =
                ColorGraphGenerator.GraphFromDefinition(
                    new LevelDescriptor("b", "{\"B\":1,\"N\":[{\"T\":\"1\",\"x\":-60,\"y\":14,\"C\":{\"S\":1}},{\"T\":\"2\",\"x\":-60,\"y\":-64,\"C\":{\"S\":3}},{\"T\":\"5\",\"x\":2,\"y\":-26},{\"T\":\"8\",\"x\":60,\"y\":-26,\"C\":{\"G\":2}}],\"E\":[{\"U\":\"1\",\"V\":\"5\"},{\"U\":\"2\",\"V\":\"5\"},{\"U\":\"5\",\"V\":\"8\"}]}"));
            // Flows match card 2: 1 to 5, and 2 through 5 to 8.
            List<ActiveFlow> animationFlows = new List<ActiveFlow>
                                                  {
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("1"),
                                                                          graph.GetNode("5"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("2"),
                                                                          graph.GetNode("5"),
                                                                          graph.GetNode("8"),
                                                                      }
                                                          },
                                                  };


            AddCard(Theme.Instance.Blue);
            AddLabel(-80, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.3"));
            AddAnimation(graph, animationFlows, 60, 0.5f);
        }
    }

    public class HowToPlayCard4 : HowToPlayCard
    {

        /// <summary>
        /// Like card 3, it fetches its text inline and has no text overload.
        /// </summary>
        public HowToPlayCard4(float width, float height)
            : base(width, height)
        {

            // Same layout and edges as cards 2 and 3; the C entries here are S 5 on node 1, S 1 on
            // node 2 and G 6 on node 8.
            var graph =
                ColorGraphGenerator.GraphFromDefinition(
                    new LevelDescriptor("b", "{\"B\":1,\"N\":[{\"T\":\"1\",\"x\":-60,\"y\":14,\"C\":{\"S\":5}},{\"T\":\"2\",\"x\":-60,\"y\":-64,\"C\":{\"S\":1}},{\"T\":\"5\",\"x\":2,\"y\":-26},{\"T\":\"8\",\"x\":60,\"y\":-26,\"C\":{\"G\":6}}],\"E\":[{\"U\":\"1\",\"V\":\"5\"},{\"U\":\"2\",\"V\":\"5\"},{\"U\":\"5\",\"V\":\"8\"}]}"));
            // Flows repeat card 2: 1 to 5, and 2 through 5 to 8.
            List<ActiveFlow> animationFlows = new List<ActiveFlow>
                                                  {
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("1"),
                                                                          graph.GetNode("5"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("2"),
                                                                          graph.GetNode("5"),
                                                                          graph.GetNode("8"),
                                                                      }
                                                          },
                                                  };


            // Yellow with SL.HowToPlay.4; the label y and the animation numbers repeat cards 2 and
            // 3.
            AddCard(Theme.Instance.Yellow);
            AddLabel(-80, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.4"));
            AddAnimation(graph, animationFlows, 60, 0.5f);
        }
    }

    public class HowToPlayCard5 : HowToPlayCard
    {

        /// <summary>
        /// Card 5 builds both its graph and its text inside this single constructor.
        /// </summary>
        public HowToPlayCard5(float width, float height) : base(width, height)
        {
            // Six nodes around a hexagon at (-40,35), (40,35), (70,-25), (40,-85), (-40,-85) and
            // (-70,-25), joined in the cycle 1-2-3-4-5-6-1. Nodes 1, 3 and 5 carry S entries, and
            // nodes 2, 4 and 6 carry G entries holding the same numbers 1, 3 and 5.
            var graph = ColorGraphGenerator.GraphFromDefinition(new LevelDescriptor("b", "{\"B\":0,\"N\":[{\"T\":\"1\",\"x\":-40,\"y\":35,\"C\":{\"S\":1}},{\"T\":\"2\",\"x\":40,\"y\":35,\"C\":{\"G\":1}},{\"T\":\"3\",\"x\":70,\"y\":-25,\"C\":{\"S\":3}},{\"T\":\"4\",\"x\":40,\"y\":-85,\"C\":{\"G\":3}},{\"T\":\"5\",\"x\":-40,\"y\":-85,\"C\":{\"S\":5}},{\"T\":\"6\",\"x\":-70,\"y\":-25,\"C\":{\"G\":5}}],\"E\":[{\"U\":\"4\",\"V\":\"5\"},{\"U\":\"5\",\"V\":\"6\"},{\"U\":\"6\",\"V\":\"1\"},{\"U\":\"1\",\"V\":\"2\"},{\"U\":\"2\",\"V\":\"3\"},{\"U\":\"3\",\"V\":\"4\"}]}"));
            // Three one-step flows, 1 to 2, 3 to 4 and 5 to 6, each join an S node to the
            // neighbouring G node with the same number; the cycle edges 2-3, 4-5 and 6-1 are not
            // used by any flow.
            List<ActiveFlow> animationFlows = new List<ActiveFlow>
                                                  {
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("1"),
                                                                          graph.GetNode("2"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("3"),
                                                                          graph.GetNode("4"),
                                                                      }
                                                          },
                                                      new ActiveFlow(graph)
                                                          {
                                                              Nodes =
                                                                  new List<FlowNode>
                                                                      {
                                                                          graph.GetNode("5"),
                                                                          graph.GetNode("6"),
                                                                      }
                                                          }
                                                  };


            AddCard(Theme.Instance.Green);
            // Label at -100, like card 1, the other six-node card.
            AddLabel(-100, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.5"));
            AddAnimation(graph, animationFlows, 40, 0.5f);
        }
    }

    public class HowToPlayCard6 : HowToPlayCard
    {

        public HowToPlayCard6(float width, float height)
            : base(width, height)
        {
            // Node 4 at (0, -17) is a hub, with edges to 6 below it and to 1 and 2 above. It is
            // the only node without a C entry, while 1, 2 and 6 carry S entries 1, 5 and 3.
            var graph = ColorGraphGenerator.GraphFromDefinition(new LevelDescriptor("b", "{\"B\":0,\"N\":[{\"T\":\"1\",\"x\":-50,\"y\":27,\"C\":{\"S\":1}},{\"T\":\"2\",\"x\":50,\"y\":27,\"C\":{\"S\":5}},{\"T\":\"4\",\"x\":0,\"y\":-17},{\"T\":\"6\",\"x\":0,\"y\":-77,\"C\":{\"S\":3}}],\"E\":[{\"U\":\"6\",\"V\":\"4\"},{\"U\":\"2\",\"V\":\"4\"},{\"U\":\"4\",\"V\":\"1\"}]}"));
            // Three flows all end at the hub: 2, 6 and 1 each move one step into node 4, in that
            // order.
            List<ActiveFlow> animationFlows = new List<ActiveFlow> {
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("2"),
                                                                                           graph.GetNode("4"),
                                                                                       }
                                                                           },
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("6"),
                                                                                           graph.GetNode("4"),
                                                                                       }
                                                                           },
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("1"),
                                                                                           graph.GetNode("4"),
                                                                                       }
                                                                           },
                                                                   };

            AddCard(Theme.Instance.Green);
            // Label at -95, between the -100 of cards 1 and 5 and the -80 of cards 2 to 4; card 7
            // uses the same value.
            AddLabel(-95, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.6"));
            AddAnimation(graph, animationFlows, 40, 0.5f);
        }
    }

    public class HowToPlayCard7 : HowToPlayCard
    {

        public HowToPlayCard7(float width, float height)
            : base(width, height)
        {
            // Four nodes at the corners of a rectangle, x -30 and 50 by y 20 and -70, joined in
            // the path 4-3-2-1; only the end nodes 1 and 4 carry S entries.
            FlowGraph graph = ColorGraphGenerator.
                GraphFromDefinition(
                    new LevelDescriptor("b", " {\"B\":0,\"N\":[{\"T\":\"1\",\"x\":-30,\"y\":20,\"C\":{\"S\":5}},{\"T\":\"2\",\"x\":50,\"y\":20},{\"T\":\"3\",\"x\":50,\"y\":-70},{\"T\":\"4\",\"x\":-30,\"y\":-70,\"C\":{\"S\":1}}],\"E\":[{\"U\":\"4\",\"V\":\"3\"},{\"U\":\"3\",\"V\":\"2\"},{\"U\":\"2\",\"V\":\"1\"}]}"));
            // Two flows cover the same four nodes in opposite directions: 4 through 3 and 2 to 1,
            // then 1 through 2 and 3 to 4.
            List<ActiveFlow> animationFlows = new List<ActiveFlow> {
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("4"),
                                                                                           graph.GetNode("3"),
                                                                                           graph.GetNode("2"),
                                                                                           graph.GetNode("1"),
                                                                                       }
                                                                           },
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("1"),
                                                                                           graph.GetNode("2"),
                                                                                           graph.GetNode("3"),
                                                                                           graph.GetNode("4"),
                                                                                       }
                                                                           },
                                                                   };

            // Orange like card 2, with the label at -95 as on card 6.
            AddCard(Theme.Instance.Orange);
            AddLabel(-95, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.7"));
            AddAnimation(graph, animationFlows, 40, 0.5f);
        }
    }
    public class HowToPlayCard8 : HowToPlayCard
    {

        public HowToPlayCard8(float width, float height)
            : base(width, height)
        {
            // Node 2 at (0, -35) branches: edges go up to 1 and down to 3 on the left and 4 on the
            // right. Nodes 1 and 3 carry S entries and node 4 a G entry.
            var graph = ColorGraphGenerator.GraphFromDefinition(new LevelDescriptor("b", " {\"B\":0,\"N\":[{\"T\":\"1\",\"x\":0,\"y\":25,\"C\":{\"S\":5}},{\"T\":\"2\",\"x\":0,\"y\":-35},{\"T\":\"3\",\"x\":-60,\"y\":-75,\"C\":{\"S\":3}},{\"T\":\"4\",\"x\":60,\"y\":-75,\"C\":{\"G\":4}}],\"E\":[{\"U\":\"1\",\"V\":\"2\"},{\"U\":\"2\",\"V\":\"3\"},{\"U\":\"2\",\"V\":\"4\"}]}"));
            // A single flow starts at 3, passes 2, goes up to 1, comes back through 2 and ends at
            // 4. Node 2 appears twice in the list, and edge 1-2 is used in both directions.
            List<ActiveFlow> animationFlows = new List<ActiveFlow> {
                                                                       new ActiveFlow(graph)
                                                                           {
                                                                               Nodes =
                                                                                   new List<FlowNode>
                                                                                       {
                                                                                           graph.GetNode("3"),
                                                                                           graph.GetNode("2"),
                                                                                           graph.GetNode("1"),
                                                                                           graph.GetNode("2"),
                                                                                           graph.GetNode("4"),
                                                                                       }
                                                                           },
                                                                   };


            AddCard(Theme.Instance.Purple);
            // Purple card, with the label at -90, the only card using that value.
            AddLabel(-90, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.HowToPlay.8"));
            // Same animation numbers, 40 and 0.5, as cards 1 and 5 to 7.
            AddAnimation(graph, animationFlows, 40, 0.5f);
        }
    }
}
