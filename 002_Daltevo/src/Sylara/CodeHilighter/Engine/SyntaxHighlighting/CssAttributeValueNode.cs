namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	/// <summary>
	/// CssAttributeValueNode
	/// </summary>
	public class CssAttributeValueNode : NodeBase
	{
		/// <summary>
		/// CssAttributeValueNode
		/// </summary>
		public CssAttributeValueNode()
		{
		}
	}
}
