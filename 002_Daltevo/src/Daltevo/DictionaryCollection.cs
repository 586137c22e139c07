using System;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// Represents a collection of DictionaryItem.
    /// </summary>
    [CollectionDataContract]
    [KnownType(typeof(DictionaryItem))]
    public class DictionaryCollection : StateManagedCollection
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance. GetKnownTypes returns
        /// this array, and its one entry matches the type CreateKnownType creates.
        /// </summary>
        private static readonly Type[] knownTypes;

        static DictionaryCollection()
        {
            knownTypes = new Type[] { typeof(DictionaryItem) };
        }

        public DictionaryCollection() { }

        /// <summary>
        /// Gets the DictionaryItem object at the index specified.
        /// </summary>
        public DictionaryItem this[int index]
        {
            // The setter goes through IList, so an item assigned by index passes the same type
            // check as Add and Insert.
            get { return ((DictionaryItem)(((System.Collections.IList)(this))[index])); }
            set { ((System.Collections.IList)(this))[index] = value; }
        }

        /// <summary>
        /// Adds a DictionaryItem object to the end of the DictionaryCollection.
        /// </summary>
        public int Add(DictionaryItem value)
        {
            return ((System.Collections.IList)(this)).Add(value);
        }

        /// <summary>
        /// Determines whether the DictionaryItem object value is in the DictionaryCollection.
        /// </summary>
        public bool Contains(DictionaryItem value)
        {
            return ((System.Collections.IList)(this)).Contains(value);
        }

        /// <summary>
        /// Copies the collection of DictionaryItem into an array.
        /// </summary>
        public void CopyTo(DictionaryItem[] toolBarSetArray, int index)
        {
            base.CopyTo(toolBarSetArray, index);
        }

        /// <summary>
        /// Retrieves the index of a DictionaryItem object in the DictionaryCollection.
        /// </summary>
        public int IndexOf(DictionaryItem value)
        {
            return ((System.Collections.IList)(this)).IndexOf(value);
        }

        /// <summary>
        /// Inserts a DictionaryItem object into the DictionaryCollection at the specified index.
        /// </summary>
        public void Insert(int index, DictionaryItem value)
        {
            ((System.Collections.IList)(this)).Insert(index, value);
        }

        /// <summary>
        /// Removes the first occurrence of a specific DictionaryItem object from the DictionaryCollection.
        /// </summary>
        public void Remove(DictionaryItem value)
        {
            ((System.Collections.IList)(this)).Remove(value);
        }

        /// <summary>
        /// Removes the DictionaryItem object from the DictionaryCollection at the specified index.
        /// </summary>
        public void RemoveAt(int index)
        {
            ((System.Collections.IList)(this)).RemoveAt(index);
        }

        /// <summary>
        /// Called when items are restored from view state. The index is ignored because
        /// DictionaryItem is the only known type, so every restored entry starts as a new
        /// DictionaryItem.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            return new DictionaryItem();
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
        /// derived from DictionaryItem.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);
            if (!(value is DictionaryItem))
            {
                throw new ArgumentException("value must be of type DictionaryItem.", "value");
            }
        }

        /// <summary>
        /// Compares the exact type, so a subclass of DictionaryItem is rejected. A null value
        /// throws NullReferenceException from GetType rather than ArgumentException.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(DictionaryItem))
            {
                throw new ArgumentException("value must be of type DictionaryItem.", "value");
            }
        }

        /// <summary>
        /// Marks the item dirty so its full state is saved with the collection. Objects of any
        /// other type are skipped.
        /// </summary>
        protected override void SetDirtyObject(object o)
        {
            if (o is DictionaryItem)
            {
                ((DictionaryItem)o).SetDirty();
            }
        }

    }
}
