/*
 * Highlight effect: only the base view-state properties; Name is always "Highlight", and
 * assignments to it are ignored.
 */
namespace Daltevo {
    using System.Runtime.Serialization;

    [DataContract]
    public class Highlight : ViewStateEffect {
        public override string Name {
            get {
                return "Highlight";
            }
            internal set {
            }
        }
    }
}
