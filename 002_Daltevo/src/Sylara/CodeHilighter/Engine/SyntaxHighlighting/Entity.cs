namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// Class that represent a HTML entity
    /// </summary>
    public class Entity
    {
        string start;
        string end;

        /// <summary>
        /// Ctor
        /// </summary>
        public Entity( string start, string end )
        {
            this.start = start;
            this.end = end;
        }

        /// <summary>
        /// The start
        /// </summary>
        public string Start 
        {
            get { return this.start; }                
        }

        /// <summary>
        /// The end
        /// </summary>
        public string End 
        { 
            get { return this.end; }                
        }        
    }
}
