using System.Linq;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

namespace Daltevo
{
    /// <summary>
    /// Uses its own StateBag, separate from the base effect, for every stored property.
    /// </summary>
    [DataContract]
    public class Pulsate : BaseEffect, IStateManager
    {
        private bool isTrackingViewStateValue;
        private StateBag viewStateValue;

        public Pulsate() : base() { }

        [DataMember(Name="duration")]
        [DefaultValue(1000)]
        public double Duration
        {
            // Unset reads as 1000; a stored value must be a double, or the unboxing cast throws.
            get
            {
                object val = ViewState["Duration"];
                return (val == null ? 1000 : (double)val);
            }
            set
            {
                ViewState["Duration"] = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public override string Finish
        {
            get
            {
                return (string)ViewState["Finish"];
            }
            set
            {
                ViewState["Finish"] = value;
            }
        }

        [DataMember(Name="from")]
        [DefaultValue(typeof(Unit), "100%")]
        public Unit From
        {
            get
            {
                object val = ViewState["From"];
                return (val == null ? new Unit(100, UnitType.Percentage) : (Unit)val);
            }
            set
            {
                ViewState["From"] = value;
            }
        }

        /// <summary>
        /// The name is fixed; the setter ignores any value.
        /// </summary>
        public override string Name
        {
            get { return "Pulsate"; }
            internal set { }
        }

        public override EffectRunMode RunMode
        {
            get
            {
                object val = ViewState["RunMode"];
                return (val == null ? EffectRunMode.UseDefault : (EffectRunMode)val);
            }
            set
            {
                ViewState["RunMode"] = value;
            }
        }

        [DefaultValue(null)]
        [Browsable(false)]
        public override string Setup
        {
            get
            {
                return (string)ViewState["Setup"];
            }
            set
            {
                ViewState["Setup"] = value;
            }
        }

        [DataMember(Name="to")]
        [DefaultValue(typeof(Unit), "0%")]
        public Unit To
        {
            get
            {
                object val = ViewState["To"];
                return (val == null ? new Unit(0, UnitType.Percentage) : (Unit)val);
            }
            set
            {
                ViewState["To"] = value;
            }
        }

        [DataMember(Name="transition")]
        [DefaultValue(TransitionName.sinusoidalTransition)]
        public TransitionName Transition
        {
            get
            {
                object val = ViewState["Transition"];
                return (val == null ? TransitionName.sinusoidalTransition : (TransitionName)val);
            }
            set
            {
                ViewState["Transition"] = value;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return this.isTrackingViewStateValue;
            }
        }

        private StateBag ViewState
        {
            get
            {
                if (viewStateValue == null)
                {
                    viewStateValue = new StateBag(false);

                    if (isTrackingViewStateValue)
                    {
                        ((IStateManager)viewStateValue).TrackViewState();
                    }
                }

                return viewStateValue;
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            this.LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            return this.SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            this.isTrackingViewStateValue = true;

            if (this.viewStateValue != null)
            {
                ((IStateManager)this.viewStateValue).TrackViewState();
            }
        }

        /// <summary>
        /// Does nothing when no state exists yet, unlike a direct call on a null bag.
        /// </summary>
        public override void SetDirty()
        {
            if (viewStateValue != null)
            {
                viewStateValue.SetDirty(true);
            }
        }

        /// <summary>
        /// Unlike the thumbnail version there is no null check, so null saved state throws here.
        /// </summary>
        internal void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;

            ((IStateManager)ViewState).LoadViewState(state[0]);
        }

        /// <summary>
        /// Always returns a one-element array, with null in it when no property was ever touched.
        /// </summary>
        internal object SaveViewState()
        {
            object[] state = new object[1];

            state[0] = (this.viewStateValue != null) ?
                        ((IStateManager)this.viewStateValue).SaveViewState() : null;

            return state;
        }
    }
}
