/*
 * Squish effect configured through ViewState-backed properties that serialize as duration, fps,
 * from, to, toggle, transition and useCssBox. Each getter returns a default while its key is
 * unset. An unconfigured Squish reads duration 1000, 60 fps, from 0% to 100%, squareTransition,
 * with toggle and useCssBox false. A setter stores its value under the matching key.
 */
namespace Daltevo {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [DataContract]
    public class Squish : ViewStateEffect {
        public Squish() {
        }

        [DataMember(Name="duration"), DefaultValue(0x3e8)]
        public double Duration {
            get {
                return Convert.ToDouble(ViewState["Duration"] ?? 1000d);
            }
            set {
                ViewState["Duration"] = value;
            }
        }

        [DataMember(Name="fps"), DefaultValue(60)]
        public int FPS {
            get {
                return Convert.ToInt32(ViewState["FPS"] ?? 60);
            }
            set {
                ViewState["FPS"] = value;
            }
        }

        /// <summary>
        /// An unset From reads as a 0% percentage Unit; To likewise defaults to 100%.
        /// </summary>
        [DefaultValue(typeof(Unit), "0%"), DataMember(Name="from")]
        public Unit From {
            get {
                return ((Unit)(ViewState["From"] ?? new Unit(0.0, UnitType.Percentage)));
            }
            set {
                ViewState["From"] = value;
            }
        }

        public override string Name {
            get {
                return "Squish"; 
            }
            // Assignments are ignored, so Name always reads "Squish".
            internal set {
            }
        }

        [DefaultValue(typeof(Unit), "100%"), DataMember(Name="to")]
        public Unit To {
            get {
                return ((Unit)(ViewState["To"] ?? new Unit(100.0, UnitType.Percentage)));
            }
            set {
                ViewState["To"] = value;
            }
        }

        [DefaultValue(false), DataMember(Name="toggle")]
        public bool Toggle {
            get {
                return Convert.ToBoolean(ViewState["Toggle"] ?? false);
            }
            set {
                ViewState["Toggle"] = value;
            }
        }

        [DataMember(Name="transition"), DefaultValue(TransitionName.squareTransition)]
        public TransitionName Transition {
            get {
                return (TransitionName)(ViewState["Transition"] ?? TransitionName.squareTransition);
            }
            set {
                ViewState["Transition"] = value;
            }
        }

        [DefaultValue(false), DataMember(Name="useCssBox")]
        public bool UseCssBox {
            get {
                return Convert.ToBoolean(ViewState["UseCssBox"] ?? false);
            }
            set {
                ViewState["UseCssBox"] = value;
            }
        }
    }
}
