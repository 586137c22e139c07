/*
 * Describes a slide animation whose settings live in the view state inherited from
 * ViewStateEffect, so each value survives postbacks. Every getter falls back to the value in its
 * DefaultValue attribute when the key has never been set, and only a setter stores a value.
 */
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

	public class Slide : ViewStateEffect
	{

		public Slide()
		{ }

		[DefaultValue(1000)]
		[DataMember(Name = "duration")]
		public double Duration
		{
			get
			{
				// The setter stores only doubles, so the unboxing cast matches; reading before any
				// set yields 1000.0 without writing to the bag.
				return ViewState["Duration"] == null ? 1000.0 : (double)ViewState["Duration"];
			}

			set
			{
				ViewState["Duration"] = value;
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
				// An untouched Slide goes From 100% To 0%, and each default is built as a new
				// percentage Unit on every read.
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
				return "Slide";
			}
			// Assignments are ignored, so Name always reads "Slide".
			internal set
			{
				;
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
	}
	#endregion //Slide
}
