/*
 * A list of IScanner with an extra lookup by ID string.
 */
using System.Collections.ObjectModel;

namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
  public class ScannerCollection : Collection<IScanner>
  {
    public ScannerCollection()
      : base()
    {
    }

    public IScanner this[string id]
    {
      get
      {
        // A linear scan that returns the first scanner whose ID equals id, or null if none
        // matches.
        for (int i = 0; i < Count; ++i)
        {
          if (this[i].ID == id)
            return this[i];
        }
        return null;
      }
    }

  } // ScannerCollection
}
