/*
 * A NodeBase subclass that holds an EntityCollection, created empty in the constructor and exposed
 * read-only.
 */
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	public class CommentBlockNode : NodeBase
	{
		private EntityCollection entities;

		/// <summary>
		/// Default Ctor
		/// </summary>
		public CommentBlockNode() : base()
		{
			entities = new EntityCollection();
		}

		public EntityCollection Entities
		{
			get
			{
				return entities;
			}
		}
	}
}
