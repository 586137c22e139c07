namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// This struct represents an occurrence of a named node inside a text scanned by a particular scanner
    /// </summary>
    public struct Occurrence
    {
        public Occurrence(int start, int length, INode node)
        {
            this.start = start;
            this.length = length;
            this.node = node;
        }
        
        private int length;
        /// <summary>
        /// The length of the occurence
        /// </summary>
        public int Length
        {
            // Setters write only when the value changes; since this is a struct, setting through a
            // copy does not change the original.
            get { return this.length; }
            set
            {
                if( value != this.length )
                    this.length = value;
            }
        }

        private INode node;
        /// <summary>
        /// The node that has this occurrence
        /// </summary>
        public INode Node
        {
            get { return this.node; }
        }

        private int start;
        /// <summary>
        /// The start of this occurrence
        /// </summary>
        public int Start
        {
            get { return this.start; }
            set
            {
                if( value != this.start )
                    this.start = value;
            }
        }
    }
}
