/*
 * Describes a "Blind" effect whose settings are kept in the view state inherited from
 * ViewStateEffect and, apart from RunMode, are exposed to data-contract serialization under
 * lower-case member names. Each getter returns the stored value, or a fallback that matches its
 * DefaultValue attribute when nothing has been set. Each setter boxes the value under the
 * property's own name as the key.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Linq;

namespace Daltevo 
{
    /// <summary>
    /// Blind
    /// </summary>
    [DataContract]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Do not need help on this!")]
    public class Blind : ViewStateEffect 
    {
        /// <summary>
        /// Duration
        /// </summary>
        [DefaultValue(1000)]
        [DataMember( Name = "duration" )]
        public double Duration 
        {
            // The fallback is written as 1000d because unboxing needs the exact type; a boxed int
            // fallback would make the (double) cast throw InvalidCastException.
            get { return (double)(ViewState["Duration"] ?? 1000d); }
            set {ViewState["Duration"] = value;}
        }

        /// <summary>
        /// FPS
        /// </summary>
        [DefaultValue(60)]
        [DataMember( Name = "fps" )]
        public int FPS 
        {
            get { return (int)(ViewState["FPS"] ?? 60); }
            set { ViewState["FPS"] = value; }
        }

        /// <summary>
        /// From
        /// </summary>
        [DefaultValue(typeof(Unit), "100%")]
        [DataMember( Name = "from")]
        public Unit From 
        {
            // When unset, a fresh 100 percent Unit is built on each read and is not written back
            // to the view state.
            get { return (Unit)(ViewState["From"] ?? (new Unit(100d, UnitType.Percentage))); }
            set { ViewState["From"] = value; }
        }

        /// <summary>
        /// Name
        /// </summary>
        public override string Name 
        {
            // The name is fixed, and the internal setter discards any value it is given.
            get { return "Blind"; }
            internal set {}
        }

        /// <summary>
        /// RunMode
        /// </summary>
        [DefaultValue(EffectRunMode.UseDefault)]
        public override EffectRunMode RunMode 
        {
            // RunMode has no DataMember attribute, so it is kept in view state but is not part of
            // the data contract.
            get { return (EffectRunMode)(ViewState["RunMode"] ?? EffectRunMode.UseDefault); }
            set { ViewState["RunMode"] = value; }
        }

        /// <summary>
        /// To
        /// </summary>
        [DefaultValue(typeof(Unit), "0%")]
        [DataMember( Name = "to" )]
        public Unit To 
        {
            // When unset, the effect ends at 0 percent, so with the defaults it runs from 100% to
            // 0%.
            get { return (Unit)(ViewState["To"] ?? (new Unit(0d, UnitType.Percentage))); }
            set { ViewState["To"] = value; }
        }

        /// <summary>
        /// Toggle
        /// </summary>
        [DefaultValue(false)]
        [DataMember( Name = "toggle" )]
        public bool Toggle 
        {
            get { return (bool)(ViewState["Toggle"] ?? false); }
            set { ViewState["Toggle"] = value; }
        }

        /// <summary>
        /// Transition
        /// </summary>
        [DefaultValue(TransitionName.circleTransition)]
        [DataMember( Name = "transition" )]
        public TransitionName Transition 
        {
            get { return (TransitionName)(ViewState["Transition"] ?? TransitionName.circleTransition); }
            set { ViewState["Transition"] = value; }
        }

        /// <summary>
        /// UseCssBox
        /// </summary>
        [DefaultValue(false)]
        [DataMember( Name = "userCssBox" )]
        public bool UseCssBox 
        {
            // The setting is serialized as "userCssBox" but stored in view state under
            // "UseCssBox".
            get { return (bool)(ViewState["UseCssBox"] ?? false); }
            set { ViewState["UseCssBox"] = value; }
        }
    }
}
