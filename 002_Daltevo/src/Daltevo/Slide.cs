using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI.Design.WebControls;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;

namespace Daltevo
{
	#region Slide

	public class Slide : BaseEffect, IStateManager
	{
		private bool isTrackingViewStateValue = false;
		private StateBag viewStateValue;


		public Slide()
		{ }

		[DefaultValue(1000)]
		[DataMember(Name = "duration")]
		public double Duration
		{
			get
			{
				// Each getter gives the same default as its DefaultValue attribute until the key
				// is first set; casts assume the stored object has the property's exact type.
				return ViewState["Duration"] == null ? 1000.0 : (double)ViewState["Duration"];
			}

			set
			{
				ViewState["Duration"] = value;
			}
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public override string Finish
		{
			get
			{
				return ViewState["Finish"] == null ? null : (string)ViewState["Finish"];
			}

			set
			{
				ViewState["Finish"] = value;
			}
		}

		[DefaultValue(60)]
		[DataMember(Name = "fps")]
		public int FPS
		{
			get
			{
				return ViewState["FPS"] == null ? 60 : (int)ViewState["FPS"];
			}

			set
			{
				ViewState["FPS"] = value;
			}
		}

		[DefaultValue(typeof(Unit), "100%")]
		[DataMember(Name = "from")]
		public Unit From
		{
			get
			{
				return ViewState["From"] == null ? new Unit(100, UnitType.Percentage) : (Unit)ViewState["From"];
			}

			set
			{
				ViewState["From"] = value;
			}
		}

		[DataMember(Name = "horizontal")]
		[DefaultValue(false)]
		public bool Horizontal
		{
			get
			{
				return ViewState["Horizontal"] == null ? false : (bool)ViewState["Horizontal"];
			}

			set
			{
				ViewState["Horizontal"] = value;
			}
		}

		public override string Name
		{
			get
			{
				// The name is fixed; the internal setter ignores whatever is assigned.
				return "Slide";
			}
			internal set
			{
				;
			}
		}

		public override EffectRunMode RunMode
		{
			get
			{
				return ViewState["RunMode"] == null ? EffectRunMode.UseDefault : (EffectRunMode)ViewState["RunMode"];
			}
			set
			{
				ViewState["RunMode"] = value;
			}
		}

		[DefaultValue(null)]
		[Browsable(false)]
		public override string Setup {
			get
			{
				return ViewState["Setup"] == null ? null : (string)ViewState["Setup"];
			}

			set
			{
				ViewState["Setup"] = value;
			}
		}

		[DefaultValue(typeof(Unit), "0%")]
		public Unit To
		{
			get
			{
				return ViewState["To"] == null ? new Unit(0, UnitType.Percentage) : (Unit)ViewState["To"];
			}

			set
			{
				ViewState["To"] = value;
			}
		}

		[DefaultValue(false)]
		public bool Toggle
		{
			get
			{
				return ViewState["Toggle"] == null ? false : (bool)ViewState["Toggle"];
			}

			set
			{
				ViewState["Toggle"] = value;
			}
		}

		[DefaultValue(TransitionName.sinusoidalTransition)]
		public TransitionName Transition
		{
			get
			{
				return ViewState["Transition"] == null ? TransitionName.sinusoidalTransition : (TransitionName)ViewState["Transition"];
			}
			set
			{
				ViewState["Transition"] = value;
			}
		}

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return this.isTrackingViewStateValue;
			}
		}

		/// <summary>
		/// The bag is created on first use. If tracking has already started, the new bag tracks at
		/// once so that later assignments are marked dirty and saved.
		/// </summary>
		private StateBag ViewState
		{
			get
			{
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
			return this.SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			// The flag is set even when no bag exists yet, so the lazy getter can start tracking
			// when it creates the bag.
			this.isTrackingViewStateValue = true;
			if (this.viewStateValue != null)
			{
				((IStateManager)this.viewStateValue).TrackViewState();
			}
		}

		/// <summary>
		/// With no bag, no property has been set, so there is nothing to mark.
		/// </summary>
		public override void SetDirty()
		{
			if (viewStateValue != null)
				this.viewStateValue.SetDirty(true);
		}

		internal void LoadViewState(Object savedState)
		{
			// Expects the one-element array built by SaveViewState; a null state throws on the
			// index.
			Object[] myState = (Object[])savedState;
			((IStateManager)ViewState).LoadViewState(myState[0]);
		}

		internal Object SaveViewState()
		{
			// Always returns a one-element array, with a null element when nothing was ever set.
			return new Object[] { this.viewStateValue == null ? null : ((IStateManager)this.viewStateValue).SaveViewState() };
		}
	}
	#endregion //Slide
}
