/*
 * Customizes the design-time collection editor for media lists: it allows one selected item at a
 * time, titles the dialog "MediaItem", and offers MediaItem as the only item type to add.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;

namespace Daltevo
{
    public class MediaFrameCollectionEditor : CollectionEditor
    {
        public MediaFrameCollectionEditor(Type type) : base(type) { }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override CollectionEditor.CollectionForm CreateCollectionForm()
        {
            CollectionEditor.CollectionForm form = base.CreateCollectionForm();
            form.Text = "MediaItem";
            return form;
        }

        protected override object CreateInstance(Type itemType)
        {
            // With no arguments, the public parameterless constructor is used; Activator throws if
            // the item type lacks one.
            return Activator.CreateInstance(itemType, BindingFlags.CreateInstance | BindingFlags.Public | BindingFlags.Instance, null, null, null);
        }

        protected override Type[] CreateNewItemTypes()
        {
            return new Type[] { typeof(MediaItem) };
        }
    }
}
