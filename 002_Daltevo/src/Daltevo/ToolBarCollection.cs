/*
 * Keeps an ordered list of ToolBarSet items whose state StateManagedCollection tracks. The typed
 * members forward to that base class's IList implementation, which runs OnValidate and OnInsert,
 * so items that are not ToolBarSet are rejected. When state is restored, CreateKnownType and
 * GetKnownTypes rebuild each item as a ToolBarSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// Marks the class for data contract serialization with ToolBarSet as its item type, and opens
    /// ToolBarCollectionEditor in the designer.
    /// </summary>
    [CollectionDataContract()]
    [KnownType(typeof(ToolBarSet))]
    [System.ComponentModel.Editor(typeof(ToolBarCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    // http://msdn.microsoft.com/en-us/library/ms379600.aspx
    public class ToolBarCollection : StateManagedCollection
    {
        #region Constructor(s) / Destructor
        public ToolBarCollection()
        {

        }
        #endregion

        #region Public Method(s)
        public int Add(ToolBarSet value)
        {
            return ((IList)this).Add(value);
        }
        public bool Contains(ToolBarSet value)
        {
            return ((IList)this).Contains(value);
        }
        public void CopyTo(ToolBarSet[] toolBarSetArray, int index)
        {
            base.CopyTo(toolBarSetArray, index);
        }
        public int IndexOf(ToolBarSet value)
        {
            return ((IList)this).IndexOf(value);
        }
        public void Insert(int index, ToolBarSet value)
        {
            ((IList)this).Insert(index, value);
        }
        public void Remove(ToolBarSet value)
        {
            ((IList)this).Remove(value);
        }
        public void RemoveAt(int index)
        {
            ((IList)this).RemoveAt(index);
        }
        #endregion

        #region Protected Method(s)
        /// <summary>
        /// The index is ignored because ToolBarSet is the only known type.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            return new ToolBarSet();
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
        /// The type check runs after the base insert step, and an ArgumentException is thrown for a
        /// value that is not a ToolBarSet.
        /// </summary>
        protected override void OnInsert(int index, object value)
        {
            base.OnInsert(index, value);

            if (!(value is ToolBarSet))
            {
                throw new ArgumentException("value must be of type ToolBarSet.", "value");
            }
        }
        protected override void OnValidate(object value)
        {
            // Exact type match, so a class derived from ToolBarSet is rejected as well.
            if (value.GetType() != typeof(ToolBarSet))
            {
                throw new ArgumentException("value must be of type ToolBarSet.", "value");
            }
        }
        /// <summary>
        /// Values of other types are left as they are.
        /// </summary>
        protected override void SetDirtyObject(object o)
        {
            if (o is ToolBarSet)
            {
                ((ToolBarSet)o).SetDirty();
            }
        }
        #endregion

        #region Public Propert(ies)
        /// <summary>
        /// Reads and writes go through IList, so a set is also validated.
        /// </summary>
        public ToolBarSet this[int index]
        {
            get { return (ToolBarSet)((IList)this)[index]; }
            set { ((IList)this)[index] = value; }
        }
        #endregion

        #region Infrastructure
        private static readonly Type[] knownTypes = new Type[] { typeof(ToolBarSet) };
        #endregion
    }

}
