namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	/// <summary>
	/// XmlAttributeValueNode
	/// </summary>
	public class XmlAttributeValueNode : NodeBase
	{
		/// <summary>
		/// XmlAttributeValueNode
		/// </summary>
		public XmlAttributeValueNode()
		{
		}
	}
}
