using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

namespace Daltevo
{
    /// <summary>
    /// Effect whose settings live in a private StateBag rather than in fields, so they round-trip
    /// through view state. DataMember names are the keys used when serialized.
    /// </summary>
    [DataContract]
    public class Size : BaseEffect, IStateManager
    {
        private bool isTrackingViewStateValue;
        private StateBag viewStateValue;

        #region Properties
        [DefaultValue(1000)]
        [DataMember(Name = "druation")]
        public double Duration
        {
            get
            {
                // The getter default applies only while the key is absent. Assigning any value,
                // even 1000, stores it in the bag.
                return ((ViewState["Duration"] == null) ? 1000d : ((double)ViewState["Duration"]));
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
                return (string)((ViewState["Finish"] == null) ? null : ViewState["Finish"]);
            }
            set
            {
                ViewState["Finish"] = value;
            }
        }

        [DataMember(Name = "fps")]
        [DefaultValue(60)]
        public int FPS
        {
            get
            {
                return (int)((ViewState["FPS"] == null) ? 60 : ViewState["FPS"]);
            }
            set
            {
                ViewState["FPS"] = value;
            }
        }

        [DataMember(Name = "fromHeight")]
        [DefaultValue(typeof(Unit), "")]
        public Unit FromHeight
        {
            get
            {
                return (Unit)((ViewState["FromHeight"] == null) ? Unit.Empty : ViewState["FromHeight"]);
            }
            set
            {
                ViewState["FromHeight"] = value;
            }
        }

        [DefaultValue(typeof(Unit), "")]
        [DataMember(Name = "fromWidth")]
        public Unit FromWidth
        {
            get
            {
                return (Unit)((ViewState["FromWidth"] == null) ? Unit.Empty : ViewState["FromWidth"]);
            }
            set
            {
                ViewState["FromWidth"] = value;
            }
        }

        public override string Name
        {
            // The name is fixed, and the internal setter ignores assignments.
            get { return "Size"; }
            internal set { }
        }
        public override EffectRunMode RunMode
        {
            get
            {
                // An unset RunMode reads as UseDefault.
                return (EffectRunMode)((ViewState["RunMode"] == null) ? EffectRunMode.UseDefault : ViewState["RunMode"]);
            }
            set
            {
                ViewState["RunMode"] = value;
            }
        }

        [DefaultValue(true)]
        [DataMember(Name = "scaleContent")]
        public bool ScaleContent
        {
            get
            {
                return (bool)((ViewState["ScaleContent"] == null) ? true : ViewState["ScaleContent"]);
            }
            set
            {
                ViewState["ScaleContent"] = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public override string Setup
        {
            get
            {
                return (string)((ViewState["Setup"] == null) ? null : ViewState["Setup"]);
            }
            set
            {
                ViewState["Setup"] = value;
            }
        }

        [DefaultValue(false)]
        [DataMember(Name = "toggle")]
        public bool Toggle
        {
            get
            {
                return (bool)((ViewState["Toggle"] == null) ? false : ViewState["Toggle"]);
            }
            set
            {
                ViewState["Toggle"] = value;
            }
        }

        [DataMember(Name = "toHeight")]
        [DefaultValue(typeof(Unit), "")]
        public Unit ToHeight
        {
            get
            {
                return (Unit)((ViewState["ToHeight"] == null) ? Unit.Empty : ViewState["ToHeight"]);
            }
            set
            {
                ViewState["ToHeight"] = value;
            }
        }

        [DataMember(Name = "toWidth")]
        [DefaultValue(typeof(Unit), "")]
        public Unit ToWidth
        {
            get
            {
                return (Unit)((ViewState["ToWidth"] == null) ? Unit.Empty : ViewState["ToWidth"]);
            }
            set
            {
                ViewState["ToWidth"] = value;
            }
        }

        [DefaultValue(typeof(TransitionName), "fifthTransition")]
        [DataMember(Name = "transition")]
        public TransitionName Transition
        {
            get
            {
                return (TransitionName)((ViewState["Transition"] == null) ? TransitionName.fifthTransition : ViewState["Transition"]);
            }
            set
            {
                ViewState["Transition"] = value;
            }
        }
        #endregion

        #region Constructors
        public Size()
        { }
        #endregion


        bool IStateManager.IsTrackingViewState
        {
            get { return this.isTrackingViewStateValue; }
        }
        /// <summary>
        /// Created on first access. If tracking is already on, the new bag starts tracking at once,
        /// so the changes that follow are saved.
        /// </summary>
        private StateBag ViewState
        {
            get
            {
                if (this.viewStateValue == null)
                {
                    // false means case-sensitive keys, so the property names used as keys must
                    // match exactly.
                    this.viewStateValue = new StateBag(false);
                    if (this.isTrackingViewStateValue)
                    {
                        ((IStateManager)this.viewStateValue).TrackViewState();
                    }
                }
                return this.viewStateValue;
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
            // The flag is kept here as well, so a bag created later also starts tracking.
            this.isTrackingViewStateValue = true;
            if (this.viewStateValue != null)
            {
                ((IStateManager)this.viewStateValue).TrackViewState();
            }
        }
        /// <summary>
        /// Expects the one-element array produced by SaveViewState, never null.
        /// </summary>
        internal void LoadViewState(object savedState)
        {
            object[] states = (object[])savedState;
            ((IStateManager)ViewState).LoadViewState(states[0]);
        }
        internal object SaveViewState()
        {
            object[] states = new object[1];
            // The slot stays null when no property was ever touched, so an unused effect saves
            // almost nothing.
            states[0] = (this.viewStateValue != null) ? ((IStateManager)this.viewStateValue).SaveViewState() : null;
            return states;

        }

        public override void SetDirty()
        {
            if (this.viewStateValue != null)
            {
                // Marks every stored entry dirty, so values set before tracking began are saved
                // too. It does nothing when no property has been set.
                this.viewStateValue.SetDirty(true);
            }
        }
    }
}
