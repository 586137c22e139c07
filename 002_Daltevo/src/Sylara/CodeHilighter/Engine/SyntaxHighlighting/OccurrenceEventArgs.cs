using System;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
	/// <summary>
	/// Event data that carries the Occurrence that changed; the reference is stored as passed.
	/// </summary>
	public class OccurrenceEventArgs : EventArgs
	{
		private Occurrence occurrence;

		/// <summary>
		/// Default Ctor
		/// </summary>
		/// <param name="occ">Occurrence that changed</param>
		public OccurrenceEventArgs(Occurrence occ)
		{
			occurrence = occ;
		}

		/// <summary>
		/// Gets the Occurrence
		/// </summary>
		public Occurrence Occurrence
		{
			get
			{
				return occurrence;
			}
		}
	}
}
