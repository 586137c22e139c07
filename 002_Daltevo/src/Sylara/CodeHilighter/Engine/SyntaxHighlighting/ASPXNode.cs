namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	/// <summary>
	/// ASPXNode
	/// </summary>
	public class ASPXNode : NodeBase
	{
		/// <summary>
		/// ASPXNode
		/// </summary>
		public ASPXNode()
		{
		}
	}
}
