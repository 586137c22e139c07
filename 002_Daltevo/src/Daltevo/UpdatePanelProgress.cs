/*
 * Server control that renders a hidden progress overlay: a message paragraph, a progress image and
 * a row of cancel, abort and retry links, or a DisplayTemplate's content in their place. Most
 * settings live in view state, while BackgroundColor and two internal flags live in fields.
 * GetScriptDescriptors sends these settings and the client event handler names to the
 * "Daltevo.UpdatePanelProgress" client component, and GetScriptReferences supplies the startup and
 * updatepanelprogress scripts. OnLoad builds the children, which also assigns cs, and checks for
 * the script manager. OnPreRender registers with SM and the CSS, and Render registers descriptors
 * before rendering. Callbacks render nothing, and neither does any runtime request where
 * Editor.IsAsyncCallBack is true.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Security.Permissions;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Daltevo
{
    /// <summary>
    /// <para>The UpdatePanelProgress control can be used for enhancing UpdatePanel UI.</para>
    /// </summary>
    [ToolboxData("<{0}:UpdatePanelProgress runat=\"server\"></{0}:UpdatePanelProgress>")]
    [ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.updatepanelprogress.bmp")]
    [Designer(typeof(UpdatePanelProgressDesigner))]
    [AspNetHostingPermission(SecurityAction.Demand,
        Level = AspNetHostingPermissionLevel.Minimal)]
    public class UpdatePanelProgress : ControlBase
    {
        #region fields

        /// <summary>
        /// Assigned only in CreateChildControls, and only for up-level browsers. When it stays
        /// null, GetScriptReferences returns null.
        /// </summary>
        ClientScriptManager cs;
        /// <summary>
        /// A paragraph with ID "messagecontainer", left without content on the server. It is not
        /// created when a DisplayTemplate is used or the browser is down-level.
        /// </summary>
        HtmlGenericControl _messageContainer;

        /// <summary>
        /// Kept in a field, not view state, so it starts at true on each request unless code sets
        /// it. It is sent as "attachToUpdatePanelEventHandlers".
        /// </summary>
        bool _attachToUpdatePanelEventHandlers = true;
        /// <summary>
        /// Kept in a field, not view state, so a value must be set again on each request to apply.
        /// Markup does this automatically.
        /// </summary>
        Color _backgroundColor = Color.Black;
        /// <summary>
        /// Returned by CssKey.
        /// </summary>
        string _cssKey = "Daltevo." + "UpdatePanelProgress";

        /// <summary>
        /// When true, a designer rendering skips the display:none, float and class handling in
        /// AddAttributesToRender.
        /// </summary>
        bool _enableDesignView = true;

        /// <summary>
        /// Returned by KeyFormat.
        /// </summary>
        string _keyFormat = "UpdatePanelProgress_{0}";
        /// <summary>
        /// {0} is the selected skin and {1} is a file name. With skin "S" and icon "abort.png" this
        /// gives "Daltevo.Resources.Skins.S.Images.UpdatePanelProgress.abort.png".
        /// </summary>
        string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.UpdatePanelProgress.{1}";
        /// <summary>
        /// General skin format: {0} is the skin and {1} the resource name.
        /// </summary>
        string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";
        /// <summary>
        /// Template skin format. It is exposed through RootTemplateSkinFolder but not formatted in
        /// the code here.
        /// </summary>
        string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";
        /// <summary>
        /// Joins to "Css.updatepanelprogress.css".
        /// </summary>
        string _styleSheetName = "Css" + "." + "updatepanelprogress.css";

        #endregion

        #region ctor

        /// <summary>
        /// Default Ctor
        /// </summary>
        public UpdatePanelProgress()
            : base("div")
        {            
        }
        #endregion

        #region properties

        /// <summary>
        /// <para>Gets or sets abort button's icon.</para>
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        public string AbortButtonIcon
        {
            get
            {
                // A file name that is formatted into RootImageSkinFolder. An empty value, the
                // default, leaves the abort link without an image.
                return ViewState["AbortButtonIcon"] == null ?
                    string.Empty :
                    (string)ViewState["AbortButtonIcon"];
            }
            set
            {
                ViewState["AbortButtonIcon"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the text for abort button</para>
        /// </summary>
        [Description("Display text for abort button")]
        [DefaultValue("Abort")]        
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public string AbortRequestButtonText
        {
            get
            {
                // With nothing stored, the value comes from GetLocalizedText rather than the
                // "Abort" in the DefaultValue attribute.
                return ViewState["AbortRequestButtonText"] == null ?
                    GetLocalizedText("AbortRequestButtonText") :
                    (string)ViewState["AbortRequestButtonText"];
            }
            set
            {
                ViewState["AbortRequestButtonText"] = value;
            }
        }

        /// <summary>
        /// <para>Get or sets the background color of the progress control
        /// </para>
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [TypeConverter(typeof(WebColorConverter))]
        [DefaultValue(typeof(Color), "black")]
        public Color BackgroundColor
        {
            get
            {
                // Color.Empty reads as Black, so setting Color.Empty also yields black.
                if (_backgroundColor == Color.Empty)
                {
                    _backgroundColor = Color.Black;
                }
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets css style class name for tristate button
        /// </para>
        /// </summary>
        [Description("Css style class name")]        
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue("tristatebutton200x33")]
        public string ButtonCssClass
        {
            get
            {
                // One class, shared by all three links. Defaults to "tristatebutton200x33".
                return ViewState["ButtonCssClass"] == null ?
                    "tristatebutton200x33" :
                    (string)ViewState["ButtonCssClass"];
            }
            set
            {
                ViewState["ButtonCssClass"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets cancel button's icon.</para>
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        public string CancelButtonIcon
        {
            get
            {
                // Empty means the cancel link has text only.
                return ViewState["CancelButtonIcon"] == null ?
                    string.Empty :
                    (string)ViewState["CancelButtonIcon"];
            }
            set
            {
                ViewState["CancelButtonIcon"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets text for cancel button</para>
        /// </summary>
        [Description("Display text for retry button")]
        [DefaultValue("Cancel")]        
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public string CancelButtonText
        {
            get
            {
                // Falls back to the localized "CancelButtonText".
                return ViewState["CancelButtonText"] == null ?
                    GetLocalizedText("CancelButtonText") :
                    (string)ViewState["CancelButtonText"];
            }
            set
            {
                ViewState["CancelButtonText"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the floating style of a control.</para>
        /// </summary>
        [Description("Which side of the object the text will flow.")]
        [DefaultValue(typeof(CssFloatStyle), "NotSet")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public CssFloatStyle CssFloat
        {
            get
            {
                // NotSet writes no float on a normal render. In the designer with EnableDesignView
                // off, "left" is used instead.
                return ViewState["CssFloat"] == null ?
                    CssFloatStyle.NotSet :
                    (CssFloatStyle)ViewState["CssFloat"];
            }
            set
            {
                ViewState["CssFloat"] = value;
            }
        }

        public bool DetectAjax
        {
            get
            {
                // Defaults to true and is sent as "detectAjax".
                bool detectAjax;
                if(ViewState["DetectAjax"] != null)
                {
                    detectAjax = (bool)ViewState["DetectAjax"];
                }
                else
                {
                    detectAjax = true;
                }

                return detectAjax;
            }
            set
            {
                ViewState["DetectAjax"] = value;
            }
        }

        public int DisplayAfter
        {
            get
            {
                int displayAfter;
                // Defaults to 500 and is sent unchanged as "displayAfter".
                if (ViewState["DisplayAfter"] != null)
                {
                    displayAfter = (int)ViewState["DisplayAfter"];
                }
                else
                {
                    displayAfter = 500;
                }

                return displayAfter;
            }
            set
            {
                ViewState["DisplayAfter"] = value;
            }
        }

        /// <summary>
        /// Not kept in view state, so it must be supplied on every request. Its content is the
        /// child content of the control, in place of the built-in message, image and buttons.
        /// </summary>
        [TemplateContainer(typeof(TemplateContainerEmpty))]
        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate DisplayTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to true when no value is stored, and is passed to the client as
        /// "dynamicLayout".
        /// </summary>
        [DefaultValue(true)]
        public bool DynamicLayout
        {
            get { return ViewState["DynamicLayout"] == null ? true : (bool)ViewState["DynamicLayout"]; }
            set { ViewState["DynamicLayout"] = value; }
        }

        /// <summary>
        /// <para>Gets or sets UpdatePanelProgress's animation image.</para>
        /// </summary>
        [DefaultValue("progressbar.gif")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        public string ImageUrl
        {
            get 
            {
                // Only the exact default "progressbar.gif" is resolved through
                // Helper.GetBackgroundImageUrl. Any other value is used as the img src unchanged.
                return ViewState["ImageUrl"] == null ?
                    "progressbar.gif" :
                    (string)ViewState["ImageUrl"];
            }
            set 
            {
                ViewState["ImageUrl"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets message displays during processing.</para>
        /// </summary>
        [DefaultValue("Loading...")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public string LoadingMessage
        {
            get
            {
                // Falls back to the localized "LoadingMessage". It is used both for
                // "loadingMessage" and for the progress image's alt text.
                return ViewState["LoadingMessage"] == null ?
                    GetLocalizedText("LoadingMessage") :
                    (string)ViewState["LoadingMessage"];
            }
            set
            {
                ViewState["LoadingMessage"] = value;
            }
        }

        /// <summary>
        /// Name of a client-side handler for "beginWebRequest". An empty string is the default.
        /// </summary>
        [DefaultValue("")]
        public string OnClientBeginWebRequest
        {
            get { return (string)(ViewState["OnClientBeginWebRequest"] ?? string.Empty); }
            set { ViewState["OnClientBeginWebRequest"] = value; }
        }

        /// <summary>
        /// Name of a client-side handler for "endWebRequest". An empty string is the default.
        /// </summary>
        [DefaultValue("")]
        public string OnClientEndWebRequest
        {
            get { return (string)(ViewState["OnClientEndWebRequest"] ?? string.Empty); }
            set { ViewState["OnClientEndWebRequest"] = value; }
        }

        public string OnPostRequestError
        {
            get
            {
                // A non-empty value adds the "postRequestError" client event; the empty default
                // adds nothing.
                if (ViewState["OnPostRequestError"] != null)
                {
                    return (string)ViewState["OnPostRequestError"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnPostRequestError"] = value;
            }
        }

        public string OnPostRequestSucceeded
        {
            get
            {
                // A non-empty value adds the "postRequestSucceeded" client event.
                if (ViewState["OnPostRequestSucceeded"] != null)
                {
                    return (string)ViewState["OnPostRequestSucceeded"];
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                ViewState["OnPostRequestSucceeded"] = value;
            }
        }

        /// <summary>
        /// <para>Spcifies whether the control will be registered to load CSS files.</para>
        /// </summary>
        [DefaultValue(true)]
        [Browsable(false)]
        public virtual bool RegisterCSS
        {
            // A stored false keeps OnPreRender from calling InitializeCSSRegistration.
            get { return ViewState["RegisterCSS"] == null ? true : (bool)ViewState["RegisterCSS"]; }
            set { ViewState["RegisterCSS"] = value; }
        }
        /// <summary>
        /// <para>Gets or sets retry button's icon.</para>
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor(typeof(System.Web.UI.Design.ImageUrlEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        [NotifyParentProperty(true)]
        public string RetryButtonIcon
        {
            get
            {
                // Empty means the retry link shows text only.
                return ViewState["RetryButtonIcon"] == null ?
                    string.Empty :
                    (string)ViewState["RetryButtonIcon"];
            }
            set
            {
                ViewState["RetryButtonIcon"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the text for retry button</para>
        /// </summary>
        [Description("Display text for retry button")]
        [DefaultValue("Retry")]        
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public string RetryRequestButtonText
        {
            get
            {
                // Falls back to the localized "RetryRequestButtonText".
                return ViewState["RetryRequestButtonText"] == null ?
                    GetLocalizedText("RetryRequestButtonText") :
                    (string)ViewState["RetryRequestButtonText"];
            }
            set
            {
                ViewState["RetryRequestButtonText"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the text of error message 
        /// to display during error timeout exceptions</para>
        /// </summary>
        [Description("Display text for retry button")]
        [DefaultValue("The request timed out. Want to try again?")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public string RetryRequestMessage
        {
            get
            {
                // Falls back to the localized "RetryRequestMessage" and is sent as
                // "retryRequestMessage".
                return ViewState["RetryRequestMessage"] == null ?
                    GetLocalizedText("RetryRequestMessage") :
                    (string)ViewState["RetryRequestMessage"];
            }
            set
            {
                ViewState["RetryRequestMessage"] = value;
            }
        }

        public bool SuppressRequestOnCallbackError
        {
            get
            {
                // Defaults to false and is sent under the different client name
                // "suppressProgressOnCallbackError".
                bool supproessRequestOnCallbackError;
                if (ViewState["SuppressRequestOnCallbackError"] != null)
                {
                    supproessRequestOnCallbackError = (bool)ViewState["SuppressRequestOnCallbackError"];
                }
                else
                {
                    supproessRequestOnCallbackError = false;
                }

                return supproessRequestOnCallbackError;
            }
            set
            {
                ViewState["SuppressRequestOnCallbackError"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the transparency for the progress control</para>
        /// </summary>
        [DefaultValue(20)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public int Transparency
        {
            get
            {
                // Defaults to 20. SetTransparencyDescriptor sends it as a string, e.g. "20".
                return ViewState["Transparency"] == null ?
                    20 :
                    (int)ViewState["Transparency"];
            }
            set
            {
                ViewState["Transparency"] = value;
            }
        }

        /// <summary>
        /// <para>Determines whether to use header include on 
        /// default state</para>
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public bool UseCssIncludeOnDefaultState
        {
            get
            {
                return ViewState["UseCssIncludeOnDefaultState"] == null ?
                    true :
                    (bool)ViewState["UseCssIncludeOnDefaultState"];
            }
            set
            {
                ViewState["UseCssIncludeOnDefaultState"] = value;
            }
        }

        /// <summary>
        /// <para>Gets or sets the width of a control's content.</para>
        /// </summary>
        [DefaultValue(typeof(Unit), "")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public override Unit Width
        {
            // Both accessors pass straight through to the base Width. The override only changes
            // the designer attributes.
            get { return base.Width; }
            set { base.Width = value; }
        }

        /// <summary>
        /// <para>Gets or sets the stack order of the control.</para>
        /// </summary>
        [DefaultValue(100000)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        public int ZIndex
        {
            get
            {
                // Defaults to 100000 and is written as the z-index style on every render.
                return ViewState["ZIndex"] == null ?
                    100000 :
                    (int)ViewState["ZIndex"];
            }
            set
            {
                ViewState["ZIndex"] = value;
            }
        }
        #endregion

        #region attributes

        /// <summary>
        /// Determines whether to attach to the UpdatePanel's 
        /// on completed refresh event handler
        /// </summary>
        [Browsable(false)]
        internal bool AttachToUpdatePanelEventHandlers
        {
            // Internal only, so pages cannot set it from markup.
            get { return _attachToUpdatePanelEventHandlers; }
            set { _attachToUpdatePanelEventHandlers = value; }
        }

        /// <summary>
        /// Determines whether to enable designer view
        /// </summary>
        internal bool EnableDesignView
        {
            get { return _enableDesignView; }
            set { _enableDesignView = value; }
        }

        #endregion

        #region overrides

        protected override string ClassName
        {
            get
            {
                // Falls back to ClientID when CssClass is empty. For example, "upp1" gives "upp1
                // updatepanelprogress".
                string _parentCssClass = this.CssClass != string.Empty ?
                    this.CssClass :
                    this.ClientID;

                return _parentCssClass + " updatepanelprogress";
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
            // Shared styles are requested for this control.
            get { return true; }
        }

        protected override bool RenderTreeViewStyles
        {
            get { return false; }
        }

        protected override string RootImageSkinFolder
        {
            get 
            {
                string _rootImageSkinFolder = this._rootImageSkinFolder;

                // For a custom skin, the format is mapped through
                // Helper.GetPhysicalPathByResourceNamespace before callers format it. Otherwise
                // the embedded-resource format is returned unchanged.
                if (this.IsCustomSkin)
                    _rootImageSkinFolder = Helper.GetPhysicalPathByResourceNamespace(_rootImageSkinFolder, this);

                return _rootImageSkinFolder; 
            }
        }

        protected override string RootSkinFolder
        {
            get 
            {
                string _rootSkinFolder = this._rootSkinFolder;

                // The same custom-skin mapping, applied to the general skin format.
                if (this.IsCustomSkin)
                    _rootSkinFolder = Helper.GetPhysicalPathByResourceNamespace(_rootSkinFolder, this);

                return _rootSkinFolder; 
            }
        }

        protected override string RootTemplateSkinFolder
        {
            get 
            {
                string _rootTemplateSkinFolder = this._rootTemplateSkinFolder;

                // The same custom-skin mapping, applied to the template format.
                if (this.IsCustomSkin)
                    _rootTemplateSkinFolder = Helper.GetPhysicalPathByResourceNamespace(_rootTemplateSkinFolder, this);

                return _rootTemplateSkinFolder; 
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            // Startup CSS style identifier for this control.
            get { return "upp"; }
        }

        protected override string StyleSheetName
        {
            get { return _styleSheetName; }
        }

        #endregion

        #region abstracts

        internal virtual void SetAttachUpdatePanelEventHandlerDescriptor(
            ref ScriptControlDescriptor descriptor)
        {
            // Sends the field value, which is true unless code changed it.
            descriptor.AddProperty("attachToUpdatePanelEventHandlers",
                this.AttachToUpdatePanelEventHandlers);
        }

        internal virtual void SetBackGroundColorDescriptor(
            ref ScriptControlDescriptor descriptor)
        {
            // ColorTranslator.ToHtml gives the name for named colors and #RRGGBB otherwise,
            // dropping alpha. Color.Black sends "Black"; FromArgb(255, 0, 0) sends "#FF0000".
            descriptor.AddProperty("backgroundColor",
                System.Drawing.ColorTranslator.ToHtml(this.BackgroundColor));
        }

        internal virtual void SetLoadingMessageDescriptor(
            ref ScriptControlDescriptor descriptor)
        {
            // Sends the stored or localized loading message.
            descriptor.AddProperty("loadingMessage",
                this.LoadingMessage);
        }

        internal virtual void SetRetryRequestMessageDescriptor(
            ref ScriptControlDescriptor descriptor)
        {
            // Sends the stored or localized retry message.
            descriptor.AddProperty("retryRequestMessage",
                this.RetryRequestMessage);
        }

        internal virtual void SetTransparencyDescriptor(
            ref ScriptControlDescriptor descriptor)
        {
            // The number is sent as a string, not as a number.
            descriptor.AddProperty("transparency",
                this.Transparency.ToString());
        }

        #endregion

        #region methods

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Runs on every runtime render. In the designer it runs only when EnableDesignView is
            // false, which keeps the control visible while designing.
            if (!this.DesignMode || !this.EnableDesignView )
            {
                // The overlay starts hidden in the rendered markup.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");

                // The enum name is written as is, e.g. Left gives "float:Left".
                if (this.CssFloat != CssFloatStyle.NotSet)
                    writer.AddStyleAttribute("float", this.CssFloat.ToString());
                else if (this.CssFloat == CssFloatStyle.NotSet && this.DesignMode)
                    writer.AddStyleAttribute("float", "left");

                // CssClass is overwritten with ClassName before the base call that follows.
                CssClass = this.ClassName;
            }

            // Written in every mode, including the designer.
            writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex, this.ZIndex.ToString());

            base.AddAttributesToRender(writer);
        }

        protected override void CreateChildControls()
        {
            // The child tree is a message paragraph, a line break, and a container holding the
            // progress image and the button row; a DisplayTemplate replaces all of it.
            base.CreateChildControls();

            //prevent downlevel browsers from error'ing out
            if (!IsBrowserUpLevel)
            {
                // Returns with no children, and cs stays null, so no script references are
                // produced for down-level browsers.
                return;
            }

            // Only filled when still null; this is the only place cs is assigned.
            if (cs == null && this.Page != null)
                cs = this.Page.ClientScript;

            // A DisplayTemplate replaces the whole built-in tree. The early return skips the
            // message, image and buttons.
            if (DisplayTemplate != null)
            {
                TemplateContainerEmpty empty = new TemplateContainerEmpty();
                DisplayTemplate.InstantiateIn(empty);

                this.Controls.Add(empty);
                return;
            }

            // Added before the line break and the image container, so the message renders first.
            _messageContainer = new HtmlGenericControl("p");
            _messageContainer.ID = "messagecontainer";

            HtmlGenericControl _container = new HtmlGenericControl("div");

            Controls.Add(_messageContainer);
            Controls.Add(new LiteralControl("<br />"));

            // The URL stays empty unless AbortButtonIcon is set.
            string _abortButtonIconUrl = string.Empty;
            if (!string.IsNullOrEmpty(this.AbortButtonIcon))
            {
                string _abortButtonIcon = string.Format(
                    this.RootImageSkinFolder, this.SelectedSkin, this.AbortButtonIcon);
                // The skin-qualified name is resolved to a URL by Helper.GetBackgroundImageUrl.
                _abortButtonIconUrl = Helper.GetBackgroundImageUrl(this, _abortButtonIcon, true, true);
            }

            string _retryButtonIconUrl = string.Empty;
            if (!string.IsNullOrEmpty(this.RetryButtonIcon))
            {
                string _retryButtonIcon = string.Format(
                    this.RootImageSkinFolder, this.SelectedSkin, this.RetryButtonIcon);
                // Resolved the same way as the abort icon, from RetryButtonIcon.
                _retryButtonIconUrl = Helper.GetBackgroundImageUrl(this, _retryButtonIcon, true, true);
            }

            string _cancelButtonIconUrl = string.Empty;

            if (!string.IsNullOrEmpty(this.CancelButtonIcon))
            {
                string _cancelButtonIcon = string.Format(
                    this.RootImageSkinFolder, this.SelectedSkin, this.CancelButtonIcon);
                // Resolved the same way again, from CancelButtonIcon.
                _cancelButtonIconUrl = Helper.GetBackgroundImageUrl(this, _cancelButtonIcon, true, true);
            }

            // create urls

            HyperLink _ancAbortButton = new HyperLink();
            // Fixed IDs "abort", "retry" and "cancel" give each link a predictable client id under
            // this control.
            _ancAbortButton.ID = "abort";
            // javascript:void(0) keeps a click from navigating.
            _ancAbortButton.NavigateUrl = "javascript:void(0);";
            
            // A HyperLink with ImageUrl renders an image and uses Text as its alternate text.
            if (!string.IsNullOrEmpty(_abortButtonIconUrl))
                _ancAbortButton.ImageUrl = _abortButtonIconUrl;

            if (!string.IsNullOrEmpty(this.AbortRequestButtonText))
                _ancAbortButton.Text = this.AbortRequestButtonText;

            _ancAbortButton.CssClass = this.ButtonCssClass;


            HyperLink _ancRetryButton = new HyperLink();
            _ancRetryButton.ID = "retry";
            _ancRetryButton.NavigateUrl = "javascript:void(0);";

            if (!string.IsNullOrEmpty(_retryButtonIconUrl))
                _ancRetryButton.ImageUrl = _retryButtonIconUrl;

            if (!string.IsNullOrEmpty(this.RetryRequestButtonText))
                _ancRetryButton.Text = this.RetryRequestButtonText;

            _ancRetryButton.CssClass = this.ButtonCssClass;
            // Retry starts hidden.
            _ancRetryButton.Style["display"] = "none";
            

            HyperLink _ancCancelButton = new HyperLink();
            _ancCancelButton.ID = "cancel";
            _ancCancelButton.NavigateUrl = "javascript:void(0);";

            if (!string.IsNullOrEmpty(_cancelButtonIconUrl))
                _ancCancelButton.ImageUrl = _cancelButtonIconUrl;

            if (!string.IsNullOrEmpty(this.CancelButtonText))
                _ancCancelButton.Text = this.CancelButtonText;

            _ancCancelButton.CssClass = this.ButtonCssClass;
            // Cancel also starts hidden, so only abort shows at first.
            _ancCancelButton.Style["display"] = "none";

            string _imgProgress = "<img id=\"{0}_progressimage\" src=\"{1}\" alt=\"{2}\" />";

            // The second argument is !DesignMode, so the default image resolves differently in the
            // designer.
            string _progressImageUrl = ImageUrl.Equals("progressbar.gif") ? 
                Helper.GetBackgroundImageUrl(this, ImageUrl, !DesignMode, true) :
                ImageUrl;


            // For example, ClientID "upp1" gives the img id "upp1_progressimage". LoadingMessage
            // becomes its alt text.
            _imgProgress = string.Format(_imgProgress, this.ClientID, _progressImageUrl,
                LoadingMessage);

            // Added after the message and line break, so the image and buttons sit below the
            // message.
            Controls.Add(_container);
            _container.Controls.Add(new LiteralControl( _imgProgress ));
            _container.Controls.Add(new LiteralControl("<div style=\"clear:both;\"></div>"));


            HtmlGenericControl _buttonContainer = new HtmlGenericControl("div");
            _buttonContainer.ID = "buttoncontainer";
            // Auto left and right margins center the button row.
            _buttonContainer.Style["margin"] = "0 auto 0 auto";
            _buttonContainer.Controls.Add(new LiteralControl("<div style=\"clear:both;\"></div>"));


            // The links are added in the order cancel, abort, retry.
            _buttonContainer.Controls.Add(_ancCancelButton);
            _buttonContainer.Controls.Add(_ancAbortButton);
            _buttonContainer.Controls.Add(_ancRetryButton);
            _container.Controls.Add(_buttonContainer);
        }

        protected override System.Collections.Generic.IEnumerable<System.Web.UI.ScriptDescriptor> GetScriptDescriptors()
        {
            // Ties the client component type to this control's ClientID.
            ScriptControlDescriptor _descriptor = new ScriptControlDescriptor("Daltevo.UpdatePanelProgress", this.ClientID);

            // do not add scripts in design time
            if (this.DesignMode)
                return new ScriptDescriptor[] { _descriptor };

            // client properties

            SetBackGroundColorDescriptor(ref _descriptor);
            // Each Set method adds one named property to the shared descriptor. Their order does
            // not matter.
            SetTransparencyDescriptor(ref _descriptor);
            SetAttachUpdatePanelEventHandlerDescriptor(ref _descriptor);
            SetRetryRequestMessageDescriptor(ref _descriptor);
            SetLoadingMessageDescriptor(ref _descriptor);

            // These four properties are added directly, without Set methods.
            _descriptor.AddProperty("displayAfter", this.DisplayAfter);
            _descriptor.AddProperty("dynamicLayout", this.DynamicLayout);
            _descriptor.AddProperty("suppressProgressOnCallbackError", this.SuppressRequestOnCallbackError);
            _descriptor.AddProperty("detectAjax", this.DetectAjax);

            // AddEvent refuses an empty handler, so only the events with a handler are added.
            if (!string.IsNullOrEmpty(this.OnClientBeginWebRequest))
                _descriptor.AddEvent("beginWebRequest", this.OnClientBeginWebRequest);
            if (!string.IsNullOrEmpty(this.OnClientEndWebRequest))
                _descriptor.AddEvent("endWebRequest", this.OnClientEndWebRequest);
            if (!string.IsNullOrEmpty(this.OnPostRequestError))
                _descriptor.AddEvent("postRequestError", this.OnPostRequestError);
            if (!string.IsNullOrEmpty(this.OnPostRequestSucceeded))
                _descriptor.AddEvent("postRequestSucceeded", this.OnPostRequestSucceeded);

            // One descriptor is returned, with events present only for handlers that are set.
            return new ScriptDescriptor[] { _descriptor };
        }

        protected override System.Collections.Generic.IEnumerable<System.Web.UI.ScriptReference> GetScriptReferences()
        {
            // do not add scripts in design time
            if (this.cs == null)
                return null;

            // Debug script mode picks the full scripts, otherwise the .min variants.
            bool _fullCss = this.SM.ScriptMode == ScriptMode.Debug;

            string _startupScriptKey = !_fullCss ?
                @"ClientScripts.startup.min.js" :
                @"ClientScripts.startup.js";

            string _progressScriptKey = !_fullCss ?
                @"ClientScripts.updatepanelprogress.min.js" :
                @"ClientScripts.updatepanelprogress.js";

            ScriptReference _startupScript = new ScriptReference();
            // GetWebResourceUrl finds the resource in the assembly of the given type; the name is
            // resolved against ManifestResourceNamesCache.
            _startupScript.Path = this.cs.GetWebResourceUrl(
                typeof(ResourceDummy), Helper.GetManifestResourceName(_startupScriptKey,
                this.ManifestResourceNamesCache, _fullCss));


            ScriptReference _progressScript = new ScriptReference();
            _progressScript.Path = this.cs.GetWebResourceUrl(
                typeof(ImagePicker), Helper.GetManifestResourceName(_progressScriptKey,
                this.ManifestResourceNamesCache, _fullCss));


            // create references in the proper order
            return new ScriptReference[] 
            { 
                _startupScript,
                _progressScript          
            };
        }

        protected override void LoadViewState(object state)
        {
            if (state != null)
            {
                object[] _array = (object[])state;
                // Element 0 holds the base state saved by SaveViewState. Unlike SlidePane, nothing
                // is read from the posted form.
                base.LoadViewState(_array[0]);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs the base load before the children are built.
            base.OnLoad(e);

            //tell that we have some child controls
            EnsureChildControls();

            // Not called in design mode.
            if (!this.DesignMode)
                this.EnsureScriptManager();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Design mode and callbacks skip registration.
            if (this.DesignMode || this.IsCallback)
                return;

            // Pages without SM fail here.
            if (this.SM == null)
                throw new HttpException("A ScriptManager control must exist on the current page.");

            // register the control with the ScriptManager
            this.SM.RegisterScriptControl<UpdatePanelProgress>(this);

            // register css headers
            if (this.RegisterCSS)
                this.InitializeCSSRegistration();
        }

        protected override string QueryStringData(CssFile cssFileToRegister)
        {
            bool _fullCss = this.SM.ScriptMode == ScriptMode.Debug;

            StringBuilder builder = new StringBuilder(6);
            // The control number comes from ControlType.UpdatePanelProgress, cast to int.
            builder.AppendFormat("&ctl={0}", (int)ControlType.UpdatePanelProgress);
            builder.AppendFormat("&s={0}", (int)this.Skin);
            builder.AppendFormat("&cs={0}", this.CustomSkin);
            builder.AppendFormat("&csf={0}", this.CustomSkinFolder);
            builder.AppendFormat("&cc={0}", ClassName);
            // The boolean appends as "True" or "False".
            builder.AppendFormat("&fcss={0}", _fullCss);
            builder.AppendFormat("&cssfile={0}", cssFileToRegister);

            return builder.ToString();
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Callbacks produce no HTML.
            if (this.IsCallback)
                return;

            // ensure child controls will be rendered on designer mode
            if (this.DesignMode)
            {
                // The designer builds children here.
                this.EnsureChildControls();
            }
            else
            {
                // do not render anything on async post back request
                if (Editor.IsAsyncCallBack)
                    return;

                // render control support for partial rendering
                if (SM != null)
                {
                    // Register the control with the ScriptManager on Runtime
                    this.SM.RegisterScriptDescriptors(this);
                }
            }

            // let the base class render 'this' elements.
            base.Render(writer);
        }

        /// <summary>
        /// Overrides with an empty body, so nothing is reset here.
        /// </summary>
        protected override void ResetCollectionsAndStyles()
        {
        }

        /// <summary>
        /// The one-element array is what LoadViewState unpacks from element 0.
        /// </summary>
        protected override object SaveViewState()
        {
            // Create an object array
            return new object[] 
            { 
                base.SaveViewState()
            };
        }

        protected override void TrackViewState()
        {
            // Adds nothing to the base behavior.
            base.TrackViewState();
        }
        #endregion
    }
}
