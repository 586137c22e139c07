namespace Daltevo {
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Web.UI;

    /// <summary>
    /// An effect whose properties are kept in view state. Fold, Highlight and Shake have only the
    /// base properties (Finish, RunMode, Setup) and differ only in their Name; the other effects
    /// add their own properties to the same ViewState.
    /// </summary>
    [DataContract]
    public abstract class ViewStateEffect : BaseEffect, IStateManager {
        private bool isTrackingViewStateValue;
        private StateBag viewStateValue;

        /// <summary>
        /// Client script run when the effect has finished.
        /// </summary>
        [Browsable(false), DefaultValue((string)null)]
        public override string Finish {
            get {
                return (string)(ViewState["Finish"] ?? null);
            }
            set {
                ViewState["Finish"] = value;
            }
        }

        /// <summary>
        /// How the effect integrates with other effects launched on the same element; UseDefault
        /// means the effect uses a SharedRunMode.
        /// </summary>
        public override EffectRunMode RunMode {
            get {
                return (EffectRunMode)(ViewState["RunMode"] ?? EffectRunMode.UseDefault);
            }
            set {
                ViewState["RunMode"] = value;
            }
        }

        /// <summary>
        /// Client script run when the effect is set up.
        /// </summary>
        [Browsable(false), DefaultValue((string)null)]
        public override string Setup {
            get {
                return (string)(ViewState["Setup"] ?? null);
            }
            set {
                ViewState["Setup"] = value;
            }
        }

        bool IStateManager.IsTrackingViewState {
            get {
                return this.isTrackingViewStateValue;
            }
        }

        protected StateBag ViewState {
            get {
                if (this.viewStateValue == null) {
                    // The bag is created on first use and picks up tracking if it has already
                    // started.
                    this.viewStateValue = new StateBag(false);
                    if (this.isTrackingViewStateValue) {
                        ((IStateManager)this.viewStateValue).TrackViewState();
                    }
                }
                return this.viewStateValue;
            }
        }

        void IStateManager.LoadViewState(object savedState) {
            this.LoadViewState(savedState);
        }

        object IStateManager.SaveViewState() {
            return this.SaveViewState();
        }

        void IStateManager.TrackViewState() {
            this.isTrackingViewStateValue = true;
            if (this.viewStateValue != null) {
                ((IStateManager)this.viewStateValue).TrackViewState();
            }
        }

        public override void SetDirty() {
            if (this.viewStateValue != null) {
                this.viewStateValue.SetDirty(true);
            }
        }

        internal void LoadViewState(object savedState) {
            // Expects the one-element array produced by SaveViewState.
            object[] objArray = (object[])savedState;
            ((IStateManager)this.ViewState).LoadViewState(objArray[0]);
        }

        internal object SaveViewState() {
            return new object[] { (this.viewStateValue != null) ? ((IStateManager)this.viewStateValue).SaveViewState() : null };
        }
    }
}
