using System;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
  /// <summary>
  /// Object representing a XML namespace
  /// </summary>
  public class XmlNamespaceNode : NodeBase
  {
    /// <summary>
    /// Adds nothing to NodeBase; the node's type alone marks it as an XML namespace.
    /// </summary>
    public XmlNamespaceNode()
    {
    } // XmlNamespaceNode

  } // XmlNamespaceNode
}
