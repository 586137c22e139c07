/*
 * Abstract data contract for an effect whose name, run mode, setup and finish values serialize
 * under the DataMember names; subclasses supply the storage and SetDirty.
 */
namespace Daltevo {
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class BaseEffect {
        protected BaseEffect() {
        }
        [DataMember(Name="finish")]
        public abstract string Finish { get; set; }

        [DataMember(Name="effect")]
        public abstract string Name { get; internal set; }

        [DataMember(Name="runMode")]
        public abstract EffectRunMode RunMode { get; set; }

        [DataMember(Name="setup")]
        public abstract string Setup { get; set; }

        public abstract void SetDirty();
    }
}
