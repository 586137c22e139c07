/*
 * Holds one toolbar entry's settings in an ASP.NET StateBag so they survive postbacks and also
 * serialize by data contract under the short member names given in the attributes. Every property
 * getter reads its key from the lazily created bag and falls back to a default when the key is
 * absent, and every setter writes the key and clears the defaults flag. The owner drives the
 * IStateManager cycle: TrackViewState starts change tracking, SaveViewState wraps the bag's
 * changes in a one-element array, and LoadViewState unwraps that same shape. An item whose
 * Defaults flag is set saves nothing.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;

namespace Daltevo
{
    // The empty namespace and the names in the DataMember attributes fix the serialized shape. For
    // example, ToolTip is written as "title" and Break as "divider".
    [DataContract(Name = "toolBarItem", Namespace = "")]
    #region ToolBarItem

    public class ToolBarItem : IStateManager
    {
        #region Intialization

        public ToolBarItem() : this(0, string.Empty, string.Empty)
        {

        }
        /// <summary>
        /// Because this assigns through the setters, any constructed item already has a StateBag
        /// and has its defaults flag cleared. The parameterless constructor gets this too, since it
        /// chains here.
        /// </summary>
        public ToolBarItem(int marginLeft, string name, string toolTip)
        {
            MarginLeft = marginLeft;
            Name = name;
            ToolTip = toolTip;
        }

        #endregion

        #region Enabled

        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Gets or Sets if this icon is Enabled")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "enabled")]
        public bool Enabled
        {
            get
            {
                object o = ViewState["Enabled"];
                // A missing key counts as enabled. A new bag gives true, and only an explicit
                // false turns the item off.
                return o == null || (bool)o;
            }
            set
            {
                // Like every setter, this marks the item as changed from its defaults, so the
                // owner's save through IStateManager will not skip it.
                this.defaultValue = false;
                ViewState["Enabled"] = value;
            }
        }
        #endregion

        #region Name

        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or Sets the command to call on execCommand method exposed through the dom")]
        [Bindable(false)]
        [NotifyParentProperty(true)]
        [DataMember(Name = "name")]
        public string Name
        {
            get
            {
                object o = ViewState["Name"];
                if (o != null)
                    return o.ToString();
                return string.Empty;
            }
            set
            {
                defaultValue = false;
                ViewState["Name"] = value;
            }
        }
        #endregion

        #region Icon

        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "icon")]
        public string Icon
        {
            get
            {
                // Unlike Name and ToolTip, which call ToString, this casts the stored value
                // directly, so it expects a string under this key.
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
        #endregion

        #region MarginLeft

        [Category("Behavior")]
        [DefaultValue(0)]
        [Description("Left margin spacing of your icon with respect to left corner of bar, if its the first icon or right corner of the icon before it.")]
        [Bindable(false)]
        [NotifyParentProperty(true)]
        [DataMember(Name = "marginLeft")]
        public int MarginLeft
        {
            get
            {
                object o = ViewState["MarginLeft"];
                if (o != null)
                    return (int)o;
                return 0;
            }
            set
            {
                defaultValue = false;
                ViewState["MarginLeft"] = value;
            }
        }
        #endregion

        #region ToolTip

        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or Sets the tooltip for this icon")]
        [Bindable(false)]
        [NotifyParentProperty(true)]
        [DataMember(Name = "title")]
        public string ToolTip
        {
            get
            {
                object o = ViewState["ToolTip"];
                if (o != null)
                    return o.ToString();
                return string.Empty;
            }
            set
            {
                defaultValue = false;
                ViewState["ToolTip"] = value;
            }
        }
        #endregion

        #region Break

        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Gets or Sets a divider after this item")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "divider")]
        public bool Break
        {
            get
            {
                object o = ViewState["Break"];
                // A missing key counts as false, the reverse of Enabled's default.
                return o != null && (bool)o;
            }
            set
            {
                defaultValue = false;
                ViewState["Break"] = value;
            }
        }
        #endregion

        #region ToggleEnabled

        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Allows this item in the toolbar to be toggled")]
        
        [NotifyParentProperty(true)]
        [DataMember(Name = "toggleEnabled")]
        public bool ToggleEnabled
        {
            get
            {
                object o = ViewState["ToggleEnabled"];
                return o != null && (bool)o;
            }
            set
            {
                defaultValue = false;
                ViewState["ToggleEnabled"] = value;
            }
        }
        #endregion

        #region GroupName

        /// <summary>
        /// The getter returns an empty string when no group is set, whatever the DefaultValue
        /// attribute says.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Makes this item function like a radiobutton")]
        [NotifyParentProperty(true)]
        [DataMember(Name = "groupName")]
        public string GroupName
        {
            get
            {
                object o = ViewState["GroupName"];
                if (o != null)
                    return (string)o;
                return string.Empty;
            }
            set
            {
                defaultValue = false;
                ViewState["GroupName"] = value;
            }
        }
        #endregion

        #region Implement IStateManager

        /// <summary>
        /// This is only true when the owner sets Defaults after construction, because every
        /// property setter resets it to false.
        /// </summary>
        private bool defaultValue = false;
        private bool isTrackingViewStateValue = false;
        private StateBag viewStateValue = null;

        private StateBag ViewState
        {
            get
            {
                // The bag is created on first use. If tracking began before it existed, it starts
                // tracking at once, so values set later are recorded as changes.
                if (viewStateValue == null)
                {
                    // With false here, the keys are case-sensitive, so each accessor must use
                    // exactly the same key string.
                    viewStateValue = new StateBag(false);
                    if (isTrackingViewStateValue)
                        ((IStateManager)viewStateValue).TrackViewState();
                }
                return viewStateValue;
            }
        }

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return isTrackingViewStateValue;
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            this.LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            // Returning null lets the owner treat an item left at its defaults as having no state
            // to persist.
            if (Defaults) return null;
            return this.SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            this.isTrackingViewStateValue = true;
            // Tracking is passed on to an existing bag. If there is no bag yet, the flag makes the
            // ViewState getter start tracking when it creates one.
            if (viewStateValue != null)
                ((IStateManager)this.viewStateValue).TrackViewState();
        }

        internal bool Defaults
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// savedState must be the object array that SaveViewState returns, with the bag's state at
        /// index 0. Reading through ViewState creates the bag if needed before the load.
        /// </summary>
        internal void LoadViewState(object savedState)
        {
            object[] values = (object[])savedState;
            ((IStateManager)ViewState).LoadViewState(values[0]);
        }

        internal object SaveViewState()
        {
            // The array keeps room for more entries. Its first slot is null when no bag was ever
            // created.
            object[] values = new object[1] { (this.viewStateValue != null) ? ((IStateManager)this.viewStateValue).SaveViewState() : null };
            return values;
        }

        #endregion


        /// <summary>
        /// This marks every stored entry as dirty, so values set before tracking began are still
        /// included in the next save. It uses the field directly, which relies on the constructors
        /// having already created the bag.
        /// </summary>
        internal void SetDirty()
        {
            this.viewStateValue.SetDirty(true);
        }

    }

    #endregion

}
