using System.ComponentModel;
using System.Web.UI;
using System.Runtime.Serialization;

namespace Daltevo
{        
    /// <summary>
    /// Provides support for transitioning between two color values.    
    /// </summary>
    [DataContract]
    public class ColorEffect : ViewStateEffect
    {        
        #region Properties
       
        /// <summary>
        /// Returns the effect name. Always returns "Color".
        /// </summary>
        public override string Name
        {
            get { return "Color"; }
            // The setter does nothing. The name is always "Color".
            internal set { }
        }

        #region Color Configuration

        /// <summary>
        /// Value in milliseconds for the duration of the animation.
        /// </summary>
        [DataMember(Name = "duration")]
        [DefaultValue(1000)]
        public double Duration
        {
            // The fallback must be a double literal, because unboxing a boxed int as double
            // throws.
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
        /// Specifies the start color.
        /// </summary>
        [DataMember(Name = "startColor")]
        [DefaultValue("")]
        public string StartColor
        {
            // Unset colours read as an empty string rather than null. They serialise as "" in the
            // JSON.
            get { return (string)(ViewState["StartColor"] ?? string.Empty); }
            set { ViewState["StartColor"] = value; }
        }

        /// <summary>
        /// Specifies the end color.
        /// </summary>
        [DataMember(Name = "endColor")]        
        [DefaultValue("")]
        public string EndColor
        {
            get { return (string)(ViewState["EndColor"] ?? string.Empty); }
            set { ViewState["EndColor"] = value; }
        }

        #region httpEffects.js Configuration

        /// <summary>
        /// Specifies the type of algorithm to use to transition between values.
        /// </summary>
        [DataMember(Name = "transition")]
        [DefaultValue(TransitionName.linearTransition)]
        public TransitionName Transition
        {
            // Unlike Move, this fallback matches the DefaultValue attribute.
            get { return (TransitionName)(ViewState["Transition"] ?? TransitionName.linearTransition); }
            set { ViewState["Transition"] = value; }
        }

        #endregion
        #endregion

        #endregion

    }
}
