/*
 * Design-time collection editor that adds ToolBarItem entries one at a time in a dialog titled
 * "ToolBarItem".
 */
using System;
using System.Reflection;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace Daltevo {
    public class ToolBarItemEditor : CollectionEditor {
        #region Constructor(s) / Destructor
        public ToolBarItemEditor(Type type)
            : base(type) {

        }
        #endregion

        protected override bool CanSelectMultipleInstances() {
            return false;
        }

        protected override CollectionForm CreateCollectionForm() {
            CollectionForm form = base.CreateCollectionForm();
            form.Text = "ToolBarItem";

            return form;
        }

        /// <summary>
        /// Builds each new item through its public parameterless constructor, with no constructor
        /// arguments.
        /// </summary>
        protected override object CreateInstance(Type itemType) {
            return Activator
                    .CreateInstance(itemType,
                        BindingFlags.CreateInstance |
                        BindingFlags.Instance |
                        BindingFlags.Public,
                        null,
                        null,
                        null);

        }

        protected override Type[] CreateNewItemTypes() {
            return new Type[] { typeof(ToolBarItem) };
        }
    }
}
