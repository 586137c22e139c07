using System;
using System.Collections.ObjectModel;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	/// <summary>
	/// Contains a collection of highlighters
	/// </summary>
	public class HighlighterCollection : Collection<HighlighterBase>
	{
		/// <summary>
		/// Initialize the HighlighterCollection
		/// </summary>
		public HighlighterCollection()
			: base()
		{
		}

		/// <summary>
		/// Indexer to the collection.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public HighlighterBase this[string name]
		{
			get
			{
				HighlighterBase highlighter = null;
				for (int i = 0; i < Items.Count; i++)
				{
					highlighter = Items[i];
					// Matching ignores case through ToLower, and the first match wins. A name that
					// matches nothing returns null, and a null name throws.
					if (highlighter.Name.ToLower() == name.ToLower())
					{
						return highlighter;
					}
				}
				return null;
			}
		}
	}
}
