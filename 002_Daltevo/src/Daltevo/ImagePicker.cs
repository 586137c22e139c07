/*
 * Builds an image-picker control that renders as a ul of li children: a clickable icon (unless
 * another control is targeted), a hidden "properties" field, and a holder with an embedded
 * progress indicator and media frame. On a normal page it registers with the ScriptManager and
 * passes its settings to the client script as descriptor properties. Callbacks are recognised by
 * an "iscallback$" form field. OnLoad dispatches them through RaiseCallbackEvent, which fills
 * _webResponseData from skin HTML templates, and OnUnload writes that buffer as plain text. File
 * uploads and ordinary postbacks are also handled in OnLoad, raising ImageUploaded, or
 * ImagePropertiesChanged followed by SelectedImageChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Image = System.Web.UI.WebControls.Image;

namespace Daltevo
{
    [Designer(typeof(ImagePickerDesigner))]
    [ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.imagepicker.bmp")]
    [ToolboxData("<{0}:ImagePicker runat=\"server\"></{0}:ImagePicker>")]
    [DefaultProperty("TargetControlImageUrl")]
    public class ImagePicker : ControlBase
    {
        #region Declarations

        private readonly string[] _commonCssImageList =
            new[] { "tristatebutton80x33.gif", "tristatebutton110x33.gif", "tristatebutton200x33.gif", "tristateclosebutton16x48.gif" };
        /// <summary>
        /// Returned through the CssKey override.
        /// </summary>
        private string _cssKey = "Daltevo.ImagePicker";
        /// <summary>
        /// Cached from Page.ClientScript in CreateChildControls and again in OnLoad.
        /// GetScriptReferences returns null while this is still unset.
        /// </summary>
        private ClientScriptManager _cs;
        /// <summary>
        /// Set only by RaiseCallbackEvent for an "ImageBrowserRequest". OnPreRender then builds the
        /// browser response, so the gallery tree is produced during PreRender rather than during
        /// Load.
        /// </summary>
        private bool _enumerateGallery;
        /// <summary>
        /// Returned through the KeyFormat override. {0} is filled in by code that consumes
        /// KeyFormat.
        /// </summary>
        private string _keyFormat = "ImagePicker_{0}";
        /// <summary>
        /// Created on first read of ImageGalleryNode and never replaced, so everything added to it
        /// persists for the rest of the request.
        /// </summary>
        private HTreeNode _imageGalleryNode;
        private MediaFrame _embeddedMediaFrame;
        private UpdatePanelProgress _embeddedUpdatePanelProgress;
        /// <summary>
        /// Exists only when CreateFileUploader made the default icon, which needs an empty
        /// TargetControl and ManuallyInitialize false. SetTargetControlDescriptor uses its ClientID
        /// as the fallback target.
        /// </summary>
        private Image _popperImage;
        /// <summary>
        /// {0} is the skin name and {1} is a dotted resource suffix. For example, formatting the
        /// template pattern with skin "Blue" and "ImageDesigner.html" gives
        /// "Daltevo.Resources.Skins.Blue.Templates.ImageDesigner.html".
        /// </summary>
        private readonly string _rootImageSkinFolder =
            "Daltevo.Resources.Skins.{0}.Images.ImagePicker.{1}";
        private readonly string _rootSkinFolder =
            "Daltevo.Resources.Skins.{0}.{1}";
        private readonly string _rootTemplateSkinFolder =
            "Daltevo.Resources.Skins.{0}.Templates.{1}";
        private string _styleSheetName = "Css.imagepicker.css";
        /// <summary>
        /// Kept in a field rather than in ViewState, so a value set in code is lost on the next
        /// postback unless it is set again.
        /// </summary>
        private Color _updateProgressBackgroundColor = Color.Black;
        private int _updateProgressTransparency = 20;
        /// <summary>
        /// Response buffer for callbacks and uploads. It is filled by the On...Request handlers or
        /// by OnImageUploaded and written out in OnUnload. It stays empty when nothing handled the
        /// request.
        /// </summary>
        private string _webResponseData = string.Empty;

        #endregion Declarations

        #region Constructor

        /// <summary>
        /// Passes "ul" as the outer tag, which is why every child this control adds is an li
        /// element.
        /// </summary>
        public ImagePicker()
            : base("ul")
        {
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Raised by OnBrowseServerRequest before the gallery tree is rendered. A handler can
        /// therefore add nodes to ImageGalleryNode, and they will appear in the image browser
        /// response.
        /// </summary>
        public event EventHandler BrowseServerRequest;
        /// <summary>
        /// Raised in OnLoad on a non-upload request whose hidden "properties" field was posted
        /// non-empty. It is raised before SelectedImageChanged.
        /// </summary>
        public event ImageEventHandler ImagePropertiesChanged;
        /// <summary>
        /// Raised during an upload request. Its argument is then serialized as JSON and becomes the
        /// upload response body.
        /// </summary>
        public event UploadedImageFileEventHandler ImageUploaded;
        public event SelectedImageEventHandler SelectedImageChanged;

        #endregion Events

        #region Properties

        [DefaultValue(typeof(CompositingQuality), "Default")]
        public CompositingQuality ComposititionQuality
        {
            // A missing ViewState entry means Default. The value reaches the thumbnail handler as
            // the "cq" query-string parameter, formatted by enum name.
            get { return (CompositingQuality)(ViewState["CompositingQuality"] ?? CompositingQuality.Default); }
            set { ViewState["CompositingQuality"] = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(true)]
        public bool DisplayImageDesignerAttributes
        {
            // Defaults to true when unset. It is only forwarded to the client as
            // "displayImageDesignerAttributes".
            get { return (bool)(ViewState["DisplayImageDesignerAttributes"] ?? true); }
            set { ViewState["DisplayImageDesignerAttributes"] = value; }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool DisplayImageDesignerUrlField
        {
            get { return (bool)(ViewState["DisplayImageDesignerUrlField"] ?? true); }
            set { ViewState["DisplayImageDesignerUrlField"] = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MediaFrame EmbeddedMediaFrame
        {
            // Created lazily and always returned non-null. CreateMediaFrame configures and adds it
            // to the control tree, and its ClientID becomes "mediaFrameId" on the client.
            get
            {
                if (_embeddedMediaFrame == null)
                {
                    _embeddedMediaFrame = new MediaFrame();
                }
                return _embeddedMediaFrame;
            }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UpdatePanelProgress EmbeddedUpdatePanelProgress
        {
            // Created lazily. It is added to the tree only when UpdatePanelProgressId is empty;
            // its ClientID is then sent to the client as "updatePanelProgressId".
            get
            {
                if (_embeddedUpdatePanelProgress == null)
                {
                    _embeddedUpdatePanelProgress = new UpdatePanelProgress();
                }
                return _embeddedUpdatePanelProgress;
            }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool EnableMediaFrame
        {
            // A missing entry counts as true. The media frame is built only when both this and
            // ImageBrowserEnabled are true.
            get { return ViewState["EnableMediaFrame"] == null || (bool)ViewState["EnableMediaFrame"]; }
            set { ViewState["EnableMediaFrame"] = value; }
        }

        [Description("Enable/Disable Image browser")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool ImageBrowserEnabled
        {
            // A missing entry means enabled. When false, CreateFileUploader skips the media frame;
            // the flag also reaches the client as "imageBrowserEnabled".
            get { return ViewState["ImageBrowserEnabled"] == null || (bool)ViewState["ImageBrowserEnabled"]; }
            set { ViewState["ImageBrowserEnabled"] = value; }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("Loading image browser...")]
        public string ImageBrowserLoadingMessage
        {
            get
            {
                // Without an explicit value the text comes from GetLocalizedText, so the
                // DefaultValue attribute only affects the designer. GetAsyncEvents passes this
                // text with the "imagebrowser" handler.
                return
                    ViewState["ImageBrowserLoadingMessage"] != null
                        ? ViewState["ImageBrowserLoadingMessage"].ToString()
                        : GetLocalizedText("ImageBrowserLoadingMessage");
            }
            set { ViewState["ImageBrowserLoadingMessage"] = value; }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("Loading image designer...")]
        public string ImageDesignerLoadingMessage
        {
            get
            {
                // Falls back to the localized "ImageDesignerLoadingMessage" text. It is sent with
                // the "insertimage" callback handler.
                return
                    ViewState["ImageDesignerLoadingMessage"] != null
                        ? ViewState["ImageDesignerLoadingMessage"].ToString()
                        : GetLocalizedText("ImageDesignerLoadingMessage");
            }
            set { ViewState["ImageDesignerLoadingMessage"] = value; }
        }

        /// <summary>
        /// A tree of images that relies on the implementing page to create so as to populate the media frame.
        /// </summary>
        [Browsable(false)]
        public HTreeNode ImageGalleryNode
        {
            get
            {
                // Lazily created and empty until a BrowseServerRequest handler or page code adds
                // children. OnBrowseServerRequest attaches it to the tree only when it has at
                // least one child.
                if (_imageGalleryNode == null)
                {
                    _imageGalleryNode = new HTreeNode();
                }
                return _imageGalleryNode;
            }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("Loading image uploader...")]
        public string ImageUploadDesignerLoadingMessage
        {
            get
            {
                // Falls back to localized text and is sent with the "imageupload" callback
                // handler.
                return
                    ViewState["ImageUploadDesignerLoadingMessage"] != null
                        ? ViewState["ImageUploadDesignerLoadingMessage"].ToString()
                        : GetLocalizedText("ImageUploadDesignerLoadingMessage");
            }
            set { ViewState["ImageUploadDesignerLoadingMessage"] = value; }
        }

        [Description("Enable/Disable Image Upload")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(true)]
        public bool ImageUploadEnabled
        {
            // A missing entry means enabled. The flag reaches the browser script as
            // "imageUploadEnabled", and OnLoad accepts no uploaded file while it is false.
            get { return ViewState["ImageUploadEnabled"] == null || (bool)ViewState["ImageUploadEnabled"]; }
            set { ViewState["ImageUploadEnabled"] = value; }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("Image upload in progress...")]
        public string ImageUploadingMessage
        {
            get
            {
                // Falls back to localized text and is sent to the client as
                // "imageUploadingMessage".
                return
                    ViewState["ImageUploadingMessage"] != null
                        ? ViewState["ImageUploadingMessage"].ToString()
                        : GetLocalizedText("ImageUploadingMessage");
            }
            set { ViewState["ImageUploadingMessage"] = value; }
        }

        [DefaultValue(typeof(InterpolationMode), "Default")]
        public InterpolationMode InterpolationMode
        {
            // A missing entry means Default. It is sent to the thumbnail handler as "im", by enum
            // name.
            get { return (InterpolationMode)(ViewState["InterpolationMode"] ?? InterpolationMode.Default); }
            set { ViewState["InterpolationMode"] = value; }
        }

        [Browsable(false)]
        public override bool IsCallback
        {
            get
            {
                // Returns false at design time or when there is no HTTP context, so rendering and
                // script registration proceed normally then.
                if (DesignMode || Context == null) return false;

                // For example, UniqueID "ctl00$picker1" gives the form key
                // "iscallback$ctl00$picker1". Any non-empty value marks the request as a callback,
                // and an upload aimed at this control counts as one too.
                string callbackParameter = string.Format("iscallback${0}", UniqueID);
                string ret = Context.Request.Form[callbackParameter];
                return !string.IsNullOrEmpty(ret) || IsFileUploading;
            }
        }

        /// <summary>
        /// Gets a value if an asynchronous file transmission is in progress.
        /// </summary>
        [Browsable(false)]
        public bool IsFileUploading
        {
            get
            {
                // Compares __EVENTTARGET with ClientID plus "_fileupload". For example, ClientID
                // "picker1" matches the target "picker1_fileupload". This keys on ClientID,
                // whereas the callback check keys on UniqueID.
                string eventTarget = Context.Request.Form["__EVENTTARGET"];
                string target = ClientID + "_fileupload";
                return !string.IsNullOrEmpty(eventTarget) && eventTarget == target;
            }
        }

        [NotifyParentProperty(true)]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("")]
        public string LoadFailureMediaUrl
        {
            get { return (string)(ViewState["LoadFailureMediaUrl"] ?? string.Empty); }
            set { ViewState["LoadFailureMediaUrl"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("Control will be initialized manually")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public bool ManuallyInitialize
        {
            // A missing entry means false. When true and TargetControl is empty, no default icon
            // is created and no "targetControlId" is sent to the client.
            get { return ViewState["ManuallyInitialize"] != null && (bool)ViewState["ManuallyInitialize"]; }
            set { ViewState["ManuallyInitialize"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("ClientSide Events")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientBeginWebRequest
        {
            // Holds the name of a client-side function. SetClientSideEventsDescriptor registers it
            // under "beginWebRequest" only when it is non-empty.
            get { return ViewState["OnClientBeginWebRequest"] != null ? (string)ViewState["OnClientBeginWebRequest"] : string.Empty; }
            set { ViewState["OnClientBeginWebRequest"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("ClientSide Events")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientCancelButton
        {
            // Registered as the client "cancelButton" handler when non-empty.
            get { return ViewState["OnClientCancelButton"] != null ? (string)ViewState["OnClientCancelButton"] : string.Empty; }
            set { ViewState["OnClientCancelButton"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("ClientSide Events")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientEndWebRequest
        {
            // Registered as the client "endWebRequest" handler when non-empty.
            get { return ViewState["OnClientEndWebRequest"] != null ? (string)ViewState["OnClientEndWebRequest"] : string.Empty; }
            set { ViewState["OnClientEndWebRequest"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("ClientSide Events")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientOkButton
        {
            // Registered as the client "okButton" handler when non-empty.
            get { return ViewState["OnClientOkButton"] != null ? (string)ViewState["OnClientOkButton"] : string.Empty; }
            set { ViewState["OnClientOkButton"] = value; }
        }

        [NotifyParentProperty(true)]
        [Category("ClientSide Events")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientTargetControlAction
        {
            // Registered under the client event name "targetControlClick" when non-empty.
            get { return ViewState["OnClientTargetControlAction"] != null ? (string)ViewState["OnClientTargetControlAction"] : string.Empty; }
            set { ViewState["OnClientTargetControlAction"] = value; }
        }

        [Category("ClientSide Events")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientThumbnailClicked
        {
            // Registered under the all-lowercase client event name "thumbnailclicked" when
            // non-empty.
            get { return ViewState["OnClientThumbnailClicked"] != null ? (string)ViewState["OnClientThumbnailClicked"] : string.Empty; }
            set { ViewState["OnClientThumbnailClicked"] = value; }
        }

        [Category("ClientSide Events")]
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string OnClientThumbnailLoaded
        {
            // Registered under "thumbnailLoaded" when non-empty.
            get { return ViewState["OnClientThumbnailLoaded"] != null ? (string)ViewState["OnClientThumbnailLoaded"] : string.Empty; }
            set { ViewState["OnClientThumbnailLoaded"] = value; }
        }

        [Browsable(false)]
        [DefaultValue(true)]
        public virtual bool RegisterCSS
        {
            // Defaults to true. OnPreRender calls InitializeCSSRegistration only while this is
            // true.
            get { return (bool)(ViewState["RegisterCSS"] ?? true); }
            set { ViewState["RegisterCSS"] = value; }
        }

        [Category("Appearance")]
        [Description("The shaded shadow cast when showing the editors dialog window")]
        [DefaultValue(typeof(Color), "")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(WebColorConverter))]
        public Color ShaderColor
        {
            // Color.Empty is the unset value. With it, SetShaderColorDescriptor leaves
            // "shaderColor" out entirely, so client-side defaults apply.
            get { return ViewState["ShaderColor"] != null ? (Color)ViewState["ShaderColor"] : Color.Empty; }
            set { ViewState["ShaderColor"] = value; }
        }

        [Category("Appearance")]
        [Description("The shaded shadow's opacity cast when showing the editors dialog window")]
        [DefaultValue(20)]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int ShaderOpacity
        {
            // Defaults to 20 when unset and is sent unchanged as "shaderOpacity".
            get { return ViewState["ShaderOpacity"] != null ? (int)ViewState["ShaderOpacity"] : 20; }
            set { ViewState["ShaderOpacity"] = value; }
        }

        /// <summary>
        /// Gets or sets the id of the control to target the Image picker behavior.
        /// </summary>
        /// <returns>The id of the control to target the Image picker behavior. The default value is <see cref="F:System.String.Empty"/>.</returns>
        [Category("Behavior")]
        [DefaultValue("")]
        [IDReferenceProperty]
        [Themeable(false)]
        [Description("Target Control")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [TypeConverter(typeof(AssociatedHyperLinkConverter))]
        public string TargetControl
        {
            // When non-empty, no default icon is built, and this string is sent as-is as
            // "targetControlId" to name the element that opens the picker.
            get { return ViewState["TargetControl"] != null ? (string)ViewState["TargetControl"] : string.Empty; }
            set { ViewState["TargetControl"] = value; }
        }

        [DefaultValue(typeof(ClientEventType), "click")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public ClientEventType TargetControlActivationOn
        {
            // Defaults to click and is sent to the client as the enum member's name.
            get { return ViewState["TargetControlActivationOn"] != null ? (ClientEventType)ViewState["TargetControlActivationOn"] : ClientEventType.click; }
            set { ViewState["TargetControlActivationOn"] = value; }
        }

        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(ImageUrlEditor), typeof(UITypeEditor))]
        [DefaultValue("")]
        public string TargetControlImageUrl
        {
            // Used only when the default icon is built. A non-empty value replaces the skin's
            // "Images.Shared.img.gif" after passing through ResolveClientUrl.
            get { return ViewState["TargetControlImageUrl"] != null ? (string)ViewState["TargetControlImageUrl"] : string.Empty; }
            set { ViewState["TargetControlImageUrl"] = value; }
        }

        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string TargetImageElementId
        {
            get { return (string)(ViewState["TargetImageElementId"] ?? string.Empty); }
            set { ViewState["TargetImageElementId"] = value; }
        }

        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [Editor(typeof(UrlEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public string ThumbnailLoadFailureUrl
        {
            // When empty, SetThumbnailLoadFailureUrlDescriptor substitutes the skin's 404.gif.
            get { return (string)(ViewState["ThumbnailLoadFailureUrl"] ?? string.Empty); }
            set { ViewState["ThumbnailLoadFailureUrl"] = value; }
        }

        [DefaultValue(typeof(Unit), "100px")]
        public Unit ThumbnailWidth
        {
            // Defaults to 100px. Only the numeric Value is ever sent, to the client and to the
            // thumbnail handler, so the unit is dropped: "50%" is sent as 50.
            get { return (Unit)(ViewState["ThumbnailWidth"] ?? new Unit("100px")); }
            set { ViewState["ThumbnailWidth"] = value; }
        }

        [Category("")]
        [DefaultValue("")]
        public string UpdatePanelProgressId
        {
            get
            {
                // An empty value makes CreateFileUploader build the embedded progress indicator. A
                // non-empty value is passed to the client and to the media frame as the id of an
                // external one.
                return
                    ViewState["UpdatePanelProgressId"] != null ? (string)ViewState["UpdatePanelProgressId"] : string.Empty;
            }
            set { ViewState["UpdatePanelProgressId"] = value; }
        }

        [DefaultValue(typeof(Color), "black")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color UpdateProgressBackgroundColor
        {
            get
            {
                // Replaces Color.Empty with black on read, so the getter never returns an empty
                // color.
                if (_updateProgressBackgroundColor == Color.Empty) _updateProgressBackgroundColor = Color.Black;
                return _updateProgressBackgroundColor;
            }
            set { _updateProgressBackgroundColor = value; }
        }

        [DefaultValue(20)]
        public int UpdateProgressTransparency
        {
            // Backed by a field, not ViewState, so the value does not survive a postback on its
            // own.
            get { return _updateProgressTransparency; }
            set { _updateProgressTransparency = value; }
        }

        protected override string ClassName
        {
            get
            {
                // Uses CssClass when set, otherwise ClientID, and always appends " imagepicker".
                // For example, ClientID "picker1" with no CssClass gives "picker1 imagepicker".
                // The same string becomes the outer class attribute, the tree view class prefix,
                // the replacement for "controlID" in templates, and "cc" in the CSS query string.
                string customClass = CssClass != string.Empty ? CssClass : ClientID;
                return customClass + " imagepicker";
            }
        }

        protected override string CssKey
        {
            get { return _cssKey; }
        }

        protected override string KeyFormat
        {
            get { return _keyFormat; }
        }

        protected override bool RenderSharedStyles
        {
            get { return true; }
        }

        protected override bool RenderTreeViewStyles
        {
            get { return true; }
        }

        /// <summary>
        /// Determines the location of the skin's files.
        /// </summary>
        protected override string RootImageSkinFolder
        {
            get
            {
                // For a custom skin the resource-namespace pattern is mapped to a physical path by
                // the helper. Callers still pass the result to string.Format with the skin and
                // file name, so the mapped value must keep its {0} and {1} placeholders.
                string location = _rootImageSkinFolder;
                if (IsCustomSkin)
                {
                    location = Helper.GetPhysicalPathByResourceNamespace(location, this);
                }
                return location;
            }
        }

        protected override string RootSkinFolder
        {
            get
            {
                // Same mapping as the image folder, applied to the general skin pattern that
                // CreateFileUploader uses to find the default icon.
                string location = _rootSkinFolder;
                if (IsCustomSkin)
                {
                    location = Helper.GetPhysicalPathByResourceNamespace(location, this);
                }
                return location;
            }
        }

        /// <summary>
        /// Determines the location of the imagePicker's template skin file.
        /// </summary>
        protected override string RootTemplateSkinFolder
        {
            get
            {
                // Used by the three request handlers to find the ImageBrowser, ImageDesigner and
                // ImageFileUpload HTML templates for the selected skin.
                string location = _rootTemplateSkinFolder;

                if (IsCustomSkin)
                {
                    location = Helper.GetPhysicalPathByResourceNamespace(location, this);
                }
                return location;
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            get { return "ip"; }
        }

        protected override string StyleSheetName
        {
            get { return _styleSheetName; }
        }

        #endregion Properties

        #region public

        /// <summary>
        /// Raises DataBinding and then creates child controls before binding them, so the embedded
        /// media frame and progress indicator exist when DataBindChildren runs. The base DataBind
        /// is not called.
        /// </summary>
        public override void DataBind()
        {
            OnDataBinding(EventArgs.Empty);
            EnsureChildControls();
            DataBindChildren();
        }

        #endregion public

        #region Methods

        internal List<CallbackHandler> GetAsyncEvents()
        {
            // The second argument of each handler matches a case in RaiseCallbackEvent. The list
            // is serialized to JSON and sent to the client as "callbacks", with each handler's
            // loading message.
            return new List<CallbackHandler>
                       {
                           new CallbackHandler("insertimage", "ImageDesignerRequest", ImageDesignerLoadingMessage),
                           new CallbackHandler("imagebrowser", "ImageBrowserRequest", ImageBrowserLoadingMessage),
                           new CallbackHandler("imageupload", "ImageUploadRequest", ImageUploadDesignerLoadingMessage),
                       };
        }

        internal virtual void OnBrowseServerRequest(EventArgs e)
        {
            // The event is raised first so that handlers can fill ImageGalleryNode before the tree
            // is built from it.
            EventHandler handler = BrowseServerRequest;
            if (handler != null) handler(this, e);

            var treeView = new HTreeView(ClientID + "_treeview", ClassName + " htreeview");
            // A gallery with no children is left out, and an empty tree is rendered.
            if (ImageGalleryNode.ChildNodes.Count > 0) treeView.Nodes.Add(ImageGalleryNode);

            string treeBuffer = treeView.Render();
            string path = string.Format(RootTemplateSkinFolder, SelectedSkin, "ImageBrowser.html");
            // "controlID" is replaced before the tree markup is inserted, so text in the rendered
            // tree is never affected by that replacement.
            _webResponseData = GetTemplateData(path).Replace("controlID", ClassName);
            _webResponseData = _webResponseData.Replace("#imgExplorer#", treeBuffer);
        }

        internal virtual void OnImageDesignerRequest(EventArgs e)
        {
            // Loads the skin's ImageDesigner.html and replaces each "controlID" with ClassName.
            // The result is written out in OnUnload.
            string path = string.Format(RootTemplateSkinFolder, SelectedSkin, "ImageDesigner.html");
            _webResponseData = GetTemplateData(path).Replace("controlID", ClassName);
        }

        internal virtual void OnImagePropertiesChanged(ImageEventArgs e)
        {
            ImageEventHandler handler = ImagePropertiesChanged;
            if (handler != null) handler(this, e);
        }

        internal virtual void OnImageUploaded(UploadedImageFileEventArgs e)
        {
            var handler = ImageUploaded;
            if (handler != null)
            {
                handler(this, e);
            }
            // Runs after the handlers, so any change they make to the event arguments is included
            // in the JSON sent back to the uploading page.
            _webResponseData = ToJsonString(e);
        }

        internal virtual void OnImageUploadRequest(EventArgs e)
        {
            // Loads the skin's ImageFileUpload.html with "controlID" replaced by ClassName, as the
            // response to an "ImageUploadRequest" callback.
            string path = string.Format(RootTemplateSkinFolder, SelectedSkin, "ImageFileUpload.html");
            _webResponseData = GetTemplateData(path).Replace("controlID", ClassName);
        }

        internal virtual void OnSelectedImageChanged(SelectedImageEventArgs e)
        {
            var handler = SelectedImageChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal virtual void RegisterAsyncEvents(ref ScriptControlDescriptor descriptor)
        {
            List<CallbackHandler> asyncEvents = GetAsyncEvents();

            // AddScriptProperty emits the JSON as a script literal rather than a quoted string, so
            // the client receives a real array.
            descriptor.AddScriptProperty("callbacks", ToJsonString(asyncEvents));
        }

        internal virtual void SetAuthorityDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Sends the scheme, host and non-default port of the current request URL, without path
            // or query.
            descriptor.AddProperty("authority", Context.Request.Url.GetLeftPart(UriPartial.Authority));
        }

        internal virtual void SetClientSideEventsDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // The dictionary maps client event names to the function-name properties. Empty names
            // are skipped below, so only configured handlers are attached.
            var eventDictionary = new Dictionary<string, string>();
            eventDictionary.Add("targetControlClick", OnClientTargetControlAction);
            eventDictionary.Add("thumbnailLoaded", OnClientThumbnailLoaded);
            eventDictionary.Add("thumbnailclicked", OnClientThumbnailClicked);
            eventDictionary.Add("beginWebRequest", OnClientBeginWebRequest);
            eventDictionary.Add("endWebRequest", OnClientEndWebRequest);

            eventDictionary.Add("okButton", OnClientOkButton);
            eventDictionary.Add("cancelButton", OnClientCancelButton);

            foreach (string key in eventDictionary.Keys)
            {
                string functionName = eventDictionary[key];
                if (!string.IsNullOrEmpty(functionName))
                {
                    descriptor.AddEvent(key, functionName);
                }
            }
        }

        internal virtual void SetDisplayImageDesignerAttributesDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("displayImageDesignerAttributes", DisplayImageDesignerAttributes);
        }

        internal virtual void SetDisplayImageDesignerUrlFieldDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("displayImageDesignerUrlField", DisplayImageDesignerUrlField);
        }

        internal virtual void SetFormElementIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Reads Page.Form, so the page must have a server-side form for descriptor creation to
            // succeed.
            descriptor.AddProperty("formElementId", Page.Form.ClientID);
        }

        internal virtual void SetGlobalClassNameDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("className", ClassName);
        }

        internal virtual void SetHttpHandlerUrlDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // The base is the embedded "tg" resource URL, followed by width, compositing quality
            // and interpolation mode. Defaults give "...&width=100&cq=Default&im=Default".
            string qs = string.Format("{0}&width={1}&cq={2}&im={3}",
                Helper.GetEmbeddedWebResourceUrl(typeof(ImagePicker), "tg", false),
                ThumbnailWidth.Value, ComposititionQuality, InterpolationMode);
            // The query is hashed by the helper, and "&imgurl=" is appended last so the client can
            // add an image URL after it.
            descriptor.AddProperty("httpHandlerUrl", string.Format("{0}&imgurl=", Helper.HashQueryString(qs)));
        }

        internal virtual void SetImageBrowserEnabledDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("imageBrowserEnabled", ImageBrowserEnabled);
        }

        internal virtual void SetImageUploadEnabledDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("imageUploadEnabled", ImageUploadEnabled);
        }

        internal virtual void SetImageUploadingMessageDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("imageUploadingMessage", ImageUploadingMessage);
        }

        internal virtual void SetMediaFrameIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Sends an empty id when the media frame is disabled, so the client receives no frame
            // reference.
            string mediaFrameId = EnableMediaFrame ? EmbeddedMediaFrame.ClientID : string.Empty;
            descriptor.AddProperty("mediaFrameId", mediaFrameId);
        }

        internal virtual void SetPostbackAllFormDataDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("postbackAllFormData", PostbackAllFormData);
        }

        internal virtual void SetShaderColorDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Leaves the property out for Color.Empty. Otherwise it is written in HTML form via
            // ColorTranslator.ToHtml.
            if (ShaderColor != Color.Empty)
            {
                descriptor.AddProperty("shaderColor", ColorTranslator.ToHtml(ShaderColor));
            }
        }

        internal virtual void SetShaderOpacityDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("shaderOpacity", ShaderOpacity);
        }

        internal virtual void SetTargetControlDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Priority: an explicit TargetControl, then the default icon's ClientID. If neither
            // exists, as with ManuallyInitialize, "targetControlId" is omitted.
            string targetControlId = string.Empty;
            if (TargetControl != string.Empty)
            {
                targetControlId = TargetControl;
            }
            else if (_popperImage != null)
            {
                targetControlId = _popperImage.ClientID;
            }

            if (targetControlId != string.Empty)
            {
                descriptor.AddProperty("targetControlId", targetControlId);
            }
        }

        internal virtual void SetTargetControlEventNameDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("targetControlActivationOn", TargetControlActivationOn.ToString());
        }

        internal virtual void SetTargetImageElementIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("targetImageElementId", TargetImageElementId);
        }

        internal virtual void SetThumbnailLoadFailureUrlDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // The skin's 404.gif is the fallback for an empty setting, and a null helper result
            // becomes an empty string.
            string url = ThumbnailLoadFailureUrl;
            if (string.IsNullOrEmpty(url))
            {
                url = Helper.GetBackgroundImageUrl(this, string.Format(RootImageSkinFolder, SelectedSkin, "404.gif"));
            }
            descriptor.AddProperty("loadFailureUrl", url ?? string.Empty);
        }

        internal virtual void SetThumbnailWidthDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("thumbnailWidth", ThumbnailWidth.Value);
        }

        internal virtual void SetUniqueIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            descriptor.AddProperty("uniqueId", UniqueID);
        }

        internal virtual void SetUpdatePanelProgressIdDescriptor(ref ScriptControlDescriptor descriptor)
        {
            // Prefers the configured external id and falls back to the embedded indicator's
            // ClientID, which matches the choice CreateFileUploader made.
            string updatePanelProgressId = string.IsNullOrEmpty(UpdatePanelProgressId) ? EmbeddedUpdatePanelProgress.ClientID : UpdatePanelProgressId;
            descriptor.AddProperty("updatePanelProgressId", updatePanelProgressId);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Replaces the base attribute rendering. The id is written only when a server ID was
            // assigned.
            if (ID != null)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            }

            // ClassName always ends in " imagepicker", so the class attribute is always written.
            if (ClassName != string.Empty)
            {
                writer.AddAttribute("class", ClassName);
            }

            string accessKey = AccessKey;
            if (accessKey.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, accessKey);
            }

            // A disabled control is rendered with disabled="disabled" on the ul.
            if (!Enabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
        }

        protected override void CreateChildControls()
        {
            // Down-level browsers get an empty li at the front of the list.
            if (!IsBrowserUpLevel)
            {
                Controls.Add(new HtmlGenericControl("li"));
            }

            if (_cs == null)
            {
                if (Page != null)
                {
                    _cs = Page.ClientScript;
                }
            }
            // Builds the icon, hidden field and holder items. It runs after _cs is cached.
            CreateFileUploader();

            // A file input can post files only in a multipart form, so the form enctype is
            // switched on normal requests. It is left alone during design time and callbacks.
            if (IsDesignMode == false && IsCallback == false)
            {
                if (Page != null)
                {
                    Page.Form.Enctype = "multipart/form-data";
                }
            }
        }

        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            var descriptor = new ScriptControlDescriptor("Daltevo.ImagePicker", ClientID);
            // At design time a bare descriptor with no properties is returned.
            if (DesignMode)
            {
                return new ScriptDescriptor[] { descriptor };
            }
            // Each call below adds properties to the same descriptor instance; the order only sets
            // the order in which they are added.
            SetGlobalClassNameDescriptor(ref descriptor);
            SetShaderColorDescriptor(ref descriptor);
            SetShaderOpacityDescriptor(ref descriptor);
            SetImageUploadingMessageDescriptor(ref descriptor);
            RegisterAsyncEvents(ref descriptor);
            SetClientSideEventsDescriptor(ref descriptor);
            SetTargetControlDescriptor(ref descriptor);
            SetTargetControlEventNameDescriptor(ref descriptor);
            SetImageBrowserEnabledDescriptor(ref descriptor);
            SetImageUploadEnabledDescriptor(ref descriptor);
            SetUniqueIdDescriptor(ref descriptor);
            SetUpdatePanelProgressIdDescriptor(ref descriptor);
            SetMediaFrameIdDescriptor(ref descriptor);
            SetDisplayImageDesignerAttributesDescriptor(ref descriptor);
            SetDisplayImageDesignerUrlFieldDescriptor(ref descriptor);
            SetTargetImageElementIdDescriptor(ref descriptor);
            SetFormElementIdDescriptor(ref descriptor);
            SetPostbackAllFormDataDescriptor(ref descriptor);
            SetAuthorityDescriptor(ref descriptor);
            SetHttpHandlerUrlDescriptor(ref descriptor);
            SetThumbnailLoadFailureUrlDescriptor(ref descriptor);
            SetThumbnailWidthDescriptor(ref descriptor);

            return new ScriptDescriptor[] { descriptor };
        }

        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            // Returns null until _cs has been cached, as happens at design time without a Page.
            if (_cs == null) return null;

            ScriptReference reference = new ScriptReference();
            // Debug script mode selects the readable .js files; otherwise the .min.js files are
            // used.
            bool debug = SM.ScriptMode == ScriptMode.Debug;
            string startupScript = !debug ? "ClientScripts.startup.min.js" : "ClientScripts.startup.js";
            string modalPopupScript = !debug ? "ClientScripts.modalpopup.min.js" : "ClientScripts.modalpopup.js";
            string imagePickerScript = !debug ? "ClientScripts.imagepicker.min.js" : "ClientScripts.imagepicker.js";

            // The startup and modal popup scripts resolve against ResourceDummy's assembly, and
            // the picker script against ImagePicker's. They are returned in the order startup,
            // modal popup, picker.
            reference.Path = _cs.GetWebResourceUrl(typeof(ResourceDummy),
                                                   Helper.GetManifestResourceName(startupScript, ManifestResourceNamesCache, debug));

            var script = new ScriptReference();
            script.Path = _cs.GetWebResourceUrl(typeof(ResourceDummy),
                                                   Helper.GetManifestResourceName(modalPopupScript, ManifestResourceNamesCache, debug));

            var script2 = new ScriptReference();
            script2.Path = _cs.GetWebResourceUrl(typeof(ImagePicker),
                                                   Helper.GetManifestResourceName(imagePickerScript, ManifestResourceNamesCache, debug));

            return new[] { reference, script, script2 };
        }

        protected override void LoadViewState(object state)
        {
            if (state != null)
            {
                // Unwraps the one-slot array built by SaveViewState. A null state leaves the base
                // view state untouched.
                object[] myState = (object[])state;
                base.LoadViewState(myState[0]);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Refreshes the cached script manager reference each Load, since CreateChildControls
            // may have run before Page was available.
            _cs = Page.ClientScript;

            // Creating children here ensures the hidden field and embedded controls exist before
            // callback and postback data is processed.
            EnsureChildControls();

            if (DesignMode == false)
            {
                EnsureScriptManager();

                // Handles any callback request first. Designer and upload-template requests fill
                // _webResponseData now, and browser requests are deferred to OnPreRender.
                RaiseCallbackEvent();

                if (IsFileUploading)
                {
                    // When uploads are disabled, or no file was posted, nothing is raised and
                    // OnUnload writes the still-empty buffer.
                    if (ImageUploadEnabled && Context.Request.Files.Count > 0)
                    {
                        // __EVENTARGUMENT carries JSON for a FileTransmitInfo. Its Id is used both
                        // as the event's identifier and as the key into Request.Files.
                        string args = Context.Request.Form["__EVENTARGUMENT"];
                        FileTransmitInfo info = FromJson<FileTransmitInfo>(args);
                        var uploadedImageFileEventArgs = new UploadedImageFileEventArgs(info.Id, Context.Request.Files[info.Id]);
                        OnImageUploaded(uploadedImageFileEventArgs);
                    }
                }
                else
                {
                    // Runs for any non-upload request, including callbacks, and uses the hidden
                    // properties field that the client script fills.
                    string dataProperties = ExtractPostbackData();
                    if (!string.IsNullOrEmpty(dataProperties))
                    {
                        // ImageEventArgs parses the posted string. Its Src then feeds
                        // SelectedImageChanged, which is raised after ImagePropertiesChanged.
                        var processedEvent = new ImageEventArgs(dataProperties);
                        OnImagePropertiesChanged(processedEvent);
                        OnSelectedImageChanged(new SelectedImageEventArgs(processedEvent.Src));
                    }
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The tree is built before the IsCallback check so that an image browser callback
            // still produces its response.
            if (_enumerateGallery)
            {
                OnBrowseServerRequest(new EventArgs());
            }

            if (IsCallback)
            {
                return;
            }

            if (DesignMode == false)
            {
                if (SM == null)
                {
                    // A page without a ScriptManager fails here at runtime rather than rendering a
                    // control with no client behaviour.
                    throw new HttpException("A ScriptManager control must exist on the current page.");
                }

                SM.RegisterScriptControl(this);
            }

            if (RegisterCSS)
            {
                InitializeCSSRegistration();
            }
        }

        /// <summary>
        /// Writes the buffered response after the base unload, once all handlers and PreRender work
        /// for the request have run.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            if (DesignMode == false)
            {
                if (IsFileUploading)
                {
                    // An upload response is the raw buffer, the JSON from OnImageUploaded, with no
                    // prefix.
                    ResponseWrite(_webResponseData, "text/plain");
                }
                else if (IsCallback && !string.IsNullOrEmpty(CallbackArgument))
                {
                    // For example, a designer request from "picker1" yields
                    // "ImageDesignerRequest$callbackdata$picker1$sep$" followed by the template
                    // HTML. The client uses these markers to route and split the data. Callbacks
                    // without an argument write nothing.
                    ResponseWrite(string.Format("{0}$callbackdata${1}$sep${2}", CallbackArgument, ClientID, _webResponseData), "text/plain");
                }
            }
        }

        protected override string QueryStringData(CssFile cssFileToRegister)
        {
            // The debug flag is passed as "fcss".
            bool debug = SM.ScriptMode == ScriptMode.Debug;

            // The 7 is only the builder's initial capacity.
            var sb = new StringBuilder(7);
            sb.AppendFormat("&ctl={0}", 1);
            // Appends the skin as its integer value; for example, a skin whose enum value is 3
            // gives "&s=3". The custom skin, folder, class name and CSS file follow as text.
            sb.AppendFormat("&s={0}", (int)Skin);
            sb.AppendFormat("&cs={0}", CustomSkin);
            sb.AppendFormat("&csf={0}", CustomSkinFolder);
            sb.AppendFormat("&cc={0}", ClassName);
            sb.AppendFormat("&fcss={0}", debug);
            sb.AppendFormat("&cssfile={0}", cssFileToRegister);

            return sb.ToString();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // During a callback or upload nothing is rendered, so the response carries only what
            // OnUnload writes.
            if (IsCallback)
            {
                // The initial callback rendering will create unecessary markup. Let us return.
                return;
            }

            if (DesignMode)
            {
                EnsureChildControls();
            }
            else if (SM != null)
            {
                // Descriptors are registered only outside design time and only when a
                // ScriptManager exists; OnPreRender has already thrown if none existed.
                SM.RegisterScriptDescriptors(this);
                string scriptDisposer = string.Format("$find('{0}').dispose();", ClientID);
            }

            base.Render(writer);
        }

        /// <summary>
        /// Empty override: this control keeps no collections or styles to reset.
        /// </summary>
        protected override void ResetCollectionsAndStyles()
        {
        }

        protected override object SaveViewState()
        {
            // The base state is wrapped in a one-element array that LoadViewState unwraps from
            // slot 0. Adding state of its own would require growing both methods together.
            var state = new object[1];
            state[0] = base.SaveViewState();

            return state;
        }

        protected override void TrackViewState()
        {
            base.TrackViewState();
        }

        private void CreateFileUploader()
        {
            // Without an explicit target or manual initialization, a 14px pointer-cursor icon in
            // its own li serves as the element that opens the picker.
            if (TargetControl == string.Empty && !ManuallyInitialize)
            {
                var li = new HtmlGenericControl("li");
                _popperImage = new Image();
                _popperImage.ID = "icon";

                // The default icon comes from the skin's shared images and is replaced by
                // TargetControlImageUrl when that is set.
                string icon = Helper.GetBackgroundImageUrl(this, string.Format(RootSkinFolder, SelectedSkin, "Images.Shared.img.gif"));
                if (TargetControlImageUrl != string.Empty)
                {
                    icon = ResolveClientUrl(TargetControlImageUrl);
                }
                _popperImage.ImageUrl = icon;
                _popperImage.Height = Unit.Parse("14px");
                _popperImage.Width = Unit.Parse("14px");
                _popperImage.Style["cursor"] = "pointer";
                // marks the control as not available to save state on post back.
                _popperImage.EnableViewState = false;

                li.Controls.Add(_popperImage);
                Controls.Add(li);
            }

            // At runtime a hidden li holds the "properties" field. OnLoad reads its posted value
            // through the "UniqueID$properties" key.
            if (!DesignMode)
            {
                var li = new HtmlGenericControl("li");
                li.Style["display"] = "none";

                var txtProperties = new HiddenField();
                txtProperties.ID = "properties";
                txtProperties.Value = string.Empty;

                li.Controls.Add(txtProperties);
                Controls.Add(li);
            }

            // The holder li contains the embedded progress indicator and media frame, and is
            // hidden at design time.
            var holder = new HtmlGenericControl("li");
            if (DesignMode)
            {
                holder.Style["display"] = "none";
            }

            Controls.Add(holder);

            // The embedded indicator is added only when no external id is configured, which keeps
            // SetUpdatePanelProgressIdDescriptor's fallback consistent.
            if (string.IsNullOrEmpty(UpdatePanelProgressId))
            {
                CreateUpdatePanelProgress(holder);
            }

            if (EnableMediaFrame && ImageBrowserEnabled)
            {
                CreateMediaFrame(holder);
            }
        }

        private void CreateMediaFrame(Control container)
        {
            // The fixed ID "mediaframe" makes the frame's ClientID derive from this control.
            // ManuallyInitialize stops the frame from starting on its own.
            EmbeddedMediaFrame.ID = "mediaframe";
            EmbeddedMediaFrame.UpdatePanelProgressId = UpdatePanelProgressId;
            EmbeddedMediaFrame.ManuallyInitialize = true;

            // Skin, custom skin folder, custom skin and postback settings are copied only when
            // this picker's value differs from the default. When copied, they overwrite the
            // frame's own settings.
            if (Skin != default(SkinNames))
            {
                EmbeddedMediaFrame.Skin = Skin;
            }

            if (!string.IsNullOrEmpty(CustomSkinFolder))
            {
                EmbeddedMediaFrame.CustomSkinFolder = CustomSkinFolder;
            }

            if (CustomSkin != "None")
            {
                EmbeddedMediaFrame.CustomSkin = CustomSkin;
            }

            if (PostbackAllFormData)
            {
                EmbeddedMediaFrame.PostbackAllFormData = PostbackAllFormData;
            }

            // If either control uses an external stylesheet, the frame stops registering its own
            // CSS.
            if (!string.IsNullOrEmpty(ExternalStyleSheet) || !string.IsNullOrEmpty(EmbeddedMediaFrame.ExternalStyleSheet))
            {
                EmbeddedMediaFrame.RegisterCSS = false;
            }

            container.Controls.Add(EmbeddedMediaFrame);
        }

        private void CreateUpdatePanelProgress(Control container)
        {
            // Turns off the indicator's automatic hookup to update-panel events.
            EmbeddedUpdatePanelProgress.AttachToUpdatePanelEventHandlers = false;
            // Unlike the media frame, each setting is copied only when the indicator's own value
            // is still the default, so values set on the inner element in markup win.
            if (Skin != default(SkinNames) && EmbeddedUpdatePanelProgress.Skin == default(SkinNames))
            {
                EmbeddedUpdatePanelProgress.Skin = Skin;
            }

            if (!string.IsNullOrEmpty(CustomSkinFolder) && string.IsNullOrEmpty(EmbeddedUpdatePanelProgress.CustomSkinFolder))
            {
                EmbeddedUpdatePanelProgress.CustomSkinFolder = CustomSkinFolder;
            }

            if (CustomSkin != "None" && EmbeddedUpdatePanelProgress.CustomSkin == "None")
            {
                EmbeddedUpdatePanelProgress.CustomSkin = CustomSkin;
            }

            if (!string.IsNullOrEmpty(ExternalStyleSheet) || !string.IsNullOrEmpty(EmbeddedUpdatePanelProgress.ExternalStyleSheet))
            {
                EmbeddedUpdatePanelProgress.RegisterCSS = false;
            }

            container.Controls.Add(EmbeddedUpdatePanelProgress);
        }

        private string ExtractPostbackData()
        {
            // Builds a key such as "ctl00$picker1$properties". A missing or empty post value
            // yields an empty string, which OnLoad treats as nothing to process.
            string key = string.Format("{0}${1}", UniqueID, "properties");
            string postData = Context.Request.Form[key];
            if (!string.IsNullOrEmpty(postData))
            {
                return postData;
            }
            return string.Empty;
        }

        private void PopulateMediaItems(HTreeNode treeNode)
        {
            if (EmbeddedMediaFrame == null)
                return;

            // Each node becomes a media item built from its ToolTip, Value and Text, in that
            // order.
            EmbeddedMediaFrame.MediaItems.Add(new MediaItem(treeNode.ToolTip, treeNode.Value, treeNode.Text));
        }

        private void RaiseCallbackEvent()
        {
            // A request without a callback argument is left to the upload and postback branches of
            // OnLoad.
            if (string.IsNullOrEmpty(CallbackArgument))
            {
                return;
            }

            switch (CallbackArgument)
            {
                // The browser response is only flagged here and is built in OnPreRender. Unknown
                // arguments match no case and are ignored.
                case "ImageBrowserRequest":
                    _enumerateGallery = true;
                    break;
                case "ImageDesignerRequest":
                    OnImageDesignerRequest(new EventArgs());
                    break;
                case "ImageUploadRequest":
                    OnImageUploadRequest(new EventArgs());
                    break;
            }
        }

        private void RecurseChildrenNodes(HTreeNode treeNode)
        {
            // Visits only the node's direct children; grandchildren are not added.
            foreach (HTreeNode childNode in treeNode.ChildNodes)
            {
                PopulateMediaItems(childNode);
            }
        }

        private void RecursePopulateMediaItems()
        {
            // Adds each top-level gallery node followed by its direct children, so at most two
            // levels reach the media frame's items.
            foreach (HTreeNode treeNode in ImageGalleryNode.ChildNodes)
            {
                PopulateMediaItems(treeNode);
                RecurseChildrenNodes(treeNode);
            }
        }

        #endregion Methods
    }
}
