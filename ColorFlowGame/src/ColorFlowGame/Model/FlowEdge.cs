/*
 * Links two FlowNode objects with a color and a list of bridges, and only subclasses can reassign
 * the ends. Whether the edge is active, and which end is selected, are worked out on each read
 * from the nodes' IsSelected flags. GetJson writes only the two node tags, so color and bridges
 * are not saved. FromJson rebuilds the edge through ColorGraphGenerator.CreateEdge against an
 * existing graph.
 */
using UnityEngine;
using System.Collections.Generic;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Utility;
using ColorFlowGame.Model.Generator;
using SimpleJSON;

namespace ColorFlowGame.Model
{
    public class FlowEdge : BaseViewModel
    {
        public FlowEdge(FlowNode u, FlowNode v, FlowColorState color)
        {
            Bridges = new List<BridgeDescriptor>();
            U = u;
            V = v;
            Color = color;
        }

        public FlowNode U
        {
            get;
            protected set;
        }

        public FlowNode V
        {
            get;
            protected set;
        }

        public FlowColorState Color
        {
            get;
            set;
        }

        public List<BridgeDescriptor> Bridges
        {
            get;
            protected set;
        }

        public bool IsActive
        {
            get
            {
                return U.IsSelected || V.IsSelected;
            }
        }

        public FlowNode SelectedNode
        {
            get
            {
                // If both ends are selected, U wins; null when neither is.
                if (U.IsSelected)
                    return U;
                else if (V.IsSelected)
                    return V;
                return null;
            }
        }

        public bool IsEdge(FlowNode startNode, FlowNode endNode)
        {
            // Order does not matter: (a,b) and (b,a) both match.
            return (startNode == U && endNode == V ||
                startNode == V && endNode == U);
        }

        public bool HasNode(FlowNode node)
        {
            return U == node || V == node;
        }

        public FlowNode OtherNode(FlowNode node)
        {
            // Returns V when given U, and U for anything else, including V or a node not on this
            // edge.
            return U != node ? U : V;
        }

        public override string ToString()
        {
            return string.Format("Edge([{0},{1}] => {2})", U.Tag, V.Tag, Color);
        }

        public object GetJson()
        {
            Dictionary<string, object> result = new Dictionary<string, object>();

            result.Add("U", U.Tag);
            result.Add("V", V.Tag);

            return result;
        }


        public static bool IsValidJson(JSONNode node)
        {
            // Only checks that both keys exist; it does not check the tags against any graph.
            return node["U"] != null && node["V"] != null;
        }

       
        public static FlowEdge FromJson(FlowGraph graph, JSONNode node)
        {
            return ColorGraphGenerator.CreateEdge(graph, node["U"].Value, node["V"].Value);
        }
    }

}
