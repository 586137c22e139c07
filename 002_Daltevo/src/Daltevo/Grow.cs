using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Daltevo
{
  /// <summary>
  /// Provide an API for the Grow effect. This class represents the properties of a grow effect.
  /// </summary>
  [DataContract]
  public class Grow : ViewStateEffect
  {
    #region Constructors (1)

    /// <summary>
    /// Instantiate a grow object
    /// </summary>
    public Grow()
    {
    }

    // Grow()

    #endregion Constructors

    #region Properties (19)

    /// <summary>
    /// The duration of the effect.	
    /// </summary>
    [DataMember(Name = "duration"), DefaultValue(1000)]
    public double Duration
    {
      // An absent key returns the default named in DefaultValue; the setter stores a boxed double,
      // which the unboxing cast here relies on.
      get { return (double)(ViewState["Duration"] ?? 1000.0); }
      set { ViewState["Duration"] = value; }
    }

    // Duration

    /// <summary>
    /// The frame rate per second.
    /// </summary>
    [DataMember(Name = "fps"), DefaultValue(60)]
    public int FPS
    {
      get { return (int)(ViewState["FPS"] ?? 60); }
      set { ViewState["FPS"] = value; }
    }

    // FPS

    /// <summary>
    /// The value from which the grown object will grow.
    /// </summary>
    [DataMember(Name = "from"), DefaultValue(typeof(Unit), "0%")]
    public Unit From
    {
      // Without stored values the effect runs from 0% to 100%.
      get { return (Unit)(ViewState["From"] ?? new Unit(0, UnitType.Percentage)); }
      set { ViewState["From"] = value; }
    }

    // From

    /// <summary>
    /// A Boolean indicating whether or not to grow from the center of the element.
    /// </summary>
    [DataMember(Name = "growCenter"), DefaultValue(true)]
    public bool GrowCenter
    {
      get { return (bool)(ViewState["GrowCenter"] ?? true); }
      set { ViewState["GrowCenter"] = value; }
    }

    // GrowCenter

    /// <summary>
    /// Reading the Name property returns "Grow"
    /// </summary>
    public override string Name
    {
      // Always "Grow"; the setter discards its value, so neither assignment nor deserialization
      // changes the name.
      get { return "Grow"; }
      internal set { }
    }

    // Name

    /// <summary>
    /// The value to which the grown object will grow.
    /// </summary>
    [DataMember(Name = "to"), DefaultValue(typeof(Unit), "100%")]
    public Unit To
    {
      get { return (Unit)(ViewState["To"] ?? new Unit(100, UnitType.Percentage)); }
      set { ViewState["To"] = value; }
    }

    // To 

    /// <summary>
    /// A Boolean indicating whether or not to toggle the effect.
    /// </summary>
    [DataMember(Name = "toggle"), DefaultValue(false)]
    public bool Toggle
    {
      get { return (bool)(ViewState["Toggle"] ?? false); }
      set { ViewState["Toggle"] = value; }
    }

    // Toggle

    /// <summary>
    /// The transition that determines the behavior of the effect.
    /// </summary>
    [DataMember(Name = "transition"), DefaultValue(TransitionName.squareTransition)]
    public TransitionName Transition
    {
      get { return (TransitionName)(ViewState["Transition"] ?? TransitionName.squareTransition); }
      set { ViewState["Transition"] = value; }
    }

    // Transition

    /// <summary>
    /// A Boolean indicating whether or not to apply a css box after the effect.
    /// </summary>
    [DataMember(Name = "useCssBox"), DefaultValue(false)]
    public bool UseCssBox
    {
      get { return (bool)(ViewState["UseCssBox"] ?? false); }
      set { ViewState["UseCssBox"] = value; }
    }

    #endregion Properties

  } // Grow
}
