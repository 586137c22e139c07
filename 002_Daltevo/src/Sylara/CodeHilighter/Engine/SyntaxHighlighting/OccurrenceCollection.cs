using System;
using System.Collections.ObjectModel;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
    /// <summary>
    /// The occurrences the scanners found, in the order they were added.
    /// </summary>
    public class OccurrenceCollection : Collection<Occurrence>
    {
        public OccurrenceCollection()
            : base()
        {
        }

        public event EventHandler<OccurrenceEventArgs> OccurrenceAdded;

        protected virtual void OnOccurrenceAdded(OccurrenceEventArgs e)
        {
            EventHandler<OccurrenceEventArgs> handler = OccurrenceAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
