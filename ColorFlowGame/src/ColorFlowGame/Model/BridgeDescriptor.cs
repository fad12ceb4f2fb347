/*
 * Plain data holder with two settable floats, LineT and IntersectAngle; FlowEdge keeps a list of
 * these.
 */
using UnityEngine;
using ColorFlowGame.ViewModels;

namespace ColorFlowGame.Model
{
    public class BridgeDescriptor : BaseViewModel
    {
        public BridgeDescriptor()
        {
        }

        public float LineT
        {
            get;
            set;
        }

        public float IntersectAngle
        {
            get;
            set;
        }
    }

}
