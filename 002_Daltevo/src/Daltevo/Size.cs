/*
 * Options for a resize effect: start and end height and width as Unit values, a duration, a frame
 * rate, a transition, and flags for scaling content and toggling. Every option property reads a
 * typed value from the bag under a key equal to its own name and substitutes a fixed fallback when
 * the key is missing; the setters just store the value. The fallbacks (1000, 60, Unit.Empty, true,
 * false, fifthTransition) match each property's DefaultValue attribute. Change a fallback and its
 * attribute together so designer defaults agree with the real defaults.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

namespace Daltevo
{
    /// <summary>
    /// Effect whose settings live in ViewStateEffect's StateBag rather than in fields, so they round-trip
    /// through view state. DataMember names are the keys used when serialized.
    /// </summary>
    [DataContract]
    public class Size : ViewStateEffect
    {
        #region Properties
        [DefaultValue(1000)]
        [DataMember(Name = "duration")]
        public double Duration
        {
            get
            {
                // The getter unboxes straight to double, so the entry under "Duration" must be a
                // boxed double, which the typed setter ensures; with no entry the result is 1000.
                return ((ViewState["Duration"] == null) ? 1000d : ((double)ViewState["Duration"]));
            }
            set
            {
                ViewState["Duration"] = value;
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
                // A missing entry yields Unit.Empty, which is also what the DefaultValue
                // attribute's empty string converts to, so an unset height counts as the default.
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

        /// <summary>
        /// The name is fixed: reads always return "Size", and the internal setter discards whatever
        /// is assigned.
        /// </summary>
        public override string Name
        {
            get { return "Size"; }
            internal set { }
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
                // Without a stored value the transition is TransitionName.fifthTransition; the
                // cast assumes the entry holds that enum type.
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

    }
}
