/*
 * Holds an ordered list of animation effects that persists in view state, and every item must
 * derive from BaseEffect. The typed members forward to the non-generic IList view of the base
 * StateManagedCollection, whose validation hooks here reject other types. The base collection
 * saves each item with the position of its type in GetKnownTypes and, on load, rebuilds it through
 * CreateKnownType with that same position. The two lists must therefore stay in the same order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace Daltevo
{
	#region EffectsCollection

	/// <summary>
	/// DataContractSerializer calls the static KnownTypes method to learn which concrete effect
	/// types it may read and write for this collection.
	/// </summary>
	[KnownType("KnownTypes")]
	[CollectionDataContract]
	public class EffectsCollection : StateManagedCollection
	{
		/// <summary>
		/// Built once by the static constructor and shared by every instance; its order fixes the
		/// type indices written to view state.
		/// </summary>
		private static readonly Type[] knownTypes;


		static EffectsCollection()
		{
			EffectsCollection.knownTypes = EffectsCollection.KnownTypes();
		}

		public BaseEffect this[int index]
		{
			get
			{
				return (BaseEffect)((System.Collections.IList)this)[index];
			}
			set
			{
				((System.Collections.IList)this)[index] = value;
			}
		}

		public static Type[] KnownTypes()
		{
			return new Type[] {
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
				typeof(Pulsate) };
		}

		public int Add(BaseEffect value)
		{
			return ((System.Collections.IList)this).Add(value);
		}

		public bool Contains(BaseEffect value)
		{
			return ((System.Collections.IList)this).Contains(value);
		}

		public void CopyTo(BaseEffect[] toolBarSetArray, int index)
		{
			base.CopyTo(toolBarSetArray, index);
		}

		public int IndexOf(BaseEffect value)
		{
			return ((System.Collections.IList)this).IndexOf(value);
		}

		public void Insert(int index, BaseEffect value)
		{
			((System.Collections.IList)this).Insert(index, value);
		}

		public void Remove(BaseEffect value)
		{
			((System.Collections.IList)this).Remove(value);
		}

		public void RemoveAt(int index)
		{
			((System.Collections.IList)this).RemoveAt(index);
		}

		/// <summary>
		/// This is necessary so we are able to serialize different kinds of
		/// group properties and they can be distinguished when deserialized.
		/// </summary>
		protected override object CreateKnownType(int index)
		{
			// Each case must create the type found at the same index in KnownTypes; for example,
			// index 7 yields ColorEffect in both. A negative index or one of 14 or above throws.
			switch (index)
			{
				case 0:
					return new Blind();
				case 1:
					return new Fade();
				case 2:
					return new Grow();
				case 3:
					return new Highlight();
				case 4:
					return new Shake();
				case 5:
					return new Slide();
				case 6:
					return new Squish();
				case 7:
					return new ColorEffect();
				case 8:
					return new Move();
				case 9:
					return new Size();
				case 10:
					return new Fold();
				case 11:
					return new DropOut();
				case 12:
					return new Puff();
				case 13:
					return new Pulsate();
				default:
					throw new ArgumentOutOfRangeException("Unknown type in viewstate. Did you forget to provide a known type in knownTypes array?");
			}
		}

		protected override Type[] GetKnownTypes()
		{
			return knownTypes;
		}

		protected override void OnClear()
		{
			base.OnClear();
		}

		protected override void OnInsert(int index, object value)
		{
			base.OnInsert(index, value);

			if (!(value is BaseEffect))
			{
				throw new ArgumentException("value must be of type BaseEffect.", "value");
			}
		}

		protected override void OnValidate(object value)
		{
			if (!(value is BaseEffect))
			{
				throw new ArgumentException("value must be of type BaseEffect.", "value");
			}
		}

		/// <summary>
		/// The base collection calls this for every item when the whole collection is marked dirty,
		/// so each effect saves its full state; items of other types are left alone.
		/// </summary>
		protected override void SetDirtyObject(object o)
		{
			if ((o is BaseEffect))
			{
				((BaseEffect)o).SetDirty();
			}

		}
	}
	#endregion //EffectsCollection
}
