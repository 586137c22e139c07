/*
 * Puff effect with a fixed name whose one option, Toggle, is kept in ViewState and reads as false
 * until set; values assigned to Name are discarded.
 */
namespace Daltevo {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Web.UI;

    [DataContract]
    public class Puff : ViewStateEffect {
        public Puff() {
        }

        public override string Name {
            get {
                return "Puff"; 
            }
            internal set {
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
    }
}
