using System.Collections.Generic;
using System;
using System.Web.UI;
using System.Runtime.Serialization;
using System.Drawing.Design;
using Daltevo;
using System.Resources;


namespace Daltevo {
    /// <summary>
    /// A collection of Daltevo.MediaItem objects
    /// </summary>
    [
    CollectionDataContract,
    KnownType(typeof(MediaItem))
    ]
    public class MediaFrameCollection : StateManagedCollection {

        /// <summary>
        /// Index 0 of this array is the only index CreateKnownType can be asked for.
        /// </summary>
        private static readonly Type[] knownTypes = new Type[] { typeof(MediaItem) };

        // Constructors.

        public MediaFrameCollection() {
        }

        // Accessors.

        /// <summary>
        /// Returns the value of the specified item of the MediaFrameCollection object
        /// or accesses it.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks>By constructed method, indexers cannot be declared to 
        /// be static.</remarks>
        public MediaItem this[int index] {
            get {
                // Going through IList routes every access through the StateManagedCollection
                // hooks. The cast holds because OnValidate admits only MediaItem.
                return ((MediaItem)(((System.Collections.IList)(this))[index]));
            }
            set {
                ((System.Collections.IList)(this))[index] = value;
            }
        }

        /// <summary>
        /// Adds the value of the specified object to the 
        /// MediaFrameCollection object.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int Add(MediaItem value) {
            // Returns the position the item was added at.
            return ((System.Collections.IList)(this)).Add(value);
        }

        /// <summary>
        /// Determines whether a value is in the MediaFrameCollection object.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Contains(MediaItem value) {
            return ((System.Collections.IList)(this)).Contains(value);
        }

        /// <summary>
        /// Copies the entire MediaFrameCollection collection to a 
        /// MediaItem array, starting at the specified index of 
        /// the target array.
        /// </summary>
        /// <param name="CssStyleItemArray"></param>
        /// <param name="index"></param>
        public void CopyTo(MediaItem[] CssStyleItemArray, int index) {
            // Uses the base ICollection copy. Items must fit in the array from index onward.
            base.CopyTo(CssStyleItemArray, index);
        }

        /// <summary>
        /// Searches for the specified MediaItem object and returns the 
        /// index of the first occurrence within the entire MediaFrameCollection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int IndexOf(MediaItem value) {
            return ((System.Collections.IList)(this)).IndexOf(value);
        }

        /// <summary>
        /// Inserts a MediaItem object into the MediaFrameCollection 
        /// object at the specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, MediaItem value) {
            ((System.Collections.IList)(this)).Insert(index, value);
        }

        /// <summary>
        /// Removes a member from the MediaFrameCollection object.
        /// </summary>
        /// <param name="value"></param>
        public void Remove(MediaItem value) {
            ((System.Collections.IList)(this)).Remove(value);
        }

        // Overridden StateManagedCollection methods.

        /// <summary>
        /// Returns a MediaItem object.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks>This method overrides CreateKnownType() of the 
        /// StateManagedCollection base class.</remarks>
        protected override object CreateKnownType(int index) {
            // The index points into knownTypes. There is only one entry, so every item rebuilt
            // from view state is a MediaItem.
            return new MediaItem();
        }

        /// <summary>
        /// Returns an array of types for the collection members.
        /// </summary>
        /// <returns></returns>
        /// <remarks>This method overrides GetKnownTypes() of the 
        /// StateManagedCollection base class.</remarks>
        protected override Type[] GetKnownTypes() {
            return knownTypes;
        }

        /// <summary>
        /// Performs additional custom processes when clearing the contents 
        /// of the MediaFrameCollection object.
        /// </summary>
        /// <remarks>This method overrides OnClear() of the 
        /// StateManagedCollection base class.</remarks>
        protected override void OnClear() {
            // No extra work is done here beyond the base class.
            base.OnClear();
        }

        /// <summary>
        /// Performs additional custom processes when inserting a new MediaItem 
        /// into the collection.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <remarks>This method overrides OnInsert() of the base StateManagedCollection class.</remarks>
        protected override void OnInsert(int index, object value) {
            base.OnInsert(index, value);
            // Unlike OnValidate, the "is" test also accepts types derived from MediaItem.
            if (!(value is MediaItem)) {
                throw new ArgumentException("value must be of type MediaItem.", "value");
            }
        }

        /// <summary>
        /// Performs additional custom processes before setting a MediaItem object 
        /// in the MediaFrameCollection collection.
        /// </summary>
        /// <param name="value"></param>
        /// <remarks>This method overrides OnValidate() of the base StateManagedCollection class.</remarks>
        protected override void OnValidate(Object value) {
            // This requires the exact type, so a subclass of MediaItem is rejected. A null value
            // throws NullReferenceException here rather than ArgumentException, since
            // base.OnValidate is not called.
            if (value.GetType() != typeof(MediaItem))
                throw new ArgumentException("value must be of type MediaItem.", "value");
        }

        /// <summary>
        /// Marks the specified MediaItem object as dirty so that its whole 
        /// state is saved with the collection.
        /// </summary>
        /// <param name="o"></param>
        protected override void SetDirtyObject(object o) {
            // Other objects are ignored without error. A dirty MediaItem has its whole state saved
            // with the collection.
            if (o is MediaItem) {
                ((MediaItem)o).SetDirty();
            }
        }
    }
}
