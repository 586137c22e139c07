using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Daltevo;
using System.Reflection;

namespace Daltevo {
    /// <summary>
    /// CssClassNameEditor class implements standard CollectionEditor and allows
    /// display of a CssClassName collection.
    /// </summary>
    public class CssClassNameEditor : CollectionEditor {
        /// <summary>
        /// CssClassNameEditor constructor that instantiates a CollectionEditor,
        /// with type as collection object.
        /// </summary>
        /// <param name="type"></param>
        public CssClassNameEditor(Type type)
            : base(type) {
        }

        /// <summary>
        /// Method called to create a new instance of the given item type.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        protected override object CreateInstance(Type itemType) {
            // The item type needs a public parameterless constructor. Otherwise Activator throws
            // MissingMethodException.
            return Activator.CreateInstance(itemType, BindingFlags.Instance |
                                                      BindingFlags.Public |
                                                      BindingFlags.CreateInstance,
                                             null, null, // uses default binder, no args 
                                             null);      // use current culture
        }

        /// <summary>
        /// Method called to forbid selection of multiple instances in the
        /// default CollectionEditor.
        /// </summary>
        /// <returns></returns>
        protected override bool CanSelectMultipleInstances() {
            // Only one item at a time can be selected in the collection form.
            return false;
        }

        /// <summary>
        /// Method called to create the collection form with the title "CssClassName".
        /// </summary>
        /// <returns></returns>
        protected override CollectionEditor.CollectionForm CreateCollectionForm() {
            CollectionEditor.CollectionForm collection = base.CreateCollectionForm();
            // The form title is fixed, whatever collection type the editor was built with.
            collection.Text = "CssClassName";
            return collection;
        }

        /// <summary>
        /// Method called to give CssClassName as the type of new items.
        /// </summary>
        /// <returns></returns>
        protected override Type[] CreateNewItemTypes() {
            // With a single type, the Add button offers no choice of type.
            return new Type[] { typeof(CssClassName) };
        }
    }
}
