using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Daltevo
{
    // Define the class such that is "ASP.NET ready", meaning that Visual Studio can 
    // inspect the attributes of this object and that at runtime it can serialize
    [DataContract]
    public class CssClassName : IStateManager
    {
        // private variable to hold an optional value
        private bool defaultValue;

        // private variables to hold state and track the view state
        private bool isTrackingViewStateValue;
        /// <summary>
        /// Created on first access by the ViewState property, so code outside that getter must
        /// allow for null.
        /// </summary>
        private StateBag viewStateValue;

        //
        // The Default Constructor
        //
        // ALWAYS define a default constructor
        // Here we call the other constructor and specify some default values
        public CssClassName()
            : this(String.Empty, String.Empty)
        {
        }



        //  The Preferred Constructor
        //
        // Set some defaults if class is created programmatically and not through the AsP.NET inspection engine.
        // Define your class so that if the second constructor is called, all of the required information
        // is passed in.
        public CssClassName(string className, string toolTip)
        {
            // Both assignments go through the setters. Each one stores into the state bag and
            // clears the default flag, so a newly built instance reports Defaults as false.
            this.ClassName = className;
            this.ToolTip = toolTip;
        }



        // Define properties to give us access to our data
        [DataMemberAttribute(Name = "className")] // Note that this is also decorated as a DataMember so that the attributes are serialized properly.
        [DefaultValue("")]
        [Description("Css Style property")]
        [NotifyParentProperty(true)]
        [Bindable(false)]
        [Category("Behavior")]
        public string ClassName
        {
            // We define access to our class name variable through this easier to read interface
            get
            {
                // A missing key reads as an empty string. The cast means a non-string value stored
                // under this key would throw.
                object o = ViewState["ClassName"];
                return o != null ? (string)o : String.Empty;
            }
            set
            {
                // The value is not the default anymore.
                this.defaultValue = false;

                // Storing the value in the state bag records the change in the view state.
                this.ViewState["ClassName"] = value;
            }
        }



        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Description("Gets or Sets the tooltip for this icon")]
        [Bindable(false)]
        [Category("Behavior")]
        [DataMemberAttribute(Name = "toolTip")]
        public string ToolTip
        {
            get
            {
                // Unlike ClassName, this goes through ToString, so any stored object type is
                // accepted.
                object o = ViewState["ToolTip"];
                return o != null ? o.ToString() : String.Empty;
            }

            set
            {
                this.defaultValue = false;
                this.ViewState["ToolTip"] = value;
            }
        }


        [DefaultValue("")]
        [DataMemberAttribute(Name = "value")]
        [NotifyParentProperty(true)]
        [Description("")]
        [Bindable(false)]
        [Category("Behavior")]
        public string Value
        {
            get
            {
                // A null or empty Value falls back to ClassName. Assigning an empty string
                // therefore never hides the class name.
                object o = ViewState["Value"];
                if (!String.IsNullOrEmpty((String)o))
                    return (string)o;
                return ClassName;
            }

            set
            {
                this.defaultValue = false;
                this.ViewState["Value"] = value;
            }
        }


        #region Interface IStateManager
        // Define IStateManager Interface members
        bool IStateManager.IsTrackingViewState
        {
            get { return isTrackingViewStateValue; }
        }

        /// <summary>
        /// When true, IStateManager.SaveViewState returns null, so nothing is persisted for this
        /// instance. Every property setter clears it.
        /// </summary>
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
        /// StateBag(false) makes the keys case-sensitive, so "ClassName" and "classname" are
        /// separate entries.
        /// </summary>
        private StateBag ViewState
        {
            get
            {
                // Check to see of the view state bag has been instantiated.
                if (viewStateValue == null)
                {
                    // Instantiate a new instance of viewState.
                    viewStateValue = new StateBag(false);

                    // If tracking has already begun, the new state bag has to start tracking as well
                    // so that the state is kept in sync.
                    // Note that  we are casting the object as an IStateManager before calling TrackViewState
                    if (isTrackingViewStateValue) ((IStateManager)viewStateValue).TrackViewState();
                }
                return viewStateValue;
            }
        }


        // Define IStateManager Interface methods
        void IStateManager.LoadViewState(object savedState)
        {
            LoadViewState(savedState);
        }

        object IStateManager.SaveViewState()
        {
            // Null signals that there is nothing to persist when the instance still holds its
            // defaults. Otherwise the one-element array from SaveViewState is returned.
            return (Defaults) ? null

               : this.SaveViewState();

        }

        /// <summary>
        /// If the bag already exists it starts tracking now. If not, the ViewState getter turns
        /// tracking on when it creates the bag.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            this.isTrackingViewStateValue = true;
            if (viewStateValue != null)
                ((IStateManager)viewStateValue).TrackViewState();
        }

        /// <summary>
        /// Expects the one-element array built by SaveViewState. Element 0 is the bag's own saved
        /// state.
        /// </summary>
        internal void LoadViewState(object savedState)
        {
            object[] state = (object[])savedState;
            // A default item saves null (see IStateManager.SaveViewState).
            if (state != null)
                ((IStateManager)ViewState).LoadViewState(state[0]);
        }

        /// <summary>
        /// Wrapping the bag state in an array keeps the same shape that LoadViewState unpacks.
        /// Element 0 is null when no property was ever touched.
        /// </summary>
        internal object SaveViewState()
        {
            return new object[] 
            {
                (viewStateValue != null) ? ((IStateManager)viewStateValue).SaveViewState() : null
            };
        }

        /// <summary>
        /// Marks every entry dirty so that values set before tracking began are saved as well.
        /// </summary>
        internal void SetDirty()
        {
            viewStateValue.SetDirty(true);
        }

        #endregion
    }
}
