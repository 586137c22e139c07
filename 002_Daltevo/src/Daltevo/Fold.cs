/*
 * Fold effect: only the base view-state properties; Name is always "Fold", and assignments to it
 * are ignored.
 */
namespace Daltevo {
    using System.Runtime.Serialization;

    [DataContract]
    public class Fold : ViewStateEffect {
        public override string Name {
            get {
                return "Fold";
            }
            internal set {
            }
        }
    }
}
