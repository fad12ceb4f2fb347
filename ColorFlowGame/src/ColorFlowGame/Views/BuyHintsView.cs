/*
 * Shows the hint store: a spinner while products load, a retry prompt if loading is slow, then one
 * buy button per consumable hint product plus an optional free-hints button. Start, Bind and a
 * "Hints" property change all lead into showStoreContents. It builds buttons only once the view
 * model's Hints is non-null, and it clears the spinner or retry container first. Two containers
 * are swapped in and out: mLoadingContainer holds the spinner or the retry prompt, and
 * mTipsContainer holds the buttons. Purchases are not handled here; the chosen product is passed
 * to the callback given to the constructor.
 */
using ColorFlowGame.Behaviour;
using ColorFlowGame.Messages;
using ColorFlowGame.Model;
using ColorFlowGame.Views.Command;
using ColorFlowGame.Views.Controls;
using System.ComponentModel;
using UnityEngine;
using NotificationCenter = ColorFlowGame.Messages.NotificationCenter;

namespace ColorFlowGame.Views
{
    public class BuyHintsView : BaseView
    {
        /// <summary>
        /// Called with the chosen product when a paid button is released; the view only forwards
        /// the choice, so the caller decides how the purchase happens.
        /// </summary>
        System.Action<StoreProduct> mBuyAction;

        /// <summary>
        /// Holds the current product and free buttons; every rebuild detaches the old container and
        /// creates a new one, so buttons never pile up across refreshes.
        /// </summary>
        FContainer mTipsContainer;
        /// <summary>
        /// Holds either the spinner or the retry prompt; both builders call removeLoadingIndicator
        /// first, so no more than one of them is attached at a time.
        /// </summary>
        FContainer mLoadingContainer;

        public BuyHintsView(System.Action<StoreProduct> buyAction)
        {
            mBuyAction = buyAction;
        }

        public ColorFlowGame.ViewModels.BuyHintsViewModel BuyHintsViewModel
        {
            get
            {
                return this.ViewModel as ColorFlowGame.ViewModels.BuyHintsViewModel;
            }
        }

        /// <summary>
        /// showStoreContents reads BuyHintsViewModel.Hints with no null check on the view model, so
        /// ViewModel must already be a BuyHintsViewModel when Start runs.
        /// </summary>
        public override void Start()
        {
            base.Start();
            showLoadingIndicator();
            showStoreContents();
        }

        protected override void Bind()
        {
            base.Bind();
            // Unlike Start, Bind checks the cast first, so binding a view model of another type
            // leaves the view unchanged.
            if (this.BuyHintsViewModel != null)
            {
                showLoadingIndicator();
                showStoreContents();
            }
        }

        protected override void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ViewModelPropertyChanged(sender, e);

            Debug.Log(string.Format("Propery changed: " + e.PropertyName));
            // Only a Hints change rebuilds the buttons; the first time Hints becomes non-null,
            // this same call also removes the spinner.
            if (e.PropertyName == "Hints")
            {
                // update the number of hints
                showStoreContents();
            }
        }

        private void showLoadingIndicator()
        {
            removeLoadingIndicator();
            this.mLoadingContainer = new FContainer();
            AddChild(this.mLoadingContainer);

            var loadingIndicator = new FSprite("gear");
            loadingIndicator.scale = 0.7f;
            loadingIndicator.color = Theme.Instance.Blue;
            // Two tweens run on the same sprite: this one fades blue to green in 2.5 s and then to
            // yellow in another 2.5 s, while the one below spins a full turn in 5 s.
            Go.to(loadingIndicator, 2.5f, new GoTweenConfig()
                .colorProp("color", Theme.Instance.Green, false)
                .onComplete( (t) =>
                {
                    Go.to(loadingIndicator, 2.5f, new GoTweenConfig()
                        .colorProp("color", Theme.Instance.Yellow, false));
                }));

            Go.to(loadingIndicator, 5f, new GoTweenConfig()
                .floatProp("rotation", 360f, false)
                .colorProp("color", Theme.Instance.Green, false)
                .onComplete((t) =>
                {
                    // When the 5 s spin ends, the retry prompt takes over; if Hints arrived in the
                    // meantime, the showStoreContents call at the end of showRetry removes the
                    // prompt again.
                    this.showRetry();
                }));

            var label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.Loading"));
            // The gear sits 60 units left of centre and the label 10 units right, so the pair
            // reads as one centred line.
            loadingIndicator.x = -60f;
            label.x = 10;

            this.mLoadingContainer.AddChild(loadingIndicator);
            this.mLoadingContainer.AddChild(label);

        }

        private void showRetry()
        {
            // Any spinner still attached is removed before the prompt is built, so the spinner and
            // the prompt never show together.
            removeLoadingIndicator();

            this.mLoadingContainer = new FContainer();
            AddChild(this.mLoadingContainer);

            var label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.NoConnect"));

            mLoadingContainer.AddChild(label);

            var retryButton = new LabelButton("Retry");
            retryButton.y = -30;

            // Pressing retry restores the spinner before asking the view model to reload; this
            // restarts the 5 s timer that leads back to this prompt.
            retryButton.SignalRelease += (b) =>
            {
                label.RemoveFromContainer();
                retryButton.RemoveFromContainer();
                showLoadingIndicator();
                BuyHintsViewModel.RetryLoadProducts.RelayExecute();
            };

            this.mLoadingContainer.AddChild(retryButton);

            // If the products are already available, this replaces the prompt with the buttons
            // straight away.
            this.showStoreContents();
        }

        private void removeLoadingIndicator()
        {
            if (this.mLoadingContainer != null)
            {
                this.mLoadingContainer.RemoveFromContainer();
                this.mLoadingContainer = null;
            }
        }

        private void showStoreContents()
		{
			// A non-null Hints marks the end of loading; until then the spinner or retry prompt
			// stays up and no buttons are built.
			if( this.BuyHintsViewModel.Hints != null )
            {
				removeLoadingIndicator();
				showBuyTips();
			}
		}

        private void showBuyTips()
        {
            if (this.mTipsContainer != null)
            {
                this.mTipsContainer.RemoveFromContainer();
            }

            this.mTipsContainer = new FContainer();
            AddChild(this.mTipsContainer);

            // Buttons stack downward 40 units apart from y = 0. For example, three products land
            // at 0, -40 and -80, and the free button at -120.
            float dY = -40;
            float py = 0;

            foreach (var p in StoreManager.Instance.Products.GetConsumableHintProducts())
            {
                // The final BuyButton argument is true only for the one product whose identifier
                // matches this literal.
                var buyButton = new BuyButton(p.Title, p.Price, 160, 32, p.ProductIdentifier == "Pelmebex.WaterColors.ManyHints");
                buyButton.y = py;

                buyButton.SignalRelease += (b) =>
                                            {
                                                // Each handler closes over its own loop variable p,
                                                // so every button reports its own product.
                                                this.mBuyAction(p);
                };

                mTipsContainer.AddChild(buyButton);
                py += dY;
            }

            var freeButton = new BuyButton(BuyHintsViewModel.FreeHintsText, "Free", 160, 32, false);
            freeButton.y = py;

            freeButton.SignalRelease += (b) =>
            {
                this.BuyHintsViewModel.GetFreeHints.RelayExecute();
            };

            // The free button is wired up before this check, but it is only attached when the
            // command exists and can run.
            if (this.BuyHintsViewModel.GetFreeHints != null && this.BuyHintsViewModel.GetFreeHints.CanExecute(null))
            {
                this.mTipsContainer.AddChild(freeButton);


                if (this.BuyHintsViewModel.ShowFreeHintsNotification)
                {
                    var label = new Label(Theme.Instance.RootkitFont, FlowGameMain.Instance.LanguageManagerWrapper.GetTextForKey("SL.Store.GetFreeHints"));
                    label.color = Theme.Instance.SuggestionTextColor;

                    // The notice takes the free button's slot, and the button moves down 25 units
                    // (-40 + 15). With three products, the notice sits at -120 and the button at
                    // -145.
                    label.y = py;

                    // The notice is added to the view itself rather than to mTipsContainer, so the
                    // container swap in a later rebuild does not detach it.
                    AddChild(label);

                    // Records that the free-hints notice has been shown; this is done in the same
                    // step that places the notice on screen.
                    UpdateNotifier.RegisterFeatureNotificationShown(UpdateFeatureType.FreeHintsAdded);

                    py += dY + 15;

                    freeButton.y = py;
                }

                py += dY;
            }
        }
    }
}
