/*
 * Describes a pulsate effect whose Duration, From, To and Transition are written by data contract
 * serialization as duration, from, to and transition. Each getter returns its default when its key
 * is unset: 1000, 100%, 0% and sinusoidalTransition, matching the DefaultValue attributes.
 */
using System.Linq;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

namespace Daltevo
{
    /// <summary>
    /// Keeps every stored property in the StateBag of its base, ViewStateEffect.
    /// </summary>
    [DataContract]
    public class Pulsate : ViewStateEffect
    {
        public Pulsate() : base() { }

        [DataMember(Name="duration")]
        [DefaultValue(1000)]
        public double Duration
        {
            get
            {
                object val = ViewState["Duration"];
                // The (double) cast unboxes, so a value stored under this key must be a boxed
                // double, which the setter's parameter type ensures.
                return (val == null ? 1000 : (double)val);
            }
            set
            {
                ViewState["Duration"] = value;
            }
        }

        [DataMember(Name="from")]
        [DefaultValue(typeof(Unit), "100%")]
        public Unit From
        {
            get
            {
                object val = ViewState["From"];
                // With nothing stored, the pulse starts from Unit 100 of type Percentage.
                return (val == null ? new Unit(100, UnitType.Percentage) : (Unit)val);
            }
            set
            {
                ViewState["From"] = value;
            }
        }

        public override string Name
        {
            // The name is fixed; the internal setter discards any value assigned.
            get { return "Pulsate"; }
            internal set { }
        }

        [DataMember(Name="to")]
        [DefaultValue(typeof(Unit), "0%")]
        public Unit To
        {
            get
            {
                object val = ViewState["To"];
                // With nothing stored, the pulse ends at Unit 0 of type Percentage.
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
                // The stored value is unboxed directly as TransitionName.
                return (val == null ? TransitionName.sinusoidalTransition : (TransitionName)val);
            }
            set
            {
                ViewState["Transition"] = value;
            }
        }
    }
}
