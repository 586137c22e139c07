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
    public class Move : ViewStateEffect
    {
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

    }
}
