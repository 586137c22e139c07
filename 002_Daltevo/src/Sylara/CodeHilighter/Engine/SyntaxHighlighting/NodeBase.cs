using System.Drawing;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// A node with the colour its occurrences are rendered in. It also serves as is for the parts
    /// of a language that have no node class of their own.
    /// </summary>
    public class NodeBase : INode
    {
        private Color foreColor;

        public NodeBase()
        {
        }

        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                if (value != foreColor)
                {
                    foreColor = value;
                }
            }
        }
    }
}
