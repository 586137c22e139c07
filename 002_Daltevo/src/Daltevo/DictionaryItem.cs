using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design.WebControls;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace Daltevo
{
	#region DictionaryItem
	[DataContract]
	public class DictionaryItem : IStateManager
	{
		/// <summary>
		/// True marks an untouched default item. Every property setter clears it, and while it is
		/// set the IStateManager save returns null, so the item adds nothing to view state.
		/// </summary>
		private bool defaultValue = false;
		private bool isTrackingViewStateValue = false;
		private StateBag viewStateValue;

		/// <summary>
		/// This goes through the property setters, so Defaults ends up false; callers that want a
		/// default item must set Defaults afterwards.
		/// </summary>
		public DictionaryItem() : this(String.Empty, String.Empty, String.Empty, false)
		{ }

		public DictionaryItem(string t, string v, string p, bool sel)
		{
			this.Text = t;
			this.Value = v;
			this.Path = p;
			this.Selected = sel;
		}

		/// <summary>
		/// Gets or Sets the path to the .dic file
		/// </summary>
		[Category("Behavior")]
		[Description("Gets or Sets the path to the .dic file")]
		[IgnoreDataMember]
		[Bindable(false)]
		[Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Path
		{
			get
			{
				object path = ViewState["Path"];
				if (path != null)
					return path.ToString();
				else
					return String.Empty;
			}
			set
			{
				this.defaultValue = false;
				ViewState["Path"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the item is selected.
		/// </summary>
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		[Description("Gets or sets a value indicating whether the item is selected.")]
		[DataMember(Name = "selected")]
		[Bindable(false)]
		[Category("Behavior")]
		public bool Selected
		{
			get
			{
				object selected = ViewState["Selected"];
				// A missing key reads as false.
				return ((selected != null) && ((bool)selected));
			}
			set
			{
				this.defaultValue = false;
				ViewState["Selected"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the dictionary list represented by this DictionaryItem
		/// </summary>
		[DefaultValue("")]
		[DataMember(Name = "text")]
		[Bindable(false)]
		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Gets or sets the text displayed in the dictionary list represented by this DictionaryItem")]
		public string Text
		{
			get
			{
				object text = ViewState["Text"];
				if (text != null)
					return (string)text;
				else
					return String.Empty;
			}
			set
			{
				this.defaultValue = false;
				ViewState["Text"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the value associated with the DictionaryItem
		/// </summary>
		[Category("Behavior")]
		[Description("Gets or sets the value associated with the DictionaryItem")]
		[DataMember(Name = "value")]
		[Bindable(false)]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Value
		{
			get
			{
				object val = ViewState["Value"];
				if (val != null)
					return val.ToString();
				else
					return String.Empty;
			}
			set
			{
				this.defaultValue = false;
				ViewState["Value"] = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the server control is tracking its view state changes.
		/// </summary>
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewStateValue;
			}
		}

		internal bool Defaults
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
			}
		}

		/// <summary>
		/// Gets a collection of name/value pairs that represent the serializable state of the server control.
		/// </summary>
		private StateBag ViewState
		{
			get
			{
				// The bag is created on first use. If tracking has already started, the new bag
				// tracks at once so that later changes are saved.
				if (this.viewStateValue == null)
				{
					this.viewStateValue = new StateBag(false);
					if (isTrackingViewStateValue == true)
					{
						((IStateManager)viewStateValue).TrackViewState();
					}
				}
				return this.viewStateValue;
			}
		}

		// IStateManager Interface
		void IStateManager.LoadViewState(object savedState)
		{
			this.LoadViewState(savedState);
		}

		object IStateManager.SaveViewState()
		{
			// Only this interface path honours Defaults; the internal SaveViewState always saves.
			if (this.Defaults)
			{
				return null;
			}

			return this.SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			this.isTrackingViewStateValue = true;
			if (this.viewStateValue != null)
			{
				((IStateManager)this.viewStateValue).TrackViewState();
			}
		}

		/// <summary>
		/// Loads a previously saved server control view state onto the view state.
		/// </summary>
		internal void LoadViewState(Object savedState)
		{
			// Expects the one-element array built by SaveViewState, or the null saved for a default
			// item, which leaves the values as they are.
			Object[] myState = (Object[])savedState;
			if (myState != null)
				((IStateManager)ViewState).LoadViewState(myState[0]);
		}

		/// <summary>
		/// Saves the changes to a server control's view state to an Object
		/// </summary>
		internal Object SaveViewState()
		{
			return new Object[] { this.viewStateValue == null ? null : ((IStateManager)this.viewStateValue).SaveViewState() };
		}

		/// <summary>
		/// Sets the IStateManager object to dirty so that it will be saved in the view state.
		/// </summary>
		internal void SetDirty()
		{
			// Both constructors assign all four properties, so the bag already exists when this
			// runs.
			this.viewStateValue.SetDirty(true);
		}
	}
	#endregion //DictionaryItem
}
