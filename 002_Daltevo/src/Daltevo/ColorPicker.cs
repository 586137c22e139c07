/*
 * An ASP.NET server control that renders a div and hands its settings to the client script class
 * "Daltevo.ColorPicker" through a ScriptControlDescriptor built during Render. Settings live in
 * ViewState. CreateChildControls adds an optional trigger image, a hidden "properties" field and,
 * unless an external progress id is given, an embedded UpdatePanelProgress. On a postback, OnLoad
 * reads the hidden field and raises ColorSelectionChanged when the posted value differs
 * case-insensitively from SelectedColor. On a callback whose argument is
 * "ColorPickerDesignerRequest", OnLoad loads the skin's palette template into _webResponseData and
 * OnUnload writes it out as plain text, while PreRender registration and Render output are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;

namespace Daltevo
{
	/// <summary>
	/// The control must run on a page that has a ScriptManager, or OnPreRender throws; child
	/// controls are built whenever Controls is read.
	/// </summary>
	[ToolboxData("<{0}:ColorPicker runat=\"server\"></{0}:ColorPicker>")]
	[DesignerAttribute(typeof(ColorPickerDesigner))]
	[ToolboxBitmap(typeof(ResourceDummy), "Daltevo.Resources.Images.colorpicker.bmp")]
    [DefaultProperty("TargetControlImageUrl")]
	public class ColorPicker : ControlBase
	{
		#region Constructors and Destructors

		/// <summary>
		/// The root tag is a div; AddAttributesToRender puts id, class, access key, display and
		/// disabled on it.
		/// </summary>
		public ColorPicker() : base("div")
		{
		}
		
        #endregion
        
        #region Events

        /// <summary>
        /// Raised only from OnLoad, and only when the hidden field posts a non-empty value that
        /// differs from SelectedColor ignoring case.
        /// </summary>
        public event ColorSelectionEventHandler ColorSelectionChanged;

        #endregion

        #region Public Properties

		[DefaultValue(typeof(DisplayMode), "Inline")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public DisplayMode Display
		{
			// Inline is the default; for any other value AddAttributesToRender writes the enum
			// name as a CSS display value.
			get { return this.ViewState["Display"] == null ? DisplayMode.Inline : (DisplayMode)this.ViewState["Display"]; }
			set { this.ViewState["Display"] = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public UpdatePanelProgress EmbeddedUpdatePanelProgress
		{
			// Created lazily and not stored in ViewState; the same instance is added as a child by
			// CreateUpdatePanelProgress, and its ClientID is sent to the client when
			// UpdatePanelProgressId is empty.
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
		[DefaultValue(false)]
		[Category("Control will be initialized manually")]
		public bool ManuallyInitialize
		{
			// When true and TargetControl is empty, no trigger image is created, so no
			// targetControlId reaches the client.
			get { return this.ViewState["ManuallyInitialize"] != null && (bool)this.ViewState["ManuallyInitialize"]; }
			set { this.ViewState["ManuallyInitialize"] = value; }
		}

		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("ClientSide Events")]
		public string OnClientBeginWebRequest
		{
			// Client handler names like this one are sent by SetClientSideEventsDescriptor only
			// when non-empty.
			get { return this.ViewState["OnClientBeginWebRequest"] == null ? string.Empty : (string)this.ViewState["OnClientBeginWebRequest"]; }
			set { this.ViewState["OnClientBeginWebRequest"] = value; }
		}

		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnClientCancelButton
		{
			get { return this.ViewState["OnClientCancelButton"] == null ? string.Empty : (string)this.ViewState["OnClientCancelButton"]; }
			set { this.ViewState["OnClientCancelButton"] = value; }
		}


		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnClientEndWebRequest
		{
			get { return this.ViewState["OnClientEndWebRequest"] == null ? string.Empty : (string)this.ViewState["OnClientEndWebRequest"]; }
			set { this.ViewState["OnClientEndWebRequest"] = value; }
		}


		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnClientOkButton
		{
			get { return this.ViewState["OnClientOkButton"] == null ? string.Empty : (string)this.ViewState["OnClientOkButton"]; }
			set { this.ViewState["OnClientOkButton"] = value; }
		}
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnClientTargetControlAction
		{
			get { return this.ViewState["OnClientTargetControlAction"] == null ? string.Empty : (string)this.ViewState["OnClientTargetControlAction"]; }
			set { this.ViewState["OnClientTargetControlAction"] = value; }
		}
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnColorPickerMouseout
		{
			get { return this.ViewState["OnColorPickerMouseout"] == null ? string.Empty : (string)this.ViewState["OnColorPickerMouseout"]; }
			set { this.ViewState["OnColorPickerMouseout"] = value; }
		}

		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnColorPickerMouseover
		{
			get { return this.ViewState["OnColorPickerMouseover"] == null ? string.Empty : (string)this.ViewState["OnColorPickerMouseover"]; }
			set { this.ViewState["OnColorPickerMouseover"] = value; }
		}

		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[NotifyParentProperty(true)]
		[Category("ClientSide Events")]
		public string OnColorSelect
		{
			get { return this.ViewState["OnColorSelect"] == null ? string.Empty : (string)this.ViewState["OnColorSelect"]; }
			set { this.ViewState["OnColorSelect"] = value; }
		}

		[Browsable(false)]
		[DefaultValue(true)]
		public virtual bool RegisterCSS
		{
			// Reading a missing entry as null falls back to true; OnPreRender registers CSS only
			// while this is true.
			get { return (bool?)this.ViewState["RegisterCSS"] ?? true; }
			set { this.ViewState["RegisterCSS"] = value; }
		}

		[Browsable(false)]
		[DefaultValue("")]
		public string SelectedColor
		{
			// Holds the last posted colour string as sent by the client, with no parsing or
			// validation.
			get { return (string)(this.ViewState["SelectedColor"] ?? string.Empty); }
			set { this.ViewState["SelectedColor"] = value; }
		}

		[DefaultValue(typeof(Color), "")]
		[TypeConverter(typeof(WebColorConverter))]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The shaded shadow cast when showing the editors dialog window")]
		[Category("Appearance")]
        public Color ShaderColor 
		{
			// Color.Empty is the default and keeps shaderColor out of the descriptor; otherwise
			// ColorTranslator.ToHtml converts it, e.g. ARGB 255,0,0 becomes "#FF0000".
			get { return this.ViewState["ShaderColor"] == null ? Color.Empty : (Color)this.ViewState["ShaderColor"]; }
			set { this.ViewState["ShaderColor"] = value; }
		}

		[DefaultValue(20)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(Int32Converter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Description("The shaded shadow's opacity cast when showing the editors dialog window")]
		[Category("Appearance")]
		public int ShaderOpacity
		{
			// Defaults to 20 and is sent to the client unchanged, with no range check here.
			get { return this.ViewState["ShaderOpacity"] == null ? 20 : (int)this.ViewState["ShaderOpacity"]; }
			set { this.ViewState["ShaderOpacity"] = value; }
		}

		[DefaultValue("")]
		[Category("Behavior")]
		[TypeConverter(typeof(AssociatedHyperLinkConverter))]
		[Description("Target Control")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[IDReferenceProperty()]
		[Themeable(false)]
		public string TargetControl
		{
			// Server id of the element that opens the picker; it is resolved to a client id by
			// Helper.GetTargetClientId and, when set, suppresses the generated trigger image.
			get { return this.ViewState["TargetControl"] == null ? string.Empty : (string)this.ViewState["TargetControl"]; }
			set { this.ViewState["TargetControl"] = value; }
		}

		[DefaultValue(typeof(ClientEventType), "click")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public ClientEventType TargetControlActivationOn
		{
			// Sent to the client as the enum member's name, "click" by default.
			get { return this.ViewState["TargetControlActivationOn"] == null ? ClientEventType.click : (ClientEventType)this.ViewState["TargetControlActivationOn"]; }
			set { this.ViewState["TargetControlActivationOn"] = value; }
		}

		[Editor(typeof(System.Web.UI.Design.ImageUrlEditor), typeof(UITypeEditor))]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
        public string TargetControlImageUrl
		{
			// When set, replaces the skin's colorpicker.gif as the trigger image after
			// ResolveClientUrl.
			get { return this.ViewState["TargetControlImageUrl"] == null ? string.Empty : (string)this.ViewState["TargetControlImageUrl"]; }
            set { this.ViewState["TargetControlImageUrl"] = value; }
		}

		[DefaultValue("")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Control will be initialized manually")]
		public string UpdatePanelProgressId
		{
			// When set, no embedded progress control is created and this string is sent as
			// updatePanelProgressId verbatim.
			get { return this.ViewState["UpdatePanelProgressId"] == null ? string.Empty : (string)this.ViewState["UpdatePanelProgressId"]; }
			set { this.ViewState["UpdatePanelProgressId"] = value; }
		}

		#endregion

		#region Protected Properties

		protected virtual string BaseImageSkinFolder
		{
			get
			{
				var folder = this._baseImageSkinFolder;

				// The field is a resource-name pattern with {0} for the skin and {1} for the file;
				// with a custom skin Helper.GetPhysicalPathByResourceNamespace converts it first.
				if (this.IsCustomSkin) folder = Helper.GetPhysicalPathByResourceNamespace(folder, this);

				return folder;
			}
		}

        protected override string ClassName
        {
            get
            {
                // Never empty, since " colorpicker" is always appended; e.g. no CssClass and
                // ClientID "cp1" gives "cp1 colorpicker", which goes into the class attribute, the
                // descriptor, the palette template and the CSS query string.
                var className = this.CssClass != string.Empty ? this.CssClass : this.ClientID;

                return className + " colorpicker";
            }
        }

        protected override string CssKey
        {
            get { return this._cssKey; }
        }

		protected override string KeyFormat
		{
			get { return this._keyFormat; }
		}

        protected override bool RenderSharedStyles
        {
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
				var folder = this._rootImageSkinFolder;

				if (this.IsCustomSkin) folder = Helper.GetPhysicalPathByResourceNamespace(folder, this);

				return folder;
			}
		}

		protected override string RootSkinFolder
		{
			get
			{
				var folder = this._rootSkinFolder;

				if (this.IsCustomSkin) folder = Helper.GetPhysicalPathByResourceNamespace(folder, this);

				return folder;
			}
		}

		protected override string RootTemplateSkinFolder
		{
			get
			{
				var folder = this._rootTemplateSkinFolder;

				if (this.IsCustomSkin) folder = Helper.GetPhysicalPathByResourceNamespace(folder, this);

				return folder;
			}
		}

		protected override string StartupCssStyleIdentifier
		{
			get { return "cp"; /* colorpicker prefixed */ }
		}

		protected override string StyleSheetName
		{
			get { return this._styleSheetName; }
		}

		#endregion

		#region Internal Methods

		internal List<CallbackHandler> GetAsyncEvents()
		{
			// The second argument must match the case in RaiseCallbackEvent; the list is
			// serialized with ToJsonString into the "callbacks" script property.
			return new List<CallbackHandler>
						   {
							   new CallbackHandler("colorpicker", "ColorPickerDesignerRequest", this.ColorPickerDesignerLoadingMessage)
						   };
		}

		/// <summary>
		/// Builds the palette HTML that OnUnload writes back, e.g. skin "Blue" reads
		/// "Daltevo.Resources.Skins.Blue.Templates.ColorPickerDesigner.html".
		/// </summary>
		internal virtual void OnColorPickerRequest(EventArgs e)
		{
			// Every occurrence of "controlID" in the template becomes ClassName, so the palette
			// markup carries the same class names as the rendered div.
			var templateFile = string.Format(this.RootTemplateSkinFolder, this.SelectedSkin, "ColorPickerDesigner.html");

			this._webResponseData = this.GetTemplateData(templateFile).Replace("controlID", this.ClassName);
		}

		internal virtual void OnColorSelectionChanged(ColorSelectionEventArgs e)
		{
			// The null check lets the callback run when no handler is attached.
			if (this.ColorSelectionChanged != null) this.ColorSelectionChanged(this, e);
		}

		internal virtual void RegisterAsyncEvents(ref ScriptControlDescriptor descriptor)
		{
			var events = this.GetAsyncEvents();

			descriptor.AddScriptProperty("callbacks", this.ToJsonString(events));
		}

		internal virtual void SetClientSideEventsDescriptor(ref ScriptControlDescriptor descriptor)
		{
			// Keys are the client-side event names and values are the handler names set on this
			// control.
			var events = new Dictionary<string, string>();

			events.Add("targetControl", this.OnClientTargetControlAction);
			events.Add("beginWebRequest", this.OnClientBeginWebRequest);
			events.Add("endWebRequest", this.OnClientEndWebRequest);
			events.Add("okButton", this.OnClientOkButton);
			events.Add("cancelButton", this.OnClientCancelButton);
			events.Add("colorMouseOut", this.OnColorPickerMouseout);
			events.Add("colorMouseOver", this.OnColorPickerMouseover);
			events.Add("colorSelect", this.OnColorSelect);

			foreach (string ev in events.Keys)
			{
				var eventName = events[ev];

				// Empty handler names are skipped, so only events that were configured are wired
				// on the client.
				if (!string.IsNullOrEmpty(eventName)) descriptor.AddEvent(ev, eventName);
			}
		}

		internal virtual void SetFormElementIdDescriptor(ref ScriptControlDescriptor descriptor)
		{
			// Requires the page to have a server form; Page.Form is dereferenced directly.
			descriptor.AddProperty("formElementId", Page.Form.ClientID);
		}

		internal virtual void SetGlobalClassNameDescriptor(ref ScriptControlDescriptor descriptor)
		{
			descriptor.AddProperty("className", this.ClassName);
		}

		internal virtual void SetPostbackAllFormDataDescriptor(ref ScriptControlDescriptor descriptor)
		{
			descriptor.AddProperty("postbackAllFormData", this.PostbackAllFormData);
		}

		internal virtual void SetShaderColorDescriptor(ref ScriptControlDescriptor descriptor)
		{
			if (this.ShaderColor != Color.Empty) descriptor.AddProperty("shaderColor", ColorTranslator.ToHtml(this.ShaderColor));
		}

		internal virtual void SetShaderOpacityDescriptor(ref ScriptControlDescriptor descriptor)
		{
			descriptor.AddProperty("shaderOpacity", this.ShaderOpacity);
		}

		internal virtual void SetTargetControlDescriptor(ref ScriptControlDescriptor descriptor)
		{
			var controlToRegister = string.Empty;

			// TargetControl takes precedence over the generated image; with neither,
			// targetControlId is omitted.
			if (this.TargetControl != string.Empty)
			{
				controlToRegister = Helper.GetTargetClientId(this, this.TargetControl);
			}
			else if (_popperImage != null)
			{
				controlToRegister = this._popperImage.ClientID;
			}

			if (controlToRegister != string.Empty) descriptor.AddProperty("targetControlId", controlToRegister);
		}

		internal virtual void SetTargetControlEventNameDescriptor(ref ScriptControlDescriptor descriptor)
		{
			descriptor.AddProperty("targetControlActivationOn", this.TargetControlActivationOn.ToString());
		}

		internal virtual void SetUniqueIdDescriptor(ref ScriptControlDescriptor descriptor)
		{
			descriptor.AddProperty("uniqueId", this.UniqueID);
		}

		internal virtual void SetUpdatePanelProgressIdDescriptor(ref ScriptControlDescriptor descriptor)
		{
			// An explicit progress id wins; otherwise the embedded control's ClientID is used,
			// which matches the child added in ColorPickerPopper.
			var idToUse = string.IsNullOrEmpty(this.UpdatePanelProgressId)
							? this.EmbeddedUpdatePanelProgress.ClientID
							: this.UpdatePanelProgressId;

			descriptor.AddProperty("updatePanelProgressId", idToUse);
		}

		#endregion

		#region Protected Methods

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// The id is written only when an ID was assigned, but the class attribute always is.
			if (this.ID != null) writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
			if (this.ClassName != string.Empty) writer.AddAttribute(HtmlTextWriterAttribute.Class, this.ClassName);

			var accessKey = this.AccessKey;

			if (accessKey.Length > 0) writer.AddAttribute(HtmlTextWriterAttribute.Accesskey, accessKey);

			if (this.Display != DisplayMode.Inline)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, this.Display.ToString());
			// A disabled control still renders, only marked with the disabled attribute.
			if (!this.Enabled) writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
		}

		protected override void CreateChildControls()
		{
			// For down-level browsers no children are created, so no hidden field exists and
			// ExtractPostbackData finds nothing to post.
			if (!IsBrowserUpLevel) return;

			// Captures the page's script manager for GetScriptReferences, which returns null while
			// _cs is unset.
			if (this._cs == null && this.Page != null)
			{
				this._cs = this.Page.ClientScript;
			}

			ColorPickerPopper();
		}

		protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
		{
			var descriptor = new ScriptControlDescriptor("Daltevo.ColorPicker", this.ClientID);

			// At design time the descriptor carries no properties.
			if (this.DesignMode) return new[] { descriptor };

			// Each Set method adds one property, or the handler events, to the same descriptor
			// passed by reference.
			this.SetGlobalClassNameDescriptor(ref descriptor);
			this.SetShaderColorDescriptor(ref descriptor);
			this.SetShaderOpacityDescriptor(ref descriptor);
            this.RegisterAsyncEvents(ref descriptor);
			this.SetClientSideEventsDescriptor(ref descriptor);
			this.SetTargetControlDescriptor(ref descriptor);
			this.SetTargetControlEventNameDescriptor(ref descriptor);
			this.SetUniqueIdDescriptor(ref descriptor);
			this.SetUpdatePanelProgressIdDescriptor(ref descriptor);
			this.SetFormElementIdDescriptor(ref descriptor);
			this.SetPostbackAllFormDataDescriptor(ref descriptor);

			return new[] { descriptor };
		}

		protected override IEnumerable<ScriptReference> GetScriptReferences()
		{
			// Without a ClientScriptManager no scripts are referenced.
			if (this._cs == null) return null;

			var common = new ScriptReference();
			// Debug script mode selects the unminified files, release the .min.js ones; the three
			// references are returned as startup, modal popup, then colorpicker.
			var debug = this.SM.ScriptMode == ScriptMode.Debug;
			var basePath = debug ? "ClientScripts.startup.js" : "ClientScripts.startup.min.js";
			var modalPath = debug ? "ClientScripts.modalpopup.js" : "ClientScripts.modalpopup.min.js";
			var currentPath = debug ? "ClientScripts.colorpicker.js" : "ClientScripts.colorpicker.min.js";

			common.Path = this._cs.GetWebResourceUrl(typeof(ResourceDummy),
													 Helper.GetManifestResourceName(basePath,
																					this.ManifestResourceNamesCache, debug));

			var modalPop = new ScriptReference();
			modalPop.Path = _cs.GetWebResourceUrl(typeof(ResourceDummy),
													 Helper.GetManifestResourceName(modalPath,
																					this.ManifestResourceNamesCache, debug));

			var current = new ScriptReference();
		    // Unlike the other two, the colorpicker script URL is built against the ColorPicker
		    // type.
		    current.Path = _cs.GetWebResourceUrl(typeof (ColorPicker),
		                                         Helper.GetManifestResourceName(currentPath,
		                                                                        this.ManifestResourceNamesCache, debug));

			return new[] { common, modalPop, current };
		}

		protected override void LoadViewState(object state)
		{
			if (state != null)
			{
				// State is a one-element array whose first slot is the base state, the shape
				// SaveViewState produces.
				var viewState = (object[])state;
				base.LoadViewState(viewState[0]);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The client script manager and child controls must exist before the callback runs and
			// before the hidden field is read.
			this._cs = Page.ClientScript;
			this.EnsureChildControls();

			if (!this.DesignMode)
			{
				this.EnsureScriptManager();
                RaiseCallbackEvent();
			}

			// An empty posted value is ignored, so clearing the field never changes SelectedColor
			// or raises the event.
			var newValue = ExtractPostbackData();

			if (!string.IsNullOrEmpty(newValue))
			{
				// Ordinal ignore-case comparison means "#ff0000" and "#FF0000" count as the same
				// colour.
				if (!this.SelectedColor.Equals(newValue, StringComparison.OrdinalIgnoreCase))
				{
					this.SelectedColor = newValue;
					this.OnColorSelectionChanged(new ColorSelectionEventArgs(newValue));
				}
			}
		}

        protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Callbacks skip script and CSS registration; their response is written in OnUnload.
			if (DesignMode || IsCallback) return;

			if (this.SM == null)
				throw new HttpException("A ScriptManager control must exist on the current page.");

			this.SM.RegisterScriptControl(this);
			if (RegisterCSS) this.InitializeCSSRegistration();
		}

		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload(e);

			if (this.DesignMode) return;

			// Response shape: argument, "$callbackdata$", ClientID, "$sep$", data, e.g.
			// "ColorPickerDesignerRequest$callbackdata$cp1$sep$" followed by the palette HTML;
			// data stays empty for unmatched arguments.
			if (this.IsCallback && !string.IsNullOrEmpty(this.CallbackArgument))
				this.ResponseWrite(
					string.Format("{0}$callbackdata${1}$sep${2}", this.CallbackArgument, this.ClientID,
								  this._webResponseData), "text/plain");
		}

		protected override string QueryStringData(CssFile cssFileToRegister)
		{
			var debug = SM.ScriptMode == ScriptMode.Debug;
			// The 6 is only the builder's initial capacity; the result is a query fragment like
			// "&ctl=3&s=..." where fcss is "True" or "False".
			var results = new StringBuilder(6);

			results.AppendFormat("&ctl={0}", 3);
			results.AppendFormat("&s={0}", (int)this.Skin);
			results.AppendFormat("&cs={0}", this.CustomSkin);
			results.AppendFormat("&csf={0}", this.CustomSkinFolder);
			results.AppendFormat("&cc={0}", this.ClassName);
			results.AppendFormat("&fcss={0}", debug);
			results.AppendFormat("&cssfile={0}", cssFileToRegister);

			return results.ToString();
		}

		protected override void Render(HtmlTextWriter writer)
		{
            // Callbacks produce no markup, only the text written in OnUnload.
            if (IsCallback) return;

			if (DesignMode)
			{
				EnsureChildControls();
			}
			else if (this.SM != null)
			{
				// Registering descriptors here makes the ScriptManager call GetScriptDescriptors
				// for this control.
				this.SM.RegisterScriptDescriptors(this);
			}

			base.Render(writer);
		}


		protected override void ResetCollectionsAndStyles()
		{

		}

		protected override object SaveViewState()
		{
			// Wraps the base state in an array so LoadViewState can unpack index 0.
			return new[] { base.SaveViewState() };
		}

		protected override void TrackViewState()
		{
			base.TrackViewState();
		}

		#endregion
		
		#region Private methods

		private void ColorPickerPopper()
		{
            // The image is only built when nothing else opens the picker and initialization is not
            // left to the page.
            if(TargetControl == string.Empty && !ManuallyInitialize)
            {
				this._popperImage = new System.Web.UI.WebControls.Image();
				// The fixed ID "icon" gives the image a client id under this control, which
				// SetTargetControlDescriptor sends as targetControlId.
				this._popperImage.ID = "icon";

				var defaultUrl = Helper.GetBackgroundImageUrl(this,
															  string.Format(this.RootImageSkinFolder,
																			this.SelectedSkin, "colorpicker.gif"));

				if (this.TargetControlImageUrl != string.Empty)
				{
					defaultUrl = this.ResolveClientUrl(this.TargetControlImageUrl);
				}

				this._popperImage.ImageUrl = defaultUrl;
				// The trigger image is always 14 by 14 pixels, whatever image is used.
				this._popperImage.Height = Unit.Parse("14px");
				this._popperImage.Width = Unit.Parse("14px");
				this._popperImage.Style["cursor"] = "pointer";
				// ViewState is disabled because every property is reset on each request from this
				// control's own settings.
				this._popperImage.EnableViewState = false;
				this.Controls.Add(this._popperImage);
            }

			if (!this.DesignMode)
			{
				var txtProps = new HiddenField();

				// ExtractPostbackData reads this field by the form key UniqueID + "$properties".
				txtProps.ID = "properties";
				txtProps.Value = string.Empty;

				this.Controls.Add(txtProps);

				if(string.IsNullOrEmpty(this.UpdatePanelProgressId))
				{
					// This control itself is passed as the container, so the progress renders
					// inside the picker's div.
					CreateUpdatePanelProgress(this);
				}
			}
		}

		private void CreateUpdatePanelProgress(Control container)
		{
			// The embedded progress is not attached to update panel events.
			this.EmbeddedUpdatePanelProgress.AttachToUpdatePanelEventHandlers = false;

			// Each setting is copied only when the progress still has its default, so values set
			// on EmbeddedUpdatePanelProgress are kept.
			if(this.Skin != SkinNames.Classic && this.EmbeddedUpdatePanelProgress.Skin == SkinNames.Classic)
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

			// When either control uses an external stylesheet, the progress skips its own CSS
			// registration.
			if(!string.IsNullOrEmpty(this.ExternalStyleSheet) || !string.IsNullOrEmpty(this.EmbeddedUpdatePanelProgress.ExternalStyleSheet))
			{
				this.EmbeddedUpdatePanelProgress.RegisterCSS = false;
			}

			container.Controls.Add(this.EmbeddedUpdatePanelProgress);
		}

		string ExtractPostbackData()
		{
			// E.g. UniqueID "ctl00$cp1" gives the form key "ctl00$cp1$properties".
			var id = string.Format("{0}${1}", this.UniqueID, "properties");
			var postedBack = this.Context.Request.Form[id];

			if (!string.IsNullOrEmpty(postedBack)) return postedBack;
			return string.Empty;
		}

        private void RaiseCallbackEvent()
        {
            // Normal requests have no callback argument; unrecognized arguments do nothing,
            // leaving _webResponseData empty.
            if (string.IsNullOrEmpty(this.CallbackArgument)) return;

            switch (this.CallbackArgument)
            {
                case "ColorPickerDesignerRequest":
                    this.OnColorPickerRequest(new EventArgs());
                    break;
            }
        }

		#endregion

		#region Private fields

		ClientScriptManager
			_cs;

		UpdatePanelProgress
			_embeddedUpdatePanelProgress;

		private System.Web.UI.WebControls.Image
			_popperImage;

		/// <summary>
		/// Pattern with {0} for the skin and {1} for the file, read only through
		/// BaseImageSkinFolder.
		/// </summary>
		private readonly string
			_baseImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.{1}";

		private readonly string[]
			_commonCssImageList = new[]
									  {
										  "tristatebutton80x33.gif",
										  "tristatebutton110x33.gif",
										  "tristatebutton200x33.gif",
										  "tristateclosebutton16x48.gif"
									  };

		private readonly string
			_cssKey = "Daltevo.ColorPicker";

		private readonly string
			_keyFormat = "ColorPicker_{0}";

		/// <summary>
		/// Pattern for the trigger image, e.g. skin "Blue" and "colorpicker.gif" give
		/// "Daltevo.Resources.Skins.Blue.Images.ColorPicker.colorpicker.gif".
		/// </summary>
		private readonly string
			_rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.ColorPicker.{1}";

		private readonly string
			_rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";

		private readonly string
			_rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";

		private readonly string
			_styleSheetName = "Css.colorpicker.css";

		/// <summary>
		/// Set by OnColorPickerRequest during OnLoad and written out by OnUnload within the same
		/// callback request.
		/// </summary>
		private string
			_webResponseData = string.Empty;

		#endregion

        #region Designer Only Properties

		[DefaultValue("Loading Color Palette designer ...")]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string ColorPickerDesignerLoadingMessage
		{
			get
			{
				// Falls back to the localized "DesignerLoadingMessage" text; this value is sent as
				// the callback handler's loading message.
				if (ViewState["ColorPickerDesignerLoadingMessage"] != null)
					return ViewState["ColorPickerDesignerLoadingMessage"].ToString();

				return GetLocalizedText("DesignerLoadingMessage");
			}
			set { ViewState["ColorPickerDesignerLoadingMessage"] = value; }
		}

        
        #endregion
        #region Controls
		public override ControlCollection Controls
		{
			get
			{
				// Any read of Controls first builds the children, including from the designer.
				EnsureChildControls();
				return base.Controls;
			}
		}
		
		#endregion


	}
}
