/*
 * Provides the common base for full-screen pages, tying each page to one view model and keeping a
 * PropertyChanged subscription and the Bind/UnBind hooks in step with whichever model is assigned.
 * Adding the page to the stage calls the model's Load, and removing it calls Unload, so models
 * that subscribe to shared events in Load release them when the page leaves. Helper methods build
 * the shared chrome: a background fill, back and done buttons, and a title with an underline. All
 * of these are placed from Futile's screen size with the origin at the screen centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ColorFlowGame.ViewModels;
using ColorFlowGame.Views.Controls;
using ColorFlowGame.Model;
using System.ComponentModel;
using System.Collections;

namespace ColorFlowGame.Views
{
    public abstract class BaseView : FScene
    {
        public Label mTitleLabel;
        protected FDrawingSprite mBackground;
        protected FButton mBackButton;
        protected LabelButton mDoneButton;
        /// <summary>
        /// Changed only through the ViewModel setter, which keeps the PropertyChanged subscription
        /// on the current model.
        /// </summary>
        private IBaseViewModel mViewModel;
        protected FScene mCallingFromView;
        protected FSprite mHline;
        protected Label mWaterMark;

        public BaseView()
            : base("Default")
        {
            // Uses the runtime subclass name, so each page type gets its own Name.
            this.Name = this.GetType().Name;
            this.IsEnabled = true;
        }

        public bool Started
        {
            get;
            protected set;
        }

        public IBaseViewModel ViewModel
        {
            get
            {
                return this.mViewModel;
            }

            // The old handler is removed only when a different model is assigned, so assigning
            // the same model again keeps it subscribed.
            set
            {
                if (this.mViewModel != value)
                {
                    if (this.mViewModel != null)
                    {
                        this.mViewModel.PropertyChanged -= this.ViewModelPropertyChanged;
                    }

                    // UnBind runs while the old model is still stored, and Bind runs after the new
                    // one is stored; assigning null unbinds, unsubscribes and still calls Bind
                    // with a null model.
                    this.UnBind();

                    this.mViewModel = value;
                    if (this.mViewModel != null)
                    {
                        this.mViewModel.PropertyChanged += this.ViewModelPropertyChanged;
                    }

                    this.Bind();
                }
            }
        }

        /// <summary>
        /// Stores the page that opened this one, then lets subclasses react through
        /// OnCallingFromView.
        /// </summary>
        public void SetCallingFromView(FScene callingFromView)
        {
            this.mCallingFromView = callingFromView;
            this.OnCallingFromView();
        }

        protected virtual void OnCallingFromView(){
        }

        public virtual void Start()
        {
            this.Started = true;
        }

        protected virtual void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void UnBind()
        {
        }

        protected virtual void Bind()
        {
        }

        public override void HandleAddedToStage()
        {
            base.HandleAddedToStage();

            // Pairs with the Unload in HandleRemovedFromStage; a model assigned after the page is
            // already on stage gets no Load from here.
            if (this.ViewModel != null)
            {
                this.ViewModel.Load();
            }
        }

        public override void HandleRemovedFromStage()
        {
            base.HandleRemovedFromStage();

            if (this.ViewModel != null)
            {
                this.ViewModel.Unload();
            }
        }

        protected void AddBackground()
        {
            this.mBackground = new FDrawingSprite("my-white");
            this.mBackground.Clear();
            this.mBackground.SetLineColor(Theme.Instance.BackgroundColor);

            // The second vector always puts the shorter screen side first and the longer side
            // second: a 768x1024 screen and a 1024x768 screen both pass (768, 1024), with the
            // first vector at the top-left corner.
            if (Futile.screen.height > Futile.screen.width)
            {
                this.mBackground.DrawFillRect(new UnityEngine.Vector2(-Futile.screen.halfWidth, Futile.screen.halfHeight), new UnityEngine.Vector2(Futile.screen.width, Futile.screen.height));
            }
            else
            {
                this.mBackground.DrawFillRect(new UnityEngine.Vector2(-Futile.screen.halfWidth, Futile.screen.halfHeight), new UnityEngine.Vector2(Futile.screen.height, Futile.screen.width));
            }
            this.AddChild(this.mBackground);

            UnityEngine.Debug.Log(string.Concat("Background size: ", Futile.screen.width, " ", Futile.screen.height));
        }

        protected void AddBackButton()
        {
            // The button is only created, scaled and placed 30 units in from the top-left corner
            // here; it is not added as a child.
            this.mBackButton = new FButton("back", "back_pressed", "back", "ClickSound");
            this.mBackButton.x = -Futile.screen.halfWidth + 30f;
            this.mBackButton.y = Futile.screen.halfHeight - 30f;
            this.mBackButton.scale = 0.95f;

            this.mBackButton.hitRect = FlowGameMain.ButtonHitRect;
        }

        protected void AddDoneButton()
        {
            // The label text comes from the language manager, and the button sits 40 units left of
            // the right edge and 30 below the top, level with the back button.
            this.mDoneButton = new LabelButton(FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.General.Done"), "btn-small", "btn-small-pressed");
            this.mDoneButton.sprite.color = Theme.Instance.StoreButtonColor;
            this.mDoneButton.sprite.width = 50;
            this.mDoneButton.sprite.height = 25;
            this.mDoneButton.x = Futile.screen.halfWidth - 40f;
            this.mDoneButton.y = Futile.screen.halfHeight - 30f;

            this.AddChild(this.mDoneButton);
        }

        protected void AddPageTitle(string text)
        {
            this.mTitleLabel = new Label(Theme.Instance.RootkitBigFont, text);
            this.mTitleLabel.scale = 1.2f;
            this.mTitleLabel.y = Futile.screen.halfHeight - 30f;
            this.AddChild(this.mTitleLabel);

            this.mHline = new FSprite("hline");
            this.mHline.color = Theme.Instance.MenuHLineColor;
            // Stretches the line to the full screen width; for example, a 640-wide screen and a
            // 32-wide texture give a scaleX of 20. The line sits 60 units below the top, under the
            // title at 30.
            this.mHline.scaleX = Futile.screen.width / this.mHline.textureRect.width;
            this.mHline.y = Futile.screen.halfHeight - 60;
            this.AddChild(this.mHline);
                
        }
        
        /// <summary>
        /// Runs the action only while IsActive is true; otherwise the action is dropped, not
        /// queued.
        /// </summary>
        protected void TryExecuteCommand(Action action) {
            if (this.IsActive) {
                action();
            }
        }

        private void moveWaterMark()
        {
            if (UnityEngine.Time.frameCount % 60 == 0)
            {
                if (this.mWaterMark == null)
                {
                    this.mWaterMark = new Label(Theme.Instance.RootkitFont, "Non commercial release (c) Pelmebex Software");
                    this.mWaterMark.alpha = 0.3f;
                    this.mWaterMark.y = -Futile.screen.halfHeight + 10;

                    this.AddChild(this.mWaterMark);

                    RXWatcher.Watch(this.mWaterMark);
                }
                this.mWaterMark.MoveToFront();
            }
        }

        private IEnumerator IEsetUrlImageToFSprite(string url, FSprite fSprite)
        {
            // stores the original sprite's width and height
            float originalSpriteWidth = fSprite.width;
            float originalSpriteHeight = fSprite.height;

            // creates the WWW
            UnityEngine.WWW www = new UnityEngine.WWW(url);

            // and waits until it's completed
            yield return www;

            // gets the texture
            UnityEngine.Texture2D netTexture = www.texture;
            netTexture.filterMode = UnityEngine.FilterMode.Bilinear;
            netTexture.wrapMode = UnityEngine.TextureWrapMode.Clamp;

            // creates a netPic with that URL to use for the future and creates the atlas
            Futile.atlasManager.LoadAtlasFromTexture(url, netTexture);
            FAtlasElement netPic = Futile.atlasManager.GetElementWithName(url);

            // apply the element to the sprite
            fSprite.element = netPic;

            // restores the original size
            fSprite.width = originalSpriteWidth;
            fSprite.height = originalSpriteHeight;
        }
    }
}
