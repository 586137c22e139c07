using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Web.UI;

namespace Daltevo 
{
    /// <summary>
    /// Collection class for MediaFrameThumbnail.
    /// This class can be used as a type for a property of a user control, 
    /// and the user control will automatically expose the property as a subtag,
    /// and serialize/deserialize it properly.
    /// </summary>
    [KnownType(typeof(MediaItemThumbnail))]
    [CollectionDataContract]
    public class MediaFrameThumbnailCollection : StateManagedCollection 
    {
        /// <summary>
        /// The single known type index 0 maps to MediaItemThumbnail, matching CreateKnownType.
        /// </summary>
        private static readonly Type[] knownTypes = new Type[] { typeof(MediaItemThumbnail) };

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public MediaFrameThumbnailCollection() { }

        /// <summary>
        /// Indexer
        /// </summary>
        public MediaItemThumbnail this[int index]
        {
            get { return (MediaItemThumbnail)((IList)this)[index]; }
            set { ((IList)this)[index] = value; }
        }

        /// <summary>
        /// Adds a new retun the index
        /// </summary>
        public int Add(MediaItemThumbnail value)
        {
            return (((IList)this).Add(value));
        }

        /// <summary>
        /// Returns true if the collection contains the value, returns false otherwise
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(MediaItemThumbnail value)
        {
            return (((IList)this).Contains(value));
        }

        /// <summary>
        /// Required by ASP.NET infrastructure to provide a type at design time
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override object CreateKnownType(int index)
        {
            // Only one known type is declared, so the index is ignored.
            return new MediaItemThumbnail();
        }

        /// <summary>
        /// Required by ASP.NET infrastructure
        /// </summary>
        /// <param name="CssStyleItemArray"></param>
        /// <param name="index"></param>
        public void CopyTo(MediaItemThumbnail[] CssStyleItemArray, int index)
        {
            base.CopyTo(CssStyleItemArray, index);
        }

        /// <summary>
        /// Strongly typed version of IList.IndexOf that will not cause any unwanted boxing.
        /// </summary>
        public int IndexOf(MediaItemThumbnail value)
        {
            return (((IList)this).IndexOf(value));
        }

        /// <summary>
        /// inserts a new value at the specified index
        /// </summary>
        public void Insert(int index, MediaItemThumbnail value)
        {
            ((IList)this).Insert(index, value);
        }

        /// <summary>
        /// Removes specified  value
        /// </summary>
        public void Remove(MediaItemThumbnail value)
        {
            ((IList)this).Remove(value);
        }

        /// <summary>
        /// Returns the known types for this collection
        /// </summary>
        /// <returns></returns>
        protected override Type[] GetKnownTypes()
        {
            return knownTypes;
        }

        /// <summary>
        /// fires when the collection is cleared
        /// </summary>
        protected override void OnClear()
        {
            base.OnClear();
        }

        /// <summary>
        /// fires when a new item is getting inserted to the collection
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        protected override void OnInsert(int index, object value)
        {
            // The type check runs only after the base insert hook has run.
            base.OnInsert(index, value);
            if (!(value is MediaItemThumbnail))
            {
                throw new ArgumentException("value must be of type MediaItemThumbnail.", "value");
            }
        }

        /// <summary>
        /// validates any value set to this collection
        /// </summary>
        /// <param name="value"></param>
        protected override void OnValidate(object value)
        {
            // The exact type is required, so subclasses of MediaItemThumbnail are rejected as
            // well; a null value throws NullReferenceException here.
            if (value.GetType() != typeof(MediaItemThumbnail))
            {
                throw new ArgumentException("value must be of type MediaItemThumbnail.", "value");
            }
        }

        /// <summary>
        /// sets a specific type to dirty.  This class will take effect 
        /// when collection is used in view state.  Dirty objects are 
        /// stored in view state, clean objects may not be stored.
        /// </summary>
        /// <param name="o"></param>
        protected override void SetDirtyObject(object o)
        {
            // Marking an item dirty makes its whole state be saved into view state, not just the
            // changes.
            if (o is MediaItemThumbnail)
            {
                ((MediaItemThumbnail)o).SetDirty();
            }
        }
    }
}
