/*
 * Holds one gallery media entry whose title, url, value, preload flag and priority live in a
 * lazily created StateBag rather than in fields, so ASP.NET view state can persist them. Each
 * getter falls back to a fixed default when its key is absent, and each setter clears the defaults
 * flag. The explicit IStateManager members let an owner start tracking, save and reload the item
 * as a one-element object array wrapping the bag's own state.
 */
using System.ComponentModel;
using System.Web.UI;
using System.Drawing.Design;
using System.Web.UI.Design;
using System.Runtime.Serialization;

// Media Item 
namespace Daltevo
{
    /// <summary _locid="SRDescription3">
    /// Generates an individual media object
    /// and adds it to the media gallery
    /// </summary>
    [DataContract(Name = "mediaItem", Namespace = "")]
    public class MediaItem : IStateManager
    {
        #region Private Vars

        /// <summary>
        /// Read through Defaults; it starts false, is cleared by every property setter, and when
        /// true makes the interface SaveViewState return null instead of any state.
        /// </summary>
        private bool defaultValue;
        private bool isTrackingViewStateValue;
        private StateBag viewStateValue;

        #endregion
        #region Constructor

        public MediaItem()
        {

        }

        public MediaItem(string title, string url, string value)
        {
            this.Title = title;
            this.Url = url;
            this.Value = value;
        }

        #endregion
        #region Public Properties

        /// <summary _locid="SR1904">
        /// Determines if this item should be preloaded or not.
        /// </summary>
        [Bindable(false)]
        [DataMember(Name = "preload")]
        [Description("Image gets preloaded in background when true")]
        [Category("Behavior")]
        [DefaultValue(true)]
        [NotifyParentProperty(true)]
        public bool Preload
        {
			get
			{
                object value = ViewState["Preload"];
				// An absent key yields true, matching the declared DefaultValue, so a new item
				// preloads unless set otherwise.
				return(value == null) ? true : (bool)value;
			}
			set
			{
                // Any assignment, even of the default value, marks the item as no longer default
                // so the interface save is not skipped.
                this.defaultValue = false;
                ViewState["Preload"] = value;
			}
        }

        /// <summary _locid="SR47017">
        /// Determines the priority of the item for preloading.
        /// </summary>
        [Description("Gets or Sets the load Priority")]
        [DataMember(Name = "priority")]
        [Bindable(false)]
        [Category("Behavior")]
        [DefaultValue(0)]
        [NotifyParentProperty(true)]
        public int Priority
        {
            get
            {
                object value = ViewState["Priority"];
                return (value == null) ? 0 : (int)value;
            }
            set
            {
                this.defaultValue = false;
                ViewState["Priority"] = value;
            }
        }

        /// <summary _locid="SRTitle">
        /// Sets the title of the media item.
        /// </summary>
        [Description("Gets or Sets the Title")]
        [DataMember(Name = "title")]
        [Bindable(false)]
        [Category("Behavior")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Title
        {
			get
			{
                object value = ViewState["Title"];
                return (value == null) ? string.Empty : value.ToString();
			}
			set 
			{
				this.defaultValue = false;
				ViewState["Title"] = value;
			}
        }

        /// <summary _locid="SRUrl">
        /// The url of the media object.
        /// </summary>
        [Category("Behavior")]
        [DataMember(Name = "url")]
        [Bindable(false)]
        [Editor(typeof(ImageUrlEditor), typeof(UITypeEditor))]
        [Description("Gets or Sets the Url")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Url
        {
			get
			{
                object value = ViewState["Url"];
                return (value == null) ? string.Empty : value.ToString();
			}
			set 
			{
				this.defaultValue = false;
				ViewState["Url"] = value;
			}
        }

        /// <summary _locid="SRValue">
        /// Determines the value of the item for the playlist.
        /// </summary>
        [DataMember(Name = "value")]
        [Description("Gets or Sets the Value")]
        [Bindable(false)]
        [Category("Behavior")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        public string Value
        {
			get
			{
                object value = ViewState["Value"];
                return (value == null) ? string.Empty : value.ToString();
			}
			set 
			{
				this.defaultValue = false;
				ViewState["Value"] = value;
			}
        }
        #endregion
        #region IStateManager Members

        bool IStateManager.IsTrackingViewState
        {
            get
            {
                return isTrackingViewStateValue;
            }
        }

        /// <summary>
        /// Only code in this assembly can set this to true, which makes IStateManager.SaveViewState
        /// return null.
        /// </summary>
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

        private StateBag ViewState
        {
            get
            {
                if (viewStateValue == null)
                {
                    // The false argument makes key lookups case-sensitive, so the literal keys
                    // used by the properties must match exactly.
                    viewStateValue = new StateBag(false);
                    // A bag created after tracking began must track too, or later property changes
                    // would not be saved.
                    if (isTrackingViewStateValue)
                    {
                        ((IStateManager)viewStateValue).TrackViewState();
                    }
                }
                return viewStateValue;
            }
        }

        void IStateManager.LoadViewState(object savedState)
        {
            LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            // Returning null lets the owner skip an item still at its defaults; otherwise the
            // wrapped array from the internal overload is returned.
            if (Defaults)
            {
                return null;
            }
            return SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            isTrackingViewStateValue = true;
            // Tracking is passed on only if the bag already exists; a bag created later picks it
            // up in the ViewState getter.
            if (viewStateValue != null)
            {
                ((IStateManager)viewStateValue).TrackViewState();
            }
        }

        internal void LoadViewState(object savedState)
        {
            // Expects the object array produced by SaveViewState; a null state leaves values
            // untouched, while a non-array throws InvalidCastException.
            object[] states = (object[])savedState;
            if (states != null)
            {
                ((IStateManager)ViewState).LoadViewState(states[0]);
            }
        }

        internal object SaveViewState()
        {
            object[] states = new object[1];
            // Slot zero holds null when the bag was never created.
            states[0] = (viewStateValue != null) ? ((IStateManager)viewStateValue).SaveViewState() : null;
            return states;
        }

        internal void SetDirty()
        {
            // Marks every stored entry dirty so all are written on the next save; the bag must
            // already exist, as the lazy getter is bypassed.
            viewStateValue.SetDirty(true);
        }
        #endregion
    }
}
