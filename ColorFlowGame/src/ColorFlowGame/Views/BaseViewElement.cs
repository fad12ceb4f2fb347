/*
 * Gives reusable sub-elements the same view-model binding as BaseView: assigning a different
 * ViewModel moves the PropertyChanged subscription and calls UnBind before the change and Bind
 * after it. Unlike BaseView, it does not call Load when added to the stage; it only calls the
 * model's Unload when the element is removed.
 */
using System.ComponentModel;
using ColorFlowGame.ViewModels;

namespace ColorFlowGame.Views
{
    public abstract class BaseViewElement:FContainer
    {
        private IBaseViewModel mViewModel;

        public BaseViewElement()
            : base()
        {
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

                    // UnBind sees the outgoing model, and Bind sees the incoming one, which may be
                    // null.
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
        
        public override void HandleRemovedFromStage()
        {
            base.HandleRemovedFromStage();

            if (this.ViewModel != null)
            {
                this.ViewModel.Unload();
            }
        }
    }
}
