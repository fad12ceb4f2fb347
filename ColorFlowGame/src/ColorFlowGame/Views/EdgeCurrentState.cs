/*
 * Draws an edge's current colour as one line sprite inside a container centred on the edge
 * midpoint and rotated along it. SetColor shows the line in that colour, or hides it with scaleY 0
 * for null. SetPosition sets the line's length and can stop it at the node circles.
 */
using System;
using ColorFlowGame.Model;
using UnityEngine;

namespace ColorFlowGame.Views
{
	public class EdgeCurrentState : FContainer
	{
        #region Instance properties
        public ColorCode? ColorCode { get { return mColorCode; } }
        /// <summary>
        /// Read only inside SetPosition, so it must be set before SetPosition to take effect.
        /// </summary>
        public bool StopLineAtNode { get; set; }

        private FSprite mEdgeCurrentColor;

        private float mEdgeScale;

        private float mEdgeSize;

        private Vector2 mU;
        private Vector2 mV;
        private ColorCode? mColorCode;
        #endregion

        #region create/start/stop
        public EdgeCurrentState(float edgeSize) {
            mEdgeSize = edgeSize;

            mEdgeCurrentColor = new FSprite("pipe-filled");
            mEdgeCurrentColor.color = Theme.Instance.GraphBackgroundColor;
            mEdgeScale = mEdgeSize / mEdgeCurrentColor.textureRect.height;

            mEdgeCurrentColor.scaleY = 0;

            AddChild(mEdgeCurrentColor);
        }
        #endregion

        #region API methods
        public void SetPosition(Vector2 start, Vector2 end) {
            mU = start;
            mV = end;

            // The endpoints are ordered by x so the container's rotation doesn't depend on the
            // direction the edge was given in.
            if(mU.x > mV.x) {
                Vector2 aux = mU;
                mU = mV;
                mV = aux;
            }

            repositionEdge();
        }

        public void SetColor(ColorCode? color) {
            mColorCode = color;

            if(color != null) {
                mEdgeCurrentColor.color = color.Value.GetColor();
                mEdgeCurrentColor.scaleY = mEdgeScale;
            }
            else {
                mEdgeCurrentColor.color = Theme.Instance.GraphBackgroundColor;
                mEdgeCurrentColor.scaleY = 0;
            }
        }
        #endregion

        #region private  methods
        private void repositionEdge()
        {
            float edgeSize2 = mEdgeSize / 2;
            Vector2 vectorUV = mV - mU;

            Vector2 halfPoint = mU + (vectorUV / 2f);

            vectorUV.Normalize();
            Vector2 perpendicularVectorUV = new Vector2(-vectorUV.y, vectorUV.x);
            float angle = vectorUV.GetAngle();

            this.x = halfPoint.x;
            this.y = halfPoint.y;

            this.rotation = angle;

            float nodeSize2 = ColorNodeView.cNodeSize / 2;
            float edgeSize = mEdgeSize / 2f;

            // Distance from a node centre to where the line's borders meet the node circle of
            // radius cNodeSize / 2. With edgeSize 10, this is sqrt(16.5² - 5²) ≈ 15.7, so the line
            // gets about 31.4 units shorter.
            float offset = Mathf.Sqrt(nodeSize2 * nodeSize2 - edgeSize * edgeSize);

            Vector2 start = mU;
            Vector2 end = mV;

            if(StopLineAtNode) {
                start = start + vectorUV * offset;
                end = end - vectorUV * offset;
            }

            float newLength = (end - start).magnitude;

            // Length is set through scaleX against the texture width; thickness is left to
            // SetColor.
            mEdgeCurrentColor.scaleX = newLength / mEdgeCurrentColor.textureRect.width;
        }
        #endregion
    }
}
