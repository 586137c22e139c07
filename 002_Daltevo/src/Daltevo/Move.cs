using System.Runtime.Serialization;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Daltevo
{    
    /// <summary>
    /// Represents an effect that moves an element from one position to another when fired.
    /// </summary>
    [DataContract]
    public class Move : BaseEffect, IStateManager
    {
        /// <summary>
        /// Tracking can be switched on before the state bag exists. This flag lets the bag start
        /// tracking as soon as it is created.
        /// </summary>
        private bool isTrackingViewStateValue;
        /// <summary>
        /// Created lazily by the ViewState property. It stays null until a setting is first read or
        /// written.
        /// </summary>
        private StateBag viewStateValue;

        #region Properties

        /// <summary>
        /// Returns the effect name. Always returns "Move".
        /// </summary>
        public override string Name
        {
            get { return "Move"; }
            // The setter does nothing. The name is fixed whatever a caller assigns.
            internal set { }
        }
                             
        /// <summary>
        /// Determines how the effect will integrate with other effects that have been launched to execute on the same element.
        /// </summary>
        public override EffectRunMode RunMode
        {
            get { return (EffectRunMode)(ViewState["RunMode"] ?? EffectRunMode.UseDefault); }
            set { ViewState["RunMode"] = value; }
        }
        
        /// <summary>
        /// Client script run when the effect is set up.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        public override string Setup
        {
            // The "?? null" adds nothing. An unset key already reads as null.
            get { return (string)ViewState["Setup"] ?? null; }
            set { ViewState["Setup"] = value; }
        }

        /// <summary>
        /// Client script run when the effect has finished.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]        
        public override string Finish
        {
            get { return (string)ViewState["Finish"] ?? null; }
            set { ViewState["Finish"] = value; }
        }

        #region Move Configuration

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [DataMember(Name = "duration")]
        [DefaultValue(1000)]
        public double Duration
        {
            // An unset key falls back to 1000.0. It must be a double literal, because unboxing a
            // boxed int as double throws.
            get { return (double)(ViewState["Duration"] ?? 1000.00); }
            set { ViewState["Duration"] = value; }
        }

        /// <summary>
        /// Number of frames per second.
        /// </summary>
        [DataMember(Name = "fps")]
        [DefaultValue(60)]
        public int FPS
        {
            get { return (int)(ViewState["FPS"] ?? 60); }
            set { ViewState["FPS"] = value; }
        }

        /// <summary>
        /// Determines if the animation should toggle back and forth between start and end values.
        /// </summary>
        [DataMember(Name = "toggle")]
        [DefaultValue(false)]
        public bool Toggle
        {
            get { return (bool)(ViewState["Toggle"] ?? false); }
            set { ViewState["Toggle"] = value; }
        }

        /// <summary>
        /// The effect's starting X position (absolute value).
        /// </summary>
        [DataMember(Name = "fromX")]
        [DefaultValue(typeof(Unit), "")]
        public Unit FromX
        {
            get { return (Unit)(ViewState["FromX"] ?? Unit.Empty); }
            set { ViewState["FromX"] = value; }
        }
        
        /// <summary>
        /// The effect's starting Y position (absolute value).
        /// </summary>
        [DataMember(Name = "fromY")]
        [DefaultValue(typeof(Unit), "")]
        public Unit FromY
        {
            get { return (Unit)(ViewState["FromY"] ?? Unit.Empty); }
            set { ViewState["FromY"] = value; }
        }

        /// <summary>
        /// The effect's ending X position (absolute value).
        /// </summary>
        [DataMember(Name = "toX")]
        [DefaultValue(typeof(Unit), "")]
        public Unit ToX
        {
            get { return (Unit)(ViewState["ToX"] ?? Unit.Empty); }
            set { ViewState["ToX"] = value; }
        }

        /// <summary>
        /// The effect's ending Y position (absolute value).
        /// </summary>
        [DataMember(Name = "toY")]
        [DefaultValue(typeof(Unit), "")]
        public Unit ToY
        {
            get { return (Unit)(ViewState["ToY"] ?? Unit.Empty); }
            set { ViewState["ToY"] = value; }
        }
       
        #region httpEffects.js Configuration

        /// <summary>
        /// Specifies the type of algorithm to use to transition between values.
        /// </summary>
        [DataMember(Name = "transition")]
        [DefaultValue(TransitionName.circleTransition)]
        public TransitionName Transition
        {
            // This getter falls back to fifthTransition, but the DefaultValue attribute says
            // circleTransition. The designer therefore treats the real default as a non-default
            // value.
            get { return (TransitionName)(ViewState["Transition"] ?? TransitionName.fifthTransition); }
            set { ViewState["Transition"] = value; }
        }

        #endregion
        #endregion
        #endregion

        #region View State

        /// <summary>
        /// Gets the state bag holding the effect's settings.
        /// </summary>
        private StateBag ViewState
        {
            // The bag is created on first access, so settings read before any write still get the
            // getters' defaults.
            get
            {
                if (viewStateValue == null)
                {
                    // The StateBag is case-sensitive, so "Duration" and "duration" would be
                    // separate keys.
                    viewStateValue = new StateBag(false);

                    // If TrackViewState ran before the bag existed, tracking starts now. Without
                    // this, values set after tracking began would not be saved.
                    if (isTrackingViewStateValue)
                    {
                        ((IStateManager)viewStateValue).TrackViewState();
                    }
                }

                return viewStateValue;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get { return isTrackingViewStateValue; }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            return SaveViewState();
        }

        /// <summary>
        /// Tracking is recorded even with no bag yet, so a bag created later still picks it up.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            isTrackingViewStateValue = true;

            if (viewStateValue != null)
            {
                ((IStateManager)viewStateValue).TrackViewState();
            }
        }

        /// <summary>
        /// Marks the whole state bag as dirty.
        /// </summary>
        public override void SetDirty()
        {
            // With no bag there is nothing to mark, so the call does nothing.
            if (viewStateValue != null)
            {
                viewStateValue.SetDirty(true);
            }
        }

        internal void LoadViewState(object savedState)
        {
            // The saved state is a one-element array, the shape SaveViewState produces. A null or
            // differently shaped state throws here.
            object[] state = (object[])savedState;

            ((IStateManager)ViewState).LoadViewState(state[0]);
        }

        internal object SaveViewState()
        {
            // Element 0 is null when no setting was ever touched. That null is passed back to the
            // bag on load.
            return new object[] { viewStateValue != null ? ((IStateManager)viewStateValue).SaveViewState() : null };
        }

        #endregion
    }
}
