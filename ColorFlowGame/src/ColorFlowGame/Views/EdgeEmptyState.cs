/*
 * Draws the unfilled track of an edge: a background pipe, a pair of shadow sprites picked by the
 * edge's angle, and an optional bridge beneath both. Everything sits in a container centred on the
 * edge midpoint and rotated along it. SetPosition creates the shadow sprites that
 * repositionEmptyEdge resizes. It also stores the endpoints that AddBridge measures from, so it
 * must run before AddBridge.
 */
using System;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class EdgeEmptyState : FContainer
	{
        #region Instance properties
        private FSprite mEdgeBackground;
        private FContainer mEdgeShadow;
        private FSprite mEdgeShadowUp;
        private FSprite mEdgeShadowDown;

        private FContainer mBridgeLayer;
        private FSprite mEdgeBridge;
        private FSprite mEdgeBridgeShadow;

        private float mEdgeScale;
        private float mEdgeShadowScale;

        private float mEdgeSize;

        private Vector2 mU;
        private Vector2 mV;

        public EdgeEmptyState(float edgeSize) {
            mEdgeSize = edgeSize;

            mEdgeBackground = new FSprite("pipe");
            mEdgeBackground.color = Theme.Instance.GraphBackgroundColor;
            mEdgeScale = mEdgeSize / mEdgeBackground.textureRect.height;
            mEdgeBackground.scaleY = mEdgeScale;

            mEdgeShadow = new FContainer();

            mBridgeLayer = new FContainer();

            // Added first, so the bridge layer sits under the pipe and shadows.
            AddChild(mBridgeLayer);
            AddChild(mEdgeBackground);
            AddChild(mEdgeShadow);
        }
        #endregion

        #region API methods
        public void SetPosition(Vector2 start, Vector2 end) {
            mU = start;
            mV = end;

            if(mU.x > mV.x) {
                Vector2 aux = mU;
                mU = mV;
                mV = aux;
            }

            repositionEmptyEdge();
        }

        /// <summary>
        /// The bridge and its shadow are created once and reused, so a second call moves and
        /// resizes the same sprites.
        /// </summary>
        public void AddBridge(BridgeDescriptor bridge) {
            if(mEdgeBridge == null) {
                mEdgeBridge = new FSprite("bridge");
                mBridgeLayer.AddChild(mEdgeBridge);
            }

            if(mEdgeBridgeShadow == null) {
                mEdgeBridgeShadow = new FSprite("shadow");
                mBridgeLayer.AddChild(mEdgeBridgeShadow);
            }

            // IntersectAngle is in degrees, and offset is the extra reach along this edge of a
            // crossing line at that angle. With edgeSize 10, 90° gives almost 0 and 45° gives 5,
            // so at 45° the bridge is 10 + 4 + 20 = 34 units long.
            float offset = Math.Abs(mEdgeSize / 2 / Mathf.Tan(Mathf.Deg2Rad * bridge.IntersectAngle));

            mEdgeBridge.scaleX = (mEdgeSize + 4 + 4 * offset) / mEdgeBridge.textureRect.width;
            mEdgeBridge.scaleY = (mEdgeSize + 4) / mEdgeBridge.textureRect.height;

            mEdgeBridgeShadow.color = FlowColors.GetRGBColor(145, 145, 145);
            mEdgeBridgeShadow.alpha = 0.5f;
            mEdgeBridgeShadow.width = mEdgeSize + offset - 2;
            mEdgeBridgeShadow.height = ColorEdgeView.cEdgeShadowSize - 1;
            mEdgeBridgeShadow.y = -mEdgeBridge.height / 2f - mEdgeBridgeShadow.height / 2f + 1f;

            float dist = (mV - mU).magnitude;
            // LineT places the bridge along the edge in container coordinates, where 0 and 1 are
            // the endpoints and 0.5 is the midpoint.
            float px = dist * (bridge.LineT - 0.5f);
            mEdgeBridge.x = px;

            // The two checks cancel out below -90°, so the shadow shifts the other way only for
            // angles from -90° up to 0.
            if(bridge.IntersectAngle < 0)
                offset = -offset;
            if(bridge.IntersectAngle < -90)
                offset = -offset;

            mEdgeBridgeShadow.x = px - offset;
        }

        private void repositionEmptyEdge()
        {
            float edgeSize2 = mEdgeSize / 2;
            Vector2 vectorUV = mV - mU;

            Vector2 halfPoint = mU + (vectorUV / 2f);

            vectorUV.Normalize();
            Vector2 perpendicularVectorUV = new Vector2(-vectorUV.y, vectorUV.x);
            float angle = vectorUV.GetAngle();

            this.loadEdgeShadow(angle);

            this.x = halfPoint.x;
            this.y = halfPoint.y;

            this.rotation = angle;

            float nodeSize2 = ColorNodeView.cNodeSize / 2;
            float edgeSize = mEdgeSize / 2f;

            float shadowSize = (ColorEdgeView.cEdgeShadowSize / 2f);

            // The background stops where the pipe meets the node circle, pulled back toward the
            // node by the shadow half-width plus 0.5. The shadows below are pulled back by only 1
            // unit.
            float offset = Mathf.Sqrt(nodeSize2 * nodeSize2 - edgeSize * edgeSize) - shadowSize - 0.5f;
            Vector2 start = mU + (vectorUV * offset);
            Vector2 end = mV - (vectorUV * offset);

            float length = (end - start).magnitude;

            mEdgeBackground.scaleX = length / mEdgeBackground.textureRect.width;

            offset = Mathf.Sqrt(nodeSize2 * nodeSize2 - edgeSize * edgeSize) - 1f;
            start = mU + (vectorUV * offset);
            end = mV - (vectorUV * offset);

            length = (end - start).magnitude;

            mEdgeShadowUp.width = length;
            mEdgeShadowDown.width = length;
        }

        /// <summary>
        /// The shadow sprite names depend on the angle, so each call replaces the whole shadow
        /// container.
        /// </summary>
        private void loadEdgeShadow(float angle) {
            mEdgeShadow.RemoveFromContainer();
            mEdgeShadow = new FContainer();

            AddChild(mEdgeShadow);

            angle = this.getAngleTrimmed(angle);

            this.loadShadowElements(angle);

            // Places the two shadows along the top and bottom borders of the pipe; the lower one
            // is mirrored with a negative scaleY.
            float offset = 1f + (mEdgeSize / 2f) - (ColorEdgeView.cEdgeShadowSize / 2f);

            mEdgeShadowUp.y = offset;
            mEdgeShadowDown.y = -offset;

            mEdgeShadowScale = ColorEdgeView.cEdgeShadowSize / mEdgeShadowUp.textureRect.height;

            mEdgeShadowUp.scaleY = mEdgeShadowScale;
            mEdgeShadowDown.scaleY = -mEdgeShadowScale;
        }

        /// <summary>
        /// Adds cEdgeShadowAngle, folds the result into -90..90, drops the sign and rounds to a
        /// multiple of 10, so results run from 0 to 90. For example, 123 becomes -57, then 57, then
        /// 60. Mathf.RoundToInt rounds halves to even, so 45 gives 40.
        /// </summary>
        private float getAngleTrimmed(float angle) {
            angle += ColorEdgeView.cEdgeShadowAngle;

            if(angle > 90f) {
                angle -= 180f;
            }

            if(angle < -90f) {
                angle += 180f;
            }

            return 10 * Mathf.RoundToInt(Math.Abs(angle) / 10f);
        }

        /// <summary>
        /// Sprite names are built from the trimmed angle: 60 gives es60 and es-60, and 0 uses es0
        /// for both.
        /// </summary>
        private void loadShadowElements(float angle) {
            mEdgeShadowUp = new FSprite("es" + angle);
            mEdgeShadowDown = new FSprite((angle != 0) ? ("es-" + angle) : "es0");

            mEdgeShadowUp.color = Theme.Instance.GraphBackgroundColor;
            mEdgeShadowDown.color = Theme.Instance.GraphBackgroundColor;

            mEdgeShadow.AddChild(mEdgeShadowUp);
            mEdgeShadow.AddChild(mEdgeShadowDown);
        }
        #endregion
    }
}
