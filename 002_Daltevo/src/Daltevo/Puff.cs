namespace Daltevo {
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Web.UI;

    [DataContract]
    public class Puff : ViewStateEffect {
        public Puff() {
        }

        [Browsable(false), DefaultValue((string)null)]
        public override string Finish {
            get {
                return (string)(ViewState["Finish"] ?? null);
            }
            set {
                ViewState["Finish"] = value;
            }
        }

        public override string Name {
            get {
                return "Puff"; 
            }
            internal set {
            }
        }

        public override EffectRunMode RunMode {
            get {
                return (EffectRunMode)(ViewState["RunMode"] ?? EffectRunMode.UseDefault);
            }
            set {
                ViewState["RunMode"] = value;
            }
        }

        [Browsable(false), DefaultValue((string)null)]
        public override string Setup {
            get {
                return (string)(ViewState["Setup"] ?? null);
            }
            set {
                ViewState["Setup"] = value;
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
