using System.Collections.ObjectModel;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// The start and end delimiters of a node's blocks, e.g. "/*" and "*/".
    /// </summary>
    public class EntityCollection : Collection<Entity>
    {
        public EntityCollection()
            : base()
        {
        }
    }
}
