/*
 * Stores a Value and a ClientID in a StateBag that is created on first use and takes part in
 * ASP.NET view state through IStateManager; data contract serialization writes the same properties
 * as "value" and "clientId". SaveViewState wraps the bag's saved state in a one-element array,
 * which LoadViewState unpacks. The interface save returns null while Defaults is true, and either
 * property setter clears Defaults. Tracking requested before the bag exists is applied when the
 * bag is created.
 */
using System.Web.UI;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace Daltevo
{
    /// <summary>
    /// Maps an client side id to the server side id of a control.
    /// </summary>
    [DataContract(Name="mediaItemThumbnail", Namespace="")]
    public class MediaItemThumbnail : IStateManager
    {
        public MediaItemThumbnail() { }
        public MediaItemThumbnail(string value, string clientID)
        {
            this.Value = value;
            this.ClientID = clientID;
        }

        private bool isTrackingViewStateValue;
        private StateBag viewStateValue;
        /// <summary>
        /// Starts false; only the internal Defaults setter makes it true, and either property
        /// setter turns it off again.
        /// </summary>
        private bool defaultValue;

        #region ClientID
        /// <summary>
        /// Gets or Sets the ClientID
        /// </summary>
        [DataMember(Name="clientId")]
        [DefaultValue("")]
        [Description("Gets or Sets the ClientID")]
        [NotifyParentProperty(true)]
        [Bindable(false)]
        [Category("Behavior")]
        public string ClientID
        {
            get
            {
                // A missing key reads as an empty string, so an unset ClientID and an empty one
                // look the same.
                object val = ViewState["ClientID"];

                if (val != null)
                    return val.ToString();
                else
                    return string.Empty;
            }
            set
            {
                this.defaultValue = false;
                ViewState["ClientID"] = value;
            }
        }
        #endregion

        #region Value
        /// <summary>
        /// Gets or Sets the Value
        /// </summary>
        [DataMember(Name="value")]
        [Bindable(false)]
        [Category("Behavior")]
        [DefaultValue("")]
        [Description("Gets or Sets the Value")]
        [NotifyParentProperty(true)]
        public string Value
        {
            get
            {
                // As with ClientID, an unset Value reads as an empty string.
                object val = ViewState["Value"];

                if (val != null)
                    return val.ToString();
                else
                    return string.Empty;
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

        private StateBag ViewState
        {
            get
            {
                if (viewStateValue == null)
                {
                    // False makes the bag's keys case-sensitive.
                    viewStateValue = new StateBag(false);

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
            this.LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            // A null return tells the caller there is no state to save for this item.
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

        internal void LoadViewState(object savedState)
        {
            // The cast throws if savedState is anything other than an object array; a null state
            // leaves the bag untouched.
            object[] state = (object[])savedState;

            if (state != null)
            {
                ((IStateManager)this.ViewState).LoadViewState(state[0]);
            }
        }

        internal object SaveViewState()
        {
            object[] state = new object[1];

            // If no property was ever read or set, the slot is null and the bag is not created
            // just to save it.
            state[0] = (this.viewStateValue != null) ?
                        ((IStateManager)this.viewStateValue).SaveViewState() : null;

            return state;
        }

        /// <summary>
        /// Marks the state as dirty, creating the StateBag first if no property has been read or
        /// set.
        /// </summary>
        internal void SetDirty()
        {
            ViewState.SetDirty(true);
        }

        #endregion
    }
}
