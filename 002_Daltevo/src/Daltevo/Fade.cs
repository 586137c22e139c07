/*
 * Holds the settings of a fade effect in the view state inherited from ViewStateEffect, with one
 * key per property, and serializes them under lowercase data member names. Each getter returns a
 * fixed default while its key holds no value. A new Fade therefore reads as a duration of 1000, 60
 * fps, from 0 to 100, no toggle and fifthTransition.
 */
using System.Linq;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;


namespace Daltevo {
    [DataContract]
    public class Fade : ViewStateEffect {
        public Fade() : base () {
            
        }
        
        [DataMemberAttribute(Name = "duration")]
        [DefaultValue(1000)]
        public double Duration {
            get {
                // The unboxing cast needs the stored value to be a boxed double, which the setter
                // always supplies.
                return (double)(ViewState["Duration"] ?? 1000D);

            }
            set {
                ViewState["Duration"] = value;
            }
        }




        [DefaultValue(60)]
        [DataMemberAttribute(Name = "fps")]
        public int FPS {
            get {
                return (int)(ViewState["FPS"] ?? 60);
            }
            set {
                ViewState["FPS"] = value;
            }
        }




        [DefaultValue(typeof(Unit), "0")]
        [DataMemberAttribute(Name = "from")]
        public Unit From {
            get {
                // Unit(0) is a zero pixel unit, which matches the DefaultValue string "0".
                return (Unit)(ViewState["From"] ?? new Unit(0));
            }
            set {
                ViewState["From"] = value;
            }
        }


        public override string Name {
            get {
                return "Fade";
            }
            // The setter throws its value away, so Name always reads "Fade" whatever is assigned.
            internal set {

            }
        }





        [DefaultValue(typeof(Unit), "100")]
        [DataMemberAttribute(Name = "to")]
        public Unit To {
            get {
                return (Unit)(ViewState["To"] ?? new Unit(100));
            }
            set {
                ViewState["To"] = value;
            }
        }



        [DefaultValue(false)]
        [DataMemberAttribute(Name = "toggle")]
        public bool Toggle {
            get {
                return (bool)(ViewState["Toggle"] ?? false);
            }
            set {
                ViewState["Toggle"] = value;
            }
        }


        [DefaultValue(TransitionName.fifthTransition)]
        [DataMemberAttribute(Name = "transition")]
        public TransitionName Transition {
            get {
                return (TransitionName)(ViewState["Transition"] ?? TransitionName.fifthTransition);
            }
            set {
                ViewState["Transition"] = value;
            }
        }

    }
}
