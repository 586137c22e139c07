/*
 * Holds one editor toolbar set: a new-line flag, image, name and tooltip settings, and a
 * ToolBarItemCollection, with its own ASP.NET view-state handling through IStateManager. Scalar
 * properties live in a StateBag that is created on first access, while the items live in a
 * separate collection. SaveViewState packs both into a two-element array, which LoadViewState
 * unpacks in the same order. Once TrackViewState runs, the bag and the collection are told to
 * track, including ones created later. The internal Defaults flag makes the interface save return
 * null, and most property setters clear it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.Design;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.Serialization;

namespace Daltevo {
	/// <summary>
	/// Represents a toolbarset inside the editor
	/// </summary>
	[DataContract( Name = "toolBarSet", Namespace = "" )]
    [KnownType( typeof( ToolBarItem ) )]
    public class ToolBarSet : IStateManager {
        #region Private Fields

        /// <summary>
        /// While true, IStateManager.SaveViewState saves nothing. It is set through Defaults and
        /// cleared by the setters of BreakInNewLine, LeftBorderImage, OptionsImage and
        /// OptionsToolTip.
        /// </summary>
        private bool defaultValue;
        /// <summary>
        /// Set when TrackViewState runs; no code here clears it.
        /// </summary>
        private bool isTrackingViewStateValue;
        /// <summary>
        /// Stays null when the constructor received null, until Items creates the collection.
        /// </summary>
        private ToolBarItemCollection itemsValue;
        /// <summary>
        /// Backing field for ViewState; it stays null until a property is first read or written.
        /// </summary>
        private StateBag viewStateValue;
        #endregion Private Fields
        #region Public Constructors

        /// <summary>
        /// Constructor for the server control's designer.
        /// </summary>
        public ToolBarSet()
            : this(false, null) {
        }

        /// <summary>
        /// public constructor for creating a toolBarSet with specified items
        /// </summary>
        /// <param name="newLine">whether or not to put the toolBarSet in a new line</param>
        /// <param name="tbic">toolBarItemCollection for the set</param>
        public ToolBarSet(bool newLine, ToolBarItemCollection tbic) {
            // Setting BreakInNewLine here also clears defaultValue, so a new set starts with
            // Defaults false. The value is stored before tracking begins, so the StateBag does not
            // mark it dirty.
            this.BreakInNewLine = newLine;
            this.itemsValue = tbic;
        }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// If true, will put the toolBarset in a new line.
        /// </summary>
        [
        IgnoreDataMember,
        Bindable( false ),
        Category( "Behavior" ),
        DefaultValue( false ),
        Description( "if true, puts the toolBar in a newline" ),
        NotifyParentProperty( true )
        ]
        public bool BreakInNewLine {
            get {
                object b = this.ViewState["BreakInNewLine"];
                return ((b == null) ? false : (bool)b);
            }
            set {
                // Each such setter clears defaultValue, so that the set is saved once any of these
                // properties changes.
                this.defaultValue = false;
                this.ViewState["BreakInNewLine"] = value;
            }
        }

        /// <summary>
        /// Items for the toolBarSet.
        /// </summary>
        [
        Category( "Behavior" ),
        Description( "A collection of ToolBarItem's " ),
        PersistenceMode( PersistenceMode.InnerProperty ),
        DataMember( Name = "items", Order = 2 )
        ]
        [Editor( typeof( ToolBarItemEditor ), typeof( UITypeEditor ) ), DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
        public ToolBarItemCollection Items {
            get {
                // The collection is created on first read. While tracking, TrackViewState is
                // called on it at every read, so a collection created after tracking began still
                // tracks.
                if( this.itemsValue == null ) {
                    this.itemsValue = new ToolBarItemCollection();
                }

                if( this.isTrackingViewStateValue ) {
                    ((IStateManager)this.itemsValue).TrackViewState();
                }

                return this.itemsValue;
            }
        }

        /// <summary>
        /// Default Image used as left border.
        /// </summary>
        [
        DataMember( Name = "leftBorderImage", Order = 0 ),
        DefaultValue( "" ),
        NotifyParentProperty( true ),
        Editor( typeof( ImageUrlEditor ), typeof( UITypeEditor ) )
        ]
        public string LeftBorderImage {
            get {
                if( this.ViewState["LeftBorderImage"] != null ) {
                    return ((string)this.ViewState["LeftBorderImage"]);
                }

                return (string.Empty);
            }
            set {
                this.defaultValue = false;
                this.ViewState["LeftBorderImage"] = value;
            }
        }

        /// <summary>
        /// Default Image used as toolBarOptions.
        /// </summary>
        [
        DataMember( Name = "optionsImage", Order = 1 ),
        DefaultValue( "toolBarset-options.gif" ),
        NotifyParentProperty( true ),
        Editor( typeof( ImageUrlEditor ), typeof( UITypeEditor ) )
        ]
        public string OptionsImage {
            get {
                if( this.ViewState["OptionsImage"] != null ) {
                    return ((string)this.ViewState["OptionsImage"]);
                }

                // This fallback matches the DefaultValue attribute above, so the two must change
                // together.
                return ("toolBarset-options.gif");
            }
            set {
                this.defaultValue = false;
                this.ViewState["OptionsImage"] = value;
            }
        }

        /// <summary>
        /// Name for the toolbarsetOptions. used in Show/Hide toolbarset Javascript Function.
        /// </summary>
        [
        NotifyParentProperty( true ),
        DefaultValue( "" ),
        DataMember( Name = "optionsName", Order = 2 )
        ]
        public string OptionsName {
            get {
                return ((string)(this.ViewState["OptionsName"] ?? string.Empty));
            }
            set {
                // Unlike the other setters, this one leaves defaultValue unchanged, so on a set
                // marked Defaults a change to OptionsName alone is not saved.
                this.ViewState["OptionsName"] = value;
            }
        }

        /// <summary>
        /// ToolTip applied to the toolBarset child img tag.
        /// </summary>
        [
        DataMember( Name = "optionsTitle" ),
        DefaultValue( "" ),
        NotifyParentProperty( true )
        ]
        public string OptionsToolTip {
            get {
                object s = this.ViewState["OptionsToolTip"];
                if( s != null ) {
                    // Any stored object is returned through ToString rather than by a cast.
                    return (s.ToString());
                }

                return (string.Empty);
            }
            set {
                this.defaultValue = false;
                this.ViewState["OptionsToolTip"] = value;
            }
        }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// When true, the interface's SaveViewState returns null instead of the saved array.
        /// </summary>
        internal bool Defaults {
            get {
                return this.defaultValue;
            }
            set {
                this.defaultValue = value;
            }
        }

        bool IStateManager.IsTrackingViewState {
            get {
                return (this.isTrackingViewStateValue);
            }
        }

        #endregion Internal Properties

        #region Private Properties

        private StateBag ViewState {
            get {
                if( this.viewStateValue == null ) {
                    // The bag is case-sensitive (ignoreCase is false), so key spelling must match
                    // exactly. If tracking has already started, the new bag tracks at once, so
                    // later changes are recorded as dirty.
                    this.viewStateValue = new StateBag(false);
                    if( this.isTrackingViewStateValue ) {
                        ((IStateManager)this.viewStateValue).TrackViewState();
                    }
                }

                return (this.viewStateValue);
            }
        }

        #endregion Private Properties

        #region Private Methods

        void IStateManager.LoadViewState(object savedState) {
            // A null saved state, as produced while Defaults was true, leaves everything
            // unchanged.
            this.LoadViewState(savedState);
        }

        object IStateManager.SaveViewState() {
            // While Defaults is true nothing is saved, even if the bag or the items hold dirty
            // values.
            if( this.Defaults ) {
                return null;
            }

            return (this.SaveViewState());
        }

        void IStateManager.TrackViewState() {
            // Tracking is forwarded only to the bag and collection that already exist; ones
            // created later pick it up in ViewState and Items.
            this.isTrackingViewStateValue = true;
            if( this.viewStateValue != null ) {
                ((IStateManager)this.viewStateValue).TrackViewState();
            }

            if( this.itemsValue != null ) {
                ((IStateManager)this.itemsValue).TrackViewState();
            }
        }

        #endregion Private Methods

        #region Internal Methods

        internal void LoadViewState(object savedState) {
            // The state must be the two-element array from SaveViewState, with slot 0 for the bag
            // and slot 1 for the items. Reading through ViewState and Items creates either part if
            // needed.
            object[] myState = (object[])savedState;
            if( myState != null ) {
                ((IStateManager)this.ViewState).LoadViewState(myState[0]);
                ((IStateManager)this.Items).LoadViewState(myState[1]);
            }
        }

        internal object SaveViewState() {
            // A slot is null when that part was never created.
            return new object[]{ this.viewStateValue != null ? ((IStateManager)this.viewStateValue).SaveViewState() : null, 
                this.itemsValue != null ? ((IStateManager)this.itemsValue).SaveViewState() : null
            };
        }

        /// <summary>
        /// Marks every entry in the bag dirty, including values set before tracking began, and
        /// calls SetDirty on the items, so the next save includes them.
        /// </summary>
        internal void SetDirty() {
            if( this.viewStateValue != null ) {
                this.viewStateValue.SetDirty(true);
            }

            if( this.itemsValue != null ) {
                this.itemsValue.SetDirty();
            }
        }
        #endregion Internal Methods
    }
}
