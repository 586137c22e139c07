/*
 * An Occurrence list kept ordered by Start, where every insertion, Add included, raises
 * OnOccurrenceAdded.
 */
namespace Sylara.CodeHilighter.Engine.SyntaxHighlighting
{
  public class SortedOccurrenceCollection : OccurrenceCollection
  {
    public SortedOccurrenceCollection()
      : base()
    {
    }

    protected override void InsertItem(int index, Occurrence item)
    {
      // insert before the first occurrence that starts at or after the item
      for (int i = 0; i < Count; ++i)
      {
        // Ties go before existing entries, so with starts 2, 5 and 9, a new 5 is inserted at index
        // 1.
        if (item.Start <= this[i].Start)
        {
          base.InsertItem(i, item);
          OnOccurrenceAdded(new OccurrenceEventArgs(item));
          return;
        }
      }

      // Reached only when all existing starts are earlier, and Add passes Count here.
      base.InsertItem(index, item);
      OnOccurrenceAdded(new OccurrenceEventArgs(item));
    }
  }
}
