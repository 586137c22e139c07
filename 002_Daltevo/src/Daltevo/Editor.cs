/*
 * Renders an ASP.NET rich-text editor as a `ul` list whose `li` children hold the toolbars, the
 * design area, the tab strip and an embedded color picker and image picker. CreateChildControls
 * builds that markup. When the toolbar, tab, CSS-class and dictionary collections are empty, it
 * first fills them from skin XML. GetScriptDescriptors then serializes the configuration into the
 * client-side `Daltevo.Editor` object. On each request OnLoad reads the posted text, routes async
 * callbacks through RaiseCallbackEvent and handles single or multi file uploads. Every handler
 * leaves its answer in `_webResponseData`, which OnUnload writes out as plain text. The four
 * collections travel in a five-slot ViewState array that SaveViewState, LoadViewState and
 * TrackViewState must keep in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Sylara.CodeHilighter.Engine.SyntaxHighlighting;

namespace Daltevo
{
    /// <summary>
    /// ValidationProperty points page validators at Text, which HTML-decodes the hidden textarea's
    /// value; ToolboxData, Designer, ToolboxBitmap and DefaultProperty only shape design-time
    /// tooling and never run on a live request.
    /// </summary>
    [ToolboxData( "<{0}:Editor runat=\"server\"></{0}:Editor>" ), 
    Designer( typeof( EditorDesigner ) ),
    ToolboxBitmap( typeof( ResourceDummy ), "Daltevo.Resources.Images.editor.bmp" ),
    DefaultProperty( "Text" ),
    ValidationProperty( "Text" )]
    public class Editor :
        ControlBase
    {
        /// <summary>
        /// Cached ClientScriptManager, assigned in CreateChildControls when a Page exists and again
        /// in OnLoad; GetScriptReferences returns null while it is still unset, so no script URLs
        /// can be produced before the control has a page.
        /// </summary>
        ClientScriptManager cs;

        /// <summary>
        /// Backing store for CssClassIdentifiers; EnsureDefaultClassIdentifier appends CssClass to
        /// it at most once, and SetCssClassIdentifiersDescriptor sends it to the client as one
        /// comma-joined string.
        /// </summary>
        string[] _cssClassIdentifiers;
        CssClassNameCollection _cssClassNamesList;
        DictionaryCollection _dictionaries;

        /// <summary>
        /// When this list has entries, every path that accepts markup (TextLoadPostData,
        /// validation, HTML-view highlighting, MSWordParser cleanup) runs the result through
        /// StripUnallowedHtml; an empty list turns that filtering off entirely. The list is not
        /// saved in ViewState, so it has to be filled again on every request.
        /// </summary>
        List<ElementPair> _elementsAllowed;
        /// <summary>
        /// The three embedded child controls are created lazily by their properties and placed in
        /// the tree by CreateColorPicker, CreateImagePicker and CreateUpdatePanelProgress, which
        /// copy the editor's skin settings onto them only where the child's own settings are still
        /// at their defaults.
        /// </summary>
        ColorPicker _embeddedColorPicker;
        ImagePicker _embeddedImagePicker;
        UpdatePanelProgress _embeddedUpdatePanelProgress;

        /// <summary>
        /// Set by the FileBrowserRequest callback; OnPreRender then calls OnFileBrowserRequest, so
        /// the gallery is built after the page's own Load handlers have run rather than inside
        /// OnLoad.
        /// </summary>
        bool _enumerateFileGallery;
        /// <summary>
        /// Root of the server file tree shown by the file browser; BrowseFilesServerRequest
        /// handlers fill it, and OnFileBrowserRequest adds it to the rendered tree only when it has
        /// child nodes.
        /// </summary>
        HTreeNode _fileGalleryNode;

        List<string> _importantClasses;

        /// <summary>
        /// The tab strip `li` and its inner `div`, created by CreateMarkup; they stay null on the
        /// down-level path, which is why OnPreRender checks `_tabList` for null before hiding them
        /// when there are no tabs.
        /// </summary>
        HtmlGenericControl _tabContainer;

        HtmlGenericControl _tabList;

        TabCollection _tabs;

        /// <summary>
        /// Multiline textarea with ID "editortext" that carries the editor HTML; Text stores into
        /// it HTML-encoded and reads it back decoded, and its posted form key is UniqueID +
        /// "$editortext".
        /// </summary>
        TextBoxNoEncode _textBoxHtmlContainer;

        ToolBarCollection _toolBars;

        string _wordForSuggestion;

        /// <summary>
        /// Per-request values filled from posted form fields by the *LoadPostData methods; unlike
        /// the public properties they are plain fields and never reach ViewState.
        /// </summary>
        string _codeHilightText = string.Empty;
        /// <summary>
        /// The skin folder formats take {0} = SelectedSkin and {1} = a file name. For a skin named
        /// Silver, the root format with "Css.editor.css" gives
        /// "Daltevo.Resources.Skins.Silver.Css.editor.css". Custom skins first pass the format
        /// through Helper.GetPhysicalPathByResourceNamespace.
        /// </summary>
        string _colorPickerSkinFolder = "Daltevo.Resources.Skins.{0}.Images.ColorPicker.{1}";
        string _cssKey = "Daltevo.Editor";
        /// <summary>
        /// Maps ViewState keys to the values that skin defaults loaded into them (SetTabDefaults
        /// records TabLeftBorderImage here); SaveViewState removes any such entry that still equals
        /// its default. Dictionary.Add throws on a repeated key, so this map must be cleared before
        /// defaults are loaded again, as ResetCollectionsAndStyles does.
        /// </summary>
        Dictionary<string, string> _defaultItems = new Dictionary<string, string>();
        bool _displaySpellingCompleteMessage = true;
        string _ignoredWords = string.Empty;
        /// <summary>
        /// Formats used by the base class; the ControlBase overrides further down hand these values
        /// out unchanged.
        /// </summary>
        string _keyFormat = "Editor_{0}";
        string _rootImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.{1}";
        string _rootSkinFolder = "Daltevo.Resources.Skins.{0}.{1}";
        string _rootTemplateSkinFolder = "Daltevo.Resources.Skins.{0}.Templates.{1}";
        string _styleSheetName = "Css.editor.css";
        Unit _tabContainerWidth = Unit.Empty;
        string _tabsImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.Tabs.{1}";
        string _toolBarSetImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.ToolBarSet.{1}";
        string _toolBarsImageSkinFolder = "Daltevo.Resources.Skins.{0}.Images.Editor.ToolBars.{1}";
        string _validationMarkup = string.Empty;
        /// <summary>
        /// The single response buffer for async work: every callback and upload handler overwrites
        /// it, and OnUnload writes it to the response, so only the last handler that ran within a
        /// request is heard.
        /// </summary>
        string _webResponseData = string.Empty;
        string _wordCleanupMarkup = string.Empty;

        /// <summary>
        /// The root element is a `ul`; each area of the editor (toolbar sets, design area, tabs,
        /// pickers) is added as an `li` child, or as raw `&lt;li&gt;` literals on the down-level
        /// path.
        /// </summary>
        public Editor()
            : base( "ul" )
        { }

        /// <summary>
        /// Raised by OnFileBrowserRequest during PreRender of a FileBrowserRequest callback;
        /// handlers are expected to populate FileGalleryNode, which is rendered as the file tree
        /// right after the event returns.
        /// </summary>
        public event EventHandler BrowseFilesServerRequest;

        /// <summary>
        /// Raised from OnLoad when `__EVENTTARGET` names this editor's "_fileupload" target and
        /// files were posted; the event args, including any changes handlers make, are serialized
        /// to JSON and written as the response.
        /// </summary>
        public event UploadedFileEventHandler FileUploaded;

        /// <summary>
        /// Raised by TextLoadPostData when the tag-stripped length exceeds a positive MaxLength;
        /// the new text is still stored, and TextChanged can fire in the same call.
        /// </summary>
        public event TextChangedEventHandler MaxLengthReached;

        /// <summary>
        /// Raised by RaiseMultiFileUploaded with one HttpPostedFileItem per entry in the posted
        /// `__EVENTARGUMENT` JSON; the resulting list is serialized back as the response.
        /// </summary>
        public event UploadedMultiFileEventHandler MultiFilesUploaded;

        /// <summary>
        /// Raised by the "Save" callback after the posted text has been loaded and cleaned; the
        /// TextSavingEventArgs, including anything handlers set on them, become the JSON response.
        /// </summary>
        public event TextSavingEventHandler SaveClick;

        /// <summary>
        /// Raised by SelectedDictionaryLoadPostData when the posted dictionary differs from the
        /// selected one and its flag is false, which in RaiseCallbackEvent is the
        /// WordSuggestionRequest path.
        /// </summary>
        public event EventHandler SelectedDictionary;

        /// <summary>
        /// Raised by TextLoadPostData only when the cleaned text differs from the previous Text
        /// under ordinal comparison; TextChangedEventArgs carries the new text and its tag-stripped
        /// length.
        /// </summary>
        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Raw posted value of the code-highlighting field, set by CodeHilighterLoadPostData; it
        /// packs four fields joined by "$code$hilighter$sep$", which OnCodeHighlighting splits
        /// apart.
        /// </summary>
        string CodeHilightText
        {
            get { return _codeHilightText; }
            set { _codeHilightText = value; }
        }

        /// <summary>
        /// Starts true for every request; DisplaySpellingCompleteMessageLoadPostData switches it
        /// off when the hidden field posts empty, and SpellCheck then omits the completion
        /// template.
        /// </summary>
        bool DisplaySpellingCompleteMessage
        {
            get { return _displaySpellingCompleteMessage; }
            set { _displaySpellingCompleteMessage = value; }
        }

        /// <summary>
        /// Space-trimmed value of the "ignorewords" hidden field, handed unchanged to
        /// NetSpellDictionary.IgnoredWords by SpellCheck.
        /// </summary>
        string IgnoredWords
        {
            get { return _ignoredWords; }
            set { _ignoredWords = value; }
        }

        /// <summary>
        /// Returns the first dictionary marked Selected. If none is marked and the collection is
        /// not empty, it marks the first item as Selected (a lasting change to the collection) and
        /// returns it. With an empty collection it returns null. For items A, B with neither
        /// selected, the getter selects and returns A.
        /// </summary>
        DictionaryItem SelectedDictionaryFile
        {
            get
            {
                DictionaryItem di = null;
                foreach ( DictionaryItem d in Dictionaries )
                {
                    if ( d.Selected )
                        return d;
                }
                if ( Dictionaries.Count > 0 )
                {
                    di = Dictionaries[ 0 ];
                    di.Selected = true;
                }

                return di;
            }
        }

        /// <summary>
        /// Markup posted from the HTML view by ValidationRequestLoadPostData; OnValidationRequest
        /// and OnHtmlViewHighlightRequest both run it through FixMarkup.
        /// </summary>
        string ValidationMarkup
        {
            get { return _validationMarkup; }
            set { _validationMarkup = value; }
        }

        /// <summary>
        /// Pasted markup posted for MSWordParser cleanup by WordPastingCleanupLoadPostData and
        /// consumed by OnWordPastingCleanup.
        /// </summary>
        string WordCleanupMarkup
        {
            get { return _wordCleanupMarkup; }
            set { _wordCleanupMarkup = value; }
        }

        /// <summary>
        /// Trimmed posted value in the form "word$word$suggestion$sep$tag", split by
        /// OnWordSuggestionRequest.
        /// </summary>
        string WordForSuggestion
        {
            get { return _wordForSuggestion; }
            set { _wordForSuggestion = value; }
        }

        /// <summary>
        /// Static and page-wide: any request that posts a non-empty "iscallback$Daltevo" form field
        /// counts, whichever editor sent it, unlike the instance IsCallback, which keys on this
        /// control's UniqueID. Without an HttpContext or Request it returns false.
        /// </summary>
        [Browsable( false )]
        public static bool IsAsyncCallBack
        {
            get
            {
                if ( HttpContext.Current != null && HttpContext.Current.Request != null )
                {
                    string key = "iscallback$Daltevo";
                    string value = HttpContext.Current.Request.Form[ key ];
                    if ( !string.IsNullOrEmpty( value ) )
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same form-field test as IsAsyncCallBack, with the key "iscallback$htmlview$Daltevo".
        /// </summary>
        [Browsable( false )]
        public static bool IsCallBackForHtmlView
        {
            get
            {
                if ( HttpContext.Current != null && HttpContext.Current.Request != null )
                {
                    string key = "iscallback$htmlview$Daltevo";
                    string value = HttpContext.Current.Request.Form[ key ];
                    if ( !string.IsNullOrEmpty( value ) )
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same form-field test as IsAsyncCallBack, with the key "iscallback$save$Daltevo".
        /// </summary>
        [Browsable( false )]
        public static bool IsCallBackForSave
        {
            get
            {
                if ( HttpContext.Current != null && HttpContext.Current.Request != null )
                {
                    string key = "iscallback$save$Daltevo";
                    string value = HttpContext.Current.Request.Form[ key ];
                    if ( !string.IsNullOrEmpty( value ) )
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A missing ViewState entry reads as true, so FixMarkup runs MSWordParser on every
        /// validation and posted text unless this is explicitly set false.
        /// </summary>
        [DefaultValue( true )]
        public bool AutoCleanupMSWordMarkup
        {
            get
            {
                return ( ViewState[ "AutoCleanupMSWordMarkup" ] == null || (bool)ViewState[ "AutoCleanupMSWordMarkup" ] );
            }
            set
            {
                ViewState[ "AutoCleanupMSWordMarkup" ] = value;
            }
        }

        /// <summary>
        /// Same pattern: absent means true; the value is passed to the client as
        /// "autoPromptMultiFileUpload".
        /// </summary>
        [DefaultValue( true )]
        public bool AutoPromptMultiFileUpload
        {
            get
            {
                object o = ViewState[ "AutoPromptMultiFileUpload" ];
                return ( o == null || (bool)o );
            }
            set { ViewState[ "AutoPromptMultiFileUpload" ] = value; }
        }


        [DefaultValue( false )]
        public bool AutoResolveToAbsolutePath
        {
            get { return (bool)( ViewState[ "AutoResolveToAbsolutePath" ] ?? false ); }
            set { ViewState[ "AutoResolveToAbsolutePath" ] = value; }
        }

        [DefaultValue( true )]
        public bool AutoSwitchTextDirection
        {
            get { return (bool)( ViewState[ "AutoSwitchTextDirection" ] ?? true ); }
            set { ViewState[ "AutoSwitchTextDirection" ] = value; }
        }

        /// <summary>
        /// The localized message properties share one pattern: a value set in ViewState wins,
        /// otherwise GetLocalizedText supplies the text. The DefaultValue attribute only informs
        /// the designer and is never returned by the getter.
        /// </summary>
        [DefaultValue( "Loading table cells designer..." )]
        public string CellsDesignerLoadingMessage
        {
            get
            {
                if ( ViewState[ "CellsDesignerLoadingMessage" ] != null )
                    return (string)ViewState[ "CellsDesignerLoadingMessage" ];

                return GetLocalizedText( "CellsDesignerLoadingMessage" );
            }
            set { ViewState[ "CellsDesignerLoadingMessage" ] = value; }
        }

        /// <summary>
        /// The ClientSide* properties hold the name or body of a client function as a plain string;
        /// an empty value means no handler, and SetClientSideEventsDescriptor registers only the
        /// non-empty ones.
        /// </summary>
        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when a color is selected in the color palette" )]
        public string ClientSideColorSelect
        {
            get
            {
                object o = ViewState[ "ClientSideColorSelect" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideColorSelect" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when clicking outside the FontName ddl" )]
        public string ClientSideFontNameDropDownClose
        {
            get
            {
                object o = ViewState[ "ClientSideFontNameDropDownClose" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFontNameDropDownClose" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when selecting an item in the FontName ddl" )]
        public string ClientSideFontNameDropDownSelect
        {
            get
            {
                object o = ViewState[ "ClientSideFontNameDropDownSelect" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFontNameDropDownSelect" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when clicking outside the FontSize ddl" )]
        public string ClientSideFontSizeDropDownClose
        {
            get
            {
                object o = ViewState[ "ClientSideFontSizeDropDownClose" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFontSizeDropDownClose" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when selecting an item in the FontSize ddl" )]
        public string ClientSideFontSizeDropDownSelect
        {
            get
            {
                object o = ViewState[ "ClientSideFontSizeDropDownSelect" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFontSizeDropDownSelect" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when clicking outside the FormatBlock ddl" )]
        public string ClientSideFormatBlockDropDownClose
        {
            get
            {
                object o = ViewState[ "ClientSideFormatBlockDropDownClose" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFormatBlockDropDownClose" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when selecting an item in the FormatBlock ddl" )]
        public string ClientSideFormatBlockDropDownSelect
        {
            get
            {
                object o = ViewState[ "ClientSideFormatBlockDropDownSelect" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideFormatBlockDropDownSelect" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when MaxLength is reached" )]
        public string ClientSideMaxLengthReached
        {
            get
            {
                object o = ViewState[ "ClientSideMaxLengthReached" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideMaxLengthReached" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when the close button is clicked on the popup window" )]
        public string ClientSidePopupCloseButtonClick
        {
            get
            {
                object o = ViewState[ "ClientSidePopupCloseButtonClick" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSidePopupCloseButtonClick" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when the save butotn is clicked" )]
        public string ClientSideSaved
        {
            get
            {
                object o = ViewState[ "ClientSideSaved" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideSaved" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when clicking the save button is clicked" )]
        public string ClientSideSaving
        {
            get
            {
                object o = ViewState[ "ClientSideSaving" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideSaving" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when a tab item is clicked" )]
        public string ClientSideTabItemClick
        {
            get
            {
                object o = ViewState[ "ClientSideTabItemClick" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideTabItemClick" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when a toolBar item is clicked" )]
        public string ClientSideToolBarItemClick
        {
            get
            {
                object o = ViewState[ "ClientSideToolBarItemClick" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideToolBarItemClick" ] = value; }
        }

        [Category( "ClientSide Events" ),
        DefaultValue( "" ),
        Description( "Occurs when a toolBar options item is clicked" )]
        public string ClientSideToolBarOptionsItemClick
        {
            get
            {
                object o = ViewState[ "ClientSideToolBarOptionsItemClick" ];
                if ( o != null )
                    return o.ToString();

                return string.Empty;
            }
            set { ViewState[ "ClientSideToolBarOptionsItemClick" ] = value; }
        }

        [DefaultValue( "Code highlighting in progress..." )]
        public string CodeHighlightingMessage
        {
            get
            {
                if ( ViewState[ "CodeHighlightingMessage" ] != null )
                    return ViewState[ "CodeHighlightingMessage" ].ToString();

                return GetLocalizedText( "CodeHighlightingMessage" );
            }
            set { ViewState[ "CodeHighlightingMessage" ] = value; }
        }

        [DefaultValue( "Loading code highlighter..." )]
        public string CodeHilighterLoadingMessage
        {
            get
            {
                if ( ViewState[ "CodeHilighterLoadingMessage" ] != null )
                    return ViewState[ "CodeHilighterLoadingMessage" ].ToString();

                return GetLocalizedText( "CodeHilighterLoadingMessage" );
            }
            set { ViewState[ "CodeHilighterLoadingMessage" ] = value; }
        }

        /// <summary>
        /// Overridden only to declare a designer default; ClassName uses CssClass when it is
        /// non-empty and falls back to ClientID otherwise.
        /// </summary>
        [DefaultValue( "Daltevo_Editor" )]
        public override string CssClass
        {
            get
            {
                return base.CssClass;
            }
            set
            {
                base.CssClass = value;
            }
        }

        [Category( "Behavior" ),
        DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty ),
        Description( "A collection of css class styles" ),
        Editor( typeof( CssClassNameEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public CssClassNameCollection CssClassNamesList
        {
            get
            {
                if ( _cssClassNamesList == null )
                    _cssClassNamesList = new CssClassNameCollection();

                // Once the control tracks ViewState, the collection starts tracking as soon as it
                // is touched, so items added later are recorded; SaveViewState stores it in the
                // fifth slot of the state array.
                if ( IsTrackingViewState )
                    ( (IStateManager)_cssClassNamesList ).TrackViewState();

                return _cssClassNamesList;
            }
        }

        [DefaultValue( "Loading css style class list..." )]
        public string CssStyleMessage
        {
            get
            {
                if ( ViewState[ "CssStyleMessage" ] != null )
                    return ViewState[ "CssStyleMessage" ].ToString();

                return GetLocalizedText( "CssStyleMessage" );
            }
            set { ViewState[ "CssStyleMessage" ] = value; }
        }

        /// <summary>
        /// Spell-check dictionaries. SetDictionaryDefaults fills them from an embedded XML file
        /// when the collection is empty. GetDictionaryFile opens an item's Path on disk, or else
        /// the embedded resource named Value + ".dic".
        /// </summary>
        [Category( "Behavior" ),
        DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty ),
        Description( "A collection of dictionaries." ),
        Editor( typeof( DictionaryEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public DictionaryCollection Dictionaries
        {
            get
            {
                if ( _dictionaries == null )
                    _dictionaries = new DictionaryCollection();

                if ( IsTrackingViewState )
                    ( (IStateManager)_dictionaries ).TrackViewState();

                return _dictionaries;
            }
        }

        /// <summary>
        /// OnInit forces RTL whenever the current culture is right-to-left. Many CreateMarkup
        /// elements float left for LTR and right for RTL according to this value.
        /// </summary>
        [DefaultValue( Dir.LTR )]
        public Dir Direction
        {
            get
            {
                return (Dir)( ViewState[ "Direction" ] ?? Dir.LTR );
            }
            set
            {
                ViewState[ "Direction" ] = value;
            }
        }

        /// <summary>
        /// The default color is parsed from its HTML form on each read; the descriptor sends the
        /// value back to the client as an HTML color string through ColorTranslator.ToHtml.
        /// </summary>
        [DefaultValue( typeof( Color ), "#d5d5d2" ),
        TypeConverter( typeof( System.Web.UI.WebControls.WebColorConverter ) )]
        public Color DisabledButtonBackColor
        {
            get
            {
                if ( ViewState[ "DisabledButtonBackColor" ] != null )
                    return (Color)ViewState[ "DisabledButtonBackColor" ];

                return ColorTranslator.FromHtml( "#d5d5d2" );
            }
            set
            {
                ViewState[ "DisabledButtonBackColor" ] = value;
            }
        }

        [DefaultValue( typeof( Color ), "#bfbfbd" ),
        TypeConverter( typeof( System.Web.UI.WebControls.WebColorConverter ) )]
        public Color DisabledButtonBorderColor
        {
            get
            {
                if ( ViewState[ "DisabledButtonBorderColor" ] != null )
                    return (Color)ViewState[ "DisabledButtonBorderColor" ];

                return ColorTranslator.FromHtml( "#bfbfbd" );
            }
            set
            {
                ViewState[ "DisabledButtonBorderColor" ] = value;
            }
        }

        /// <summary>
        /// Sent to the client as "disabledButtonTransparency" with no range check on the server.
        /// </summary>
        [DefaultValue( 60 )]
        public int DisabledButtonTransparency
        {
            get
            {
                if ( ViewState[ "DisabledButtonTransparency" ] != null )
                    return (int)ViewState[ "DisabledButtonTransparency" ];

                return 60;
            }
            set
            {
                ViewState[ "DisabledButtonTransparency" ] = value;
            }
        }

        /// <summary>
        /// Color.Empty is the "not set" marker: SetDisabledToolBarShaderColorDescriptor adds
        /// "toolBarShadeColor" only when the value differs from it.
        /// </summary>
        [Category( "Appearance" ),
        DefaultValue( typeof( Color ), "" ),
        TypeConverter( typeof( System.Web.UI.WebControls.WebColorConverter ) ),
        Description( "The block screen color" )]
        public Color DisabledToolBarShaderColor
        {
            get
            {
                if ( ViewState[ "DisabledToolBarShaderColor" ] != null )
                    return (Color)ViewState[ "DisabledToolBarShaderColor" ];

                return Color.Empty;
            }
            set
            {
                ViewState[ "DisabledToolBarShaderColor" ] = value;
            }
        }


        /// <summary>
        /// Used only by DownLevelRender for its plain submit button; up-level rendering ignores it.
        /// </summary>
        [DefaultValue( "Save" )]
        public string DownLevelSaveButtonText
        {
            get { return (string)( ViewState[ "DownLevelSaveButtonText" ] ?? "Save" ); }
            set { ViewState[ "DownLevelSaveButtonText" ] = value; }
        }

        [DefaultValue( 250 )]
        public int DropDownListEffectDuration
        {
            get { return (int)( ViewState[ "DropDownListEffectDuration" ] ?? 250 ); }
            set { ViewState[ "DropDownListEffectDuration" ] = value; }
        }

        /// <summary>
        /// Passed to HtmlDtdParser in FixMarkup, so it decides which element rules are applied when
        /// posted markup is repaired.
        /// </summary>
        [DefaultValue( DtdSchema.XhtmlTransitional )]
        public DtdSchema DtdSchema
        {
            get { return (DtdSchema)( ViewState[ "DtdSchema" ] ?? DtdSchema.XhtmlTransitional ); }
            set { ViewState[ "DtdSchema" ] = value; }
        }

        /// <summary>
        /// Plain list, not ViewState-backed: entries added in markup or code on one request are not
        /// remembered on the next.
        /// </summary>
        public List<ElementPair> ElementsAllowed
        {
            get
            {
                if ( _elementsAllowed == null )
                    _elementsAllowed = new List<ElementPair>();

                return _elementsAllowed;
            }
        }

        /// <summary>
        /// Persisted as an inner property so page markup can configure the picker;
        /// CreateColorPicker still overrides its ID, progress control ID and manual initialization.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )]
        public ColorPicker EmbeddedColorPicker
        {
            get
            {
                if ( _embeddedColorPicker == null )
                    _embeddedColorPicker = new ColorPicker();

                return _embeddedColorPicker;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )]
        public ImagePicker EmbeddedImagePicker
        {
            get
            {
                if ( _embeddedImagePicker == null )
                    _embeddedImagePicker = new ImagePicker();

                return _embeddedImagePicker;
            }
        }

        [DesignerSerializationVisibility( DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty )]
        public UpdatePanelProgress EmbeddedUpdatePanelProgress
        {
            get
            {
                if ( _embeddedUpdatePanelProgress == null )
                    _embeddedUpdatePanelProgress = new UpdatePanelProgress();

                return _embeddedUpdatePanelProgress;
            }
        }

        [DefaultValue( true )]
        public bool EnableDropDownListEffects
        {
            get { return (bool)( ViewState[ "EnableDropDownListEffects" ] ?? true ); }
            set { ViewState[ "EnableDropDownListEffects" ] = value; }
        }

        [DefaultValue( false )]
        public bool EnableFileBrowser
        {
            get { return (bool)( ViewState[ "EnableFileBrowser" ] ?? false ); }
            set { ViewState[ "EnableFileBrowser" ] = value; }
        }

        [DefaultValue( true )]
        public bool EnableFileUpload
        {
            get { return (bool)( ViewState[ "EnableFileUpload" ] ?? true ); }
            set { ViewState[ "EnableFileUpload" ] = value; }
        }
        
        [DefaultValue( true )]
        public bool EnableSaveButton
        {
            get { return (bool)( ViewState[ "EnableSaveButton" ] ?? true ); }
            set { ViewState[ "EnableSaveButton" ] = value; }
        }

        /// <summary>
        /// Passed to SyntaxHighlighter.GetParsedSourceCode in OnCodeHighlighting.
        /// </summary>
        [DefaultValue( true )]
        public bool EnableSyntaxHighlighterInlineCss
        {
            get { return (bool)( ViewState[ "EnableSyntaxHighlighterInlineCss" ] ?? true ); }
            set { ViewState[ "EnableSyntaxHighlighterInlineCss" ] = value; }
        }

        [Category( "Floating toolBar" ),
        DefaultValue( false )]
        public bool EnableToolBarFloat
        {
            get
            {
                return ViewState[ "EnableToolBarFloat" ] != null && (bool)ViewState[ "EnableToolBarFloat" ];
            }
            set
            {
                ViewState[ "EnableToolBarFloat" ] = value;
            }
        }

        /// <summary>
        /// Applied to the textarea's EnableViewState; with the default false, the editor content is
        /// not carried in ViewState and comes only from the posted form field.
        /// </summary>
        [DefaultValue( false )]
        public bool EnableViewStateOnRichText
        {
            get { return (bool)( ViewState[ "EnableViewStateOnRichText" ] ?? false ); }
            set { ViewState[ "EnableViewStateOnRichText" ] = value; }
        }

        /// <summary>
        /// When true and FixMarkup produced an error log, OnValidationRequest appends the
        /// ErrorsLoggedMessage template as the third response field.
        /// </summary>
        [DefaultValue( false )]
        public bool ErrorLogNotification
        {
            get { return (bool)( ViewState[ "ErrorLogNotification" ] ?? false ); }
            set { ViewState[ "ErrorLogNotification" ] = value; }
        }

        /// <summary>
        /// An unset array reads back as an empty array, never null; the descriptor joins the
        /// entries with commas into one string for the client.
        /// </summary>
        [Editor( "System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof( System.Drawing.Design.UITypeEditor ) ),
        TypeConverter( typeof( NewLineListSeparatorConverter ) )]
        public string[] ExternalStyleSheetReferences
        {
            get
            {
                string[] o = (string[])this.ViewState[ "ExternalStyleSheetReferences" ];
                if ( o != null )
                    return o;

                return new string[] { };
            }
            set
            {
                this.ViewState[ "ExternalStyleSheetReferences" ] = value;
            }
        }

        [Editor( "System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof( System.Drawing.Design.UITypeEditor ) ),
        TypeConverter( typeof( NewLineListSeparatorConverter ) )]
        public string[] ExternalStyleSheets
        {
            get
            {
                string[] o = (string[])this.ViewState[ "ExternalStyleSheets" ];
                if ( o != null )
                    return o;

                return new string[] { };
            }
            set
            {
                this.ViewState[ "ExternalStyleSheets" ] = value;
            }
        }


        [DefaultValue( "Loading server browser..." )]
        public string FileBrowserLoadingMessage
        {
            get
            {
                if ( ViewState[ "FileBrowserLoadingMessage" ] != null )
                    return ViewState[ "FileBrowserLoadingMessage" ].ToString();

                // The resource key differs from the property name ("FileBrowser_LoadingMessage"),
                // so renaming the property does not change which localized text is found.
                return GetLocalizedText( "FileBrowser_LoadingMessage" );
            }
            set { ViewState[ "FileBrowserLoadingMessage" ] = value; }
        }

        /// <summary>
        /// Never returns null because it creates an empty node on first access; the node is not
        /// saved in ViewState.
        /// </summary>
        [Browsable( false )]
        public HTreeNode FileGalleryNode
        {
            get
            {
                if ( _fileGalleryNode == null )
                    _fileGalleryNode = new HTreeNode();

                return _fileGalleryNode;
            }
        }

        [DefaultValue( "Uploading file. Please wait for upload to complete..." )]
        public string FileUploaderProgress
        {
            get
            {
                if ( ViewState[ "FileUploaderProgress" ] != null )
                    return ViewState[ "FileUploaderProgress" ].ToString();


                return GetLocalizedText( "FileUpload_FileUploaderProgress" );
            }
            set { ViewState[ "FileUploaderProgress" ] = value; }
        }

        [DefaultValue( "File uploader loading..." )]
        public string FileUploadingMessage
        {
            get
            {
                if ( ViewState[ "FileUploadingMessage" ] != null )
                    return ViewState[ "FileUploadingMessage" ].ToString();

                return GetLocalizedText( "FileUpload_FileUploadingMessage" );
            }
            set { ViewState[ "FileUploadingMessage" ] = value; }
        }

        /// <summary>
        /// Sent to the client verbatim as "fileUploadMimeFilter"; the server performs no MIME check
        /// of its own here.
        /// </summary>
        [DefaultValue( "" )]
        public string FileUploadMimeFilter
        {
            get
            {
                return (string)( ViewState[ "FileUploadMimeFilter" ] ?? string.Empty );
            }
            set { ViewState[ "FileUploadMimeFilter" ] = value; }
        }


        /// <summary>
        /// Absent means true. When false, FixMarkup skips the DTD repair pass unless it was called
        /// with wordCleanup set.
        /// </summary>
        [DefaultValue( true )]
        public bool FixHtml
        {
            get
            {
                return ( ViewState[ "FixHtml" ] == null || (bool)ViewState[ "FixHtml" ] );
            }
            set
            {
                ViewState[ "FixHtml" ] = value;
            }
        }

        [Category( "Floating toolBar" ),
        DefaultValue( "Closes ToolBar. You can click in the editor again to enable this toolBar." )]
        public string FloatingToolBarCloseTooltip
        {
            get
            {
                if ( ViewState[ "FloatingToolBarCloseTooltip" ] != null )
                    return (string)ViewState[ "FloatingToolBarCloseTooltip" ];

                return GetLocalizedText( "FloatingToolBarCloseTooltip" );
            }
            set
            {
                ViewState[ "FloatingToolBarCloseTooltip" ] = value;
            }
        }

        /// <summary>
        /// Empty by default; the font list is sent to the client only when it has entries.
        /// </summary>
        [Editor( "System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
            typeof( System.Drawing.Design.UITypeEditor ) ),
        TypeConverter( typeof( NewLineListSeparatorConverter ) )]
        public string[] FontNames
        {
            get
            {
                string[] o = (string[])this.ViewState[ "FontNames" ];
                if ( o != null )
                    return o;

                return new string[] { };
            }
            set
            {
                this.ViewState[ "FontNames" ] = value;
            }
        }

        [DefaultValue( true )]
        public bool FormatCodeInHtmlView
        {
            get
            {
                return ( ViewState[ "FormatCodeInHtmlView" ] == null || (bool)ViewState[ "FormatCodeInHtmlView" ] );
            }
            set
            {
                ViewState[ "FormatCodeInHtmlView" ] = value;
            }
        }

        /// <summary>
        /// Heading, Paragraph and Preformatted are placed in double quotes inside a script object
        /// literal by SetFormatBlockLabelDescriptor, under the keys h, p and pre.
        /// </summary>
        [Category( "FormatBlock Label" ),
        DefaultValue( "Heading" ),
        Description( "Heading label" )]
        public string Heading
        {
            get
            {
                object o = ViewState[ "Heading" ];
                if ( o == null )
                    o = GetLocalizedText( "Heading" );

                return (string)o;
            }
            set
            {
                ViewState[ "Heading" ] = value;
            }
        }

        /// <summary>
        /// SetToolBarDefaults copies the skin's height from its XML only while Height is still
        /// Unit.Empty.
        /// </summary>
        [DefaultValue( typeof( Unit ), "200px" )]
        public override Unit Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        /// <summary>
        /// Passed to HtmlStripper together with ElementsAllowed; it only takes effect when that
        /// list is non-empty.
        /// </summary>
        [DefaultValue( StripMode.TagAndContent )]
        public StripMode HtmlStripMode
        {
            get { return (StripMode)( ViewState[ "HtmlStripMode" ] ?? StripMode.TagAndContent ); }
            set { ViewState[ "HtmlStripMode" ] = value; }
        }

        [DefaultValue( "Fixing erroneous html if any..." )]
        public string HtmlValidationMessage
        {
            get
            {
                if ( ViewState[ "HtmlValidationMessage" ] != null )
                    return ViewState[ "HtmlValidationMessage" ].ToString();

                return GetLocalizedText( "HtmlValidationMessage" );
            }
            set { ViewState[ "HtmlValidationMessage" ] = value; }
        }


        [DefaultValue( "Colorizing html with color code..." )]
        public string HtmlViewHilightMessage
        {
            get
            {
                if ( ViewState[ "HtmlViewHilightMessage" ] != null )
                    return ViewState[ "HtmlViewHilightMessage" ].ToString();

                return GetLocalizedText( "HtmlViewHilightMessage" );
            }
            set { ViewState[ "HtmlViewHilightMessage" ] = value; }
        }

        [DefaultValue( "Loading hyperlink designer..." )]
        public string HyperlinkDesignerLoadingMessage
        {
            get
            {
                if ( ViewState[ "HyperlinkDesignerLoadingMessage" ] != null )
                    return ViewState[ "HyperlinkDesignerLoadingMessage" ].ToString();

                return GetLocalizedText( "HyperLinkDesignerLoadingMessage" );
            }
            set { ViewState[ "HyperlinkDesignerLoadingMessage" ] = value; }
        }

        /// <summary>
        /// Switching between Icons and ImageSprite changes which skin defaults apply (icons and
        /// breaks are read only in Icons mode), so in the designer the setter clears the
        /// collections and rebuilds the child controls.
        /// </summary>
        [Category( "Image sprites or individual icons?" ),
        DefaultValue( IconType.Icons ),
        RefreshProperties( RefreshProperties.Repaint )]
        public IconType IconsMode
        {
            get
            {
                if ( ViewState[ "IconsMode" ] != null )
                    return (IconType)ViewState[ "IconsMode" ];

                return IconType.Icons;
            }
            set
            {
                ViewState[ "IconsMode" ] = value;
                // ResetCollectionsAndStyles clears toolbar, tab, CSS-class and dictionary items
                // completely, including any that were added by hand; only the skin defaults are
                // reloaded.
                if ( DesignMode )
                    ResetCollectionsAndStyles();
            }
        }

        /// <summary>
        /// True when this editor posted its own callback flag, or when the embedded image picker
        /// reports a callback of its own; down-level browsers, design mode and a missing Context
        /// always give false.
        /// </summary>
        [Browsable( false )]
        public override bool IsCallback
        {
            get
            {
                if ( DesignMode || Context == null )
                    return false;

                if ( !IsBrowserUpLevel )
                    return false;

                // Creates the child controls so that `_embeddedImagePicker` exists before its
                // IsCallback is read at the end.
                EnsureChildControls();

                // For a UniqueID of "ctl00$Editor1" the form key is "iscallback$ctl00$Editor1";
                // any non-empty value marks a callback.
                string key = string.Format( "iscallback${0}", UniqueID );
                string r = Context.Request.Form[ key ];
                if ( !string.IsNullOrEmpty( r ) )
                    return true;

                return _embeddedImagePicker.IsCallback;
            }
        }

        /// <summary>
        /// True when `__EVENTTARGET` equals ClientID + "_fileupload", for example
        /// "Editor1_fileupload"; OnLoad additionally requires at least one posted file before
        /// handling the upload.
        /// </summary>
        [Browsable( false )]
        public bool IsFileUploading
        {
            get
            {
                if ( DesignMode )
                    return false;

                string eventTarget = Context.Request.Form[ "__EVENTTARGET" ];
                string targetControlId = this.ClientID + "_fileupload";
                if ( !string.IsNullOrEmpty( eventTarget ) && ( eventTarget == targetControlId ) )
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Same test with the suffix "_multifileuploader"; OnLoad and OnUnload both use it to treat
        /// the request as a multi-file upload.
        /// </summary>
        [Browsable( false )]
        public bool IsMultiFileUploading
        {
            get
            {
                if ( DesignMode )
                    return false;

                string eventTarget = Context.Request.Form[ "__EVENTTARGET" ];
                string targetControlId = this.ClientID + "_multifileuploader";
                if ( !string.IsNullOrEmpty( eventTarget ) && ( eventTarget == targetControlId ) )
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Zero means no limit. The limit counts the characters left by StripMarkup, not the length
        /// of the raw HTML, and the descriptor sends it only when positive.
        /// </summary>
        [DefaultValue( 0 )]
        public int MaxLength
        {
            get { return (int)( ViewState[ "MaxLength" ] ?? 0 ); }
            set { ViewState[ "MaxLength" ] = value; }
        }


        [DefaultValue( "Multi file uploader loading..." )]
        public string MultiFileUploaderLoading
        {
            get
            {
                if ( ViewState[ "MultiFileUploaderLoading" ] != null )
                    return ViewState[ "MultiFileUploaderLoading" ].ToString();

                return GetLocalizedText( "MultiFileUploaderLoading" );
            }
            set { this.ViewState[ "MultiFileUploaderLoading" ] = value; }
        }

        [DefaultValue( "Uploading files. Please wait for upload to complete..." )]
        public string MultiFileUploaderProgress
        {
            get
            {
                if ( ViewState[ "MultiFileUploaderProgress" ] != null )
                    return ViewState[ "MultiFileUploaderProgress" ].ToString();

                return GetLocalizedText( "MultiFileUploaderProgress" );
            }
            set { ViewState[ "MultiFileUploaderProgress" ] = value; }
        }

        [DefaultValue( "" )]
        public string MultiFileUploadMimeFilter
        {
            get
            {
                return (string)( ViewState[ "MultiFileUploadMimeFilter" ] ?? string.Empty );
            }

            set { ViewState[ "MultiFileUploadMimeFilter" ] = value; }
        }

        /// <summary>
        /// Sent to the client under the key "fileUploadRequiredMessage", which differs from this
        /// property's name.
        /// </summary>
        [DefaultValue( "Upload required for {0}" )]
        public string MultiFileUploadRequiredMessage
        {
            get
            {
                if ( ViewState[ "MultiFileUploadRequiredMessage" ] != null )
                    return ViewState[ "MultiFileUploadRequiredMessage" ].ToString();

                return GetLocalizedText( "MultiFileUploadRequiredMessage" );
            }
            set { ViewState[ "MultiFileUploadRequiredMessage" ] = value; }
        }

        [Category( "FormatBlock Label" ),
        DefaultValue( "Paragraph" ),
        Description( "Paragraph label" )]
        public string Paragraph
        {
            get
            {
                object o = ViewState[ "Paragraph" ];

                if ( o == null )
                    o = GetLocalizedText( "Paragraph" );

                return (string)o;
            }
            set
            {
                ViewState[ "Paragraph" ] = value;
            }
        }

        [Category( "FormatBlock Label" ),
        DefaultValue( "Pre formatted" ),
        Description( "Preformat label" )]
        public string Preformatted
        {
            get
            {
                object o = ViewState[ "Preformatted" ];
                if ( o == null )
                    o = GetLocalizedText( "Preformatted" );

                return (string)o;
            }
            set
            {
                ViewState[ "Preformatted" ] = value;
            }
        }

        /// <summary>
        /// Absent means true. It decides whether GetAsyncEvents includes the "save" handler, so
        /// with false the client receives no save callback definition.
        /// </summary>
        [DefaultValue( true )]
        public bool RegisterAsyncPostBackSaveTrigger
        {
            get
            {
                object o = ViewState[ "RegisterAsyncPostBackSaveTrigger" ];
                return ( o == null || (bool)o );
            }
            set { ViewState[ "RegisterAsyncPostBackSaveTrigger" ] = value; }
        }

        [DefaultValue( "Saving in progress..." )]
        public string RichTextSavingMessage
        {
            get
            {
                if ( ViewState[ "RichTextSavingMessage" ] != null )
                    return ViewState[ "RichTextSavingMessage" ].ToString();

                return GetLocalizedText( "RichTextSavingMessage" );
            }
            set { ViewState[ "RichTextSavingMessage" ] = value; }
        }

        /// <summary>
        /// Color.Empty means "not set" and causes SetShaderColorDescriptor to omit "shaderColor".
        /// </summary>
        [Category( "Appearance" ), DefaultValue( typeof( Color ), "" ),
        TypeConverter( typeof( System.Web.UI.WebControls.WebColorConverter ) ),
        Description( "Block screen background color" )]
        public Color ShaderColor
        {
            get
            {
                if ( ViewState[ "ShaderColor" ] != null )
                    return (Color)ViewState[ "ShaderColor" ];

                return Color.Empty;
            }
            set
            {
                ViewState[ "ShaderColor" ] = value;
            }
        }

        [Category( "Appearance" ),
        TypeConverter( typeof( System.Web.UI.WebControls.WebColorConverter ) ),
        DefaultValue( 50 ),
        Description( "Block screen background opacity" )]
        public int ShaderOpacity
        {
            get
            {
                if ( ViewState[ "ShaderOpacity" ] != null )
                    return (int)ViewState[ "ShaderOpacity" ];

                return 50;
            }
            set
            {
                ViewState[ "ShaderOpacity" ] = value;
            }
        }

        /// <summary>
        /// The ViewState key is "ShowMarkupErrorLog", not the property name; any code reading the
        /// raw ViewState entry must use that key.
        /// </summary>
        [DefaultValue( true )]
        public bool ShowHtmlMarkupErrorLog
        {
            get { return ViewState[ "ShowMarkupErrorLog" ] == null || (bool)ViewState[ "ShowMarkupErrorLog" ]; }
            set { ViewState[ "ShowMarkupErrorLog" ] = value; }
        }

        [DefaultValue( "Loading supported languages..." )]
        public string SpellCheckerLoadingMessage
        {
            get
            {
                if ( ViewState[ "SpellCheckerLoadingMessage" ] != null )
                    return ViewState[ "SpellCheckerLoadingMessage" ].ToString();

                return GetLocalizedText( "SpellCheckerLoadingMessage" );
            }
            set { ViewState[ "SpellCheckerLoadingMessage" ] = value; }
        }

        [DefaultValue( "Spell checking in progress..." )]
        public string SpellCheckingMessage
        {
            get
            {
                if ( ViewState[ "SpellCheckingMessage" ] != null )
                    return ViewState[ "SpellCheckingMessage" ].ToString();

                return GetLocalizedText( "SpellCheckingMessage" );
            }
            set { ViewState[ "SpellCheckingMessage" ] = value; }
        }

        [DefaultValue( "Suggestion box" )]
        public string SuggestionListHeaderTitle
        {
            get
            {
                if ( ViewState[ "SuggestionListHeaderTitle" ] != null )
                    return (string)ViewState[ "SuggestionListHeaderTitle" ];

                return GetLocalizedText( "SuggestionListHeaderTitle" );
            }
            set
            {
                ViewState[ "SuggestionListHeaderTitle" ] = value;
            }
        }

        [DefaultValue( "Ignore word" )]
        public string SuggestionListIgnoreLabel
        {
            get
            {
                if ( ViewState[ "SuggestionListIgnoreLabel" ] != null )
                    return (string)ViewState[ "SuggestionListIgnoreLabel" ];

                return GetLocalizedText( "SuggestionListIgnoreLabel" );
            }
            set
            {
                ViewState[ "SuggestionListIgnoreLabel" ] = value;
            }
        }

        /// <summary>
        /// Plain field, not ViewState: SetTabDefaults sets it from the skin XML whenever default
        /// tabs are loaded, and CreateMarkup applies it as the tab container's inline width.
        /// </summary>
        [Browsable( false )]
        public Unit TabContainerWidth
        {
            get
            {
                return _tabContainerWidth;
            }
            set
            {
                _tabContainerWidth = value;
            }
        }

        [DefaultValue( "Loading table designer..." )]
        public string TableDesignerLoadingMessage
        {
            get
            {
                if ( ViewState[ "TableDesignerLoadingMessage" ] != null )
                    return ViewState[ "TableDesignerLoadingMessage" ].ToString();

                return GetLocalizedText( "TableDesignerLoadingMessage" );
            }
            set { ViewState[ "TableDesignerLoadingMessage" ] = value; }
        }

        /// <summary>
        /// Holds a file name relative to the skin's Tabs image folder. SetTabDefaults fills it from
        /// the skin and records it in `_defaultItems`, so SaveViewState drops it while it still
        /// equals that default.
        /// </summary>
        [NotifyParentProperty( true ),
        DefaultValue( "" ),
        Editor( typeof( System.Web.UI.Design.ImageUrlEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public string TabLeftBorderImage
        {
            get
            {
                if ( ViewState[ "TabLeftBorderImage" ] != null )
                    return (string)ViewState[ "TabLeftBorderImage" ];

                return string.Empty;
            }
            set
            {
                ViewState[ "TabLeftBorderImage" ] = value;
            }
        }

        /// <summary>
        /// Filled from skin XML by SetTabDefaults when empty; SetTabButtonsDescriptor sends copies
        /// of the items to the client, and at design time CreateTabIcons draws them.
        /// </summary>
        [Category( "Behavior" ),
        DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty ),
        Description( "A collection of Tabs " ),
        Editor( typeof( TabCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public TabCollection Tabs
        {
            get
            {
                if ( _tabs == null )
                    _tabs = new TabCollection();

                if ( IsTrackingViewState )
                    ( (IStateManager)_tabs ).TrackViewState();

                return _tabs;
            }
        }

        /// <summary>
        /// Reads the textarea's stored text decoded and writes it HTML-encoded, so assigning
        /// "&lt;b&gt;x&lt;/b&gt;" stores "&amp;lt;b&amp;gt;x&amp;lt;/b&amp;gt;" and reads back as
        /// "&lt;b&gt;x&lt;/b&gt;". Both accessors call EnsureChildControls because the textarea
        /// exists only after CreateChildControls.
        /// </summary>
        [DefaultValue( "" ),
        Browsable( false )]
        public virtual string Text
        {
            get
            {
                EnsureChildControls();
                return HttpUtility.HtmlDecode( _textBoxHtmlContainer.Text );
            }
            set
            {
                EnsureChildControls();
                _textBoxHtmlContainer.Text = HttpUtility.HtmlEncode( value );
            }
        }

        /// <summary>
        /// When set, CreateMarkup builds the toolbar as a separate hidden `ul` inside the design
        /// area instead of as direct children of the root list; the ID itself is passed to the
        /// client as "toolbarContainerId".
        /// </summary>
        [Category( "Behavior" ),
        Description( "Custom container for toolbars" ),
        DefaultValue( "" )]
        public string ToolBarContainerId
        {
            get
            {
                return (string)( ViewState[ "ToolBarContainerId" ] ?? string.Empty );
            }
            set
            {
                ViewState[ "ToolBarContainerId" ] = value;
            }
        }

        /// <summary>
        /// Selects the basic or advanced default toolbar and tab XML and the sprite stylesheet, and
        /// decides whether DownLevelRender adds its save button; in the designer, changing it
        /// rebuilds the collections.
        /// </summary>
        [DefaultValue( ToolBarType.Advanced )]
        public ToolBarType ToolBarMode
        {
            get
            {
                if ( ViewState[ "ToolBarMode" ] != null )
                    return (ToolBarType)ViewState[ "ToolBarMode" ];

                return ToolBarType.Advanced;
            }
            set
            {
                ViewState[ "ToolBarMode" ] = value;
                if ( DesignMode )
                    ResetCollectionsAndStyles();
            }
        }

        [Category( "Behavior" ),
        Description( "A collection of ToolBarItem's " ),
        DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Content ),
        PersistenceMode( PersistenceMode.InnerProperty ),
        Editor( typeof( ToolBarCollectionEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public ToolBarCollection ToolBars
        {
            get
            {
                if ( _toolBars == null )
                    _toolBars = new ToolBarCollection();

                if ( IsTrackingViewState )
                    ( (IStateManager)_toolBars ).TrackViewState();

                return _toolBars;
            }
        }

        /// <summary>
        /// A file name combined with a skin image folder and SelectedSkin before use; the default
        /// is the divider image shipped in the skin.
        /// </summary>
        [NotifyParentProperty( true ),
        DefaultValue( "toolBar-divider.gif" ),
        Editor( typeof( System.Web.UI.Design.ImageUrlEditor ), typeof( System.Drawing.Design.UITypeEditor ) )]
        public string ToolBarSeparatorImage
        {
            get
            {
                if ( ViewState[ "ToolBarSeparatorImage" ] != null )
                    return (string)ViewState[ "ToolBarSeparatorImage" ];

                return "toolBar-divider.gif";
            }
            set
            {
                ViewState[ "ToolBarSeparatorImage" ] = value;
            }
        }

        [DefaultValue( typeof( Unit ), "100%" )]
        public override Unit Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        [DefaultValue( "Loading word paste cleaner..." )]
        public string WordPasteCleanupLoadingMessage
        {
            get
            {
                if ( ViewState[ "WordPasteCleanupLoadingMessage" ] != null )
                    return ViewState[ "WordPasteCleanupLoadingMessage" ].ToString();

                return GetLocalizedText( "WordPasteCleanupLoadingMessage" );
            }
            set { ViewState[ "WordPasteCleanupLoadingMessage" ] = value; }
        }

        [DefaultValue( "MS-Word cleanup in progress..." )]
        public string WordPastingCleanupMessage
        {
            get
            {
                if ( ViewState[ "WordPastingCleanupMessage" ] != null )
                    return ViewState[ "WordPastingCleanupMessage" ].ToString();

                return GetLocalizedText( "WordPastingCleanupMessage" );
            }
            set { ViewState[ "WordPastingCleanupMessage" ] = value; }
        }

        [ DefaultValue( "Loading word suggestions..." ) ]
        public string WordSuggestionLoadingMessage
        {
            get
            {
                if ( ViewState["WordSuggestionLoadingMessage"] != null )
                    return ViewState[ "WordSuggestionLoadingMessage" ].ToString();

                return GetLocalizedText( "WordSuggestionLoadingMessage" );
            }
            set { ViewState[ "WordSuggestionLoadingMessage" ] = value; }
        }

        /// <summary>
        /// The getter never returns null: an unset array reads as a new empty one.
        /// </summary>
        [TypeConverter( typeof( NewLineListSeparatorConverter ) )]
        internal string[] CssClassIdentifiers
        {
            get
            {
                if ( _cssClassIdentifiers == null )
                    return new string[] { };

                return _cssClassIdentifiers;
            }
            set
            {
                _cssClassIdentifiers = value;
            }
        }

        internal List<string> ImportantClasses
        {
            get
            {
                if ( _importantClasses == null )
                    _importantClasses = new List<string>();

                return _importantClasses;
            }
            set
            {
                _importantClasses = value;
            }
        }

        /// <summary>
        /// CssClass, or ClientID when CssClass is empty, followed by " editor". With the default
        /// CssClass this gives "Daltevo_Editor editor", so a child class such as ClassName +
        /// "-designarea" becomes two classes, "Daltevo_Editor" and "editor-designarea".
        /// </summary>
        protected override string ClassName
        {
            get
            {
                string C = ( CssClass != string.Empty ) ? CssClass : ClientID;
                return C + " editor";
            }
        }

        /// <summary>
        /// The skin folder getters return a format string still holding {0} and {1}; with a custom
        /// skin it is first rewritten by Helper.GetPhysicalPathByResourceNamespace, and callers
        /// fill in SelectedSkin and a file name afterwards.
        /// </summary>
        protected virtual string ColorPickerSkinFolder
        {
            get
            {
                string condition = _colorPickerSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        protected override string CssKey
        {
            get
            {
                return _cssKey;
            }
        }

        protected override string KeyFormat
        {
            get
            {
                return _keyFormat;
            }
        }

        protected override bool RenderSharedStyles
        {
            get { return true; }
        }

        protected override bool RenderTreeViewStyles
        {
            get { return true; }
        }

        protected override string RootImageSkinFolder
        {
            get
            {
                string condition = _rootImageSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        protected override string RootSkinFolder
        {
            get
            {
                string condition = _rootSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        protected override string RootTemplateSkinFolder
        {
            get
            {
                string condition = _rootTemplateSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        protected override string StartupCssStyleIdentifier
        {
            get { return "e"; }
        }

        protected override string StyleSheetName
        {
            get
            {
                return _styleSheetName;
            }
        }

        protected virtual string TabsImageSkinFolder
        {
            get
            {
                string condition = _tabsImageSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        protected virtual string ToolBarSetImageSkinFolder
        {
            get
            {
                string condition = _toolBarSetImageSkinFolder;
                if ( IsCustomSkin )
                {
                    condition =
                        condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );
                }
                return condition;
            }
        }

        protected virtual string ToolBarsImageSkinFolder
        {
            get
            {
                string condition = _toolBarsImageSkinFolder;
                if ( IsCustomSkin )
                    condition = Helper.GetPhysicalPathByResourceNamespace( condition, this );

                return condition;
            }
        }

        /// <summary>
        /// An empty or missing field returns false and keeps the previous CodeHilightText, which
        /// starts empty on each request.
        /// </summary>
        public virtual bool CodeHilighterLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            CodeHilightText = value;
            return true;
        }

        /// <summary>
        /// Same order as the base DataBind, with EnsureChildControls added so the child controls
        /// exist before DataBindChildren walks them.
        /// </summary>
        public override void DataBind()
        {
            OnDataBinding( EventArgs.Empty );
            EnsureChildControls();
            DataBindChildren();
        }

        /// <summary>
        /// Only an empty value changes anything: it switches off the completion message. A
        /// non-empty value leaves the flag at true.
        /// </summary>
        public virtual bool DisplaySpellingCompleteMessageLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
            {
                DisplaySpellingCompleteMessage = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fallback markup for browsers that are not up-level: a full-size plain textarea with the
        /// same "editortext" ID and, in Advanced mode with saving enabled, a plain Button. That
        /// button performs an ordinary postback, and OnLoad's TextLoadPostData then picks up the
        /// text.
        /// </summary>
        public virtual void DownLevelRender()
        {
            _textBoxHtmlContainer = new TextBoxNoEncode();
            _textBoxHtmlContainer.ID = "editortext";
            _textBoxHtmlContainer.EnableViewState = EnableViewStateOnRichText;
            _textBoxHtmlContainer.TextMode = TextBoxMode.MultiLine;
            _textBoxHtmlContainer.Width = Unit.Parse( "100%" );
            _textBoxHtmlContainer.Height = Unit.Parse( "100%" );
            _textBoxHtmlContainer.CssClass = ClassName + "-htmlview";
            Controls.Add( new LiteralControl( "<li>" ) );
            Controls.Add( _textBoxHtmlContainer );
            Controls.Add( new LiteralControl( "</li>" ) );

            // The button has no click handler attached; it only submits the form.
            if ( ToolBarMode == ToolBarType.Advanced && EnableSaveButton )
            {
                Controls.Add( new LiteralControl( "<li>" ) );
                Button b = new Button();
                b.Style[ "float" ] = "right";
                b.Style[ "margin" ] = "5px";
                b.Text = DownLevelSaveButtonText;
                Controls.Add( b );
                Controls.Add( new LiteralControl( "</li>" ) );
            }
        }

        /// <summary>
        /// Repairs an HTML fragment and returns Pair(html, errorLog), where the error log is null
        /// or empty when nothing was reported. The fragment is wrapped as a full document and
        /// passed through MSWordParser and/or HtmlDtdParser. The content of the wrapper div is then
        /// cut back out, and any error log is turned into highlighted ASPX markup.
        /// </summary>
        public Pair FixMarkup( string html, bool wordCleanup )
        {
            // The wrapper gives the parsers a complete html/body document and marks where the
            // content begins and ends; for input "<p>a" the parsers see
            // "<html><body><div><p>a</div></body></html>".
            html = string.Format( "<html><body><div>{0}</div></body></html>", html );

            string err = null;
            // Runs when the caller asks for MSWordParser cleanup or the property enables it by
            // default; its error log is kept only if it holds more than whitespace.
            if ( wordCleanup || AutoCleanupMSWordMarkup )
            {
                MSWordParser mp = new MSWordParser();
                html = mp.Cleanup( html );
                if ( mp.ErrorLog.ToString().Trim() != string.Empty )
                    err = mp.ErrorLog.ToString();
            }

            // The DTD repair pass runs when FixHtml is on or MSWordParser cleanup was requested,
            // and it replaces the html with the parser's repaired source.
            if ( FixHtml || wordCleanup )
            {
                HtmlDtdParser h = new HtmlDtdParser( DtdSchema );
                ParsedSourceContent s = h.ParseHtml( html );

                // When both passes report problems, the two logs are joined with a newline;
                // otherwise the DTD parser's message stands alone.
                err = err != null
                    ? err + Environment.NewLine + s.FailureMessage 
                    : s.FailureMessage;

                html = s.Source;
            }

            // Finds the first "<div>" after "<body>" and starts just past it. In
            // "<html><body><div>…", "<body>" sits at index 6, so the search starts at 12, "<div>"
            // is found at 12 and ndx becomes 17.
            int ndx = html.IndexOf( "<div>", html.IndexOf( "<body>" ) + "<body>".Length ) + "<div>".Length;
            if ( ndx > -1 )
            {
                // Length from the content start to the last "</div>". With content "<p>a</p>",
                // that tag sits at index 25, giving length 8 and Substring(17, 8) = "<p>a</p>".
                int ndx2 = html.LastIndexOf( "</div>" ) - ndx;
                if ( ndx2 > -1 )
                    html = html.Substring( ndx, ndx2 );
            }

            // A non-empty log is rendered through the ASPX highlighter, so the error text returned
            // to the client is already markup.
            if ( !string.IsNullOrEmpty( err ) )
            {
                SyntaxHighlighter s = new SyntaxHighlighter( "ASPX" );
                err = s.GetParsedSourceCode( err, false );
            }

            return new Pair( html, err );
        }

        public override string GetCssStyle()
        {
            return base.GetCssStyle();
        }

        /// <summary>
        /// Without an external stylesheet, the CSS is the skin's editor sheet followed by the sheet
        /// for the icon mode, with image URLs rewritten for runtime or design-time resource access.
        /// At design time with an external stylesheet, the file is read from disk through the
        /// designer host. At runtime with an external stylesheet the method returns an empty
        /// string.
        /// </summary>
        public override string GetCssStyle( bool useDesigntimeResourceUrl )
        {
            string ret = string.Empty;
            // ImageSprite mode picks the advanced or basic sprite sheet to match ToolBarMode;
            // Icons mode uses one sheet for both toolbar modes.
            if ( string.IsNullOrEmpty( ExternalStyleSheet ) )
            {
                if ( IconsMode == IconType.ImageSprite )
                {
                    ret = ToolBarMode == ToolBarType.Advanced
                        ? GetTemplateData( string.Format( RootSkinFolder, SelectedSkin, "Css.editorimagespritesadvanced.css" ) )
                        : GetTemplateData( string.Format( RootSkinFolder, SelectedSkin, "Css.editorimagespritesbasic.css" ) );
                }
                else
                {
                    ret = GetTemplateData( string.Format( RootSkinFolder, SelectedSkin, "Css.editoricons.css" ) );
                }

                // The Editor's own sheet (the layout) comes first; the mode's sheet adds the icons.
                ret = GetTemplateData( string.Format( RootSkinFolder, SelectedSkin, StyleSheetName ) ) + ret;
                ret = TransformCssImageUrls( ret, useDesigntimeResourceUrl );
            }
            else if ( DesignMode )
            {
                // Resolves the external stylesheet path through the designer host and reads the
                // whole file; a missing file makes StreamReader throw here.
                string p = Helper.MapPath( Host, ExternalStyleSheet, PathType.Physical );
                using ( StreamReader sr = new StreamReader( p ) )
                {
                    ret = sr.ReadToEnd();
                }
            }

            return ret;
        }

        public Stream GetDictionaryFile()
        {
            return GetDictionaryFile( null );
        }

        /// <summary>
        /// With no argument it uses SelectedDictionaryFile, which may select the first dictionary
        /// as a side effect. A dictionary with a Path is opened from disk as UTF-8 and the reader's
        /// underlying stream is returned, so the caller owns that stream. Otherwise the embedded
        /// resource Value + ".dic" is returned, for example "en-US.dic" for the value "en-US".
        /// </summary>
        public Stream GetDictionaryFile( DictionaryItem di )
        {
            if ( di == null )
                di = SelectedDictionaryFile;

            string val = di.Value;
            string fname = val + ".dic";
            string fpath = string.Empty;

            Stream fstream = null;

            if ( !string.IsNullOrEmpty( di.Path ) )
            {
                fpath = Page.MapPath( di.Path );
                StreamReader sr = new StreamReader( fpath, Encoding.UTF8 );
                fstream = sr.BaseStream;
            }
            else
            {
                // GetManifestResourceName maps the short file name to a full manifest name using
                // the cached resource list; the stream comes from this assembly.
                fstream = typeof( Editor ).Assembly.GetManifestResourceStream( Helper.GetManifestResourceName( fname, ManifestResourceNamesCache ) );
            }

            return fstream;
        }

        public override string GetSharedCssStyle()
        {
            return base.GetSharedCssStyle();
        }

        public override string GetTreeViewCssStyle()
        {
            return base.GetTreeViewCssStyle();
        }

        /// <summary>
        /// Trims the posted value; an empty or missing field returns false and keeps the previous
        /// IgnoredWords.
        /// </summary>
        public virtual bool IgnoredWordsLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            IgnoredWords = value.Trim();
            return true;
        }

        /// <summary>
        /// Loads the posted editor HTML into Text after FixMarkup repair and optional whitelist
        /// stripping. It then raises MaxLengthReached and/or TextChanged, and returns true only
        /// when the text actually changed. An empty or missing field returns false and leaves Text
        /// as it was.
        /// </summary>
        public virtual bool TextLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            // Captured before any assignment, because the comparison further down must see the
            // text as it was before this post was applied.
            string oldText = Text;
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            // Word cleanup is not forced here; MSWordParser still runs when
            // AutoCleanupMSWordMarkup is true. Only the repaired HTML is kept and the error log is
            // discarded.
            Pair p = FixMarkup( value, false );
            Text = p.First.ToString();
            // Stripping runs on the decoded Text and the result is stored again, so TextChanged
            // and SaveClick see the filtered markup.
            if ( ElementsAllowed.Count > 0 )
                Text = StripUnallowedHtml( Text );

            // The length counts what StripMarkup leaves; if that is 6 characters while MaxLength
            // is 5, MaxLengthReached fires with 6.
            string strippedText = StripMarkup( Text );
            int contentLength = strippedText.Length;

            TextChangedEventArgs e = null;

            // Exceeding the limit only raises the event: the text is still stored and the method
            // still goes on to the change check.
            if ( MaxLength > 0 && contentLength > MaxLength )
            {
                e = new TextChangedEventArgs( Text, contentLength );
                OnMaxLengthReached( e );
            }

            // Ordinal comparison, so a change of case or whitespace alone also counts as a change
            // and raises TextChanged.
            if ( !oldText.Equals( Text, StringComparison.Ordinal ) )
            {
                e = new TextChangedEventArgs( Text, contentLength );
                OnTextChanged( e );
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the HTML-view markup for later validation or highlighting; an empty or missing
        /// field leaves ValidationMarkup as it was.
        /// </summary>
        public virtual bool ValidationRequestLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            ValidationMarkup = value;
            return true;
        }

        /// <summary>
        /// Trims the posted "word + separator + tag" value; an empty or missing field leaves
        /// WordForSuggestion unset.
        /// </summary>
        public virtual bool WordForSuggestionLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            WordForSuggestion = value.Trim();
            return true;
        }

        /// <summary>
        /// Stores the pasted markup for OnWordPastingCleanup; an empty or missing field leaves
        /// WordCleanupMarkup as it was.
        /// </summary>
        public virtual bool WordPastingCleanupLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection )
        {
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            WordCleanupMarkup = value;
            return true;
        }

        /// <summary>
        /// Each handler pairs a client command name with the CallbackArgument value that
        /// RaiseCallbackEvent switches on, plus the progress message shown while it runs. A new
        /// entry needs a matching case in RaiseCallbackEvent, or its callback returns an empty
        /// response.
        /// </summary>
        internal List<CallbackHandler> GetAsyncEvents()
        {
            List<CallbackHandler> handlers = new List<CallbackHandler>();
            handlers.Add( new CallbackHandler( "inserttable", "TableDesignerRequest", TableDesignerLoadingMessage ) );
            handlers.Add( new CallbackHandler( "cellsdesigner", "CellsDesignerRequest", CellsDesignerLoadingMessage ) );
            handlers.Add( new CallbackHandler( "createlink", "HyperlinkRequest", HyperlinkDesignerLoadingMessage ) );
            handlers.Add( new CallbackHandler( "codehilighter", "CodeHighlighterRequest", CodeHilighterLoadingMessage ) );
            handlers.Add( new CallbackHandler( "wordcleanup", "WordPasteCleanupRequest", WordPasteCleanupLoadingMessage ) );
            handlers.Add( new CallbackHandler( "htmlview", "ValidationRequest", HtmlValidationMessage ) );
            handlers.Add( new CallbackHandler( "spell", "SpellCheckerRequest", SpellCheckerLoadingMessage ) );
            handlers.Add( new CallbackHandler( "selecteddictionary", "SelectedDictionary", SpellCheckingMessage ) );
            handlers.Add( new CallbackHandler( "wordsuggestion", "WordSuggestionRequest", WordSuggestionLoadingMessage ) );
            handlers.Add( new CallbackHandler( "codehilighting", "CodeHighlighting", CodeHighlightingMessage ) );
            handlers.Add( new CallbackHandler( "wordpastingcleanup", "WordPastingCleanup", WordPastingCleanupMessage ) );
            handlers.Add( new CallbackHandler( "csslist", "CssClassNamesListRequest", CssStyleMessage ) );
            handlers.Add( new CallbackHandler( "htmlviewhilight", "HtmlViewHighlightRequest", HtmlViewHilightMessage ) );
            handlers.Add( new CallbackHandler( "designview", "DesignViewValidationRequest", HtmlValidationMessage ) );
            // Adding the save handler is the only conditional step, so the client list differs by
            // this one entry when RegisterAsyncPostBackSaveTrigger is false.
            if ( RegisterAsyncPostBackSaveTrigger )
                handlers.Add( new CallbackHandler( "save", "Save", RichTextSavingMessage ) );

            handlers.Add( new CallbackHandler( "multifileuploader", "MultiFileUploaderRequest", MultiFileUploaderLoading ) );
            handlers.Add( new CallbackHandler( "filebrowser", "FileBrowserRequest", FileBrowserLoadingMessage ) );
            handlers.Add( new CallbackHandler( "fileupload", "FileUploadRequest", FileUploadingMessage ) );
            return handlers;
        }

        /// <summary>
        /// The template handlers load an HTML template from the current skin's Templates folder
        /// into the response buffer; OnUnload sends it back.
        /// </summary>
        internal virtual void OnCellsDesignerRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "CellDesigner.html" );
            _webResponseData = GetTemplateData( templatePath );
        }

        /// <summary>
        /// Returns the whole CssClassNamesList, defaults included, as JSON.
        /// </summary>
        internal virtual void OnClassNameListRequest( EventArgs e )
        {
            _webResponseData = ToJsonString<CssClassNameCollection>( CssClassNamesList );
        }

        internal virtual void OnCodeHighlighterRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "CodeHilighter.html" );
            _webResponseData = GetTemplateData( templatePath );
        }

        /// <summary>
        /// Does nothing when no text was posted, leaving the response empty. Otherwise it
        /// highlights the source and wraps it in a "syntaxhighlighter" div, with an optional h2
        /// holding the HTML-encoded language name.
        /// </summary>
        internal virtual void OnCodeHighlighting( EventArgs e )
        {
            if ( CodeHilightText != string.Empty )
            {
                // Text to be highlighted, line numbering, language, highlight title 
                string[] parts = CodeHilightText.Split( new string[] { "$code$hilighter$sep$" }, StringSplitOptions.None );
                // A posted value "int
                // x;$code$hilighter$sep$true$code$hilighter$sep$C#$code$hilighter$sep$false"
                // yields the source "int x;", line numbers on, the language "C#" and no title.
                // bool.Parse accepts only "true" or "false" in any case and throws otherwise.
                string sourceText = parts[ 0 ];
                bool lineNumbers = bool.Parse( parts[ 1 ] );
                string language = parts[ 2 ];
                bool showTitle = bool.Parse( parts[ 3 ] );
                string heading = string.Empty;

                // The highlighter is built with the posted language name and an HtmlParser, with
                // line numbering as requested.
                SyntaxHighlighter highlighter = new SyntaxHighlighter( language, new Sylara.CodeHilighter.Engine.SyntaxHighlighting.HtmlParser(), lineNumbers, sourceText );
                _webResponseData = highlighter.GetParsedSourceCode( EnableSyntaxHighlighterInlineCss );

                // The language is HTML-encoded because it is posted text placed into markup.
                if ( showTitle )
                    heading = string.Format( "<h2>{0}</h2>", HttpUtility.HtmlEncode( language ) );

                string format = @"<div class=""syntaxhighlighter"">
            {0}
            {1}
            <br style=""clear:both"" />
              </div>";
                // Wraps the highlighted code together with the optional heading; the trailing
                // clearing br keeps floated line content inside the div.
                _webResponseData = string.Format( format, heading, _webResponseData );
            }
        }

        /// <summary>
        /// Handlers run first, so the JSON written back reflects any changes they make to the event
        /// args.
        /// </summary>
        internal virtual void OnFileUploaded( UploadedFileEventArgs e )
        {
            if ( FileUploaded != null )
                FileUploaded( this, e );

            // Overwrites whatever the response buffer held before; OnUnload sends it for the
            // upload request.
            _webResponseData = ToJsonString<UploadedFileEventArgs>( e );
        }

        /// <summary>
        /// Replaces every "controlID" placeholder in the template with ClassName before the
        /// template is returned.
        /// </summary>
        internal virtual void OnFileUploadRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "FileUpload.html" );
            _webResponseData = GetTemplateData( templatePath ).Replace( "controlID", ClassName );
        }

        /// <summary>
        /// Repairs the posted HTML-view markup, applies the whitelist, then returns it highlighted
        /// as ASPX source without line numbers; the error log is discarded.
        /// </summary>
        internal virtual void OnHtmlViewHighlightRequest( EventArgs e )
        {
            Pair p = FixMarkup( ValidationMarkup, false );
            string s = p.First.ToString();
            if ( ElementsAllowed.Count > 0 )
                s = StripUnallowedHtml( s );

            _webResponseData = GetASPXSyntaxHighlight( s, false );
        }

        internal virtual void OnHyperlinkRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "Hyperlink.html" );
            _webResponseData = GetTemplateData( templatePath );
        }

        /// <summary>
        /// Handlers run first; only the PostedMultiFile list, not the whole args object, is
        /// serialized back.
        /// </summary>
        internal virtual void OnMultiFilesUploaded( UploadedMultiFileEventArgs e )
        {
            if ( MultiFilesUploaded != null )
                MultiFilesUploaded( this, e );

            _webResponseData = ToJsonString<List<HttpPostedFileItem>>( e.PostedMultiFile );
        }

        internal virtual void OnMultiFileUploaderRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "MultiFileUploader.html" );
            _webResponseData = GetTemplateData( templatePath ).Replace( "controlID", ClassName );
        }

        /// <summary>
        /// Lists the dictionaries as "Text:Value" pairs joined by ";", for example
        /// "English:en-US;French:fr-FR"; with no dictionaries the response is an empty string.
        /// </summary>
        internal virtual void OnSpellCheckerRequest( EventArgs e )
        {
            List<string> pairs = new List<string>();
            foreach ( DictionaryItem dictionary in Dictionaries )
            {
                pairs.Add( string.Format( "{0}:{1}", dictionary.Text, dictionary.Value ) );
            }
            _webResponseData = string.Join( ";", pairs.ToArray() );
        }

        internal virtual void OnTableDesignerRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "TableDesigner.html" );
            _webResponseData = GetTemplateData( templatePath );
        }

        /// <summary>
        /// Responds with three fields joined by "$Html$ErrorLog$Sep$": the repaired and whitelisted
        /// HTML, the highlighted error log, and the notification template. With no errors the
        /// response is "&lt;p&gt;a&lt;/p&gt;$Html$ErrorLog$Sep$$Html$ErrorLog$Sep$".
        /// </summary>
        internal virtual void OnValidationRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "ErrorsLoggedMessage.html" );
            Pair p = FixMarkup( ValidationMarkup, false );
            if ( ElementsAllowed.Count > 0 )
                p.First = StripUnallowedHtml( p.First.ToString() );

            // A null error log, which FixMarkup returns when no pass reported anything, becomes an
            // empty field.
            string err = p.Second != null ? p.Second.ToString() : string.Empty;
            string notification = string.Empty;

            // The notification template is loaded only when there is an error log and
            // ErrorLogNotification is on.
            if ( err != string.Empty && ErrorLogNotification )
                notification = GetTemplateData( templatePath );

            _webResponseData = string.Format( "{0}$Html$ErrorLog$Sep${1}$Html$ErrorLog$Sep${2}", p.First.ToString(), err, notification );
        }

        internal virtual void OnWordPasteCleanupRequest( EventArgs e )
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "WordCleanup.html" );
            _webResponseData = GetTemplateData( templatePath );
        }

        /// <summary>
        /// Passes true so both MSWordParser and the DTD repair run regardless of the
        /// AutoCleanupMSWordMarkup and FixHtml settings.
        /// </summary>
        internal virtual void OnWordPastingCleanup( EventArgs e )
        {
            Pair p = FixMarkup( WordCleanupMarkup, true );
            if ( ElementsAllowed.Count > 0 )
                p.First = StripUnallowedHtml( p.First.ToString() );

            // Two fields joined by "$Html$ErrorLog$Sep$": the cleaned HTML and the error log text.
            _webResponseData = p.First.ToString() + "$Html$ErrorLog$Sep$" + p.Second.ToString();
        }

        /// <summary>
        /// Splits "word$word$suggestion$sep$tag" into the word to check and a trailing tag. The
        /// response is the suggestions joined by ";", then the same separator, then the tag
        /// unchanged, so the reply for "teh" with tag "7" ends in "$word$suggestion$sep$7".
        /// </summary>
        internal virtual void OnWordSuggestionRequest( EventArgs e )
        {
            if ( !string.IsNullOrEmpty( WordForSuggestion ) )
            {
                // RemoveEmptyEntries drops empty pieces, so a value beginning with the separator
                // shifts the word into a different index.
                string[] parts = WordForSuggestion.Split( new string[] { "$word$suggestion$sep$" }, StringSplitOptions.RemoveEmptyEntries );
                _webResponseData = string.Join( ";", GetSpellingSuggetions( parts[ 0 ] ).ToArray() );
                _webResponseData = _webResponseData + "$word$suggestion$sep$" + parts[ 1 ];
            }
        }

        /// <summary>
        /// The handler list is serialized to JSON and added as a script property, so it reaches the
        /// client as an array literal rather than a quoted string.
        /// </summary>
        internal virtual void RegisterAsyncEvents( ref ScriptControlDescriptor descriptor )
        {
            List<CallbackHandler> handlers = GetAsyncEvents();
            string json = ToJsonString<List<CallbackHandler>>( handlers );
            descriptor.AddScriptProperty( "callbacks", json );
        }

        internal virtual void SetAutoPromptMultiFileUploadDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "autoPromptMultiFileUpload", AutoPromptMultiFileUpload );
        }

        internal virtual void SetAutoResolveToAbsolutePathDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "autoResolveToAbsolutePath", AutoResolveToAbsolutePath );
        }

        internal virtual void SetAutoSwitchTextDirectionDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "autoSwitchTextDirection", AutoSwitchTextDirection );
        }

        /// <summary>
        /// Builds a map from client event names to configured handlers and registers only the
        /// non-empty ones, so unset events produce no entries on the client object.
        /// </summary>
        internal virtual void SetClientSideEventsDescriptor( ref ScriptControlDescriptor descriptor )
        {
            Dictionary<string, string> t = new Dictionary<string, string>();
            t.Add( "toolBarItemClick", ClientSideToolBarItemClick );
            t.Add( "tabItemClick", ClientSideTabItemClick );
            t.Add( "toolBarOptionItemClick", ClientSideToolBarOptionsItemClick );
            t.Add( "popupCloseButton", ClientSidePopupCloseButtonClick );
            t.Add( "colorSelect", ClientSideColorSelect );
            t.Add( "fontsizeSelect", ClientSideFontSizeDropDownSelect );
            t.Add( "maxLengthReached", ClientSideMaxLengthReached );
            t.Add( "fontsizeClose", ClientSideFontSizeDropDownClose );
            t.Add( "fontnameSelect", ClientSideFontNameDropDownSelect );
            t.Add( "fontnameClose", ClientSideFontNameDropDownClose );
            t.Add( "formatBlockSelect", ClientSideFormatBlockDropDownSelect );
            t.Add( "formatBlockClose", ClientSideFormatBlockDropDownClose );
            t.Add( "saving", ClientSideSaving );
            t.Add( "saved", ClientSideSaved );

            // Iterates a local dictionary, so the order in which events reach the descriptor
            // follows the dictionary's key enumeration.
            foreach ( string key in t.Keys )
            {
                string value = t[ key ];
                if ( !string.IsNullOrEmpty( value ) )
                    descriptor.AddEvent( key, value );
            }
        }

        internal virtual void SetColorPickerIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "colorPickerId", EmbeddedColorPicker.ClientID );
        }

        /// <summary>
        /// Runs at render time, after CreateChildControls, and ensures CssClass is among the
        /// identifiers again unless an external stylesheet is in use; the identifiers go out as one
        /// comma-joined string.
        /// </summary>
        internal virtual void SetCssClassIdentifiersDescriptor( ref ScriptControlDescriptor descriptor )
        {
            if ( string.IsNullOrEmpty( ExternalStyleSheet ) )
                EnsureDefaultClassIdentifier();

            descriptor.AddProperty( "cssClassIdentifiers", string.Join( ",", CssClassIdentifiers ) );
        }

        /// <summary>
        /// The URL points at the embedded "HttpFiles.data.htm" resource, looked up through the
        /// cached manifest names and turned into a web resource URL.
        /// </summary>
        internal virtual void SetDataFileUrlDescriptor( ref ScriptControlDescriptor descriptor )
        {
            string url = Helper.GetValidWebResourceUrl( this, Helper.GetManifestResourceName( "HttpFiles.data.htm", ManifestResourceNamesCache ) );
            descriptor.AddProperty( "dataFileUrl", url );
        }

        internal virtual void SetDirectionDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "direction", Direction );
        }

        internal virtual void SetDisabledButtonBackColorDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "disabledButtonBackColor", ColorTranslator.ToHtml( DisabledButtonBackColor ) );
        }

        internal virtual void SetDisabledButtonBorderColorDescriptorr( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "disabledButtonBorderColor", ColorTranslator.ToHtml( DisabledButtonBorderColor ) );
        }

        internal virtual void SetDisabledButtonTransparencyDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "disabledButtonTransparency", DisabledButtonTransparency );
        }

        /// <summary>
        /// Omitted entirely when the color is Color.Empty, so the client's own default applies.
        /// </summary>
        internal virtual void SetDisabledToolBarShaderColorDescriptor( ref ScriptControlDescriptor descriptor )
        {
            if ( DisabledToolBarShaderColor != Color.Empty )
                descriptor.AddProperty( "toolBarShadeColor", ColorTranslator.ToHtml( DisabledToolBarShaderColor ) );
        }

        internal virtual void SetDropDownListEffectDurationDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "dropDownListEffectDuration", DropDownListEffectDuration );
        }

        /// <summary>
        /// The client's CSS class list is enabled only when at least one class exists, defaults
        /// from the skin included.
        /// </summary>
        internal virtual void SetEnableCssListDescriptor( ref ScriptControlDescriptor descriptor )
        {
            bool isEnabled = CssClassNamesList.Count > 0;
            descriptor.AddProperty( "cssListEnabled", isEnabled );
        }

        /// <summary>
        /// The spell-check feature is enabled on the client only when at least one dictionary
        /// exists.
        /// </summary>
        internal virtual void SetEnableDictionaryDescriptor( ref ScriptControlDescriptor descriptor )
        {
            bool isEnabled = Dictionaries.Count > 0;
            descriptor.AddProperty( "dictionaryEnabled", isEnabled );
        }

        internal virtual void SetEnableDropDownListEffectsDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "enableDropDownListEffects", EnableDropDownListEffects );
        }

        internal virtual void SetEnableFileBrowserDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "enableFileBrowser", EnableFileBrowser );
        }

        internal virtual void SetEnableFileUploadDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "enableFileUpload", EnableFileUpload );
        }

        internal virtual void SetEnableToolBarFloatDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "enableToolBarFloat", EnableToolBarFloat );
        }

        internal virtual void SetExternalStyleSheetDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "externalStyleSheet", ExternalStyleSheet );
        }

        /// <summary>
        /// Both stylesheet arrays are comma-joined; an unset array produces an empty string.
        /// </summary>
        internal virtual void SetExternalStyleSheetReferencesDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "externalStyleSheetReferences", string.Join( ",", ExternalStyleSheetReferences ) );
        }


        internal virtual void SetExternalStyleSheetsDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "externalStyleSheets", string.Join( ",", ExternalStyleSheets ) );
        }


        /// <summary>
        /// The remove icon comes from the skin's Editor images folder as "cancel.gif" and is turned
        /// into a URL through Helper.GetBackgroundImageUrl.
        /// </summary>
        internal virtual void SetFileRemoveImageUrlDescriptor( ref ScriptControlDescriptor descriptor )
        {
            string a = Helper.GetBackgroundImageUrl( this, string.Format( RootImageSkinFolder, SelectedSkin, "cancel.gif" ) );
            descriptor.AddProperty( "fileRemoveImageUrl", a );
        }

        internal virtual void SetFileUploadingMessageDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "fileUploadingMessage", FileUploadingMessage );
        }

        internal virtual void SetFileUploadMimeFilterDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "fileUploadMimeFilter", FileUploadMimeFilter );
        }

        /// <summary>
        /// Duplicates the caller's non-empty check, so the method is harmless when called directly
        /// with no fonts.
        /// </summary>
        internal virtual void SetFontNamesDescriptor( ref ScriptControlDescriptor descriptor )
        {
            if ( FontNames != null && FontNames.Length > 0 )
                descriptor.AddProperty( "fontNames", FontNames );
        }

        /// <summary>
        /// Builds a literal like {p:"Paragraph",h:"Heading",pre:"Pre formatted"} and adds it as a
        /// script property, so the client receives an object, not a string.
        /// </summary>
        internal virtual void SetFormatBlockLabelDescriptor( ref ScriptControlDescriptor descriptor )
        {
            const string format = "formatBlockLabel";
            string value = "{" +
                string.Format( "p:\"{0}\",h:\"{1}\",pre:\"{2}\"", Paragraph, Heading, Preformatted )
                + "}";

            descriptor.AddScriptProperty( format, value );
        }

        /// <summary>
        /// Needs a server-side form; Page.Form is dereferenced here without a null check.
        /// </summary>
        internal virtual void SetFormElementIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "formElementId", Page.Form.ClientID );
        }

        internal virtual void SetGlobalClassNameDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "className", ClassName );
        }

        /// <summary>
        /// Sent in Unit's string form, for example "200px".
        /// </summary>
        internal virtual void SetHeightDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "height", Height.ToString() );
        }

        internal virtual void SetIconsModeDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "mode", IconsMode );
        }

        internal virtual void SetImagePickerIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "imagePickerId", EmbeddedImagePicker.ClientID );
        }

        /// <summary>
        /// Sent only when a positive limit is set; zero leaves the client without a maxLength
        /// property.
        /// </summary>
        internal virtual void SetMaxLengthDescriptor( ref ScriptControlDescriptor descriptor )
        {
            if ( MaxLength > 0 )
                descriptor.AddProperty( "maxLength", MaxLength );
        }

        internal virtual void SetMultiFileUploaderProgressDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "multiFileUploaderProgress", MultiFileUploaderProgress );
        }

        internal virtual void SetMultiFileUploadMimeFilterDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "multiFileUploadMimeFilter", MultiFileUploadMimeFilter );
        }

        /// <summary>
        /// The client key "fileUploadRequiredMessage" differs from the property name.
        /// </summary>
        internal virtual void SetMultiFileUploadRequiredMessageDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "fileUploadRequiredMessage", MultiFileUploadRequiredMessage );
        }

        internal virtual void SetPostbackAllFormDataDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "postbackAllFormData", PostbackAllFormData );
        }

        internal virtual void SetShaderColorDescriptor( ref ScriptControlDescriptor descriptor )
        {
            if ( ShaderColor != Color.Empty )
                descriptor.AddProperty( "shaderColor", ColorTranslator.ToHtml( ShaderColor ) );
        }

        internal virtual void SetShaderOpacityDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "shaderOpacity", ShaderOpacity );
        }

        internal virtual void SetSuggestionListHeaderTitleDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "suggestionListHeaderTitle", SuggestionListHeaderTitle );
        }

        internal virtual void SetSuggestionListIgnoreLabelDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "ignoreLabel", SuggestionListIgnoreLabel );
        }

        /// <summary>
        /// Sends copies of the tabs rather than the tracked Tabs collection itself, so resolving
        /// icon URLs never changes the stored items or their ViewState. In ImageSprite mode the
        /// copies carry no Icon or Break; Icons mode resolves each icon to a URL or path.
        /// </summary>
        internal virtual void SetTabButtonsDescriptor( ref ScriptControlDescriptor descriptor )
        {
            TabCollection tc = new TabCollection();
            for ( int i = 0; i < Tabs.Count; i++ )
            {
                TabItem tbi = Tabs[ i ];
                switch ( IconsMode )
                {
                    case IconType.ImageSprite:
                        {
                            // Sprite copies keep only layout, command, tooltip, width and enabled
                            // state.
                            tc.Add( new TabItem()
                            {
                                MarginLeft = tbi.MarginLeft,
                                Command = tbi.Command,
                                ToolTip = tbi.ToolTip,
                                Width = tbi.Width,
                                Enabled = tbi.Enabled
                            } );

                        }
                        break;
                    default:
                        {
                            string strIcon = string.Empty;
                            if ( !string.IsNullOrEmpty( tbi.Icon ) )
                            {
                                // Icon resolution order: a custom skin gives a physical path; an
                                // icon found among the embedded resources gives a resource URL
                                // from the skin's Tabs folder; anything else is treated as an
                                // application URL and passed to ResolveUrl.
                                strIcon = string.Format( TabsImageSkinFolder, SelectedSkin, tbi.Icon );
                                // The skin-folder name built just above is used only by the first
                                // two branches; the ResolveUrl branch works from the raw Icon
                                // value.
                                if ( IsCustomSkin )
                                    strIcon = strIcon = Helper.EnsurePhysicalPath( strIcon );
                                else if ( IsEmbeddedResource( tbi.Icon ) )
                                    strIcon = Helper.GetBackgroundImageUrl( this, strIcon );
                                else
                                    strIcon = ResolveUrl( tbi.Icon );
                            }


                            tc.Add( new TabItem()
                            {
                                MarginLeft = tbi.MarginLeft,
                                Command = tbi.Command,
                                ToolTip = tbi.ToolTip,
                                Width = tbi.Width,
                                Enabled = tbi.Enabled,
                                Break = tbi.Break,
                                Icon = strIcon
                            } );

                        }
                        break;
                }
            }

            // Serialized to JSON and added as a script property, so the client receives an array
            // literal.
            descriptor.AddScriptProperty( "tabCollection", ToJsonString<TabCollection>( tc ) );
        }


        /// <summary>
        /// Called only when TabLeftBorderImage is set; the image is always treated as a skin
        /// resource in the Tabs folder, without the custom-skin and ResolveUrl branches used for
        /// tab icons.
        /// </summary>
        internal virtual void SetTabLeftBorderImageDescriptor( ref ScriptControlDescriptor descriptor )
        {
            string lImgUrl = string.Empty;
            if ( !string.IsNullOrEmpty( TabLeftBorderImage ) )
            {
                lImgUrl = string.Format( TabsImageSkinFolder, SelectedSkin, TabLeftBorderImage );
                lImgUrl = Helper.GetBackgroundImageUrl( this, lImgUrl );
            }

            descriptor.AddProperty( "tabLeftBorderImage", lImgUrl );
        }

        /// <summary>
        /// Mirrors each ToolBarSet into new objects for the client, leaving the tracked ToolBars
        /// untouched. Item icons are resolved as for tabs in Icons mode and left out in ImageSprite
        /// mode. Each set's left border and options images are resolved in every mode.
        /// </summary>
        internal virtual void SetToolBarButtonsDescriptor( ref ScriptControlDescriptor descriptor )
        {
            ToolBarCollection tbc = new ToolBarCollection();
            for ( int i = 0; i < ToolBars.Count; i++ )
            {
                ToolBarSet tbs = ToolBars[ i ];
                // newTbs is added to tbc before its image properties are assigned; it is the same
                // object, and serialization happens only after the loop, so those assignments
                // still reach the output.
                ToolBarSet newTbs = new ToolBarSet();
                foreach ( ToolBarItem toolBarItem in tbs.Items )
                {
                    switch ( IconsMode )
                    {
                        case IconType.ImageSprite:
                            {
                                // Sprite items omit Icon and Break but keep GroupName and
                                // ToggleEnabled.
                                newTbs.Items.Add( new ToolBarItem()
                                {
                                    MarginLeft = toolBarItem.MarginLeft,
                                    Name = toolBarItem.Name,
                                    ToolTip = toolBarItem.ToolTip,
                                    Enabled = toolBarItem.Enabled,
                                    GroupName = toolBarItem.GroupName,
                                    ToggleEnabled = toolBarItem.ToggleEnabled
                                } );

                            }
                            break;
                        default:
                            {
                                string strIcon = string.Empty;
                                if ( !string.IsNullOrEmpty( toolBarItem.Icon ) )
                                {
                                    // Same three-way resolution as tab icons, from the ToolBars
                                    // image folder.
                                    strIcon = string.Format( ToolBarsImageSkinFolder, SelectedSkin, toolBarItem.Icon );
                                    if ( IsCustomSkin )
                                        strIcon = Helper.EnsurePhysicalPath( strIcon );
                                    else if ( IsEmbeddedResource( toolBarItem.Icon ) )
                                        strIcon = Helper.GetBackgroundImageUrl( this, strIcon );
                                    else
                                        strIcon = ResolveUrl( toolBarItem.Icon );
                                }


                                newTbs.Items.Add( new ToolBarItem()
                                {
                                    MarginLeft = toolBarItem.MarginLeft,
                                    Name = toolBarItem.Name,
                                    ToolTip = toolBarItem.ToolTip,
                                    Enabled = toolBarItem.Enabled,
                                    Icon = strIcon,
                                    Break = toolBarItem.Break,
                                    GroupName = toolBarItem.GroupName,
                                    ToggleEnabled = toolBarItem.ToggleEnabled
                                } );

                            }
                            break;
                    }
                }
                tbc.Add( newTbs );

                // Both set images are formatted against the ToolBarSet folder first; that name is
                // used only by the custom-skin and embedded-resource branches below.
                string leftImg = string.Format( ToolBarSetImageSkinFolder, SelectedSkin, tbs.LeftBorderImage );
                string optionsImg = string.Format( ToolBarSetImageSkinFolder, SelectedSkin, tbs.OptionsImage );

                // A custom skin gives physical paths, an image name found among the embedded
                // resources gives a resource URL, and anything else goes through ResolveUrl on the
                // raw name.
                if ( IsCustomSkin )
                {
                    leftImg = Helper.EnsurePhysicalPath( leftImg );
                }
                else if ( IsEmbeddedResource( tbs.LeftBorderImage ) )
                {
                    leftImg = Helper.GetBackgroundImageUrl( this, leftImg );
                }
                else
                {
                    leftImg = ResolveUrl( tbs.LeftBorderImage );
                }

                if ( IsCustomSkin )
                {
                    optionsImg = Helper.EnsurePhysicalPath( optionsImg );
                }
                else if ( IsEmbeddedResource( tbs.OptionsImage ) )
                {
                    optionsImg = Helper.GetBackgroundImageUrl( this, optionsImg );
                }
                else
                {
                    optionsImg = ResolveUrl( tbs.OptionsImage );
                }
                newTbs.LeftBorderImage = leftImg;
                newTbs.OptionsImage = optionsImg;
            }

            // The collection is serialized once, after all sets and their images are complete.
            string tbsData = ToJsonString<ToolBarCollection>( tbc );
            descriptor.AddScriptProperty( "toolBarCollection", tbsData );
        }

        internal virtual void SetToolBarContainerIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "toolbarContainerId", ToolBarContainerId );
        }

        /// <summary>
        /// The separator comes from the skin's Editor image folder and is always treated as a
        /// resource, whatever the icon mode.
        /// </summary>
        internal virtual void SetToolBarSeparatorImageDescriptor( ref ScriptControlDescriptor descriptor )
        {
            string a = string.Format( RootImageSkinFolder, SelectedSkin, ToolBarSeparatorImage );
            string b = Helper.GetBackgroundImageUrl( this, a );
            descriptor.AddProperty( "toolBarSeparatorImage", b );
        }

        /// <summary>
        /// The transparent image lives in the skin's Shared images folder; a custom skin rewrites
        /// the resource name to a physical path before the URL is built.
        /// </summary>
        internal virtual void SetTransparentImageUrlDescriptor( ref ScriptControlDescriptor descriptor )
        {
            string a = string.Format( "Daltevo.Resources.Skins.{0}.Images.Shared.transparent.gif", SelectedSkin );
            if ( IsCustomSkin )
                a = Helper.GetPhysicalPathByResourceNamespace( a, this );

            string b = Helper.GetBackgroundImageUrl( this, a );
            descriptor.AddProperty( "transparentImageUrl", b );
        }

        /// <summary>
        /// The client receives the UniqueID, the same prefix the server uses for the "iscallback$"
        /// key and the posted field names.
        /// </summary>
        internal virtual void SetUniqueIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "uniqueId", UniqueID );
        }

        internal virtual void SetUpdatePanelProgressIdDescriptor( ref ScriptControlDescriptor descriptor )
        {
            descriptor.AddProperty( "updatePanelProgressId", EmbeddedUpdatePanelProgress.ClientID );
        }

        /// <summary>
        /// Writes the root list's attributes. The id is rendered only when ID is set, the class is
        /// ClassName, and the width is always inline. Up-level runtime output gets
        /// visibility:hidden, which keeps it invisible until client script changes it.
        /// </summary>
        protected override void AddAttributesToRender( HtmlTextWriter writer )
        {
            if ( this.ID != null )
                writer.AddAttribute( HtmlTextWriterAttribute.Id, this.ClientID );

            if ( ClassName != string.Empty )
                writer.AddAttribute( "class", ClassName );

            if ( !DesignMode && IsBrowserUpLevel )
                writer.AddStyleAttribute( HtmlTextWriterStyle.Visibility, "hidden" );

            writer.AddStyleAttribute( HtmlTextWriterStyle.Width, Width.ToString() );

            string accessKey = this.AccessKey;
            if ( accessKey.Length > 0 )
            {
                writer.AddAttribute( HtmlTextWriterAttribute.Accesskey, accessKey );
            }

            if ( !this.Enabled )
            {
                writer.AddAttribute( HtmlTextWriterAttribute.Disabled, "disabled" );
            }
        }

        /// <summary>
        /// Builds the child tree. On up-level browsers or in the designer, CSS classes load before
        /// toolbar defaults because SetToolBarDefaults drops the csslist button when that list is
        /// empty. Toolbars and tabs must be ready before CreateMarkup reads them, and dictionaries
        /// come last. Down-level browsers get the plain textarea. Both pickers are added in every
        /// case.
        /// </summary>
        protected override void CreateChildControls()
        {
            if ( cs == null && Page != null )
            {
                cs = Page.ClientScript;
            }

            // The base builds its children first; this control's children are appended after them.
            base.CreateChildControls();

            if ( IsBrowserUpLevel || DesignMode )
            {
                // Adds CssClass to the client identifiers (skipped in the designer);
                // SetCssClassIdentifiersDescriptor repeats the check at render time.
                EnsureDefaultClassIdentifier();

                // Each default loader returns at once when its collection already has items, so
                // values set in markup or restored from ViewState are never replaced.
                SetCssClassNamesList();
                SetToolBarDefaults();
                SetTabDefaults();

                // Markup is built before SetDictionaryDefaults; CreateMarkup does not read
                // Dictionaries.
                CreateMarkup();
                SetDictionaryDefaults();
            }
            else
            {
                // Down-level rendering skips all default loading, so on that path the collections
                // remain as set in markup or ViewState.
                DownLevelRender();
            }

            // The pickers are always in the tree, but their `li` wrappers set Visible from
            // IsBrowserUpLevel, so down-level pages render neither.
            CreateImagePicker();
            CreateColorPicker();

            // Switches the page form to multipart so file inputs post their contents. It is
            // skipped in the designer and during callbacks, and it needs a server-side form.
            if ( !IsDesignMode && !IsCallback
                && Page != null && Page.Form != null )
            {
                Page.Form.Enctype = "multipart/form-data";
            }
        }

        protected override string GetLocalizedText( string key )
        {
            return base.GetLocalizedText( key );
        }

        /// <summary>
        /// Builds the client component description. In the designer it returns a bare descriptor
        /// with only the type and ClientID. Otherwise each Set* call adds one group of properties,
        /// events or script literals. The tab left-border image and the font names are added only
        /// when set.
        /// </summary>
        protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors()
        {
            ScriptControlDescriptor descriptor = new ScriptControlDescriptor( "Daltevo.Editor", ClientID );
            // Nothing beyond the type and element ID is sent at design time, since the designer
            // does not run the client script.
            if ( DesignMode )
                return new ScriptDescriptor[] { descriptor };

            SetToolBarButtonsDescriptor( ref descriptor );
            SetToolBarContainerIdDescriptor( ref descriptor );
            SetTabButtonsDescriptor( ref descriptor );
            SetFormatBlockLabelDescriptor( ref descriptor );
            SetGlobalClassNameDescriptor( ref descriptor );
            SetShaderColorDescriptor( ref descriptor );
            SetShaderOpacityDescriptor( ref descriptor );
            SetDisabledToolBarShaderColorDescriptor( ref descriptor );
            SetSuggestionListIgnoreLabelDescriptor( ref descriptor );
            SetSuggestionListHeaderTitleDescriptor( ref descriptor );
            RegisterAsyncEvents( ref descriptor );
            SetClientSideEventsDescriptor( ref descriptor );
            SetEnableCssListDescriptor( ref descriptor );
            SetEnableDictionaryDescriptor( ref descriptor );
            SetEnableToolBarFloatDescriptor( ref descriptor );
            SetUniqueIdDescriptor( ref descriptor );
            SetUpdatePanelProgressIdDescriptor( ref descriptor );
            SetDisabledButtonBackColorDescriptor( ref descriptor );
            SetDisabledButtonTransparencyDescriptor( ref descriptor );
            SetDisabledButtonBorderColorDescriptorr( ref descriptor );
            SetToolBarSeparatorImageDescriptor( ref descriptor );
            // Without a configured image this property is left off the descriptor instead of being
            // sent as an empty string.
            if ( !string.IsNullOrEmpty( TabLeftBorderImage ) )
                SetTabLeftBorderImageDescriptor( ref descriptor );

            SetIconsModeDescriptor( ref descriptor );
            SetImagePickerIdDescriptor( ref descriptor );
            SetColorPickerIdDescriptor( ref descriptor );
            SetFormElementIdDescriptor( ref descriptor );
            SetPostbackAllFormDataDescriptor( ref descriptor );
            SetCssClassIdentifiersDescriptor( ref descriptor );
            SetExternalStyleSheetDescriptor( ref descriptor );
            SetExternalStyleSheetsDescriptor( ref descriptor );
            SetExternalStyleSheetReferencesDescriptor( ref descriptor );
            SetDataFileUrlDescriptor( ref descriptor );
            SetDirectionDescriptor( ref descriptor );
            SetHeightDescriptor( ref descriptor );
            SetTransparentImageUrlDescriptor( ref descriptor );
            SetAutoSwitchTextDirectionDescriptor( ref descriptor );
            SetAutoResolveToAbsolutePathDescriptor( ref descriptor );
            SetMultiFileUploadRequiredMessageDescriptor( ref descriptor );
            SetAutoPromptMultiFileUploadDescriptor( ref descriptor );
            SetMultiFileUploaderProgressDescriptor( ref descriptor );
            SetFileRemoveImageUrlDescriptor( ref descriptor );
            SetFileUploadingMessageDescriptor( ref descriptor );
            SetEnableFileBrowserDescriptor( ref descriptor );
            SetEnableFileUploadDescriptor( ref descriptor );
            SetFileUploadMimeFilterDescriptor( ref descriptor );
            SetMultiFileUploadMimeFilterDescriptor( ref descriptor );
            SetEnableDropDownListEffectsDescriptor( ref descriptor );
            SetDropDownListEffectDurationDescriptor( ref descriptor );
            SetMaxLengthDescriptor( ref descriptor );

            // Fonts are sent only when configured, so the client's built-in list applies
            // otherwise.
            if ( FontNames != null && FontNames.Length > 0 )
                SetFontNamesDescriptor( ref descriptor );

            return new ScriptDescriptor[] { descriptor };
        }

        /// <summary>
        /// Chooses debug or minified builds of four client scripts according to the page's script
        /// manager mode and returns their web resource URLs in load order: startup, modal popup,
        /// editor, effects.
        /// </summary>
        protected override IEnumerable<ScriptReference> GetScriptReferences()
        {
            // Returns null before the ClientScriptManager has been cached.
            if ( cs == null )
                return null;

            // The same flag is passed to GetManifestResourceName so that the debug lookup uses the
            // non-minified resource names.
            bool debug = SM.ScriptMode == ScriptMode.Debug;

            string startupjs = debug
                ? "ClientScripts.startup.js" : "ClientScripts.startup.min.js";
            string modaljs = debug
                ? "ClientScripts.modalpopup.js" : "ClientScripts.modalpopup.min.js";
            string editorjs = debug
                ? "ClientScripts.editor.js" : "ClientScripts.editor.min.js";
            string sprytwinjs = debug
                ? "ClientScripts.spryeffects.js" : "ClientScripts.spryeffects.min.js";

            // Three scripts resolve through typeof(ResourceDummy); the editor script resolves
            // through typeof(Editor).
            ScriptReference startup = new ScriptReference();
            startup.Path = cs.GetWebResourceUrl( typeof( ResourceDummy ),
                Helper.GetManifestResourceName( startupjs, ManifestResourceNamesCache, debug ) );

            ScriptReference modalpopup = new ScriptReference();
            modalpopup.Path = cs.GetWebResourceUrl( typeof( ResourceDummy ),
                Helper.GetManifestResourceName( modaljs, ManifestResourceNamesCache, debug ) );

            ScriptReference editor = new ScriptReference();
            editor.Path = cs.GetWebResourceUrl( typeof( Editor ),
                Helper.GetManifestResourceName( editorjs, ManifestResourceNamesCache, debug ) );

            ScriptReference sprytwineffects = new ScriptReference();
            sprytwineffects.Path = cs.GetWebResourceUrl( typeof( ResourceDummy ), 
                Helper.GetManifestResourceName( sprytwinjs, ManifestResourceNamesCache, debug ) );

            // This order is the order in which the scripts are referenced on the page.
            return new ScriptReference[] { startup, modalpopup, editor, sprytwineffects };
        }

        protected override string GetTemplateData( string templateName )
        {
            return base.GetTemplateData( templateName );
        }

        protected override void InitializeCSSRegistration()
        {
            base.InitializeCSSRegistration();
        }

        /// <summary>
        /// Unpacks the five-slot array written by SaveViewState in the same order: base state,
        /// toolbars, dictionaries, tabs, CSS classes. Going through the properties creates any
        /// missing collection before its slot is loaded. A null state restores nothing.
        /// </summary>
        protected override void LoadViewState( object state )
        {
            if ( state != null )
            {
                // The cast assumes the array shape produced by SaveViewState; changing the slot
                // order in one method requires the same change in the other.
                object[] pair = (object[])state;
                base.LoadViewState( pair[ 0 ] );
                ( (IStateManager)ToolBars ).LoadViewState( pair[ 1 ] );
                ( (IStateManager)Dictionaries ).LoadViewState( pair[ 2 ] );
                ( (IStateManager)Tabs ).LoadViewState( pair[ 3 ] );
                ( (IStateManager)CssClassNamesList ).LoadViewState( pair[ 4 ] );
            }
        }

        /// <summary>
        /// Raises BrowseFilesServerRequest so handlers can fill FileGalleryNode. It then renders an
        /// HTreeView from that node and places it into the skin's FileBrowser template.
        /// </summary>
        protected virtual void OnFileBrowserRequest( EventArgs e )
        {
            if ( BrowseFilesServerRequest != null )
                BrowseFilesServerRequest( this, e );

            if ( FileGalleryNode == null )
                return;

            // The tree gets the ID ClientID + "_treeview" and the classes ClassName plus
            // "htreeview".
            HTreeView t = new HTreeView( this.ClientID + "_treeview", ClassName+" htreeview" );
            // An empty gallery node adds no root, so the tree renders with no nodes.
            if (FileGalleryNode.ChildNodes.Count > 0)
                t.Nodes.Add( FileGalleryNode );
           
            string tData = t.Render();
            string dialog = string.Format( RootTemplateSkinFolder, SelectedSkin, "FileBrowser.html" );
            // "controlID" becomes ClassName, and "#fileExplorer#" is then replaced with the
            // rendered tree.
            _webResponseData = GetTemplateData(dialog).Replace( "controlID", ClassName );
            _webResponseData = _webResponseData.Replace( "#fileExplorer#", tData );
        }

        /// <summary>
        /// Property values from page markup are applied before OnInit, so this check overrides a
        /// declared LTR direction when the current culture reads right-to-left; LTR cultures leave
        /// Direction as declared.
        /// </summary>
        protected override void OnInit( EventArgs e )
        {
            base.OnInit( e );

            if ( !DesignMode )
            {
                CultureInfo ci = CultureInfo.CurrentCulture;
                if ( ci.TextInfo.IsRightToLeft )
                    Direction = Dir.RTL;
            }
        }

        /// <summary>
        /// Request-time processing. Child controls are ensured and the ClientScriptManager cached
        /// first. At runtime the posted text is loaded on ordinary posts, callbacks are dispatched,
        /// and single or multi file uploads are raised. Up-level pages then register the submit
        /// hook.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );
            // Ensures the textarea and hidden fields exist before any posted value is read into
            // them.
            EnsureChildControls();
            cs = Page.ClientScript;

            if ( !DesignMode )
            {
                EnsureScriptManager();

                // Ordinary posts load the text here. Callbacks that need the text
                // (SelectedDictionary and Save) load it themselves inside RaiseCallbackEvent.
                if ( !IsCallback )
                    TextLoadPostData( this.UniqueID + "$editortext", Context.Request.Form );

                // Dispatches on CallbackArgument, and each handler fills the response buffer; a
                // FileBrowserRequest only sets a flag, and its work runs later in OnPreRender.
                if ( IsCallback )
                    RaiseCallbackEvent();

                // A multi-file upload is raised only when files actually arrived with the post.
                if ( IsMultiFileUploading && Context.Request.Files.Count > 0 )
                    RaiseMultiFileUploaded();

                if ( ( IsFileUploading ) && Context.Request.Files.Count > 0 )
                {
                    string data = Context.Request.Form[ "__EVENTARGUMENT" ];
                    // `__EVENTARGUMENT` carries JSON describing the file; its Id is the key used
                    // to fetch the posted file from Request.Files.
                    FileTransmitInfo fi = FromJson<FileTransmitInfo>( data );

                    // If no posted file has that Id, Request.Files returns null and the event args
                    // carry a null file.
                    UploadedFileEventArgs ufileEventArg = new UploadedFileEventArgs( fi.Id, Context.Request.Files[fi.Id] );
                    OnFileUploaded( ufileEventArg );
                }
            }

            // Registered on up-level browsers only, and again inside RegisterOnSubmit it does
            // nothing in the designer.
            if ( IsBrowserUpLevel )
                RegisterOnSubmit();
        }

        protected virtual void OnMaxLengthReached( TextChangedEventArgs e )
        {
            if ( MaxLengthReached != null )
                MaxLengthReached( this, e );
        }

        /// <summary>
        /// Hides the tab strip when there are no tabs, runs any deferred file-browser request, and
        /// registers styles and scripts only for full page renders.
        /// </summary>
        protected override void OnPreRender( EventArgs e )
        {
            base.OnPreRender( e );

            // `_tabList` is null on the down-level path, where CreateMarkup never runs, so the
            // null check is required.
            if ( Tabs.Count == 0 && _tabList != null )
            {
                _tabList.Style[ "display" ] = "none";
                _tabContainer.Style[ "display" ] = "none";
            }

            // Runs here, after page Load handlers, for a FileBrowserRequest callback.
            if ( _enumerateFileGallery )
                OnFileBrowserRequest( new EventArgs() );

            // Callback responses are written in OnUnload, so no styles or scripts are registered
            // for them.
            if ( IsCallback )
                return;

            RenderStylesAndScripts();
        }

        /// <summary>
        /// Handlers run before the args are serialized, so changes they make to the args are what
        /// the client receives.
        /// </summary>
        protected virtual void OnSaveClick( TextSavingEventArgs e )
        {
            if ( SaveClick != null )
                SaveClick( this, e );


            _webResponseData = ToJsonString<TextSavingEventArgs>( e );
        }

        protected virtual void OnSelectedDictionary( EventArgs e )
        {
            if ( SelectedDictionary != null )
                SelectedDictionary( this, e );
        }

        protected virtual void OnTextChanged( TextChangedEventArgs e )
        {
            if ( TextChanged != null )
                TextChanged( this, e );
        }

        /// <summary>
        /// Writes the response buffer as plain text during Unload. Upload requests send the buffer
        /// as is. Callbacks send "argument$callbackdata$clientId$sep$data", for example
        /// "Save$callbackdata$Editor1$sep${…}". Ordinary posts write nothing extra.
        /// </summary>
        protected override void OnUnload( EventArgs e )
        {
            base.OnUnload( e );

            // Upload responses are written even when the buffer is empty, for example when the
            // posted JSON described no files.
            if ( IsMultiFileUploading || IsFileUploading )
            {
                ResponseWrite( _webResponseData, "text/plain" );
                return;
            }

            // A callback with no CallbackArgument writes nothing, matching RaiseCallbackEvent,
            // which also ignores it.
            if ( IsCallback )
            {
                if ( !string.IsNullOrEmpty( CallbackArgument ) )
                {
                    // The argument and ClientID prefix the data so the client can tell which
                    // request and which editor the reply belongs to.
                    ResponseWrite( string.Format( "{0}$callbackdata${1}$sep${2}",
                        CallbackArgument, ClientID, _webResponseData ), "text/plain" );
                }
            }
        }

        /// <summary>
        /// Builds the query string appended when a CSS file is registered. It carries a fixed
        /// ctl=0, the skin number, custom skin name and folder, icon mode, direction, ClassName,
        /// toolbar mode, the debug flag as "True"/"False", and the CSS file.
        /// </summary>
        protected override string QueryStringData( CssFile cssFileToRegister )
        {
            bool dbgState = SM.ScriptMode == ScriptMode.Debug;
            StringBuilder s = new StringBuilder(10);
            s.AppendFormat( @"&ctl={0}", 0 );
            // Enum values are sent as integers, so reordering Skin, IconType, Dir or ToolBarType
            // members changes these numbers.
            s.AppendFormat( @"&s={0}", (int)Skin );
            s.AppendFormat( @"&cs={0}", CustomSkin );
            s.AppendFormat( @"&csf={0}", CustomSkinFolder );
            s.AppendFormat( @"&im={0}", (int)IconsMode );
            s.AppendFormat( @"&dir={0}", (int)Direction );
            s.AppendFormat( @"&cc={0}", ClassName );
            s.AppendFormat( @"&tbm={0}", (int)ToolBarMode );
            s.AppendFormat( @"&fcss={0}", dbgState );
            s.AppendFormat( @"&cssfile={0}", cssFileToRegister );
            return s.ToString();
        }

        protected override void RegisterEmbededCss()
        {
            base.RegisterEmbededCss();
        }

        protected override void RegisterExternalStyleSheetReferences()
        {
            base.RegisterExternalStyleSheetReferences();
        }

        protected override void RenderStylesAndScripts()
        {
            base.RenderStylesAndScripts();
        }

        /// <summary>
        /// Clears every collection, including items that were not defaults, empties the defaults
        /// map so SetTabDefaults can add its keys again, and rebuilds the children, which reloads
        /// skin defaults because the collections are now empty.
        /// </summary>
        protected override void ResetCollectionsAndStyles()
        {
            ToolBars.Clear();
            _defaultItems.Clear();
            Tabs.Clear();
            CssClassNamesList.Clear();
            Dictionaries.Clear();
            // RecreateChildControls runs CreateChildControls again, so the default loaders see
            // empty collections and refill them for the current IconsMode and ToolBarMode.
            RecreateChildControls();
        }

        /// <summary>
        /// Removes ViewState values that still equal the skin defaults recorded in `_defaultItems`,
        /// then returns the five-slot array LoadViewState expects. Collections never created are
        /// saved as null slots.
        /// </summary>
        protected override object SaveViewState()
        {
            object viewState;
            // Compared as strings: a TabLeftBorderImage still equal to the skin's file name is
            // dropped, while one the page changed stays in ViewState.
            foreach ( KeyValuePair<string, string> kv in _defaultItems )
            {
                viewState = ViewState[ kv.Key ];
                if ( viewState != null && kv.Value.Equals( viewState.ToString() ) )
                    ViewState.Remove( kv.Key );
            }

            // Slot order is base, toolbars, dictionaries, tabs, CSS classes; it must match
            // LoadViewState.
            return new object[]
                 {
                     base.SaveViewState(),
                    ( _toolBars != null ? ( (IStateManager)_toolBars ).SaveViewState() : null ),
                    ( _dictionaries != null ? ( (IStateManager)_dictionaries ).SaveViewState() : null ),
                    ( _tabs != null ? ( (IStateManager)_tabs ).SaveViewState() : null ),
                    ( _cssClassNamesList != null ? ( (IStateManager)_cssClassNamesList ).SaveViewState() : null )
                 };

        }

        /// <summary>
        /// Starts tracking on the collections that already exist; collections created later start
        /// tracking in their getters.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();

            if ( _toolBars != null )
                ( (IStateManager)_toolBars ).TrackViewState();

            if ( _dictionaries != null )
                ( (IStateManager)_dictionaries ).TrackViewState();

            if ( _tabs != null )
                ( (IStateManager)_tabs ).TrackViewState();

            if ( _cssClassNamesList != null )
                ( (IStateManager)_cssClassNamesList ).TrackViewState();
        }

        protected override string TransformCssImageUrls( string css, bool useDesigntimeResourceUrl )
        {
            return base.TransformCssImageUrls( css, useDesigntimeResourceUrl );
        }

        /// <summary>
        /// Wraps the color picker in a hidden `li` and copies the editor's skin, custom skin and
        /// folder onto the picker only where its own values are still defaults. Its own CSS
        /// registration is turned off whenever an external stylesheet is set on either control.
        /// </summary>
        void CreateColorPicker()
        {
            HtmlGenericControl li = new HtmlGenericControl( "li" );
            li.Style[ "display" ] = "none";
            // Visible false removes the `li` and the picker from the output on down-level
            // browsers; display:none only hides it on up-level ones.
            li.Visible = IsBrowserUpLevel;

            EmbeddedColorPicker.ID = "colorpicker";
            EmbeddedColorPicker.UpdatePanelProgressId = EmbeddedUpdatePanelProgress.ClientID;
            EmbeddedColorPicker.ManuallyInitialize = true;
            // Classic, "None" and an empty folder act as the picker's "not set" values, so
            // settings the page gave the picker take precedence over the editor's.
            if ( Skin != SkinNames.Classic && EmbeddedColorPicker.Skin == SkinNames.Classic )
                EmbeddedColorPicker.Skin = Skin;

            if ( !string.IsNullOrEmpty( CustomSkinFolder ) && string.IsNullOrEmpty( EmbeddedColorPicker.CustomSkinFolder ) )
                EmbeddedColorPicker.CustomSkinFolder = CustomSkinFolder;

            if ( CustomSkin != "None" && EmbeddedColorPicker.CustomSkin == "None" )
                EmbeddedColorPicker.CustomSkin = CustomSkin;

            // Only true is copied; a picker set to true keeps it even when the editor's value is
            // false.
            if ( PostbackAllFormData )
                EmbeddedColorPicker.PostbackAllFormData = PostbackAllFormData;

            // An external stylesheet on either control turns off the picker's own CSS
            // registration.
            if ( !string.IsNullOrEmpty( ExternalStyleSheet )
                || !string.IsNullOrEmpty( EmbeddedColorPicker.ExternalStyleSheet ) )
            {
                EmbeddedColorPicker.RegisterCSS = false;
            }

            Controls.Add( li );
            li.Controls.Add( EmbeddedColorPicker );
        }

        /// <summary>
        /// Adds two hidden divs to the design area: "noneditablehtml", the colorized HTML view, and
        /// "warningslog". Both take full width and scroll on overflow, and CreateMarkup adds them
        /// only outside the designer.
        /// </summary>
        void CreateDivContainers( Control container )
        {
            HtmlGenericControl d1 = new HtmlGenericControl( "div" );
            d1.ID = "noneditablehtml";
            d1.Style[ "display" ] = "none";
            d1.Attributes.Add( "class", ClassName + "-htmlviewcolorhilight" );
            d1.Style[ "width" ] = "100%";
            d1.Style[ "margin" ] = "0px";
            d1.Style[ "padding" ] = "0px";
            d1.Style[ "overflow" ] = "auto";
            container.Controls.Add( d1 );

            HtmlGenericControl d2 = new HtmlGenericControl( "div" );
            d2.ID = "warningslog";
            d2.Style[ "display" ] = "none";
            d2.Attributes.Add( "class", ClassName + "-warningslog" );
            d2.Style[ "width" ] = "100%";
            d2.Style[ "overflow" ] = "auto";
            container.Controls.Add( d2 );
        }

        /// <summary>
        /// Same inheritance rules as CreateColorPicker; here the picker is added to the tree before
        /// its ID and settings are assigned.
        /// </summary>
        void CreateImagePicker()
        {
            HtmlGenericControl li = new HtmlGenericControl( "li" );
            li.Style[ "display" ] = "none";
            li.Visible = IsBrowserUpLevel;
            Controls.Add( li );
            li.Controls.Add( EmbeddedImagePicker );

            EmbeddedImagePicker.ID = "imagepicker";
            EmbeddedImagePicker.UpdatePanelProgressId = EmbeddedUpdatePanelProgress.ClientID;
            EmbeddedImagePicker.ManuallyInitialize = true;
            if ( Skin != SkinNames.Classic && EmbeddedImagePicker.Skin == SkinNames.Classic )
                EmbeddedImagePicker.Skin = Skin;

            if ( !string.IsNullOrEmpty( CustomSkinFolder ) && string.IsNullOrEmpty( EmbeddedImagePicker.CustomSkinFolder ) )
                EmbeddedImagePicker.CustomSkinFolder = CustomSkinFolder;

            if ( CustomSkin != "None" && EmbeddedImagePicker.CustomSkin == "None" )
                EmbeddedImagePicker.CustomSkin = CustomSkin;

            if ( PostbackAllFormData )
                EmbeddedImagePicker.PostbackAllFormData = PostbackAllFormData;

            if ( !string.IsNullOrEmpty( ExternalStyleSheet ) || !string.IsNullOrEmpty( EmbeddedImagePicker.ExternalStyleSheet ) )
                EmbeddedImagePicker.RegisterCSS = false;
        }

        /// <summary>
        /// Adds the hidden textarea and three hidden fields to the design area. The textarea's and
        /// the fields' UniqueIDs end in "$editortext", "$ignorewords" and
        /// "$displayspellingcompletemessage", which are the keys TextLoadPostData and
        /// RaiseCallbackEvent read.
        /// </summary>
        void CreateInputFields( Control container )
        {
            // The up-level textarea replaces any instance from an earlier build and stays hidden;
            // both this path and DownLevelRender use the ID "editortext", so the posted key is the
            // same on both.
            _textBoxHtmlContainer = new TextBoxNoEncode();
            _textBoxHtmlContainer.ID = "editortext";
            // With ViewState off, the content is restored only from the posted form value.
            _textBoxHtmlContainer.EnableViewState = EnableViewStateOnRichText;
            _textBoxHtmlContainer.TextMode = TextBoxMode.MultiLine;
            _textBoxHtmlContainer.CssClass = ClassName + "-htmlview";
            _textBoxHtmlContainer.Style[ "display" ] = "none";
            container.Controls.Add( _textBoxHtmlContainer );

            HiddenField ignorewords = new HiddenField();
            ignorewords.ID = "ignorewords";
            container.Controls.Add( ignorewords );

            HiddenField displayspellingcompletemessage = new HiddenField();
            displayspellingcompletemessage.ID = "displayspellingcompletemessage";
            container.Controls.Add( displayspellingcompletemessage );

            HiddenField clientSideEvents = new HiddenField();
            clientSideEvents.ID = "properties";
            clientSideEvents.Value = string.Empty;
            container.Controls.Add( clientSideEvents );
        }

        /// <summary>
        /// Lays out the up-level editor. Toolbar set `li` elements go straight into the root list,
        /// or into a separate toolbar `ul` when floating or an external container is used. A
        /// design-area `li` follows, then the tab `li`. The floating `div` exists only with
        /// EnableToolBarFloat. Design-time icon previews are drawn only in Icons mode.
        /// </summary>
        void CreateMarkup()
        {
            HtmlGenericControl ul = null;
            HtmlGenericControl div = null;

            // Decides, together with EnableToolBarFloat, whether toolbar sets get their own `ul`.
            bool useExternalToolBarContainer = !string.IsNullOrEmpty( ToolBarContainerId );

            // The floating wrapper starts hidden and undisplayed at the top left, fixed-positioned
            // except on IE6 and below, where it uses absolute positioning.
            if ( EnableToolBarFloat )
            {
                div = new HtmlGenericControl( "div" );
                div.ID = "floatingToolBar";
                div.Attributes.Add( "class", ClassName + "-floatingtoolbar" );
                div.Style[ "visibility" ] = "hidden";
                div.Style[ "display" ] = "none";
                if ( !IsIE6AndBelow )
                    div.Style[ "position" ] = "fixed";
                else
                    div.Style[ "position" ] = "absolute";

                div.Style[ "z-index" ] = "0";
                div.Style[ "left" ] = "0px";
                div.Style[ "top" ] = "0px";
                div.Style[ "padding-bottom" ] = "5px";
                div.Style[ "padding-top" ] = "0px";
                div.Style[ "margin" ] = "0px";
            }


            // Either option creates the separate toolbar `ul`; only floating puts that `ul` inside
            // the floating div.
            if ( EnableToolBarFloat || useExternalToolBarContainer )
            {
                ul = new HtmlGenericControl( "ul" );
                ul.ID = "toolbar";
                ul.Style[ "list-style-type" ] = "none";
                // An external-container toolbar starts hidden.
                if ( useExternalToolBarContainer )
                    ul.Style[ "visibility" ] = "hidden";

                ul.Style[ "margin" ] = "0px";
                ul.Style[ "padding" ] = "0px";
                ul.Style[ "float" ] = "left";
                if ( EnableToolBarFloat )
                    div.Controls.Add( ul );
            }

            // Each set becomes an `li` whose ID is its index and whose class is ClassName plus "-"
            // and the index, for example "…editor-0" for the first set.
            if ( ToolBars.Count > 0 )
            {
                for ( int i = 0; i < ToolBars.Count; i++ )
                {
                    ToolBarSet tbs = ToolBars[ i ];
                    HtmlGenericControl liSeq = new HtmlGenericControl( "li" );
                    liSeq.ID = i.ToString();
                    liSeq.Attributes.Add( "class", string.Format( "{0}-{1}", ClassName, i ) );
                    liSeq.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";
                    // `ul` is non-null exactly when one of the two options is set, which is the
                    // same condition that created it above.
                    if ( EnableToolBarFloat || useExternalToolBarContainer )
                        ul.Controls.Add( liSeq );
                    else
                        Controls.Add( liSeq );

                    // Only the designer draws toolbar images on the server; at runtime the client
                    // builds buttons from the toolBarCollection descriptor.
                    if ( DesignMode && IconsMode == IconType.Icons )
                    {
                        HtmlGenericControl iconCon = new HtmlGenericControl( "div" );
                        iconCon.Style[ "float" ] = "left";
                        liSeq.Controls.Add( iconCon );

                        string leftBorderImage = string.Empty;
                        if ( !string.IsNullOrEmpty( tbs.LeftBorderImage ) )
                        {
                            // Custom skins and names found among the embedded resources go through
                            // CreatePath; other names are mapped to physical files through the
                            // designer host.
                            if ( IsCustomSkin || IsEmbeddedResource( tbs.LeftBorderImage ) )
                                leftBorderImage = CreatePath( string.Format( ToolBarSetImageSkinFolder, SelectedSkin, tbs.LeftBorderImage ) );
                            else
                                leftBorderImage = Helper.MapPath( Host, tbs.LeftBorderImage, PathType.Physical );
                        }

                        string tbsOptionsImage = string.Empty;
                        if ( !string.IsNullOrEmpty( tbs.OptionsImage ) )
                        {
                            tbsOptionsImage = string.Format( ToolBarSetImageSkinFolder, SelectedSkin, tbs.OptionsImage );
                            if ( IsCustomSkin || IsEmbeddedResource( tbs.OptionsImage ) )
                                tbsOptionsImage = CreatePath( string.Format( ToolBarSetImageSkinFolder, SelectedSkin, tbs.OptionsImage ) );
                            else
                                tbsOptionsImage = Helper.MapPath( Host, tbs.OptionsImage, PathType.Physical );
                        }

                        CreateToolBarIcons( leftBorderImage, tbsOptionsImage, tbs, iconCon );
                    }
                }
            }

            // The close button sits on the opposite side from the toolbar sets, and its tooltip is
            // FloatingToolBarCloseTooltip.
            if ( EnableToolBarFloat )
            {
                HtmlGenericControl liClose = new HtmlGenericControl( "li" );
                liClose.Style[ "float" ] = Direction == Dir.LTR ? "right" : "left";

                HtmlAnchor spClose = new HtmlAnchor();
                spClose.ID = "floatingToolBarCloseButton";
                spClose.Attributes.Add( "title", FloatingToolBarCloseTooltip );
                spClose.Attributes.Add( "class", "tristateclosebutton16x48" );
                spClose.Style[ "float" ] = "right";
                spClose.HRef = "javascript:void(0);";
                liClose.Controls.Add( spClose );
                ul.Controls.Add( liClose );
            }

            // The design area is added to the root list after any directly placed toolbar sets,
            // and it holds the progress control, the input fields and, at runtime, the two view
            // divs.
            HtmlGenericControl liDesignArea = new HtmlGenericControl( "li" );
            liDesignArea.ID = "designarea";
            liDesignArea.Attributes.Add( "class", ClassName + "-designarea" );
            liDesignArea.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";
            Controls.Add( liDesignArea );
            CreateUpdatePanelProgress( liDesignArea );
            CreateInputFields( liDesignArea );
            if ( !DesignMode )
                CreateDivContainers( liDesignArea );

            // With floating enabled the div, which already contains the `ul`, is added; otherwise
            // an external-container `ul` is added directly.
            if ( EnableToolBarFloat )
                liDesignArea.Controls.Add( div );
            else if ( useExternalToolBarContainer )
                liDesignArea.Controls.Add( ul );

            // A full-size frame div stands in for the editing surface in the designer.
            if ( DesignMode )
            {
                HtmlGenericControl frame = new HtmlGenericControl( "div" );
                frame.ID = "frame";
                frame.Attributes.Add( "class", ClassName + "-frame" );
                frame.Style[ "width" ] = "100%";
                frame.Style[ "height" ] = "100%";
                liDesignArea.Controls.Add( frame );
            }

            //tab container
            _tabList = new HtmlGenericControl( "li" );
            _tabList.ID = "tabs";
            _tabList.Attributes.Add( "class", ClassName + "-tab" );
            Controls.Add( _tabList );

            // The inner tab div takes TabContainerWidth only when that width was set, which
            // SetTabDefaults does from the skin XML.
            _tabContainer = new HtmlGenericControl( "div" );
            _tabContainer.Attributes.Add( "class", ClassName + "-tabcontainer" );
            if ( TabContainerWidth != Unit.Empty )
                _tabContainer.Style[ "width" ] = TabContainerWidth.ToString();

            _tabContainer.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";
            _tabList.Controls.Add( _tabContainer );
            // Tab images are drawn on the server only in the designer with Icons mode; at runtime
            // the client builds them from the tabCollection descriptor.
            if ( DesignMode && IconsMode == IconType.Icons )
            {
                _tabList.Style[ "width" ] = "100%";

                if ( !string.IsNullOrEmpty( TabLeftBorderImage ) )
                {
                    string tabLeftEdgeImage = CreatePath( string.Format( TabsImageSkinFolder, SelectedSkin, TabLeftBorderImage ) );
                    HtmlGenericControl tabLeftEdge = new HtmlGenericControl( "b" );
                    tabLeftEdge.Attributes.Add( "class", ClassName + "-tableftedge" );
                    tabLeftEdge.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", tabLeftEdgeImage );
                    tabLeftEdge.Style[ "background-repeat" ] = "no-repeat";
                    tabLeftEdge.Style[ "background-position" ] = "left center";
                    tabLeftEdge.Style[ "border-style" ] = "none";
                    tabLeftEdge.InnerHtml = "&nbsp;";
                    if ( IconsMode == IconType.Icons )
                        tabLeftEdge.Style[ "float" ] = "left";
                    else
                        tabLeftEdge.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";

                    _tabContainer.Controls.Add( tabLeftEdge );
                }

                foreach ( TabItem ti in Tabs )
                {
                    CreateTabIcons( ti, _tabContainer );
                }
            }
        }

        /// <summary>
        /// Turns a row of Dictionary.defaults.xml into an item marked as a default. The "Selected"
        /// text is converted with Convert.ToBoolean, so the XML must hold a value that method
        /// accepts.
        /// </summary>
        DictionaryItem CreateNewDictionaryItemWidthDefaults( DataRow dr )
        {
            return new DictionaryItem()
            {
                Text = Helper.GetStringProperty( "Text", dr ),
                Value = Helper.GetStringProperty( "Value", dr ),
                Selected = Convert.ToBoolean( Helper.GetStringProperty( "Selected", dr ) ),
                Defaults = true
            };
        }
        /// <summary>
        /// In Icons mode a set takes its left border and options images from the XML row, keeping
        /// the set's own values when the columns are empty; in ImageSprite mode these columns are
        /// ignored.
        /// </summary>
        ToolBarSet CreateNewToolBarSetWithDefaults( DataRow dr )
        {
            ToolBarSet tbs = new ToolBarSet();
            if ( IconsMode == IconType.Icons )
            {
                string leftBorderImage = Helper.GetStringProperty( "LeftBorderImage", dr );
                string optionsImage = Helper.GetStringProperty( "ToolBarOptionsImage", dr );
                if ( leftBorderImage != string.Empty )
                    tbs.LeftBorderImage = leftBorderImage;

                if ( optionsImage != string.Empty )
                    tbs.OptionsImage = optionsImage;
            }
            tbs.Defaults = true;
            return tbs;
        }

        /// <summary>
        /// Builds a default toolbar button from an XML row; a MarginLeft that fails to parse
        /// becomes 0.
        /// </summary>
        ToolBarItem CreateNewToolBarWithDefaults( DataRow dr )
        {
            ToolBarItem tb = new ToolBarItem();
            int ml = 0;
            int.TryParse( Helper.GetStringProperty( "MarginLeft", dr ), out ml );
            tb.MarginLeft = ml;
            tb.Name = Helper.GetStringProperty( "Command", dr );
            // The tooltip is the localized text keyed by the command name, so the command "bold"
            // looks up "bold".
            tb.ToolTip = GetLocalizedText( tb.Name );
            tb.Enabled = Helper.GetBooleanProperty( "Enabled", dr );
            tb.GroupName = Helper.GetStringProperty( "GroupName", dr );
            tb.ToggleEnabled = Helper.GetBooleanProperty( "ToggleEnabled", dr );
            // Break and Icon are read only in Icons mode, and an empty Icon column keeps the
            // item's own value.
            if ( IconsMode == IconType.Icons )
            {
                tb.Break = Helper.GetBooleanProperty( "Break", dr );
                string icon = Helper.GetStringProperty( "Icon", dr );
                if ( icon != string.Empty )
                    tb.Icon = icon;
            }

            tb.Defaults = true;
            return tb;
        }

        /// <summary>
        /// Turns a skin resource name into a usable image path for design-time previews.
        /// Helper.GetBackgroundImageUrl resolves it first; with a custom skin the result is then
        /// mapped to a relative path through the designer host and its first two characters are
        /// dropped. Empty input, or an empty intermediate result, gives an empty string.
        /// </summary>
        string CreatePath( string path )
        {
            if ( string.IsNullOrEmpty( path ) )
                return string.Empty;

            path = Helper.GetBackgroundImageUrl( this, path );
            if ( string.IsNullOrEmpty( path ) )
                return string.Empty;

            if ( IsCustomSkin )
            {
                path = Helper.MapPath( Host, path, PathType.Relative );
                if ( !string.IsNullOrEmpty( path ) )
                    return path.Substring( 2 );
            }

            return path;
        }

        /// <summary>
        /// Design-time preview of one tab: an anchor with the icon as a centered background, width
        /// taken from the tab's Unit value in pixels (a width of 24px renders as "24px"), followed
        /// by a separator when Break is set.
        /// </summary>
        void CreateTabIcons( TabItem ti, HtmlGenericControl container )
        {
            //tab icons
            string lTabIcon = string.Empty;
            // Custom skins and names found among the embedded resources resolve through the Tabs
            // skin folder; any other icon is mapped to a physical file through the designer host.
            if ( IsCustomSkin || IsEmbeddedResource( ti.Icon ) )
                lTabIcon = CreatePath( string.Format( TabsImageSkinFolder, SelectedSkin, ti.Icon ) );
            else
                lTabIcon = Helper.MapPath( Host, ti.Icon, PathType.Physical );

            HtmlGenericControl tabIconAnchor = new HtmlGenericControl( "a" );
            tabIconAnchor.Attributes.Add( "href", "#" );
            tabIconAnchor.Attributes.Add( "class", ClassName + "-tabbutton" );
            tabIconAnchor.Style[ "text-decoration" ] = "none";
            tabIconAnchor.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", lTabIcon );
            tabIconAnchor.Style[ "background-repeat" ] = "no-repeat";
            tabIconAnchor.Style[ "background-position" ] = "center center";
            tabIconAnchor.Style[ "border-style" ] = "none";
            tabIconAnchor.Style[ "width" ] = ti.Width.Value.ToString() + "px";
            if ( IconsMode == IconType.Icons )
                tabIconAnchor.Style[ "float" ] = "left";
            else
                tabIconAnchor.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";

            tabIconAnchor.InnerHtml = "&nbsp;";
            container.Controls.Add( tabIconAnchor );
            // The separator uses ToolBarSeparatorImage from the root Editor image folder and a
            // fixed 2px width.
            if ( ti.Break )
            {
                string lSeparatorImage = CreatePath( string.Format( RootImageSkinFolder, SelectedSkin, ToolBarSeparatorImage ) );
                HtmlGenericControl tabSpearator = new HtmlGenericControl( "b" );
                tabSpearator.Attributes.Add( "class", ClassName + "-tabbuttonseparator" );
                tabSpearator.Style[ "width" ] = "2px";
                tabSpearator.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", lSeparatorImage );
                tabSpearator.Style[ "background-repeat" ] = "no-repeat";
                tabSpearator.Style[ "background-position" ] = "center center";
                tabSpearator.Style[ "border-style" ] = "none";
                if ( IconsMode == IconType.Icons )
                    tabSpearator.Style[ "float" ] = "left";
                else
                    tabSpearator.Style[ "float" ] = Direction == Dir.LTR ? "left" : "right";

                container.Controls.Add( tabSpearator );
            }
        }

        /// <summary>
        /// Design-time preview of one toolbar set: an optional left-edge image, one anchor per
        /// button with an optional separator after it, and an options link when the set has an
        /// OptionsName.
        /// </summary>
        void CreateToolBarIcons( string leftBorderImage, string optionsImage, ToolBarSet tbs, HtmlGenericControl container )
        {
            if ( !string.IsNullOrEmpty( leftBorderImage ) )
            {
                HtmlGenericControl leftEdge = new HtmlGenericControl( "b" );
                leftEdge.Attributes.Add( "class", ClassName + "-toolbarsetleftedge" );
                leftEdge.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", leftBorderImage );
                leftEdge.Style[ "background-repeat" ] = "no-repeat";
                leftEdge.Style[ "background-position" ] = "left center";
                leftEdge.Style[ "border-style" ] = "none";
                container.Controls.Add( leftEdge );
            }

            for ( int i = 0; i < tbs.Items.Count; i++ )
            {
                ToolBarItem toolBar = tbs.Items[ i ];

                //toolBar button icons
                string lButtonIcon = string.Empty;
                // Same resolution rule as tab icons, from the ToolBars skin folder.
                if ( IsCustomSkin || IsEmbeddedResource( toolBar.Icon ) )
                    lButtonIcon = CreatePath( string.Format( ToolBarsImageSkinFolder, SelectedSkin, toolBar.Icon ) );
                else
                    lButtonIcon = Helper.MapPath( Host, toolBar.Icon, PathType.Physical );

                HtmlGenericControl tBarButtonAnchor = new HtmlGenericControl( "a" );
                tBarButtonAnchor.Attributes.Add( "href", "#" );
                tBarButtonAnchor.Attributes.Add( "class", ClassName + "-toolbarbutton" );
                tBarButtonAnchor.Style[ "text-decoration" ] = "none";
                tBarButtonAnchor.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", lButtonIcon );
                tBarButtonAnchor.Style[ "background-repeat" ] = "no-repeat";
                tBarButtonAnchor.Style[ "background-position" ] = "center center";
                tBarButtonAnchor.Style[ "border-style" ] = "none";
                tBarButtonAnchor.InnerHtml = "&nbsp;";
                container.Controls.Add( tBarButtonAnchor );

                // Here the separator image is looked up in the ToolBarSet skin folder, and it is
                // drawn even when no image resolves, with an empty url().
                if ( toolBar.Break )
                {
                    string lSeparatorImage = string.Empty;
                    if ( !string.IsNullOrEmpty( ToolBarSeparatorImage ) )
                    {
                        if ( IsCustomSkin || IsEmbeddedResource( ToolBarSeparatorImage ) )
                            lSeparatorImage = CreatePath( string.Format( ToolBarSetImageSkinFolder, SelectedSkin, ToolBarSeparatorImage ) );
                        else
                            lSeparatorImage = Helper.MapPath( Host, ToolBarSeparatorImage, PathType.Physical );
                    }

                    HtmlGenericControl toolBarButtonSeparator = new HtmlGenericControl( "b" );
                    toolBarButtonSeparator.Attributes.Add( "class", ClassName + "-toolbarbuttonseparator" );
                    toolBarButtonSeparator.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", lSeparatorImage );
                    toolBarButtonSeparator.Style[ "background-repeat" ] = "no-repeat";
                    toolBarButtonSeparator.Style[ "background-position" ] = "center center";
                    toolBarButtonSeparator.Style[ "border-style" ] = "none";
                    toolBarButtonSeparator.InnerHtml = "&nbsp;";
                    toolBarButtonSeparator.Style[ "float" ] = "left";
                    container.Controls.Add( toolBarButtonSeparator );
                }
            }

            // The options link is drawn only when OptionsName is set, even if an options image was
            // resolved.
            if ( !string.IsNullOrEmpty( tbs.OptionsName ) )
            {
                HtmlGenericControl toolBarSetOptions = new HtmlGenericControl( "a" );
                toolBarSetOptions.Attributes.Add( "class", ClassName + "-toolbarsetoptions" );
                toolBarSetOptions.Style[ "background-image" ] = string.Format( "url( \"{0}\" )", optionsImage );
                toolBarSetOptions.Style[ "background-repeat" ] = "no-repeat";
                toolBarSetOptions.Style[ "background-position" ] = "right center";
                toolBarSetOptions.Style[ "border-style" ] = "none";
                toolBarSetOptions.InnerHtml = "&nbsp;";
                toolBarSetOptions.Style[ "float" ] = "left";
                container.Controls.Add( toolBarSetOptions );
            }
        }

        /// <summary>
        /// Configures the embedded progress control as "updatepanelprogress" with update-panel
        /// event attachment and its design view turned off, inherits skin settings as the pickers
        /// do, and places it in the design area. Both pickers receive its ClientID as their
        /// progress control ID.
        /// </summary>
        void CreateUpdatePanelProgress( HtmlGenericControl container )
        {
            EmbeddedUpdatePanelProgress.ID = "updatepanelprogress";
            EmbeddedUpdatePanelProgress.AttachToUpdatePanelEventHandlers = false;
            EmbeddedUpdatePanelProgress.EnableDesignView = false;

            if ( Skin != SkinNames.Classic && EmbeddedUpdatePanelProgress.Skin == SkinNames.Classic )
                EmbeddedUpdatePanelProgress.Skin = Skin;

            if ( !string.IsNullOrEmpty( CustomSkinFolder ) && string.IsNullOrEmpty( EmbeddedUpdatePanelProgress.CustomSkinFolder ) )
                EmbeddedUpdatePanelProgress.CustomSkinFolder = CustomSkinFolder;

            if ( CustomSkin != "None" && EmbeddedUpdatePanelProgress.CustomSkin == "None" )
                EmbeddedUpdatePanelProgress.CustomSkin = CustomSkin;

            if ( !string.IsNullOrEmpty( ExternalStyleSheet ) || !string.IsNullOrEmpty( EmbeddedUpdatePanelProgress.ExternalStyleSheet ) )
                EmbeddedUpdatePanelProgress.RegisterCSS = false;

            container.Controls.Add( EmbeddedUpdatePanelProgress );
        }

        /// <summary>
        /// Appends CssClass to the identifier list if it is missing, for example turning an empty
        /// list into ["Daltevo_Editor"]; repeated calls add nothing more. It does nothing in the
        /// designer.
        /// </summary>
        void EnsureDefaultClassIdentifier()
        {
            if ( DesignMode )
                return;

            // Copies the array into a list because arrays cannot grow; the property setter then
            // stores a new array.
            List<string> l = new List<string>( CssClassIdentifiers );
            if ( !l.Contains( CssClass ) )
                l.Add( CssClass );

            CssClassIdentifiers = l.ToArray();
        }

        /// <summary>
        /// Highlights markup with the "ASPX" language and HtmlParser and wraps the output in the
        /// same "syntaxhighlighter" div used for code snippets.
        /// </summary>
        string GetASPXSyntaxHighlight( string source, bool enableLineNumbering )
        {
            SyntaxHighlighter s = new SyntaxHighlighter( "ASPX", new Sylara.CodeHilighter.Engine.SyntaxHighlighting.HtmlParser(),
                enableLineNumbering, source );

            const string f = @"<div class=""syntaxhighlighter"">
            {0}
            <br style=""clear:both"" />
            </div>";
            return string.Format( f, s.GetParsedSourceCode() );
        }

        /// <summary>
        /// Builds a NetSpellDictionary with an empty completion message and asks it for suggestions
        /// from the currently selected dictionary's stream.
        /// </summary>
        List<string> GetSpellingSuggetions( string word )
        {
            NetSpellDictionary nsd = new NetSpellDictionary( string.Empty, ClientID, ClassName );
            return nsd.GetSuggestions( GetDictionaryFile(), word );
        }

        /// <summary>
        /// A name counts as embedded when Helper.GetManifestResourceName finds a manifest name for
        /// it in the cached list; null or empty names return false and fall through to the URL or
        /// physical-path branches.
        /// </summary>
        bool IsEmbeddedResource( string resourceName )
        {
            if ( !string.IsNullOrEmpty( resourceName ) )
            {
                string key = Helper.GetManifestResourceName( resourceName, ManifestResourceNamesCache );
                return !string.IsNullOrEmpty( key );
            }

            return false;
        }

        /// <summary>
        /// Subscribed in SpellCheck before the check starts; the spell checker's result becomes the
        /// callback response.
        /// </summary>
        void nsd_SpellCheckComplete( object sender, SpellCheckCompleteEventArgs e )
        {
            _webResponseData = e.Result;
        }

        /// <summary>
        /// Dispatches an async callback by exact, case-sensitive CallbackArgument. Each case first
        /// loads only the posted fields it needs (keys are UniqueID + "$" + field ID) and then runs
        /// its handler. Unknown or empty arguments do nothing, which leaves the response empty.
        /// </summary>
        void RaiseCallbackEvent()
        {
            if ( string.IsNullOrEmpty( CallbackArgument ) )
                return;

            switch ( CallbackArgument )
            {
                case "TableDesignerRequest":
                    OnTableDesignerRequest( EventArgs.Empty );
                    break;

                case "CellsDesignerRequest":
                    OnCellsDesignerRequest( EventArgs.Empty );
                    break;

                case "HyperlinkRequest":
                    OnHyperlinkRequest( EventArgs.Empty );
                    break;

                case "CodeHighlighterRequest":
                    OnCodeHighlighterRequest( EventArgs.Empty );
                    break;

                case "WordPasteCleanupRequest":
                    OnWordPasteCleanupRequest( EventArgs.Empty );
                    break;

                case "SpellCheckerRequest":
                    OnSpellCheckerRequest( EventArgs.Empty );
                    break;

                // Order matters: the text must be current before SpellCheck reads it, and the
                // dictionary, message flag and ignored words must be loaded before the check uses
                // them.
                case "SelectedDictionary":
                    TextLoadPostData( this.UniqueID + "$editortext", Context.Request.Form );
                    // Passing true means a changed dictionary is selected without raising
                    // SelectedDictionary on this path.
                    SelectedDictionaryLoadPostData( this.UniqueID + "$dictionaryselection", Context.Request.Form, true );
                    DisplaySpellingCompleteMessageLoadPostData( this.UniqueID + "$displayspellingcompletemessage", Context.Request.Form );
                    IgnoredWordsLoadPostData( this.UniqueID + "$ignorewords", Context.Request.Form );
                    SpellCheck();
                    break;

                case "WordSuggestionRequest":
                    // Passing false lets a changed dictionary selection raise SelectedDictionary
                    // before suggestions are computed from it.
                    SelectedDictionaryLoadPostData( this.UniqueID + "$dictionaryselection", Context.Request.Form, false );
                    WordForSuggestionLoadPostData( this.UniqueID + "$wordforsuggestion", Context.Request.Form );
                    OnWordSuggestionRequest( EventArgs.Empty );
                    break;

                // Loads the packed code-highlighting value and then highlights it; an empty post
                // leaves the response empty.
                case "CodeHighlighting":
                    CodeHilighterLoadPostData( this.UniqueID + "$codehilighting", Context.Request.Form );
                    OnCodeHighlighting( EventArgs.Empty );
                    break;

                // Both validation arguments share one handler; only the client command that sends
                // them differs.
                case "ValidationRequest":
                case "DesignViewValidationRequest":
                    ValidationRequestLoadPostData( this.UniqueID + "$htmlview", Context.Request.Form );
                    OnValidationRequest( EventArgs.Empty );
                    break;

                // Uses the same "htmlview" field as validation but returns highlighted markup
                // instead of the three-field result.
                case "HtmlViewHighlightRequest":
                    ValidationRequestLoadPostData( this.UniqueID + "$htmlview", Context.Request.Form );
                    OnHtmlViewHighlightRequest( EventArgs.Empty );
                    break;

                // Loads the pasted markup from the "wordcleanup" field before cleaning it.
                case "WordPastingCleanup":
                    WordPastingCleanupLoadPostData( this.UniqueID + "$wordcleanup", Context.Request.Form );
                    OnWordPastingCleanup( EventArgs.Empty );
                    break;

                case "CssClassNamesListRequest":
                    OnClassNameListRequest( EventArgs.Empty );
                    break;

                // The text is loaded and cleaned first, so SaveClick handlers receive the decoded,
                // repaired and whitelisted HTML.
                case "Save":
                    TextLoadPostData( this.UniqueID + "$editortext", Context.Request.Form );
                    TextSavingEventArgs ea = new TextSavingEventArgs( Text );
                    OnSaveClick( ea );
                    break;

                case "MultiFileUploaderRequest":
                    OnMultiFileUploaderRequest( new EventArgs() );
                    break;

                // Only sets the flag; OnPreRender does the work after page Load handlers have run.
                case "FileBrowserRequest":
                    _enumerateFileGallery = true;
                    break;

                case "FileUploadRequest":
                    OnFileUploadRequest( new EventArgs() );
                    break;
            }
        }

        /// <summary>
        /// Parses `__EVENTARGUMENT` as a JSON list of file descriptions, pairs each Id with the
        /// posted file of the same key and its client path, and raises MultiFilesUploaded once for
        /// the whole batch. A null or empty list raises nothing and leaves the response empty.
        /// </summary>
        void RaiseMultiFileUploaded()
        {
            string data = Context.Request.Form[ "__EVENTARGUMENT" ];
            List<FileTransmitInfo> l = FromJson<List<FileTransmitInfo>>( data );
            if ( l != null && l.Count > 0 )
            {
                UploadedMultiFileEventArgs ufileEventArg = new UploadedMultiFileEventArgs();
                HttpPostedFileItem fItem = null;
                foreach ( FileTransmitInfo fi in l )
                {
                    // An Id with no matching posted file yields an item whose file is null.
                    fItem = new HttpPostedFileItem( fi.Id, fi.ClientSidePath, Context.Request.Files[fi.Id] );
                    ufileEventArg.PostedMultiFile.Add( fItem );
                }
                OnMultiFilesUploaded( ufileEventArg );
            }
        }

        /// <summary>
        /// Registers an on-submit statement, keyed by ClientID so every editor on the page gets its
        /// own, that finds the client component and calls its _prepareForPostback before the form
        /// posts. With ID "Editor1" and ClientID "ctl00_Main_Editor1" the script starts "var
        /// Editor1 = $find('ctl00_Main_Editor1');".
        /// </summary>
        void RegisterOnSubmit()
        {
            if ( DesignMode )
                return;

            Type t = typeof( Editor );
            string k = ClientID;
            string s = string.Format( @"var {0} = $find('{1}');
            if ({0}!=null)
                {0}._prepareForPostback();", ID, ClientID );

            ScriptManager.RegisterOnSubmitStatement( Page, t, k, s );
        }

        /// <summary>
        /// Clears the Selected flag on every dictionary so that at most one ends up selected.
        /// </summary>
        void ResetDictionarySelection()
        {
            foreach ( DictionaryItem d in Dictionaries )
            {
                if ( d.Selected )
                    d.Selected = false;
            }
        }

        /// <summary>
        /// Selects the first dictionary whose Value matches ignoring case. If none matches, none
        /// stays selected until SelectedDictionaryFile is read again and selects the first item.
        /// </summary>
        void SelectDictionaryByValue( string value )
        {
            ResetDictionarySelection();
            foreach ( DictionaryItem d in Dictionaries )
            {
                if ( d.Value.Equals( value, StringComparison.OrdinalIgnoreCase ) )
                {
                    d.Selected = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Compares the posted dictionary value with the current selection and switches when they
        /// differ. It raises SelectedDictionary only when the flag is false, and it returns true
        /// only for a change.
        /// </summary>
        bool SelectedDictionaryLoadPostData( string postDataKey,
            System.Collections.Specialized.NameValueCollection postCollection,
            bool isSuggestionRequest )
        {
            // Reading SelectedDictionaryFile can itself mark the first dictionary as selected
            // before anything is compared.
            DictionaryItem di = SelectedDictionaryFile;
            string sdv = di == null ? string.Empty : di.Value;
            string value = postCollection[ postDataKey ];
            if ( string.IsNullOrEmpty( value ) )
                return false;

            // The comparison is ordinal while SelectDictionaryByValue ignores case, so a current
            // "en-US" and a posted "en-us" count as a change that re-selects the same item and,
            // with the flag false, raises the event.
            if ( !sdv.Equals( value, StringComparison.Ordinal ) )
            {
                SelectDictionaryByValue( value );
                if ( !isSuggestionRequest )
                    OnSelectedDictionary( EventArgs.Empty );

                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads default CSS class entries from the skin's Preconfig.cssclassnameslist.xml only
        /// when the list is empty. When no dataset is returned the list stays empty, and
        /// SetToolBarDefaults then drops or disables the csslist button.
        /// </summary>
        void SetCssClassNamesList()
        {
            if ( CssClassNamesList.Count > 0 )
                return;

            string path = string.Format( RootSkinFolder, SelectedSkin, "Preconfig.cssclassnameslist.xml" );
            using ( DataSet ds = GetTemplateFromResource( path ) )
            {
                if ( ds == null )
                    return;

                CssClassName item;
                // Each row of the first table becomes one CssClassName marked as a default.
                foreach ( DataRow dr in ds.Tables[ 0 ].Rows )
                {
                    item = new CssClassName();
                    item.ClassName = Helper.GetStringProperty( "ClassName", dr );
                    item.ToolTip = Helper.GetStringProperty( "ToolTip", dr );
                    item.Value = Helper.GetStringProperty( "Value", dr );
                    item.Defaults = true;
                    CssClassNamesList.Add( item );
                }
            }
        }

        /// <summary>
        /// Loads default dictionaries from the embedded Dictionary.defaults.xml (not from the skin)
        /// only when none are configured; rows of the first table become items.
        /// </summary>
        void SetDictionaryDefaults()
        {
            if ( Dictionaries.Count > 0 )
                return;

            using ( DataSet ds = new DataSet() )
            {
                ds.ReadXml( typeof( Editor ).Assembly
                    .GetManifestResourceStream(
                        Helper.GetManifestResourceName( "Dictionary.defaults.xml", ManifestResourceNamesCache ) ) );

                if ( ds.Tables.Count > 0 )
                {
                    foreach ( DataRow dr in ds.Tables[ 0 ].Rows )
                    {
                        Dictionaries.Add( CreateNewDictionaryItemWidthDefaults( dr ) );
                    }
                }
            }
        }

        /// <summary>
        /// Loads default tabs from the basic or advanced skin XML when no tabs exist. The first row
        /// of table 0 holds the container width and, in Icons mode, the left border image. Table 1
        /// holds one row per tab.
        /// </summary>
        void SetTabDefaults()
        {
            if ( Tabs.Count > 0 )
                return;

            string path = ToolBarMode == ToolBarType.Basic
                ? string.Format( RootSkinFolder, SelectedSkin, "Preconfig.tabsdefaultsbasic.xml" )
                : string.Format( RootSkinFolder, SelectedSkin, "Preconfig.tabsdefaultsadvanced.xml" );

            using ( DataSet ds = GetTemplateFromResource( path ) )
            {
                if ( ds == null )
                    return;

                // TabCollection width
                DataRow p = ds.Tables[ 0 ].Rows[ 0 ];
                // An empty width leaves TabContainerWidth unset, so CreateMarkup writes no inline
                // width.
                string w = Helper.GetStringProperty( "Width", p );
                if ( !string.IsNullOrEmpty( w ) )
                    TabContainerWidth = Unit.Parse( w );

                TabItem ti;
                int i;
                string s;
                // A tab's MarginLeft that fails to parse becomes 0, and its tooltip is the
                // localized text keyed by its command.
                foreach ( DataRow dr in ds.Tables[ 1 ].Rows )
                {
                    ti = new TabItem();
                    i = 0;
                    int.TryParse( Helper.GetStringProperty( "MarginLeft", dr ), out i );
                    ti.MarginLeft = i;
                    ti.Command = Helper.GetStringProperty( "Command", dr );
                    ti.ToolTip = GetLocalizedText( ti.Command );
                    ti.Width = Unit.Parse( Helper.GetStringProperty( "Width", dr ) );
                    ti.Enabled = Helper.GetBooleanProperty( "Enabled", dr );
                    // Break and Icon are read only in Icons mode, matching
                    // SetTabButtonsDescriptor, which sends neither in sprite mode.
                    if ( IconsMode == IconType.Icons )
                    {
                        ti.Break = Helper.GetBooleanProperty( "Break", dr );
                        s = Helper.GetStringProperty( "Icon", dr );
                        if ( s != string.Empty )
                            ti.Icon = s;
                    }

                    ti.Defaults = true;
                    Tabs.Add( ti );
                }

                if ( IconsMode == IconType.Icons )
                {
                    s = Helper.GetStringProperty( "LeftBorderImage", p );
                    if ( s != string.Empty )
                    {
                        // Recorded as a default so SaveViewState can drop it while unchanged; this
                        // also replaces any TabLeftBorderImage set in markup whenever default tabs
                        // are loaded.
                        _defaultItems.Add( "TabLeftBorderImage", s );
                        TabLeftBorderImage = s;
                    }
                }
            }
        }

        /// <summary>
        /// Loads default toolbar sets and buttons from the basic or advanced skin XML when no
        /// toolbars exist. The skin's width and height apply only where the control's are still
        /// empty. Buttons for save or csslist are disabled or dropped when those features are off.
        /// </summary>
        void SetToolBarDefaults()
        {
            if ( ToolBars.Count > 0 )
                return;

            string path = ToolBarMode == ToolBarType.Basic ?
                string.Format( RootSkinFolder, SelectedSkin, "Preconfig.toolBardefaultsbasic.xml" ) :
                string.Format( RootSkinFolder, SelectedSkin, "Preconfig.toolBardefaultsadvanced.xml" );

            using ( DataSet ds = GetTemplateFromResource( path ) )
            {
                if ( ds == null )
                    return;


                // Table 0 row 0 carries the editor's default width and height, read from lowercase
                // "width" and "height" columns.
                DataRow p = ds.Tables[ 0 ].Rows[ 0 ];
                string w = Helper.GetStringProperty( "width", p );
                string h = Helper.GetStringProperty( "height", p );
                if ( !string.IsNullOrEmpty( w ) && Width == Unit.Empty )
                    Width = Unit.Parse( w );

                if ( !string.IsNullOrEmpty( h ) && Height == Unit.Empty )
                    Height = Unit.Parse( h );

                // Tables 2 and 3 are the toolbar sets and their buttons, joined on their "id"
                // columns so GetChildRows returns each set's buttons in document order.
                DataColumn parentColumn = ds.Tables[ 2 ].Columns[ "id" ];
                DataColumn childColumn = ds.Tables[ 3 ].Columns[ "id" ];
                DataRelation relation = new DataRelation( "ToolBarSetKey1", parentColumn, childColumn );
                ds.Relations.Add( relation );

                DataRow[] childRows;
                ToolBarSet tbs;
                ToolBarItem tb;
                bool addToList;
                foreach ( DataRow dr in ds.Tables[ 2 ].Rows )
                {
                    childRows = dr.GetChildRows( "ToolBarSetKey1" );
                    tbs = CreateNewToolBarSetWithDefaults( dr );

                    foreach ( DataRow tbdr in childRows )
                    {
                        tb = CreateNewToolBarWithDefaults( tbdr );
                        addToList = true;
                        // The save button counts as off when EnableSaveButton is false, and
                        // csslist when there are no CSS classes; command names are compared
                        // ignoring case.
                        if ( ( ( tb.Name.Equals( "save", StringComparison.OrdinalIgnoreCase ) )
                            && !EnableSaveButton )
                            || ( ( tb.Name.Equals( "csslist", StringComparison.OrdinalIgnoreCase ) )
                            && CssClassNamesList.Count == 0 ) )
                        {
                            // Sprite mode keeps the button but disables it, while Icons mode drops
                            // it from the set.
                            if ( IconsMode == IconType.ImageSprite )
                                tb.Enabled = false;
                            else
                                addToList = false;
                        }
                        if ( addToList )
                            tbs.Items.Add( tb );

                    }
                    // Every set is added, even one left with no buttons after filtering.
                    tbs.Defaults = true;
                    ToolBars.Add( tbs );
                }
            }
        }

        /// <summary>
        /// Runs a spell check of the current Text against the selected dictionary.
        /// NetSpellDictionary reports through SpellCheckComplete, whose handler stores the result
        /// as the callback response. The completion template is loaded only when
        /// DisplaySpellingCompleteMessage is still true.
        /// </summary>
        void SpellCheck()
        {
            string templatePath = string.Format( RootTemplateSkinFolder, SelectedSkin, "SpellCheckerCompleteMessage.html" );
            string completeMessage = string.Empty;

            if ( DisplaySpellingCompleteMessage )
                completeMessage = GetTemplateData( templatePath );

            NetSpellDictionary nsd = new NetSpellDictionary( completeMessage, ClientID, ClassName );
            nsd.IgnoredWords = IgnoredWords;
            // The handler must be attached before SpellCheck is called, otherwise the result would
            // never reach the response buffer.
            nsd.SpellCheckComplete += new SpellCheckCompleteEventHandler( nsd_SpellCheckComplete );
            nsd.SpellCheck( GetDictionaryFile(), Text );
        }

        /// <summary>
        /// Used only to measure content length for MaxLength; the stripped text itself is not
        /// stored.
        /// </summary>
        string StripMarkup( string html )
        {
            HtmlStripper p = new HtmlStripper( StripMode.TagOnly );
            html = p.Parse( html.ToCharArray() );
            return html;
        }

        /// <summary>
        /// Applies ElementsAllowed with HtmlStripMode; every caller checks that the list is
        /// non-empty before calling.
        /// </summary>
        string StripUnallowedHtml( string html )
        {
            HtmlStripper p = new HtmlStripper( ElementsAllowed, HtmlStripMode );
            html = p.Parse( html.ToCharArray() );
            return html;
        }
    }
}
