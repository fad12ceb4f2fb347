/*
 * Builds a help popup that teaches color mixing: a speech bubble holding the title and a grid of
 * node views laid out as sums such as yellow plus red equals orange. The constructor sets fade
 * transitions, drops the inherited outer border, builds the bubble, fills it through drawChart and
 * then draws two divider lines and a pointer sprite over it. drawChart creates plain FlowNode
 * models, gives each a ColorNodeView that shares two layer containers, and places "+" and "="
 * labels between the node columns. Every position is a fixed offset from the popup centre, so
 * moving one row means moving its labels too.
 */
using System.Collections.Generic;
using ColorFlowGame.Model;
using UnityEngine;
using jalriNor;

namespace ColorFlowGame.Views.Controls
{
    public class ColorChartPopup: BasePopup
    {
        /// <summary>
        /// The title text comes from the language manager, so the caller passes only the size and a
        /// pointer; of that pointer only its y is used, for the window rect.
        /// </summary>
        public ColorChartPopup(float width, float height, Vector2 pointer) : base(width, height, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Popup.Colorchart"))
        {
            // Fades in over 0.4 seconds and out over 0.2 seconds.
            TransitionOn = new FTransitionFadeIn(this, 0.4f);
            TransitionOff = new FTransitionFadeOut(this, 0.2f);


            mOuterBorder.RemoveFromContainer();
            mTitle.y -= 3.0f;
            mTitle.scale = 1.2f;

            // Stores a rect that is centred horizontally and starts 40 units above the pointer's
            // y; for a pointer at y 100 and a width of 300 it is (-150, 140, 300, height).
            mWindowRect = new Rect(-width/2, pointer.y + 40, width, height);

            FSpeechBubble bubble = new FSpeechBubble();
            bubble.SetSizeAndPointer(width, height, bubble.GetPosition(), 4, Theme.Instance.LevelTextColor);
            bubble.backgroundColor = Theme.Instance.BackgroundColor;
            // The inherited title is added to the bubble so it is drawn with the bubble content
            // rather than directly on the popup.
            bubble.AddChild(mTitle);
            drawChart(bubble);
            AddChild(bubble);

            FSprite horline = new FSprite("hline");
            horline.color = Theme.Instance.InGameHLineColor;
            // Stretches the line texture to the popup width less the border; for a width of 300, a
            // border of 4 and a 10 wide texture, scaleX is 29.6, giving 296 units.
            horline.scaleX = (width - mBorderSize)/horline.textureRect.width;
            // At y 95 this line sits above the first row of nodes, which is at y 60.
            horline.y = 95;
            AddChild(horline);

            horline = new FSprite("hline");
            horline.color = Theme.Instance.InGameHLineColor;
            horline.scaleX = (width - mBorderSize)/horline.textureRect.width;
            // At y -85 this line separates the three two-colour rows (lowest at -50) from the last
            // row at -115.
            horline.y = -85;
            AddChild(horline);

            // A fixed 70 by 40 "bubble" sprite at (65, 168), independent of the pointer argument.
            FSprite pointer2 = new FSprite("bubble");
            pointer2.height = 40;
            pointer2.width = 70;
            pointer2.x = 65;
            pointer2.y = 168;
            AddChild(pointer2);

        }

        /// <summary>
        /// Rows are axisy plus multiples of offset: y 60, 5 and -50 for the three rows with columns
        /// at x -70, 0 and 70. The fourth row drops a further 10 to y -115 and spreads four nodes
        /// at x -84, -28, 28 and 84 (±6/5 and ±2/5 of axisx).
        /// </summary>
        private void drawChart(FContainer bubble) {
            float axisy = 60;
            float axisx = 70;
            float offset = -55;

            List<FlowNode> nodes = new List<FlowNode>();
            // Each node is a model with a string id, a position and a colour state with no second
            // colour, so each row reads first colour, second colour, result.
            nodes.Add(new FlowNode("1", new Vector2(-axisx, axisy), new FlowColorState(ColorCode.Yellow, null)));
            nodes.Add(new FlowNode("2", new Vector2(0, axisy), new FlowColorState(ColorCode.Red, null)));
            nodes.Add(new FlowNode("3", new Vector2(axisx, axisy), new FlowColorState(ColorCode.Orange, null)));
            nodes.Add(new FlowNode("4", new Vector2(-axisx, axisy + offset), new FlowColorState(ColorCode.Red, null)));
            nodes.Add(new FlowNode("5", new Vector2(0, axisy + offset), new FlowColorState(ColorCode.Blue, null)));
            nodes.Add(new FlowNode("6", new Vector2(axisx, axisy +offset), new FlowColorState(ColorCode.Purple, null)));
            nodes.Add(new FlowNode("7", new Vector2(-axisx, axisy + 2*offset), new FlowColorState(ColorCode.Blue, null)));
            nodes.Add(new FlowNode("8", new Vector2(0, axisy + 2*offset), new FlowColorState(ColorCode.Yellow, null)));
            nodes.Add(new FlowNode("9", new Vector2(axisx, axisy + 2*offset), new FlowColorState(ColorCode.Green, null)));
            
            nodes.Add(new FlowNode("10", new Vector2(-6*axisx/5, axisy + 3*offset -10), new FlowColorState(ColorCode.Red, null)));
            nodes.Add(new FlowNode("11", new Vector2(-2* axisx/5, axisy + 3*offset - 10), new FlowColorState(ColorCode.Yellow, null)));
            nodes.Add(new FlowNode("12", new Vector2(2*axisx/5, axisy + 3*offset -10), new FlowColorState(ColorCode.Blue, null)));
            // The result of the three-colour row uses the default colour state instead of a colour
            // code.
            nodes.Add(new FlowNode("14", new Vector2(6*axisx/5, axisy + 3*offset - 10), new FlowColorState()));

            // Both layers are added to the bubble before any node view, so they come earlier in
            // its child order than the views. Every view receives the same pair instead of owning
            // its own.
            FContainer nodeEmptyLayer = new FContainer();
            FContainer nodeStateLayer = new FContainer();
            bubble.AddChild(nodeEmptyLayer);
            bubble.AddChild(nodeStateLayer);

            foreach (var node in nodes) {
                ColorNodeView view = null;
                view = new ColorNodeView(nodeEmptyLayer, nodeStateLayer);
                // The model is assigned before Start so the view can read it when it starts.
                view.ViewModel = node;
                view.Start();
                bubble.AddChild(view);
            }

            int plusOffset = 0;
            Label plusLabel = new Label(Theme.Instance.NixieOneFont,"+");
            plusLabel.scale = 1.3f;
            plusLabel.y = axisy + plusOffset;
            // The "+" between the first and second columns goes at x -35, halfway between -70 and
            // 0, on each of the three upper rows.
            plusLabel.x = -axisx/2;
            bubble.AddChild(plusLabel);

            plusLabel = new Label(Theme.Instance.NixieOneFont,"+");
            plusLabel.scale = 1.3f;
            plusLabel.y = axisy + offset + plusOffset;
            plusLabel.x = -axisx/2;
            bubble.AddChild(plusLabel);

            plusLabel = new Label(Theme.Instance.NixieOneFont,"+");
            plusLabel.scale = 1.3f;
            plusLabel.y = axisy + 2*offset + plusOffset;
            plusLabel.x = -axisx/2;
            bubble.AddChild(plusLabel);

            Label eqLabel = new Label(Theme.Instance.NixieOneFont,"=");
            eqLabel.scale = 1.3f;
            eqLabel.y = axisy + plusOffset;
            // The "=" between the second and third columns goes at x 35, halfway between 0 and 70.
            eqLabel.x = axisx/2;
            bubble.AddChild(eqLabel);
            
            eqLabel = new Label(Theme.Instance.NixieOneFont,"=");
            eqLabel.scale = 1.3f;
            eqLabel.y = axisy + offset + plusOffset;
            eqLabel.x = axisx/2;
            bubble.AddChild(eqLabel);

            eqLabel = new Label(Theme.Instance.NixieOneFont,"=");
            eqLabel.scale = 1.3f;
            eqLabel.y = axisy + 2*offset + plusOffset;
            eqLabel.x = axisx/2;
            bubble.AddChild(eqLabel);

            // Must match the y used for nodes "10" to "14", which is 60 + 3 * -55 - 10 = -115.
            float lastRowY = axisy + 3*offset - 10;

            plusLabel = new Label(Theme.Instance.NixieOneFont,"+");
            plusLabel.scale = 1.3f;
            plusLabel.y = lastRowY;
            // The last row's signs sit midway between its nodes: "+" at x -56 and 0, "=" at x 56.
            plusLabel.x = -4*axisx/5;
            bubble.AddChild(plusLabel);

            plusLabel = new Label(Theme.Instance.NixieOneFont,"+");
            plusLabel.scale = 1.3f;
            plusLabel.y = lastRowY;
            plusLabel.x = 0;
            bubble.AddChild(plusLabel);
            
            eqLabel = new Label(Theme.Instance.NixieOneFont,"=");
            eqLabel.scale = 1.3f;
            eqLabel.y = lastRowY;
            eqLabel.x = 4*axisx/5;
            bubble.AddChild(eqLabel);
        }

    }
}
