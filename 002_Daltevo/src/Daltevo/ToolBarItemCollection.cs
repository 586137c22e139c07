/*
 * A view-state-managed list of ToolBarItem objects. Its typed members forward to the IList
 * implementation of StateManagedCollection, which calls the overridden hooks to validate entries,
 * create items when state is restored, and mark items dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Runtime.Serialization;

namespace Daltevo
{
  [CollectionDataContract]
  public class ToolBarItemCollection : StateManagedCollection
  {
    /// <summary>
    /// This is the only known type, so CreateKnownType ignores its index and always builds a
    /// ToolBarItem.
    /// </summary>
    private static readonly Type[] knownTypes = new Type[] { typeof(ToolBarItem) };

    public ToolBarItemCollection() { }

    public ToolBarItem this[int index]
    {
      get
      {
        return (ToolBarItem)((IList)this)[index];
      }
      set
      {
        ((IList)this)[index] = value;
      }
    }

    public int Add(ToolBarItem value)
    {
      // Returns the new item's index, and the base IList path runs the validation hooks below.
      return ((IList)this).Add(value);
    }

    public bool Contains(ToolBarItem value)
    {
      return ((IList)this).Contains(value);
    }

    public void CopyTo(ToolBarItem[] toolBarItemArray, int index)
    {
      base.CopyTo(toolBarItemArray, index);
    }

    public int IndexOf(ToolBarItem value)
    {
      return ((IList)this).IndexOf(value);
    }

    public void Insert(int index, ToolBarItem value)
    {
      ((IList)this).Insert(index, value);
    }

    public void Remove(ToolBarItem value)
    {
      ((IList)this).Remove(value);
    }

    protected override object CreateKnownType(int index)
    {
      return new ToolBarItem();
    }

    protected override Type[] GetKnownTypes()
    {
      return knownTypes;
    }

    protected override void OnClear()
    {
      base.OnClear();
    }

    // ensure the correct type
    protected override void OnInsert(int index, object value)
    {
      base.OnInsert(index, value);
      if (!(value is ToolBarItem))
      {
        throw new ArgumentException("value must be of type ToolBarItem.", "value");
      }
    }

    // ensure the correct type
    protected override void OnValidate(object value)
    {
      // Requires the exact type, so subclasses of ToolBarItem are rejected here.
      if (value.GetType() != typeof(ToolBarItem))
      {
        throw new ArgumentException("value must be of type ToolBarItem.", "value");
      }
    }

    protected override void SetDirtyObject(object o)
    {
      // Called for each entry when the base collection marks itself dirty, and other object types
      // are skipped.
      if (o is ToolBarItem)
      {
        ((ToolBarItem)o).SetDirty();
      }
    }
  }
}
