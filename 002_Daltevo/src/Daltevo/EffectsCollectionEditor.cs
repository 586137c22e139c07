/*
 * Customizes the design-time collection editor for an effects list. The add-item choices come from
 * a fixed array of fourteen effect classes, and the editing form is titled "Effects". New items
 * are built by matching the chosen type's simple name, with reflection as the fallback for any
 * other type.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;

namespace Daltevo
{
    public class EffectsCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Filled once in the constructor and returned unchanged by CreateNewItemTypes, so its
        /// order is the order in which the choices are offered.
        /// </summary>
        private Type[] allowedTypes;
        public EffectsCollectionEditor(Type type)
            : base(type)
        {
            allowedTypes = new Type[]{
                        typeof(Blind),
                        typeof(Fade),
                        typeof(Grow),
                        typeof(Highlight),
                        typeof(Shake),
                        typeof(Slide),
                        typeof(Squish),
                        typeof(ColorEffect),
                        typeof(Move),
                        typeof(Size),
                        typeof(Fold),
                        typeof(DropOut),
                        typeof(Puff),
                        typeof(Pulsate)
                    };
        }

        protected override CollectionForm CreateCollectionForm()
        {

            CollectionForm form = base.CreateCollectionForm();
            form.Text = "Effects";
            return form;
        }

        protected override object CreateInstance(Type itemType)
        {
            // Matching on Name ignores the namespace, so any type whose simple name is, for
            // example, Size yields a new Daltevo Size here.
            switch (itemType.Name)
            {
                case "Blind":
                    return new Blind();
                case "Fade":
                    return new Fade();
                case "Grow":
                    return new Grow();
                case "Highlight":
                    return new Highlight();
                case "Shake":
                    return new Shake();
                case "Slide":
                    return new Slide();
                case "Squish":
                    return new Squish();
                case "ColorEffect":
                    return new ColorEffect();
                case "Move":
                    return new Move();
                case "Size":
                    return new Size();
                case "Fold":
                    return new Fold();
                case "DropOut":
                    return new DropOut();
                case "Puff":
                    return new Puff();
                case "Pulsate":
                    return new Pulsate();
                default:
                    // Any other type is created through its public parameterless instance
                    // constructor, and Activator throws for a type without one.
                    return Activator.CreateInstance(itemType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance, null, null, null);
            }
        }

        protected override Type[] CreateNewItemTypes()
        {
            return allowedTypes;
        }
    }
}
