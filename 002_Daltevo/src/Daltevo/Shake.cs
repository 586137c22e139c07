/*
 * Shake effect: only the base view-state properties; Name is always "Shake", and assignments to it
 * are ignored.
 */
namespace Daltevo {
    using System.Runtime.Serialization;

    [DataContract]
    public class Shake : ViewStateEffect {
        public override string Name {
            get {
                return "Shake";
            }
            internal set {
            }
        }
    }
}
