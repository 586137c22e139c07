using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// Represents a collection of TabItem.
    /// </summary>
    [CollectionDataContract]
    [Editor(typeof(TabCollectionEditor), typeof(UITypeEditor))]
    [KnownType(typeof(TabItem))]
    public class TabCollection : StateManagedCollection
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance. GetKnownTypes returns
        /// this array, and its single entry matches what CreateKnownType creates.
        /// </summary>
        private static readonly Type[] knownTypes;

        static TabCollection()
        {
            knownTypes = new Type[] { typeof(TabItem) };
        }

        public TabCollection() { }

        /// <summary>
        /// Gets the TabItem object at the index specified.
        /// </summary>
        public TabItem this[int index]
        {
            // The setter goes through IList, so a replacement item passes the same type check as
            // Add and Insert.
            get { return ((TabItem)(((System.Collections.IList)(this))[index])); }
            set { ((System.Collections.IList)(this))[index] = value; }
        }

        /// <summary>
        /// Adds a TabItem object to the end of the TabCollection.
        /// </summary>
        public int Add(TabItem value)
        {
            return ((System.Collections.IList)(this)).Add(value);
        }

        /// <summary>
        /// Determines whether the TabItem object value is in the TabCollection.
        /// </summary>
        public bool Contains(TabItem value)
        {
            return ((System.Collections.IList)(this)).Contains(value);
        }

        /// <summary>
        /// Copies the collection of TabItem into an array.
        /// </summary>
        public void CopyTo(TabItem[] toolBarSetArray, int index)
        {
            base.CopyTo(toolBarSetArray, index);
        }

        /// <summary>
        /// Retrieves the index of a TabItem object in the TabCollection.
        /// </summary>
        public int IndexOf(TabItem value)
        {
            return ((System.Collections.IList)(this)).IndexOf(value);
        }

        /// <summary>
        /// Inserts a TabItem object into the TabCollection at the specified index.
        /// </summary>
        public void Insert(int index, TabItem value)
        {
            ((System.Collections.IList)(this)).Insert(index, value);
        }

        /// <summary>
        /// Removes the first occurrence of a specific TabItem object from the TabCollection.
        /// </summary>
        public void Remove(TabItem value)
        {
            ((System.Collections.IList)(this)).Remove(value);
        }

        /// <summary>
        /// Removes the TabItem object from the TabCollection at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            ((System.Collections.IList)(this)).RemoveAt(index);
        }

        /// <summary>
        /// Called when items are restored from view state. The index is ignored because TabItem is
        /// the only known type, so every restored entry starts as a new TabItem.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            return new TabItem();
        }

        protected override Type[] GetKnownTypes()
        {
            return knownTypes;
        }

        protected override void OnClear()
        {
            base.OnClear();
        }

        /// <summary>
        /// This check runs after base.OnInsert and uses "is", so on its own it would accept a class
        /// derived from TabItem.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            if (!(value is TabItem))
            {
                throw new ArgumentException("value must be of type TabItem.", "value");
            }
        }

        /// <summary>
        /// Compares the exact type, so a subclass of TabItem is rejected. A null value throws
        /// NullReferenceException from GetType rather than ArgumentException.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(TabItem))
            {
                throw new ArgumentException("value must be of type TabItem.", "value");
            }
        }

        /// <summary>
        /// Marks the item dirty so its whole state is saved with the collection. Objects of any
        /// other type are skipped.
        /// </summary>
        protected override void SetDirtyObject(object o)
        {
            if (o is TabItem)
            {
                ((TabItem)o).SetDirty();
            }
        }

    }
}
