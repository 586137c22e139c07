using System; 
using System.Web.UI.Design;
using System.ComponentModel.Design;


namespace Daltevo {
    /// <summary>
    /// Collection editor for the toolbar sets.
    /// </summary>
    public class ToolBarCollectionEditor : CollectionEditor {
        public ToolBarCollectionEditor(Type type) : base(type) {}

        /// <summary>
        /// Items are edited one at a time in the collection dialog.
        /// </summary>
        protected override bool CanSelectMultipleInstances() {
            return false;
        }

        protected override CollectionForm CreateCollectionForm() {
            CollectionForm form1 = base.CreateCollectionForm();
            // This becomes the title of the collection editor dialog.
            form1.Text = "ToolBarSet";
            return form1;
        }

        protected override object CreateInstance(Type itemType) {
            // Null arguments select the public parameterless constructor. An item type without one
            // throws MissingMethodException.
            object instance = Activator.CreateInstance(itemType, System.Reflection.BindingFlags.CreateInstance
                                                         | System.Reflection.BindingFlags.Public
                                                         | System.Reflection.BindingFlags.Instance
                                                         , null
                                                         , null
                                                         , null);
            return instance;
        }

        /// <summary>
        /// This overridden method controls which types are available for insertion into the collection.
        /// Only toolbar sets can be added.
        /// </summary>
        /// <returns></returns>
        protected override Type[] CreateNewItemTypes() {
            // This is the only type the Add button offers, so every new entry is a ToolBarSet.
            return new Type[]{
                typeof (ToolBarSet)
            };
        }
    }
}
