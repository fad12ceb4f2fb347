/*
 * Base container for how-to-play cards. Subclasses build their content with the protected helpers.
 * AddCard creates a card layer sized to the constructor's width and height. AddLabel places a
 * scaled label at a given y. AddAnimation attaches a looping hint animation. When the card leaves
 * the stage, the animation is stopped.
 */
using ColorFlowGame.Model;
using System.Collections.Generic;
using UnityEngine;

namespace ColorFlowGame.Views.Controls {
    public class HowToPlayCard : FContainer {

        private float mWidth;
        private float mHeight;

        public HowToPlayCard(float width, float height) {
            mWidth = width;
            mHeight = height;
        }

        public AnimatedHint Animation {
            get;
            protected set;
        }

        public FContainer Card {
            get;
            protected set;
        }

        /// <summary>
        /// Only the animation held in Animation is stopped here. Each AddAnimation call replaces
        /// that reference with the newest one.
        /// </summary>
        public override void HandleRemovedFromStage() {
            base.HandleRemovedFromStage();
            if (Animation != null) {
                Animation.Stop();
            }
        }

        /// <summary>
        /// The hint repeats, and RestoreGraph is set so the graph is put back after each run.
        /// Initialize runs before the hint is added as a child.
        /// </summary>
        protected void AddAnimation(FlowGraph graph, List<ActiveFlow> moveSequence, float py, float duration = 0.5f) {
            Animation = new AnimatedHint(graph, moveSequence, duration);
            Animation.Repeat = true;
            Animation.RestoreGraph = true;
            Animation.y = py;
            Animation.Initialize();
            AddChild(Animation);
        }

        protected void AddLabel(float py, string text) {
            var label = new Label(Theme.Instance.RootkitFont, text);
            label.scale = 1.05f;
            label.y = py;
            AddChild(label);
        }

        /// <summary>
        /// Two sprites are stacked inside Card. First comes a "my-white" fill in the theme
        /// background colour, then a "card" sprite tinted with the given colour. Both take mWidth ×
        /// mHeight.
        /// </summary>
        protected void AddCard(Color color) {

            Card = new FContainer();
            AddChild(Card);

            var background = new FSprite("my-white");
            background.color = Theme.Instance.BackgroundColor;
            background.width = mWidth;
            background.height = mHeight;
            Card.AddChild(background);
            var h = new FSprite("card");
            h.color = color;

            h.width = mWidth;
            h.height = mHeight;
            Card.AddChild(h);
        }
    }
}
