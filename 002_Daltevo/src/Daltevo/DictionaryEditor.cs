/*
 * A design-time collection editor. It allows one selected item at a time and only creates
 * DictionaryItem entries, which it builds with their public parameterless constructor. Its form is
 * titled "DictionaryItem".
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;

namespace Daltevo
{
  public class DictionaryEditor : CollectionEditor
  {
    public DictionaryEditor(Type type)
      : base(type)
    {
    }

    protected override bool CanSelectMultipleInstances()
    {
      return false;
    } // CanSelectMultipleInstances

    protected override CollectionForm CreateCollectionForm()
    {
      CollectionForm collectionForm = base.CreateCollectionForm();
      collectionForm.Text = "DictionaryItem";
      return collectionForm;
    } // CreateCollectionForm

    protected override object CreateInstance(Type itemType)
    {
      // The null binder, arguments and culture select the public parameterless constructor of
      // itemType.
      return Activator.CreateInstance(itemType,
        BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance,
        null, null, null);
    } // CreateInstance(Type)

    protected override Type[] CreateNewItemTypes()
    {
      // The designer's add button offers only this single type.
      return new Type[] { typeof(DictionaryItem) };
    } // CreateNewItemTypes
  } // DictionaryEditor
}
