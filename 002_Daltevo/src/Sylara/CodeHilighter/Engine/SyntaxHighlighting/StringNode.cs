namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// This class represents a node used to represent string nodes (as present in some languages)
    /// </summary>
    public class StringNode : NodeBase
    {
        public StringNode()
        {
            // The collection is created up front, so Entities is never null.
            this.entities = new EntityCollection();
        }

        private EntityCollection entities;
        /// <summary>
        /// Entities included in this string
        /// </summary>
        public EntityCollection Entities
        {
            get { return this.entities; }
        }
    }
}
