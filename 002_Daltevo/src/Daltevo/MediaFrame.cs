/*
 * Server control that renders a div for a media viewer and passes its whole configuration to the
 * client-side class Daltevo.MediaFrame through ASP.NET AJAX script descriptors. Almost every
 * setting is kept in ViewState, and its getter supplies the default. The MediaItems and Thumbnails
 * collections keep their own state in extra slots of the array built by SaveViewState. In Static
 * display, CreateChildControls adds an optional popper icon and an embedded UpdatePanelProgress;
 * in other modes it adds the skin's MediaFrame.html template, with "controlID" replaced by
 * ClassName. On a normal request, OnPreRender registers the control with the ScriptManager and
 * Render registers the descriptors. On a callback, OnLoad fills _webResponseData, Render and
 * OnPreRender skip the script work, and OnUnload writes the reply.
 */
using System;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml.Serialization;
using System.Web;

namespace Daltevo
{
    #region [ Namespace ]
    /// <summary>
    /// Ajax enabled control that allows you to quickly setup
    /// a complete navigation control from a list of item
    /// values and images.
    /// </summary>
    [DefaultPropertyAttribute("TargetControlImageUrl"),
    ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.mediaframe.bmp"),
    ToolboxData("<{0}:MediaFrame runat=\"server\"></{0}:MediaFrame>"),
    Designer(typeof(MediaFrameDesigner))
    ]
    #endregion
    #region [ Class ]

    public class MediaFrame : DataBoundControlBase
    {
        #region [ Events ]

        /// <summary>
        /// Uses explicit add and remove accessors, so handlers are stored in the private delegate
        /// _colorSelectionChanged. OnColorSelectionChanged reads that delegate to raise the event.
        /// </summary>
        public event ColorSelectionEventHandler ColorSelectionChanged
        {
            add
            {
                _colorSelectionChanged += value;
            }
            remove
            {
                _colorSelectionChanged -= value;
            }
        }

        #endregion

        #region [ Fields ]

        /// <summary>
        /// Set from Page.ClientScript in OnLoad, and in CreateChildControls if still null.
        /// GetScriptReferences needs it for GetWebResourceUrl and returns null while it is unset.
        /// </summary>
        private ClientScriptManager cs;

        /// <summary>
        /// Created on first read of EmbeddedUpdatePanelProgress. It becomes a child control only
        /// when CreateUpdatePanelProgress adds it, which happens in Static display when
        /// UpdatePanelProgressId is empty.
        /// </summary>
        private UpdatePanelProgress _embeddedUpdatePanelProgress;

        /// <summary>
        /// Created on first read of MediaItems. SaveViewState stores its state in slot 1, or null
        /// if it was never created.
        /// </summary>
        private MediaFrameCollection _mediaItems;

        /// <summary>
        /// Set only by MediaFramePopper, so it stays null outside Static display, when
        /// TargetControl is set, or when ManuallyInitialize is true. SetTargetControlDescriptor
        /// uses its ClientID only when TargetControl is empty.
        /// </summary>
        private System.Web.UI.WebControls.Image _popperImage;

        /// <summary>
        /// Created on first read of Thumbnails. SaveViewState stores its state in slot 2, or null
        /// if it was never created.
        /// </summary>
        private MediaFrameThumbnailCollection _thumbnails;

        /// <summary>
        /// Backing delegate for the ColorSelectionChanged event. It stays null until a handler is
        /// added, and OnColorSelectionChanged checks for that.
        /// </summary>
        private ColorSelectionEventHandler _colorSelectionChanged;

        private string[] _commonCssImageList = new string[] {
    "tristatebutton80x33.gif",
    "tristatebutton110x33.gif",
    "tristatebutton200x33.gif",
    "tristateclosebutton16x48.gif"};

        /// <summary>
        /// Returned unchanged by the CssKey override for the base class.
        /// </summary>
        private string _cssKey = "Daltevo.MediaFrame";

        /// <summary>
        /// Composite format with one placeholder, returned unchanged by the KeyFormat override for
        /// the base class.
        /// </summary>
        private string _keyFormat = "MediaFrame_{0}";

        /// <summary>
        /// Resource name pattern where {0} is the selected skin and {1} is a file name. Formatting
        /// it with a skin and "404.gif" gives
        /// "Daltevo.Resources.Skins.&lt;skin&gt;.Images.MediaFrame.404.gif". RootImageSkinFolder
        /// hands this pattern out, sending it through the helper first for custom skins.
        /// </summary>
        private string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.MediaFrame.{1}";

        /// <summary>
        /// Skin-level pattern with the same two placeholders, handed out by RootSkinFolder.
        /// </summary>
        private string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";

        /// <summary>
        /// Template pattern. Formatting it with the skin and "MediaFrame.html" names the markup
        /// loaded by CreateChildControls and by OnMediaFrameRequest.
        /// </summary>
        private string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";

        /// <summary>
        /// Returned unchanged by the StyleSheetName override.
        /// </summary>
        private string _styleSheetName = "Css.mediaframe.css";

        /// <summary>
        /// Held in a plain field rather than ViewState, so a value set in code lasts for the
        /// current request only. The getter also turns Color.Empty back into Black.
        /// </summary>
        private Color _updateProgressBackgroundColor = Color.Black;

        /// <summary>
        /// Also held in a plain field, not ViewState, so it does not survive a postback unless it
        /// is set again on each request.
        /// </summary>
        private int _updateProgressTransparency = 20;

        /// <summary>
        /// Reply body for a callback. OnMediaFrameRequest fills it during OnLoad and OnUnload
        /// writes it. It stays empty when the callback argument is not "MediaFrameRequest".
        /// </summary>
        private string _webResponseData = string.Empty;

        #endregion

        #region [ CTor. ]

        /// <summary>
        /// No setup is done here. Each property getter supplies its default when its ViewState key
        /// is absent.
        /// </summary>
        public MediaFrame()
        { }

        #endregion

        #region [ Properties ]

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool AllowNavigation
        {
            get
            {
                // ViewState holds a key only after the setter has run. Until then the getter
                // returns true without storing anything, so defaults add nothing to the saved
                // state.
                if (ViewState["AllowNavigation"] != null)
                {
                    return (bool)ViewState["AllowNavigation"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["AllowNavigation"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool AllowPaging
        {
            get
            {
                // Same pattern as AllowNavigation: true unless a value has been stored. The value
                // goes to the client as "allowPaging".
                if (ViewState["AllowPaging"] != null)
                {
                    return (bool)ViewState["AllowPaging"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["AllowPaging"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool AllowSlideShow
        {
            get
            {
                // True unless a value has been stored. The value goes to the client as
                // "allowSlideShow".
                if (ViewState["AllowSlideShow"] != null)
                {
                    return (bool)ViewState["AllowSlideShow"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["AllowSlideShow"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(false),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool AutoStartSlideShow
        {
            get
            {
                // The null-coalescing form does the same as the if/else getters. An absent key
                // reads as false.
                return (bool)(ViewState["AutoStartSlideShow"] ?? false);
            }
            set
            {
                ViewState["AutoStartSlideShow"] = value;
            }
        }

        [Category("Appearance"),
        DefaultValue(CssFloatStyle.Left),
        Description("Float from left to right ? Or right to left."),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public CssFloatStyle CssFloat
        {
            get
            {
                // Returns Left until a value is stored. The value is only kept here, because
                // AddAttributesToRender does not read it.
                if (ViewState["CssFloat"] != null)
                {
                    return (CssFloatStyle)ViewState["CssFloat"];
                }
                else
                {
                    return CssFloatStyle.Left;
                }
            }
            set
            {
                ViewState["CssFloat"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(Position.ModalPopup),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public Position Display
        {
            get
            {
                // ModalPopup is the default. Only Static changes server-side rendering: it
                // switches CreateChildControls to the popper branch, adds inline display in
                // AddAttributesToRender, and turns RenderSharedStyles off.
                if (ViewState["Display"] != null)
                {
                    return (Position)ViewState["Display"];
                }
                else
                {
                    return Position.ModalPopup;
                }
            }
            set
            {
                ViewState["Display"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool DisplayHeader
        {
            get
            {
                // True unless a value has been stored. The value goes to the client as
                // "displayHeader".
                if (ViewState["DisplayHeader"] != null)
                {
                    return (bool)ViewState["DisplayHeader"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["DisplayHeader"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool DisplayLoadingStatus
        {
            get
            {
                // True unless a value has been stored. The value goes to the client as
                // "displayLoadingStatus".
                if (ViewState["DisplayLoadingStatus"] != null)
                {
                    return (bool)ViewState["DisplayLoadingStatus"];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                ViewState["DisplayLoadingStatus"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(0),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public int DragSpeed
        {
            get
            {
                // Defaults to 0 and goes to the client unchanged as "dragSpeed". The server
                // applies no range check.
                return (int)(ViewState["DragSpeed"] ?? 0);
            }
            set
            {
                ViewState["DragSpeed"] = value;
            }
        }

        [NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.InnerProperty),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public UpdatePanelProgress EmbeddedUpdatePanelProgress
        {
            get
            {
                // There is no setter. Markup given as an inner property therefore fills this
                // single lazily created instance instead of replacing it.
                if (_embeddedUpdatePanelProgress == null)
                {
                    _embeddedUpdatePanelProgress = new UpdatePanelProgress();
                }

                return _embeddedUpdatePanelProgress;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool EnableEffects
        {
            get
            {
                // An absent key reads as true. The value goes to the client as "enableEffects".
                return (bool)(ViewState["EnableEffects"] ?? true);
            }
            set
            {
                ViewState["EnableEffects"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(typeof(Unit), "30px"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public Unit FloatingNavigatorHeight
        {
            get
            {
                // Defaults to 30 pixels. SetFloatingNavigatorHeightDescriptor sends
                // Unit.ToString(), which gives "30px" for the default.
                return (Unit)(ViewState["FloatingNavigatorHeight"] ?? new Unit(30, UnitType.Pixel));
            }
            set
            {
                ViewState["FloatingNavigatorHeight"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(MediaItemOverflow.AllowDrag),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public MediaItemOverflow LargeMediaItem
        {
            get
            {
                // Defaults to AllowDrag. The enum value goes to the client as "largeMediaItem".
                return (MediaItemOverflow)(ViewState["LargeMediaItem"] ?? MediaItemOverflow.AllowDrag);
            }
            set
            {
                ViewState["LargeMediaItem"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        Editor("System.Web.UI.Design.UrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string LoadFailureMediaUrl
        {
            get
            {
                // Empty by default. In that case SetLoadFailureMediaUrlDescriptor falls back to
                // the skin's 404.gif. A non-empty value is sent as given, without
                // ResolveClientUrl.
                return (string)(ViewState["LoadFailureMediaUrl"] ?? string.Empty);
            }
            set
            {
                ViewState["LoadFailureMediaUrl"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue("Failed to load ..."),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string LoadFailureMessage
        {
            get
            {
                // When nothing is stored, GetLocalizedText supplies the text for the key
                // "LoadFailure". The DefaultValue attribute only informs the designer.
                return (string)(ViewState["LoadFailureMessage"] ?? GetLocalizedText("LoadFailure"));
            }
            set
            {
                ViewState["LoadFailureMessage"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string LoadingMessage
        {
            get
            {
                // Empty by default, and SetLoadingMessageDescriptor omits the "loadingMessage"
                // property when it is empty.
                return (string)(ViewState["LoadingMessage"] ?? string.Empty);
            }
            set
            {
                ViewState["LoadingMessage"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(false),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public bool ManuallyInitialize
        {
            get
            {
                // False unless true was stored. CreateChildControls stores true in Static display
                // when Thumbnails has entries, and that stops MediaFramePopper from creating the
                // popper icon.
                return ViewState["ManuallyInitialize"] != null && (bool)ViewState["ManuallyInitialize"];
            }
            set
            {
                ViewState["ManuallyInitialize"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(MediaType.Images),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public MediaType MediaDisplayMode
        {
            get
            {
                // Defaults to Images. The enum value goes to the client as "mediaDisplayMode".
                if (ViewState["MediaDisplayMode"] != null)
                {
                    return (MediaType)ViewState["MediaDisplayMode"];
                }
                else
                {
                    return MediaType.Images;
                }
            }
            set
            {
                ViewState["MediaDisplayMode"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue("Loading Media frame ..."),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string MediaFrameLoadingMessage
        {
            get
            {
                if (ViewState["MediaFrameLoadingMessage"] != null)
                {
                    // A stored value is read through ToString. Otherwise GetLocalizedText supplies
                    // the text for "LoadingMessage". GetAsyncEvents sends this text with the
                    // callback handler.
                    return ViewState["MediaFrameLoadingMessage"].ToString();
                }
                else
                {
                    return GetLocalizedText("LoadingMessage");
                }
            }
            set
            {
                ViewState["MediaFrameLoadingMessage"] = value;
            }
        }

        [Category("Behavior"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("A collection of MediaItems "),
        Editor("Daltevo.MediaFrameCollectionEditor", typeof(System.Drawing.Design.UITypeEditor)),
        PersistenceMode(PersistenceMode.InnerProperty),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public MediaFrameCollection MediaItems
        {
            get
            {
                // Created on first access. When tracking has started, TrackViewState is called on
                // every read, so a collection created after TrackViewState ran still begins
                // tracking and its changes reach SaveViewState.
                if (_mediaItems == null)
                {
                    _mediaItems = new MediaFrameCollection();
                }

                if (base.IsTrackingViewState)
                {
                    ((IStateManager)_mediaItems).TrackViewState();
                }
                return _mediaItems;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string MediaItemTitleField
        {
            get
            {
                // Names the data field read for each item's Title, but only when MediaItemUrlField
                // is also set. Otherwise PerformDataBinding ignores it.
                return (string)(ViewState["MediaItemTitleField"] ?? string.Empty);
            }
            set
            {
                ViewState["MediaItemTitleField"] = value;

                // Before the control is initialized the change is only stored. Afterwards
                // OnDataPropertyChanged tells the data-bound base class that a binding field
                // changed.
                if (base.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }

        [NotifyParentProperty(true),
        DefaultValue("{0}"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string MediaItemTitleFieldFormatString
        {
            get
            {
                // Applied to the title in both binding paths. For example, "Photo: {0}" with the
                // title "Lake" gives "Photo: Lake". The default "{0}" leaves the value as it is.
                return (string)(ViewState["MediaItemTitleFieldFormatString"] ?? "{0}");
            }
            set
            {
                ViewState["MediaItemTitleFieldFormatString"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string MediaItemUrlField
        {
            get
            {
                // A non-empty value switches PerformDataBinding to field-driven item creation:
                // every record then yields a MediaItem built from this field.
                return (string)(ViewState["MediaItemUrlField"] ?? string.Empty);
            }
            set
            {
                ViewState["MediaItemUrlField"] = value;

                // Same rule as the other field-name setters: OnDataPropertyChanged is called only
                // once base.Initialized is true.
                if (base.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }

        [NotifyParentProperty(true),
        DefaultValue("{0}"),
        RefreshProperties(RefreshProperties.Repaint)]
        public string MediaItemUrlFieldFormatString
        {
            get
            {
                // Applied to the URL. For example, "~/media/{0}" with "a.jpg" gives
                // "~/media/a.jpg". In the name-matching binding path it goes through
                // string.Format, and in the field path through DataBinder.
                return (string)(ViewState["MediaItemUrlFieldFormatString"] ?? "{0}");
            }
            set
            {
                ViewState["MediaItemUrlFieldFormatString"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string MediaItemValueField
        {
            get
            {
                // Read without a format string. It is used only together with MediaItemUrlField.
                return (string)(ViewState["MediaItemValueField"] ?? string.Empty);
            }
            set
            {
                ViewState["MediaItemValueField"] = value;

                // Changing a binding field after initialization notifies the base class through
                // OnDataPropertyChanged.
                if (base.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(300),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public int MinFrameHeight
        {
            get
            {
                // Defaults to 300. Sent to the client as "minFrameHeight" with no server-side
                // check.
                return (int)(ViewState["MinFrameHeight"] ?? 300);
            }
            set
            {
                ViewState["MinFrameHeight"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(300),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public int MinFrameWidth
        {
            get
            {
                // Defaults to 300. Sent to the client as "minFrameWidth".
                return (int)(ViewState["MinFrameWidth"] ?? 300);
            }
            set
            {
                ViewState["MinFrameWidth"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue("More"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string MoreButtonTitle
        {
            get
            {
                // A stored value is read through ToString. Otherwise GetLocalizedText supplies the
                // text for "MoreButtonTitle"; the "More" in DefaultValue is only a designer hint.
                if (ViewState["MoreButtonTitle"] != null)
                {
                    return ViewState["MoreButtonTitle"].ToString();
                }
                else
                {
                    return GetLocalizedText("MoreButtonTitle");
                }
            }
            set
            {
                ViewState["MoreButtonTitle"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientBeginWebRequest
        {
            get
            {
                // Holds script text for a client handler. SetClientSideEventsDescriptor registers
                // it as "beginWebRequest" only when it is non-empty.
                if (ViewState["OnClientBeginWebRequest"] != null)
                {
                    return (string)ViewState["OnClientBeginWebRequest"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientBeginWebRequest"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientEndWebRequest
        {
            get
            {
                // Registered on the client as "endWebRequest" when non-empty.
                if (ViewState["OnClientEndWebRequest"] != null)
                {
                    return (string)ViewState["OnClientEndWebRequest"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientEndWebRequest"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientFirstButtonClicked
        {
            get
            {
                // Registered as "firstButton" when non-empty.
                if (ViewState["OnClientFirstButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientFirstButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientFirstButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientHideLoadingStatus
        {
            get
            {
                // Registered as "onHideLoadingStatus" when non-empty.
                if (ViewState["OnClientHideLoadingStatus"] != null)
                {
                    return (string)ViewState["OnClientHideLoadingStatus"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientHideLoadingStatus"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientLastButtonClicked
        {
            get
            {
                // Registered as "lastButton" when non-empty.
                if (ViewState["OnClientLastButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientLastButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientLastButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientMediaElementClicked
        {
            get
            {
                // Registered as "mediaElementClicked" when non-empty.
                if (ViewState["OnClientMediaElementClicked"] != null)
                {
                    return (string)ViewState["OnClientMediaElementClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientMediaElementClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientMediaElementLoaded
        {
            get
            {
                // Registered as "mediaElementLoaded" when non-empty.
                if (ViewState["OnClientMediaElementLoaded"] != null)
                {
                    return (string)ViewState["OnClientMediaElementLoaded"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientMediaElementLoaded"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientMediaElementOnLoadError
        {
            get
            {
                // Registered as "mediaElementOnLoadError" when non-empty.
                if (ViewState["OnClientMediaElementOnLoadError"] != null)
                {
                    return (string)ViewState["OnClientMediaElementOnLoadError"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientMediaElementOnLoadError"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientMediaItemDisplay
        {
            get
            {
                // Registered as "onMediaItemDisplay" when non-empty.
                if (ViewState["OnClientMediaItemDisplay"] != null)
                {
                    return (string)ViewState["OnClientMediaItemDisplay"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientMediaItemDisplay"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientMediaItemShow
        {
            get
            {
                // This value is kept in ViewState, but SetClientSideEventsDescriptor has no entry
                // for it, so it is never added to the descriptor's events.
                if (ViewState["OnClientMediaItemShow"] != null)
                {
                    return (string)ViewState["OnClientMediaItemShow"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientMediaItemShow"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientNextButtonClicked
        {
            get
            {
                // Registered as "nextButton" when non-empty.
                if (ViewState["OnClientNextButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientNextButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientNextButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientPagerButtonClicked
        {
            get
            {
                // Registered as "pagerButton" when non-empty.
                if (ViewState["OnClientPagerButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientPagerButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientPagerButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientPauseButtonClicked
        {
            get
            {
                // Registered as "pauseButton" when non-empty.
                if (ViewState["OnClientPauseButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientPauseButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientPauseButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientPreload
        {
            get
            {
                // Registered as "mediaPreload" when non-empty.
                if (ViewState["OnClientPreload"] != null)
                {
                    return (string)ViewState["OnClientPreload"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientPreload"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientPreloadOnError
        {
            get
            {
                // Registered as "mediaPreloadOnError" when non-empty.
                if (ViewState["OnClientPreloadOnError"] != null)
                {
                    return (string)ViewState["OnClientPreloadOnError"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientPreloadOnError"] = value;
            }
        }

        [Category("ClientSide Events"),
        DefaultValue(""),
        NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientPreviousButtonClicked
        {
            get
            {
                // Registered as "previousButton" when non-empty.
                if (ViewState["OnClientPreviousButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientPreviousButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientPreviousButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientRepositionLoadingStatus
        {
            get
            {
                // Registered as "onRepositionLoadingStatus" when non-empty.
                if (ViewState["OnClientRepositionLoadingStatus"] != null)
                {
                    return (string)ViewState["OnClientRepositionLoadingStatus"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientRepositionLoadingStatus"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientShowLoadingStatus
        {
            get
            {
                // Registered as "onShowLoadingStatus" when non-empty.
                if (ViewState["OnClientShowLoadingStatus"] != null)
                {
                    return (string)ViewState["OnClientShowLoadingStatus"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientShowLoadingStatus"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientSlideShowButtonClicked
        {
            get
            {
                // Registered as "slideShowButton" when non-empty.
                if (ViewState["OnClientSlideShowButtonClicked"] != null)
                {
                    return (string)ViewState["OnClientSlideShowButtonClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {

                ViewState["OnClientSlideShowButtonClicked"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientTargetControlAction
        {
            get
            {
                // Registered as "targetControlClick" when non-empty, whatever event
                // TargetControlActivationOn selects.
                if (ViewState["OnClientTargetControlAction"] != null)
                {
                    return (string)ViewState["OnClientTargetControlAction"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientTargetControlAction"] = value;
            }
        }

        [Category("ClientSide Events"),
        NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientThumbnailClicked
        {
            get
            {
                // Registered as "thumbnailItemClick" when non-empty.
                if (ViewState["OnClientThumbnailClicked"] != null)
                {
                    return (string)ViewState["OnClientThumbnailClicked"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnClientThumbnailClicked"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(3),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public int PageSize
        {
            get
            {
                // Defaults to 3. Sent to the client as "pageSize" without a range check.
                if (ViewState["PageSize"] != null)
                {
                    return (int)ViewState["PageSize"];
                }
                else
                {
                    return 3;
                }
            }
            set
            {
                ViewState["PageSize"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(false)
        ]
        public bool PreloadAll
        {
            get
            {
                // False unless true was stored. Sent to the client as "preloadAll".
                return ViewState["PreloadAll"] != null && (bool)ViewState["PreloadAll"];
            }
            set
            {
                ViewState["PreloadAll"] = value;
            }
        }

        [DefaultValue(true), Browsable(false)]
        public virtual bool RegisterCSS
        {
            get
            {
                // True unless stored otherwise. OnPreRender calls InitializeCSSRegistration only
                // while this is true.
                return (bool)(ViewState["RegisterCSS"] ?? true);
            }
            set
            {
                ViewState["RegisterCSS"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(typeof(Color), ""),
        Description("The shaded shadow cast when showing the editors dialog window"),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        [Category("Appearance"),
        TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        public Color ShaderColor
        {
            get
            {
                // Color.Empty is the default. It makes SetShaderColorDescriptor leave out
                // "shaderColor", so the client keeps its own default.
                if (ViewState["ShaderColor"] != null)
                {
                    return (Color)ViewState["ShaderColor"];
                }
                else
                {
                    return Color.Empty;
                }
            }
            set
            {
                ViewState["ShaderColor"] = value;
            }
        }

        [Category("Appearance"),
        Description("The shaded shadow's opacity cast when showing the editors dialog window"),
        NotifyParentProperty(true),
        DefaultValue(90),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public int ShaderOpacity
        {
            get
            {
                if (ViewState["ShaderOpacity"] != null)
                {
                    // Defaults to 90. Sent to the client as "shaderOpacity" without clamping.
                    return (int)ViewState["ShaderOpacity"];
                }
                else
                {
                    return 90;
                }
            }
            set
            {
                ViewState["ShaderOpacity"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(true),
        RefreshProperties(RefreshProperties.Repaint)]
        public bool SlideEffectHorizontal
        {
            get
            {
                // True unless false was stored. Sent to the client as "slideEffectHorizontal".
                return (bool)(ViewState["SlideEffectHorizontal"] ?? true);
            }
            set
            {
                ViewState["SlideEffectHorizontal"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(5000),
        RefreshProperties(RefreshProperties.Repaint)]
        public int SlideShowInterval
        {
            get
            {
                // Defaults to 5000. Sent to the client unchanged as "slideShowInterval".
                return (int)(ViewState["SlideShowInterval"] ?? (int)5000);
            }
            set
            {
                ViewState["SlideShowInterval"] = value;
            }
        }

        [Category("Behavior"),
        NotifyParentProperty(true),
        DefaultValue(""),
        TypeConverter(typeof(AssociatedHyperLinkConverter)),
        Description("Target Control"),
        RefreshProperties(RefreshProperties.Repaint),
        Themeable(false),
        IDReferenceProperty()
        ]
        public string TargetControl
        {
            get
            {
                if (ViewState["TargetControl"] != null)
                {
                    // Holds the ID of another control, which Helper.GetTargetClientId maps to a
                    // client ID. While it is empty, MediaFramePopper may create the popper icon to
                    // act as the target.
                    return (string)ViewState["TargetControl"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["TargetControl"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(ClientEventType.click),
        RefreshProperties(RefreshProperties.Repaint)]
        public ClientEventType TargetControlActivationOn
        {
            get
            {
                if (ViewState["TargetControlActivationOn"] != null)
                {
                    // Click is the default. SetTargetControlEventNameDescriptor sends the enum
                    // name as a string, for example "click", not its numeric value.
                    return (ClientEventType)ViewState["TargetControlActivationOn"];
                }
                else
                {
                    return ClientEventType.click;
                }
            }
            set
            {
                ViewState["TargetControlActivationOn"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string TargetControlImageUrl
        {
            get
            {
                if (ViewState["TargetControlImageUrl"] != null)
                {
                    // When set, ResolveClientUrl resolves it and it replaces the skin's
                    // mediaframe.gif as the popper icon. It has no effect when TargetControl is
                    // set.
                    return (string)ViewState["TargetControlImageUrl"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["TargetControlImageUrl"] = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string ThumbnailClientIdField
        {
            get
            {
                // PerformDataBinding builds thumbnails from fields only when both this field and
                // ThumbnailValueField are non-empty. A single one of them is ignored.
                return (string)(ViewState["ThumbnailClientIdField"] ?? string.Empty);
            }
            set
            {
                ViewState["ThumbnailClientIdField"] = value;

                if (base.Initialized)
                {
                    // Calls OnDataPropertyChanged only after initialization, like the other
                    // binding-field setters.
                    this.OnDataPropertyChanged();
                }
            }
        }

        [Category("Behavior"),
        NotifyParentProperty(true),
        Description("A collection of MediaItems "),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Editor("Daltevo.MediaFrameThumbnailCollectionEditor", typeof(System.Drawing.Design.UITypeEditor)),
        PersistenceMode(PersistenceMode.InnerProperty),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public MediaFrameThumbnailCollection Thumbnails
        {
            get
            {
                // Created on first access. As with MediaItems, tracking is switched on at every
                // read once the control tracks view state.
                if (_thumbnails == null)
                {
                    _thumbnails = new MediaFrameThumbnailCollection();
                }

                if (base.IsTrackingViewState)
                {
                    ((IStateManager)_thumbnails).TrackViewState();
                }
                return _thumbnails;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public string ThumbnailValueField
        {
            get
            {
                // Pairs with ThumbnailClientIdField, and both must be non-empty. The value is read
                // through DataBinder without a format.
                return (string)(ViewState["ThumbnailValueField"] ?? string.Empty);
            }
            set
            {
                ViewState["ThumbnailValueField"] = value;

                if (base.Initialized)
                {
                    this.OnDataPropertyChanged();
                }
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(""),
        RefreshProperties(RefreshProperties.Repaint)]
        public string UpdatePanelProgressId
        {
            get
            {
                // When set, MediaFramePopper creates no embedded progress control. This ID is sent
                // to the client as written, not mapped to a client ID.
                if (ViewState["UpdatePanelProgressId"] != null)
                {
                    return (string)ViewState["UpdatePanelProgressId"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["UpdatePanelProgressId"] = value;
            }
        }

        [NotifyParentProperty(true),
        RefreshProperties(RefreshProperties.Repaint),
        DefaultValue(typeof(Color), "black"),
        TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        public Color UpdateProgressBackgroundColor
        {
            get
            {
                // Reading turns Color.Empty into Black and stores that back, so this getter never
                // returns Empty.
                if (_updateProgressBackgroundColor == Color.Empty)
                {
                    _updateProgressBackgroundColor = Color.Black;
                }

                return _updateProgressBackgroundColor;
            }
            set
            {
                _updateProgressBackgroundColor = value;
            }
        }

        [NotifyParentProperty(true),
        DefaultValue(20),
        RefreshProperties(RefreshProperties.Repaint)]
        public int UpdateProgressTransparency
        {
            get
            {
                // Plain field value, 20 unless it was set during the current request.
                return _updateProgressTransparency;
            }
            set
            {
                _updateProgressTransparency = value;
            }
        }

        #endregion

        #region [ Protected And Internal Properties ]

        protected override string ClassName
        {
            get
            {
                // Uses CssClass when it is non-empty, otherwise ClientID, and always appends "
                // mediaframe". For example, ClientID "ctl00_mf1" with no CssClass gives "ctl00_mf1
                // mediaframe". This string replaces "controlID" in the template and is also sent
                // as "className" and as "&cc=" in the CSS query.
                string controlClientID = (CssClass != string.Empty) ? CssClass : this.ClientID;

                return controlClientID + " " + "mediaframe";
            }
        }

        protected override string CssKey
        {
            // Returns the field that holds "Daltevo.MediaFrame".
            get { return _cssKey; }
        }

        protected override string KeyFormat
        {
            // Returns the single-placeholder key pattern held in _keyFormat.
            get
            {
                return _keyFormat;
            }
        }

        protected override bool RenderSharedStyles
        {
            // Shared styles are rendered for every display mode except Static.
            get { return this.Display != Position.Static; }
        }

        protected override bool RenderTreeViewStyles
        {
            // This control never asks the base class for tree view styles.
            get { return false; }
        }

        protected override string RootImageSkinFolder
        {
            get
            {
                // Hands out the unformatted pattern. For a custom skin the pattern is first passed
                // through Helper.GetPhysicalPathByResourceNamespace. Callers format the result
                // with the skin and a file name in both cases.
                string rootImageSkinFolder = _rootImageSkinFolder;

                if (IsCustomSkin)
                {
                    rootImageSkinFolder = Helper.GetPhysicalPathByResourceNamespace(
                        rootImageSkinFolder, this);
                }

                return rootImageSkinFolder;
            }
        }

        protected override string RootSkinFolder
        {
            get
            {
                // Same handling as RootImageSkinFolder, applied to the skin-level pattern.
                string rootSkinFolder = _rootSkinFolder;

                if (IsCustomSkin)
                {
                    rootSkinFolder = Helper.GetPhysicalPathByResourceNamespace(
                        rootSkinFolder, this);
                }

                return rootSkinFolder;
            }
        }

        protected override string RootTemplateSkinFolder
        {
            get
            {
                // Same handling for the template pattern. CreateChildControls and
                // OnMediaFrameRequest format it with "MediaFrame.html".
                string rootTemplateSkinFolder = _rootTemplateSkinFolder;

                if (IsCustomSkin)
                {
                    rootTemplateSkinFolder = Helper.GetPhysicalPathByResourceNamespace(
                       rootTemplateSkinFolder, this);
                }

                return rootTemplateSkinFolder;
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            get
            {
                // Short style identifier "mf", handed to the base class.
                return "mf";
            }
        }

        protected override string StyleSheetName
        {
            get
            {
                // Returns "Css.mediaframe.css" from the field.
                return _styleSheetName;
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            // The control renders as a div, and AddAttributesToRender writes its attributes.
            get { return HtmlTextWriterTag.Div; }
        }

        
        
        #endregion

        #region [ Methods ]

        #region [ Private ]

        /// <summary>
        /// Prepares the embedded progress control and adds it to the container. Skin, custom skin
        /// folder and custom skin are copied from this control only while the progress control
        /// still has its own defaults (Classic, empty, "None"), so values set directly on the
        /// progress control win.
        /// </summary>
        private void CreateUpdatePanelProgress(Control container)
        {
            // Sets AttachToUpdatePanelEventHandlers to false on the embedded progress control
            // before it joins the tree.
            this.EmbeddedUpdatePanelProgress.AttachToUpdatePanelEventHandlers = false;

            if (Skin != SkinNames.Classic && this.EmbeddedUpdatePanelProgress.Skin == SkinNames.Classic)
            {
                this.EmbeddedUpdatePanelProgress.Skin = this.Skin;
            }

            if (!string.IsNullOrEmpty(this.CustomSkinFolder) && string.IsNullOrEmpty(this.EmbeddedUpdatePanelProgress.CustomSkinFolder))
            {
                this.EmbeddedUpdatePanelProgress.CustomSkinFolder = this.CustomSkinFolder;
            }

            if (this.CustomSkin != "None" && this.EmbeddedUpdatePanelProgress.CustomSkin == "None")
            {
                this.EmbeddedUpdatePanelProgress.CustomSkin = this.CustomSkin;
            }

            // If either control has an external stylesheet, the progress control does not register
            // its own CSS.
            if (!string.IsNullOrEmpty(this.ExternalStyleSheet) || !string.IsNullOrEmpty(this.EmbeddedUpdatePanelProgress.ExternalStyleSheet))
            {
                this.EmbeddedUpdatePanelProgress.RegisterCSS = false;
            }

            container.Controls.Add(this.EmbeddedUpdatePanelProgress);
        }

        private string ExtractPostbackData()
        {
            // Builds the form key from UniqueID. For example, "ctl00$mf1" gives
            // "ctl00$mf1$properties".
            string postbackArgValues = string.Format("{0}${1}", this.UniqueID, "properties");
            string spagPostBackPayload = this.Context.Request.Form[postbackArgValues];

            // A missing or empty form value comes back as string.Empty, so callers never receive
            // null.
            if (!string.IsNullOrEmpty(spagPostBackPayload))
            {
                return spagPostBackPayload;
            }

            return string.Empty;
        }

        /// <summary>
        /// Used only in Static display. It adds a 14x14 pointer icon when no TargetControl is set
        /// and ManuallyInitialize is false, then adds the embedded progress control when no
        /// external UpdatePanelProgressId is given.
        /// </summary>
        private void MediaFramePopper()
        {
            if (TargetControl == string.Empty && !ManuallyInitialize)
            {
                _popperImage = new System.Web.UI.WebControls.Image();

                _popperImage.ID = "icon";
                // Default icon: mediaframe.gif from the selected skin's MediaFrame image folder,
                // turned into a URL by Helper.GetBackgroundImageUrl.
                string imageUrl = Helper.GetBackgroundImageUrl(this, string.Format(this.RootImageSkinFolder, this.SelectedSkin, "mediaframe.gif"));

                if (TargetControlImageUrl != string.Empty)
                {
                    imageUrl = this.ResolveClientUrl(TargetControlImageUrl);
                }

                _popperImage.ImageUrl = imageUrl;
                _popperImage.Height = Unit.Parse("14px");
                _popperImage.Width = Unit.Parse("14px");
                _popperImage.Style["cursor"] = "pointer";
                // The icon is rebuilt on every request by CreateChildControls, so its state does
                // not need to go into view state.
                _popperImage.EnableViewState = false;

                this.Controls.Add(_popperImage);
            }

            if (string.IsNullOrEmpty(this.UpdatePanelProgressId))
            {
                this.CreateUpdatePanelProgress(this);

                // In the designer the progress control is present but hidden with display:none.
                if (this.DesignMode)
                {
                    this.EmbeddedUpdatePanelProgress.Style["display"] = "none";
                }
            }
        }

        /// <summary>
        /// Receives the selected rows. When the control is bound through DataSourceID, DataBinding
        /// is raised here; otherwise PerformSelect has already raised it. Either way it fires once
        /// before PerformDataBinding.
        /// </summary>
        private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
        {
            if (this.IsBoundUsingDataSourceID)
            {
                this.OnDataBinding(EventArgs.Empty);
            }

            this.PerformDataBinding(retrievedData);
        }

        private void RaiseCallbackEvent()
        {
            // A null or empty argument leaves _webResponseData empty. OnUnload also skips its
            // reply in that case.
            if (string.IsNullOrEmpty(CallbackArgument))
            {
                return;
            }

            // Only "MediaFrameRequest" is handled. Any other argument leaves _webResponseData
            // empty, and OnUnload still writes a reply whose data part is empty.
            switch (CallbackArgument)
            {
                case "MediaFrameRequest":
                    this.OnMediaFrameRequest(new EventArgs());
                    break;
            }
        }

        #endregion

        #region [ Internal ]

        internal List<CallbackHandler> GetAsyncEvents()
        {
            // A single handler whose name "MediaFrameRequest" matches the case in
            // RaiseCallbackEvent. RegisterAsyncEvents sends it as JSON together with the loading
            // message.
            return new List<CallbackHandler> {
                new CallbackHandler("mediaframe", "MediaFrameRequest", 
                    this.MediaFrameLoadingMessage),
            };
        }

        internal virtual void OnColorSelectionChanged(ColorSelectionEventArgs e)
        {
            // Raises the event with this control as sender. With no handlers attached it does
            // nothing.
            if (_colorSelectionChanged != null)
            {
                _colorSelectionChanged(this, e);
            }
        }

        internal virtual void OnMediaFrameRequest(EventArgs e)
        {
            // Builds the same template name as the non-static branch of CreateChildControls.
            string templateResourcePath = string.Format(RootTemplateSkinFolder,
              SelectedSkin, "MediaFrame.html");

            // Replace swaps every occurrence of "controlID" for ClassName. The result waits in
            // _webResponseData until OnUnload writes it.
            this._webResponseData = GetTemplateData(templateResourcePath)
                .Replace("controlID", this.ClassName);
        }

        internal virtual void RegisterAsyncEvents(ref ScriptControlDescriptor descriptor)
        {
            List<CallbackHandler> calls = this.GetAsyncEvents();
            // AddScriptProperty inserts the JSON as a script expression, so the client receives an
            // array rather than a quoted string.
            descriptor.AddScriptProperty("callbacks", this.ToJsonString(calls));
        }

        internal virtual void SetAllowNavigationDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // AddProperty lets the descriptor serialize the value. The Set...Descriptor methods
            // below each add one entry in this way, and GetScriptDescriptors decides their order.
            descriptor.AddProperty("allowNavigation", this.AllowNavigation);
        }

        internal virtual void SetAllowPagingDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("allowPaging", this.AllowPaging);
        }

        internal virtual void SetAllowSlideShowDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("allowSlideShow", this.AllowSlideShow);
        }

        internal virtual void SetAutoStartSlideShowDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("autoStartSlideShow", this.AutoStartSlideShow);
        }

        internal virtual void SetClientSideEventsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Maps each client event name to the handler script from its OnClient... property. All
            // keys are distinct literals, so Add cannot throw on a duplicate.
            Dictionary<string, string> events = new Dictionary<string, string>();
            events.Add("targetControlClick", this.OnClientTargetControlAction);
            events.Add("thumbnailItemClick", this.OnClientThumbnailClicked);
            events.Add("beginWebRequest", this.OnClientBeginWebRequest);
            events.Add("endWebRequest", this.OnClientEndWebRequest);
            events.Add("firstButton", this.OnClientFirstButtonClicked);
            events.Add("lastButton", this.OnClientLastButtonClicked);
            events.Add("previousButton", this.OnClientPreviousButtonClicked);
            events.Add("nextButton", this.OnClientNextButtonClicked);
            events.Add("slideShowButton", this.OnClientSlideShowButtonClicked);
            events.Add("pauseButton", this.OnClientPauseButtonClicked);
            events.Add("onMediaItemDisplay", this.OnClientMediaItemDisplay);
            events.Add("pagerButton", this.OnClientPagerButtonClicked);

            events.Add("mediaElementClicked", this.OnClientMediaElementClicked);
            events.Add("mediaElementLoaded", this.OnClientMediaElementLoaded);
            events.Add("mediaElementOnLoadError", this.OnClientMediaElementOnLoadError);
            events.Add("mediaPreload", this.OnClientPreload);
            events.Add("mediaPreloadOnError", this.OnClientPreloadOnError);
            events.Add("onShowLoadingStatus", this.OnClientShowLoadingStatus);
            events.Add("onHideLoadingStatus", this.OnClientHideLoadingStatus);
            events.Add("onRepositionLoadingStatus", this.OnClientRepositionLoadingStatus);

            // Holds the script for the current event while the loop runs.
            string gotNull = string.Empty;

            foreach (string evname in events.Keys)
            {
                gotNull = events[evname];

                // Empty handlers are skipped, so the client only receives events the page actually
                // configured.
                if (!string.IsNullOrEmpty(gotNull))
                {
                    descriptor.AddEvent(evname, gotNull);
                }
            }
        }

        internal virtual void SetDisplayDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // The enum value itself goes to AddProperty, unlike TargetControlActivationOn, which
            // is sent as its name.
            descriptor.AddProperty("display", this.Display);
        }

        internal virtual void SetDisplayHeaderDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("displayHeader", this.DisplayHeader);
        }

        internal virtual void SetDisplayLoadingStatusDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("displayLoadingStatus", this.DisplayLoadingStatus);
        }

        internal virtual void SetDragSpeedDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("dragSpeed", this.DragSpeed);
        }

        internal virtual void SetEnableEffectsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("enableEffects", this.EnableEffects);
        }

        internal virtual void SetFloatingNavigatorHeightDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Sent as text such as "30px", so the unit travels with the number.
            descriptor.AddProperty("floatingNavigatorHeight", this.FloatingNavigatorHeight.ToString());
        }

        internal virtual void SetFormElementIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Requires a server-side form on the page. Page.Form is null without one, and this
            // line then throws.
            descriptor.AddProperty("formElementId", this.Page.Form.ClientID);
        }

        internal virtual void SetGlobalClassNameDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("className", this.ClassName);
        }

        internal virtual void SetGrabbingCursorDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Builds the full resource name of the skin's shared grabbing cursor. Unlike the
            // Root... properties, the already formatted name is what goes through the custom-skin
            // helper.
            string grabbingCursorPath = string.Format("Daltevo.Resources.Skins.{0}.Images.Shared.grabbingcur.ico", this.SelectedSkin);

            if (IsCustomSkin)
            {
                grabbingCursorPath = Helper.GetPhysicalPathByResourceNamespace(
                    grabbingCursorPath, this);
            }

            string grabbingCursor = Helper.GetBackgroundImageUrl(this, grabbingCursorPath);

            descriptor.AddProperty("grabbingCursor", grabbingCursor);
        }

        internal virtual void SetGrabCursorDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Same resolution as the grabbing cursor, for grabcur.ico in the skin's shared images.
            string grabCursorPath = string.Format("Daltevo.Resources.Skins.{0}.Images.Shared.grabcur.ico", this.SelectedSkin);

            if (IsCustomSkin)
            {
                grabCursorPath = Helper.GetPhysicalPathByResourceNamespace(
                    grabCursorPath, this);
            }

            string grabCursor = Helper.GetBackgroundImageUrl(this, grabCursorPath);

            descriptor.AddProperty("grabCursor", grabCursor);
        }

        internal virtual void SetLargeMediaItemDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("largeMediaItem", this.LargeMediaItem);
        }

        internal virtual void SetLoadFailureMediaUrlDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // A page-supplied URL is sent unchanged. Only an empty value falls back to the skin's
            // 404.gif.
            string mediaUrl = this.LoadFailureMediaUrl;

            if (string.IsNullOrEmpty(mediaUrl))
            {
                mediaUrl = Helper.GetBackgroundImageUrl(this,
                    string.Format(this.RootImageSkinFolder, this.SelectedSkin, "404.gif"));
            }

            // A null result from the helper is sent as an empty string.
            descriptor.AddProperty("loadFailureMediaUrl", mediaUrl == null ? string.Empty : mediaUrl);
        }

        internal virtual void SetLoadFailureMessageDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("loadFailureMessage", this.LoadFailureMessage);
        }

        internal virtual void SetLoadingMessageDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Leaving the key out when the message is empty lets the client keep its own default.
            if (!string.IsNullOrEmpty(this.LoadingMessage))
            {
                descriptor.AddProperty("loadingMessage", this.LoadingMessage);
            }
        }

        internal virtual void SetMediaDisplayModeDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("mediaDisplayMode", this.MediaDisplayMode);
        }

        internal virtual void SetMediaItemsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Outside design mode, every item must have a Url. The first item without one stops
            // rendering with an exception; for example, a third item lacking a Url reports index
            // 2.
            for (int i = 0; i < this.MediaItems.Count; i++)
            {
                MediaItem item = this.MediaItems[i];

                if (string.IsNullOrEmpty(item.Url) && !IsDesignMode)
                {
                    throw new Exception(string.Format("MediaItem at index {0} does not have a valid Url specified, please provide one.", i));
                }
            }

            // The whole collection is serialized to JSON and inserted as a script expression.
            descriptor.AddScriptProperty("mediaItems", this.ToJsonString(this.MediaItems));
        }

        internal virtual void SetMinFrameHeightDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("minFrameHeight", this.MinFrameHeight);
        }

        internal virtual void SetMinFrameWidthDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("minFrameWidth", this.MinFrameWidth);
        }

        internal virtual void SetMoreButtonTitleDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("moreButtonTitle", this.MoreButtonTitle);
        }

        internal virtual void SetPageSizeDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Sent without validation, so a zero or negative size reaches the client as it is.
            descriptor.AddProperty("pageSize", this.PageSize);
        }

        internal virtual void SetPostbackAllFormDataDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // PostbackAllFormData comes from the base class and is passed on unchanged.
            descriptor.AddProperty("postbackAllFormData", this.PostbackAllFormData);
        }

        internal virtual void SetPreloadAllDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("preloadAll", this.PreloadAll);
        }

        internal virtual void SetShaderColorDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // An empty color is omitted. Any other color goes through ColorTranslator.ToHtml; for
            // example, ARGB 0x336699 becomes "#336699", and a named color such as Red becomes
            // "Red".
            if (this.ShaderColor != Color.Empty)
            {

                descriptor.AddProperty("shaderColor", System.Drawing.ColorTranslator.ToHtml(this.ShaderColor));
            }
        }

        internal virtual void SetShaderOpacityDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("shaderOpacity", this.ShaderOpacity);
        }

        internal virtual void SetSlideEffectHorizontalDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("slideEffectHorizontal", this.SlideEffectHorizontal);
        }

        internal virtual void SetSlideShowIntervalDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("slideShowInterval", this.SlideShowInterval);
        }

        internal virtual void SetTargetControlDescriptor(ref ScriptControlDescriptor descriptor)
        {
            string targetControlID = string.Empty;

            // TargetControl has priority. The popper icon is the fallback, and with neither
            // available no "targetControlId" is sent.
            if (this.TargetControl != string.Empty)
            {
                targetControlID = Helper.GetTargetClientId(this, this.TargetControl);
            }
            else
            {
                // _popperImage exists only if CreateChildControls has already run
                // MediaFramePopper. OnLoad calls EnsureChildControls, which makes that true before
                // descriptors are built.
                if (this._popperImage != null)
                {
                    targetControlID = this._popperImage.ClientID;
                }
            }

            if (targetControlID != string.Empty)
            {
                descriptor.AddProperty("targetControlId", targetControlID);
            }
        }

        internal virtual void SetTargetControlEventNameDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // ToString gives the enum name, for example "click", which the client receives as
            // text.
            descriptor.AddProperty("targetControlActivationOn", this.TargetControlActivationOn.ToString());
        }

        internal virtual void SetThumbnailsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Outside design mode, each thumbnail needs both a ClientID and a Value. The first one
            // missing either stops rendering, with a message that names its index.
            for (int i = 0; i < this.Thumbnails.Count; i++)
            {
                MediaItemThumbnail thumb = this.Thumbnails[i];

                if (string.IsNullOrEmpty(thumb.ClientID) && !IsDesignMode)
                {
                    throw new Exception(string.Format("Thumbnail at index {0} does not have a valid ClientID specified, please provide one.", i));
                }

                if (string.IsNullOrEmpty(thumb.Value) && !IsDesignMode)
                {
                    throw new Exception(string.Format("Thumbnail at index {0} does not have a valid Value specified, please provide one.", i));
                }
            }

            descriptor.AddScriptProperty("thumbnails", this.ToJsonString(this.Thumbnails));
        }

        internal virtual void SetUniqueIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // UniqueID, not ClientID, is sent here, with its "$" separators.
            descriptor.AddProperty("uniqueId", this.UniqueID);
        }

        internal virtual void SetUpdatePanelProgressIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // With no external ID, the embedded progress control's ClientID is used. Reading the
            // property creates that control if it does not exist yet.
            string progId = string.IsNullOrEmpty(this.UpdatePanelProgressId) ? this.EmbeddedUpdatePanelProgress.ClientID : this.UpdatePanelProgressId;

            descriptor.AddProperty("updatePanelProgressId", progId);
        }

        #endregion

        #region [ Protected ]

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The id attribute is written only when ID is set, so a control without an ID renders
            // with no id.
            if (ID != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
            }

            // Static display renders inline. Other modes leave display to the stylesheet.
            if (Display == Position.Static)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "inline");
            }

            string accessKey = this.AccessKey;

            // AccessKey is an empty string when unset, so the attribute appears only when a key is
            // given.
            if (accessKey.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, accessKey);
            }

            if (!this.Enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
        }

        protected override void CreateChildControls()
        {
            // Down-level browsers get no child controls at all, neither the icon nor the template.
            if (!IsBrowserUpLevel) return;

            // Takes the ClientScriptManager early when Page is available. OnLoad sets it again in
            // any case.
            if (cs == null && Page != null)
            {
                cs = this.Page.ClientScript;
            }

            if (Display == Position.Static)
            {
                // Thumbnails on the page replace the popper icon: forcing ManuallyInitialize to
                // true makes MediaFramePopper skip the icon.
                if (Thumbnails.Count != 0)
                {
                    ManuallyInitialize = true;
                }

                MediaFramePopper();
            }
            else
            {
                // Non-static modes render the skin template instead. OnMediaFrameRequest uses the
                // same substitution for callbacks.
                string templateResourcePath = string.Format(this.RootTemplateSkinFolder,
                    SelectedSkin, "MediaFrame.html");

                string html = this.GetTemplateData(templateResourcePath)
                    .Replace("controlID", this.ClassName);

                // The markup is added as a LiteralControl, so it is output as written.
                this.Controls.Add(new LiteralControl(html));
            }
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            // The client type name and ClientID tie this descriptor to the element rendered by
            // this control.
            ScriptControlDescriptor descriptor = 
                new ScriptControlDescriptor("Daltevo.MediaFrame", this.ClientID);

            // The designer gets a bare descriptor, so none of the checks that can throw below run
            // there.
            if (DesignMode)
            {
                return new ScriptDescriptor[] {  descriptor };
            }

            SetGlobalClassNameDescriptor(ref descriptor);
            SetShaderColorDescriptor(ref descriptor);
            SetShaderOpacityDescriptor(ref descriptor);
            RegisterAsyncEvents(ref descriptor);
            SetClientSideEventsDescriptor(ref descriptor);
            SetTargetControlDescriptor(ref descriptor);
            SetTargetControlEventNameDescriptor(ref descriptor);
            SetUniqueIdDescriptor(ref descriptor);
            SetUpdatePanelProgressIdDescriptor(ref descriptor);
            SetEnableEffectsDescriptor(ref descriptor);
            SetFormElementIdDescriptor(ref descriptor);
            SetFloatingNavigatorHeightDescriptor(ref descriptor);
            SetPostbackAllFormDataDescriptor(ref descriptor);
            SetDisplayDescriptor(ref descriptor);
            SetPreloadAllDescriptor(ref descriptor);
            // SetMediaItemsDescriptor and SetThumbnailsDescriptor can throw on incomplete entries.
            // A bad item aborts the whole descriptor, not only its own property.
            SetMediaItemsDescriptor(ref descriptor);
            SetThumbnailsDescriptor(ref descriptor);
            SetMediaDisplayModeDescriptor(ref descriptor);
            SetAllowNavigationDescriptor(ref descriptor);
            SetAllowPagingDescriptor(ref descriptor);
            SetAllowSlideShowDescriptor(ref descriptor);
            SetPageSizeDescriptor(ref descriptor);
            SetMoreButtonTitleDescriptor(ref descriptor);
            SetSlideShowIntervalDescriptor(ref descriptor);
            SetAutoStartSlideShowDescriptor(ref descriptor);
            SetLoadFailureMessageDescriptor(ref descriptor);
            SetLoadingMessageDescriptor(ref descriptor);
            SetLoadFailureMediaUrlDescriptor(ref descriptor);
            SetMinFrameWidthDescriptor(ref descriptor);
            SetMinFrameHeightDescriptor(ref descriptor);
            SetLargeMediaItemDescriptor(ref descriptor);
            SetDragSpeedDescriptor(ref descriptor);
            SetDisplayHeaderDescriptor(ref descriptor);
            SetDisplayLoadingStatusDescriptor(ref descriptor);
            SetGrabCursorDescriptor(ref descriptor);
            SetGrabbingCursorDescriptor(ref descriptor);
            SetSlideEffectHorizontalDescriptor(ref descriptor);

            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            // Null is returned while cs is unset, because every path below depends on
            // GetWebResourceUrl.
            if (this.cs == null)
            {
                return null;
            }

            ScriptReference startupScriptRef = new ScriptReference();

            string startupScriptFileName = null;
            string sprySinkScriptFileName = null;
            string mediaFrameScriptFileName = null;

            // Only an explicit Debug script mode picks the readable scripts. Auto, Release and
            // Inherit all pick the .min.js files.
            bool debugScript =(this.SM.ScriptMode == ScriptMode.Debug);

            startupScriptFileName = debugScript ? "ClientScripts.startup.js" : "ClientScripts.startup.min.js";
            sprySinkScriptFileName = debugScript ? "ClientScripts.spryeffects.js" : "ClientScripts.spryeffects.min.js";
            mediaFrameScriptFileName = debugScript ? "ClientScripts.mediaframe.js" : "ClientScripts.mediaframe.min.js";

            // Helper.GetManifestResourceName looks up the script's resource name using
            // ManifestResourceNamesCache and the debug flag.
            string startupScript = Helper.GetManifestResourceName(
                startupScriptFileName, ManifestResourceNamesCache, debugScript);

            startupScriptRef.Path = this.cs.GetWebResourceUrl(
                typeof(MediaFrame), startupScript);

            ScriptReference sprySinkScriptRef = new ScriptReference();

            sprySinkScriptRef.Path = this.cs.GetWebResourceUrl(
                typeof(MediaFrame),
                Helper.GetManifestResourceName(sprySinkScriptFileName,
                ManifestResourceNamesCache, debugScript));

            ScriptReference mediaFrameScriptRef = new ScriptReference();

            // This URL is built with ResourceDummy as the type, while the other two use
            // MediaFrame.
            mediaFrameScriptRef.Path = this.cs.GetWebResourceUrl(
                typeof(ResourceDummy),
                Helper.GetManifestResourceName(mediaFrameScriptFileName,
                ManifestResourceNamesCache, debugScript));


            // The three references are returned in the order startup, spryeffects, then
            // mediaframe.
            return new ScriptReference[] { startupScriptRef, sprySinkScriptRef, mediaFrameScriptRef };
        }

        protected override void LoadViewState(object state)
        {
            // Null state loads nothing, and base.LoadViewState is not called either.
            if (state != null)
            {
                // Expects the three-slot array written by SaveViewState: base state, then
                // MediaItems, then Thumbnails.
                object[] values = (object[])state;

                // Reading the MediaItems and Thumbnails properties creates the collections if
                // needed, so a null slot from SaveViewState still gets a collection to load into.
                base.LoadViewState(values[0]);

                ((IStateManager)this.MediaItems).LoadViewState(values[1]);
                ((IStateManager)this.Thumbnails).LoadViewState(values[2]);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set before EnsureChildControls, so GetScriptReferences has it even if
            // CreateChildControls returned early for a down-level browser.
            this.cs = base.Page.ClientScript;
            // Builds children now, so _popperImage exists before SetTargetControlDescriptor reads
            // it during Render.
            this.EnsureChildControls();

            if (!this.DesignMode)
            {
                this.EnsureScriptManager();
                // Callback work runs during Load, so _webResponseData is filled before OnUnload
                // writes it.
                this.RaiseCallbackEvent();
            }


        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // A callback returns after base.OnPreRender, so it does no ScriptManager registration
            // and no CSS registration.
            if (IsCallback)
            {
                return;
            }

            if (!DesignMode)
            {
                if (SM == null)
                {
                    // Outside the designer a page without a ScriptManager fails here, before
                    // Render tries to register descriptors.
                    throw new HttpException("A ScriptManager control must exist on the current page.");
                }

                // Register as a ScriptControl on the ScriptManager
                SM.RegisterScriptControl(this);
            }

            // CSS registration also runs in design mode, because only the callback case returned
            // early.
            if (RegisterCSS)
            {
                this.InitializeCSSRegistration();
            }
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);

            // The designer never writes callback replies.
            if (DesignMode)
            {
                return;
            }

            if (IsCallback)
            {
                // The reply has the form "<argument>$callbackdata$<ClientID>$sep$<data>". For
                // example: "MediaFrameRequest$callbackdata$ctl00_mf1$sep$" followed by the
                // template HTML.
                if (!string.IsNullOrEmpty(CallbackArgument))
                {
                    this.ResponseWrite(string.Format(
                        "{0}$callbackdata${1}$sep${2}",
                        CallbackArgument, this.ClientID, this._webResponseData)
                        , "text/plain");
                }
            }
        }

        protected override void PerformDataBinding(IEnumerable retrievedData)
        {
            // The base class runs first. Null data then returns with nothing added.
            base.PerformDataBinding(retrievedData);

            if (retrievedData == null)
            {
                return;
            }

            // Each record adds at most one thumbnail and one media item. Nothing here clears the
            // collections, so new entries are appended after the existing ones.
            foreach (object current in retrievedData)
            {
                MediaItemThumbnail thumbItem = null;
                MediaItem menuItem = null;

                // Becomes true when any field-based rule applies. In that case the property-name
                // fallback below is skipped for the record.
                bool isGivenDataItemCommon = false;

                if (this.ThumbnailClientIdField.Length > 0 && this.ThumbnailValueField.Length > 0)
                {
                    isGivenDataItemCommon = true;

                    thumbItem = new MediaItemThumbnail();

                    // The DataBinder overload with a format argument returns a string, an empty
                    // one when the field value is null.
                    thumbItem.ClientID =
                        (string)DataBinder.GetPropertyValue(current, this.ThumbnailClientIdField, null);

                    thumbItem.Value =
                        (string)DataBinder.GetPropertyValue(current, this.ThumbnailValueField, null);
                }


                // A set MediaItemUrlField yields a MediaItem for every record, even when the URL
                // comes back empty.
                if (MediaItemUrlField.Length > 0)
                {
                    isGivenDataItemCommon = true;
                    menuItem = new MediaItem();

                    // The format string is applied by DataBinder here, while the fallback path
                    // below uses string.Format.
                    menuItem.Url = DataBinder.GetPropertyValue(current, MediaItemUrlField, MediaItemUrlFieldFormatString);

                    if (MediaItemTitleField.Length > 0)
                    {
                        menuItem.Title = DataBinder.GetPropertyValue(current, MediaItemTitleField, MediaItemTitleFieldFormatString);
                    }

                    if (this.MediaItemValueField.Length > 0)
                    {
                        menuItem.Value = DataBinder.GetPropertyValue(current, MediaItemValueField, null);
                    }


                }

                // Fallback when no binding fields are configured: properties are matched by
                // lower-cased DisplayName, so "URL" and "url" both count.
                if (!isGivenDataItemCommon)
                {
                    PropertyDescriptorCollection propsDescs = TypeDescriptor.GetProperties(current);

                    // A record with no properties adds nothing.
                    if (propsDescs.Count >= 1)
                    {
                        string _thumbnailClientId = string.Empty;
                        string _thumbnailValue = string.Empty;

                        string _url = string.Empty;

                        string _title = string.Empty;
                        string _value = string.Empty;

                        foreach (PropertyDescriptor desc in propsDescs)
                        {
                            string _ndname = desc.DisplayName.ToLower();
                            switch (_ndname)
                            {
                                case "thumbnailclientid":
                                    // The value is cast to string, so a property with one of these
                                    // names but a non-string value throws InvalidCastException.
                                    _thumbnailClientId = (string)desc.GetValue(current);
                                    break;

                                case "thumbnailvalue":
                                    _thumbnailValue = (string)desc.GetValue(current);
                                    break;

                                case "url":
                                    _url = (string)desc.GetValue(current);
                                    break;

                                case "title":
                                    _title = (string)desc.GetValue(current);
                                    break;

                                case "value":
                                    _value = (string)desc.GetValue(current);
                                    break;
                            }
                        }

                        // A thumbnail needs both values. If either is empty, the record gets no
                        // thumbnail.
                        if (!string.IsNullOrEmpty(_thumbnailClientId) && !string.IsNullOrEmpty(_thumbnailValue))
                        {
                            // The constructor receives the value first and the client ID second.
                            thumbItem = new MediaItemThumbnail(_thumbnailValue, _thumbnailClientId);
                        }

                        if (!string.IsNullOrEmpty(_url))
                        {
                            // The arguments go in title, url, value order, and both format strings
                            // are applied. A missing title gives an empty string under the default
                            // "{0}".
                            menuItem = new MediaItem(string.Format(MediaItemTitleFieldFormatString, _title), string.Format(MediaItemUrlFieldFormatString, _url), _value);
                        }
                    }
                }

                if (thumbItem != null)
                {
                    this.Thumbnails.Add(thumbItem);
                }

                if (menuItem != null)
                {
                    this.MediaItems.Add(menuItem);
                }
            }
        }

        protected override void PerformSelect()
        {
            // When DataSourceID is not used, DataBinding is raised here, before the select. The
            // callback raises it in the other case.
            if (!base.IsBoundUsingDataSourceID)
            {
                this.OnDataBinding(EventArgs.Empty);
            }

            // Rows are delivered to OnDataSourceViewSelectCallback, which passes them to
            // PerformDataBinding.
            this.GetData().Select(CreateDataSourceSelectArguments(), new DataSourceViewSelectCallback(this.OnDataSourceViewSelectCallback));

            // The control is marked bound and DataBound is raised right after Select is called.
            this.RequiresDataBinding = false;
            this.MarkAsDataBound();
            this.OnDataBound(EventArgs.Empty);
        }

        protected override string QueryStringData(CssFile cssFileToRegister)
        {
            // The debug flag follows the same ScriptMode check as GetScriptReferences and appears
            // as "True" or "False" in "&fcss=".
            bool debug = this.SM.ScriptMode == ScriptMode.Debug;
            StringBuilder sbuilder = new StringBuilder(7);

            sbuilder.AppendFormat("&ctl={0}", 4);
            // The skin goes into the query as its integer enum value. CustomSkin, CustomSkinFolder
            // and ClassName are appended as plain text.
            sbuilder.AppendFormat("&s={0}", (int)Skin);
            sbuilder.AppendFormat("&cs={0}", CustomSkin);
            sbuilder.AppendFormat("&csf={0}", CustomSkinFolder);
            sbuilder.AppendFormat("&cc={0}", ClassName);
            sbuilder.AppendFormat("&fcss={0}", debug);
            sbuilder.AppendFormat("&cssfile={0}", cssFileToRegister);

            // The result always starts with "&", so the caller can append it to an existing query
            // string.
            return sbuilder.ToString();
        }

        /// <summary>
        /// A callback renders no markup; its reply is written in OnUnload instead. Descriptors are
        /// registered whenever a ScriptManager is present.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (IsCallback)
            {
                return;
            }

            if (DesignMode)
            {
                // The designer only needs the child controls for its preview. No descriptors are
                // registered here.
                EnsureChildControls();
            }
            else if (SM != null)
            {
                // This registration must happen after OnPreRender registered the control with the
                // same ScriptManager, and it triggers GetScriptDescriptors.
                this.SM.RegisterScriptDescriptors(this);
            }

            base.Render(writer);
        }

        protected override void ResetCollectionsAndStyles()
        {
            
        }

        protected override object SaveViewState()
        {
            // Always returns a three-slot array. A collection that was never created stores null,
            // which LoadViewState hands to a fresh collection.
            return new object[]
            {
                base.SaveViewState(),
                this._mediaItems != null ? ((System.Web.UI.IStateManager)this._mediaItems).SaveViewState() : null,
                this._thumbnails != null ? ((System.Web.UI.IStateManager)this._thumbnails).SaveViewState() : null,
            };
        }

        protected override void TrackViewState()
        {
            // Collections that already exist start tracking here. Ones created later start through
            // their getters, which check IsTrackingViewState.
            base.TrackViewState();

            if (this._mediaItems != null)
            {
                ((System.Web.UI.IStateManager)this._mediaItems).TrackViewState();
            }

            if (this._thumbnails != null)
            {
                ((System.Web.UI.IStateManager)this._thumbnails).TrackViewState();
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
