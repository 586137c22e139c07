using System;
using System.Runtime.Serialization;
using System.Web.UI;

namespace Daltevo
{
    /// <summary>
    /// Represents a collection of CssClassName, kept in view state and sent to the client as JSON.
    /// </summary>
    [CollectionDataContract]
    [KnownType(typeof(CssClassName))]
    public class CssClassNameCollection : StateManagedCollection
    {
        private static readonly Type[] knownTypes;

        static CssClassNameCollection()
        {
            knownTypes = new Type[] { typeof(CssClassName) };
        }

        /// <summary>
        /// Gets the CssClassName object at the index specified. Its type tells the page parser
        /// what the collection's inner elements are.
        /// </summary>
        public CssClassName this[int index]
        {
            get { return ((CssClassName)(((System.Collections.IList)(this))[index])); }
            set { ((System.Collections.IList)(this))[index] = value; }
        }

        /// <summary>
        /// Adds a CssClassName object to the end of the CssClassNameCollection.
        /// </summary>
        public int Add(CssClassName value)
        {
            return ((System.Collections.IList)(this)).Add(value);
        }

        /// <summary>
        /// Every entry restored from view state is a CssClassName, the only known type.
        /// </summary>
        protected override object CreateKnownType(int index)
        {
            return new CssClassName();
        }

        protected override Type[] GetKnownTypes()
        {
            return knownTypes;
        }

        protected override void OnValidate(object value)
        {
            if (!(value is CssClassName))
            {
                throw new ArgumentException("value must be of type CssClassName.", "value");
            }
        }

        protected override void SetDirtyObject(object o)
        {
            if (o is CssClassName)
            {
                ((CssClassName)o).SetDirty();
            }
        }
    }
}
