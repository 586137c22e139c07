/*
 * Holds the settings of one tab item (divider, command, enabled flag, icon, left margin, tooltip
 * and width) in a private StateBag. It takes part in ASP.NET view state through an explicit
 * IStateManager implementation. Every property reads its bag entry under a key equal to the
 * property name and falls back to a fixed value when the entry is missing. Every setter stores the
 * value and clears the defaults flag; while that flag is set, saving through the interface returns
 * null, so nothing is persisted for the item. Saved state is a one-element object array holding
 * the bag's own saved state, and loading expects the same shape.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Runtime.Serialization;

namespace Daltevo
{
    [DataContract(Name = "tabItem", Namespace = "")]
    public class TabItem : IStateManager
    {
        /// <summary>
        /// Backs Defaults. It is cleared by every setter, including the four the constructor calls,
        /// so it is true only after the owner sets Defaults and no setter has run since.
        /// </summary>
        private bool defaultValue;
        private bool isTrackingViewStateValue;
        /// <summary>
        /// Created on first access through ViewState, with case-sensitive keys because ignoreCase
        /// is false.
        /// </summary>
        private StateBag viewStateValue;

        #region Default ctor
        public TabItem()
            : this(0, string.Empty, string.Empty, Unit.Empty)
        {
        }

        /// <summary>
        /// These setters run before view state tracking starts, so under StateBag rules the values
        /// are not marked dirty. They are left out when the bag is saved unless they are set again
        /// later or SetDirty is called.
        /// </summary>
        public TabItem(int ml, string c, string tt, Unit w)
        {
            MarginLeft = ml;
            Command = c;
            ToolTip = tt;
            Width = w;
        }
        #endregion

        #region Properties

        [Category("Behavior")]
        [NotifyParentProperty(true)]
        [Description("Gets or Sets a divider after this item")]
        [DataMember(Name = "divider")]
        [DefaultValue(false)]
        public bool Break
        {
            get
            {
                object div = ViewState["Break"];
                // A missing entry reads as false; the cast requires a boxed bool.
                return (div != null && ((bool)div));
            }
            set
            {
                defaultValue = false;
                ViewState["Break"] = value;
            }
        }

        [Description("Gets or Sets the command to call on execCommand method exposed through the dom")]
        [Category("Behavior")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "command")]
        [Bindable(false)]
        [DefaultValue("")]
        public string Command
        {
            get
            {
                object command = ViewState["Command"];

                if (command != null)
                {
                    return command.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                defaultValue = false;
                ViewState["Command"] = value;
            }
        }

        [Category("Behavior")]
        [NotifyParentProperty(true)]
        [Description("Gets or Sets if this icon is Enabled")]
        [DefaultValue(true)]
        [DataMember(Name = "enabled")]
        public bool Enabled
        {
            get
            {
                object enable = ViewState["Enabled"];
                // Unlike Break, a missing entry reads as true, so an item is enabled unless it is
                // explicitly disabled.
                return enable == null || (bool)enable;
            }
            set
            {
                defaultValue = false;
                ViewState["Enabled"] = value;
            }
        }

        [Editor(typeof(ImageUrlEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "icon")]
        public string Icon
        {
            get
            {
                if (ViewState["Icon"] != null)
                {
                    return (string)ViewState["Icon"];
                }

                return string.Empty;
            }

            set
            {
                defaultValue = false;
                ViewState["Icon"] = value;
            }
        }

        [Category("Behavior")]
        [Description("Left margin spacing of your icon with respect to left corner of tab, if its the first icon or right corner of the icon before it.")]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        [DataMember(Name = "marginLeft")]
        [Bindable(false)]
        public int MarginLeft
        {
            get
            {
                object left = ViewState["MarginLeft"];
                if (left != null)
                {
                    return (int)left;
                }
                return 0;
            }
            set
            {
                defaultValue = false;
                ViewState["MarginLeft"] = value;
            }
        }

        [Category("Behavior")]
        [Description("Gets or Sets the tooltip for this icon")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "title")]
        [Bindable(false)]
        [DefaultValue("")]
        public string ToolTip
        {
            get
            {
                object toolTip = ViewState["ToolTip"];
                if (toolTip != null)
                {
                    return toolTip.ToString();
                }

                toolTip = string.Empty;
                return toolTip.ToString();
            }
            set
            {
                defaultValue = false;
                ViewState["ToolTip"] = value;
            }
        }

        [Category("Behavior")]
        [Description("The width of this tab item.")]
        [NotifyParentProperty(true)]
        [Bindable(false)]
        [DataMember(Name = "width")]
        [DefaultValue(0)]
        public Unit Width
        {
            get
            {
                object width = ViewState["Width"];
                return width != null ? (Unit)width : Unit.Empty;
            }
            set
            {
                defaultValue = false;
                ViewState["Width"] = value;
            }
        }
        #endregion

        #region interface implementation

        bool IStateManager.IsTrackingViewState
        {
            get { return this.isTrackingViewStateValue; }
        }
        /// <summary>
        /// Lets the owner mark the item as default so the interface SaveViewState skips it; any
        /// later property set clears the mark again.
        /// </summary>
        internal bool Defaults { get { return defaultValue; } set { defaultValue = value; } }
        private StateBag ViewState
        {
            get
            {
                if (this.viewStateValue == null)
                {
                    this.viewStateValue = new StateBag(false);
                    // A bag created after TrackViewState starts tracking at once, so the order of
                    // tracking and first property access does not matter.
                    if (this.isTrackingViewStateValue)
                    {
                        ((IStateManager)this.viewStateValue).TrackViewState();
                    }
                }
                return this.viewStateValue;
            }
        }
        void IStateManager.LoadViewState(object savedState)
        {
            this.LoadViewState(savedState);
        }
        object IStateManager.SaveViewState()
        {
            // Only the interface path checks Defaults; the internal SaveViewState always returns
            // the array.
            if (this.Defaults)
            {
                return null;
            }

            return this.SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            // The flag is kept so that a bag created later also tracks, while an existing bag
            // starts tracking now. Only changes made from this point on are saved.
            this.isTrackingViewStateValue = true;
            if (this.viewStateValue != null)
            {
                ((IStateManager)this.viewStateValue).TrackViewState();
            }
        }
        internal void LoadViewState(object savedState)
        {
            // A null saved state leaves the bag untouched; otherwise element 0 goes to the bag,
            // which ViewState creates if needed. Any non-array state makes the cast throw.
            object[] states = (object[])savedState;
            if (states != null)
            {
                ((IStateManager)this.ViewState).LoadViewState(states[0]);
            }

        }
        internal object SaveViewState()
        {
            object[] states = new object[1];
            // A bag that was never created saves as null, but the one-element array is still
            // returned.
            states[0] = (this.viewStateValue != null) ? ((IStateManager)this.viewStateValue).SaveViewState() : null;
            return states;

        }
        #endregion
        internal void SetDirty()
        {
            // Marks every bag entry dirty so that all of them, including values set before
            // tracking, are written by the next save. The bag exists from construction on, because
            // the constructor's setters create it.
            this.viewStateValue.SetDirty(true);
        }

    }
}
