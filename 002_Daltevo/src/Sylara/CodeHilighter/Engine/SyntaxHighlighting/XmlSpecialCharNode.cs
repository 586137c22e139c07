/*
 * Declares a NodeBase subclass that adds no members of its own.
 */
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    public class XmlSpecialCharNode : NodeBase
    {

    }
}
