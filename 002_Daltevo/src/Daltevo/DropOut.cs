using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Xml.Serialization;
using System.Linq;
using System.Web.UI.Design;
using System.Runtime.Serialization;

namespace Daltevo {
    /// <summary>
    /// The DropOut class inherits from BaseEffect class. The effect can run 
    /// in Toggle state. This effect implements IStateManager interface to track 
    /// its state; its property values are kept in View State.
    /// </summary>
    [DataContract]
    public class DropOut : ViewStateEffect {

        // Constructor.

        public DropOut() {
        }

        /// <summary>
        /// Gets the name of the effect, which is always DropOut.
        /// </summary>
        public override string Name {
            get {
                return "DropOut";
            }
            // The setter discards its value, so Name always reads "DropOut".
            internal set {
            }
        }

        /// <summary>
        /// Use to set or to get Toggle property of the effect in a View State.
        /// </summary>
        [DataMember(Name = "toggle")]
        [DefaultValue(false)]
        public bool Toggle {
            get {
                // An unset Toggle reads as false. It is the only member here serialized by the
                // data contract, under the name "toggle".
                return (Boolean)(ViewState["Toggle"] == null ? false : ViewState["Toggle"]);
            }
            set {
                ViewState["Toggle"] = value;
            }
        }
    }
}
