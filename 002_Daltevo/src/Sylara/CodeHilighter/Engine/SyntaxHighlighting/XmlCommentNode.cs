/*
 * Marks XML comment nodes as a distinct NodeBase type that adds no members.
 */
using System.Xml.Serialization;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class XmlCommentNode : NodeBase
    {
    }
}
