namespace Daltevo
{
    /// <summary>
    /// The built-in skins. The member name is the skin's folder under Daltevo.Resources.Skins, and
    /// the number goes into the stylesheet query string as "s".
    /// </summary>
    public enum SkinNames
    {
        Classic
    }

    /// <summary>
    /// What HtmlStripper removes. PreserveInclusion and VisibleContent are the same two modes
    /// under the names the tests use.
    /// </summary>
    public enum StripMode
    {
        TagAndContent,
        TagOnly,
        PreserveInclusion = TagAndContent,
        VisibleContent = TagOnly
    }

    public enum AttributePosition
    {
        Begin,
        End
    }

    public enum CharacterLocation
    {
        InnerHTML,
        OuterHTML
    }

    public enum TagType
    {
        opening,
        closing
    }

    public enum ToolBarType
    {
        Advanced,
        Basic
    }

    public enum IconType
    {
        Icons,
        ImageSprite
    }

    /// <summary>
    /// Text direction of the editor.
    /// </summary>
    public enum Dir
    {
        LTR,
        RTL
    }

    public enum ButtonDirection
    {
        Left,
        Right
    }

    /// <summary>
    /// Written to the CSS "float" property by name; NotSet writes nothing.
    /// </summary>
    public enum CssFloatStyle
    {
        NotSet,
        None,
        Left,
        Right
    }

    public enum Position
    {
        Static,
        ModalPopup
    }

    public enum MediaType
    {
        Images
    }

    public enum MediaItemOverflow
    {
        AllowDrag
    }

    /// <summary>
    /// The DOM event on the target control that opens a picker; sent to the client by name.
    /// </summary>
    public enum ClientEventType
    {
        click
    }

    /// <summary>
    /// Written to the CSS "display" property by name.
    /// </summary>
    public enum DisplayMode
    {
        Inline
    }

    /// <summary>
    /// The "ctl" code of a control in the stylesheet query string. The other controls write
    /// their codes as numbers: Editor 0, ImagePicker 1, ColorPicker 3, MediaFrame 4, SlidePane 5.
    /// </summary>
    public enum ControlType
    {
        UpdatePanelProgress = 2
    }

    /// <summary>
    /// Physical is the absolute file-system path under another name; Relative keeps the
    /// app-relative URL.
    /// </summary>
    public enum PathType
    {
        Absolute,
        Relative,
        Physical = Absolute
    }

    public enum IISVersion
    {
        IIS6,
        IIS7
    }

    /// <summary>
    /// Unknown is the default, left when no known browser name is in the user agent.
    /// </summary>
    public enum BrowserIdentifier
    {
        Unknown,
        InternetExplorer,
        Firefox,
        Opera,
        Chrome,
        Safari,
        AppleWebKit
    }

    /// <summary>
    /// Where the version number stands in the user agent string.
    /// </summary>
    public enum VersionLocation
    {
        MiddleSlash,
        MiddleSpaceAndColon,
        EndSlash,
        Unknown
    }

    /// <summary>
    /// The DTD HtmlDtdParser validates against. The HTML4 names are the same three schemas under
    /// the names the tests use.
    /// </summary>
    public enum DtdSchema
    {
        XhtmlStrict,
        XhtmlTransitional,
        XhtmlFrameset,
        HTML4Strict = XhtmlStrict,
        HTML4Loose = XhtmlTransitional,
        HTML4Frameset = XhtmlFrameset
    }

    /// <summary>
    /// Which stylesheet a "cssfile" query string asks for; sent by name and read back with
    /// Enum.Parse.
    /// </summary>
    public enum CssFile
    {
        Auto,
        Shared,
        TreeView
    }

    /// <summary>
    /// The stylesheet chosen in FormCss. The names equal the dialog's list entries, which are
    /// read back with Enum.Parse.
    /// </summary>
    public enum CssSelection
    {
        HtmlEditor,
        ImagePicker,
        MediaFrame,
        ColorPicker,
        UpdatePanelProgress,
        SlidePane,
        ToolBar
    }

    /// <summary>
    /// The client-side transition functions. Effects are serialised with the member name, so each
    /// name must equal the function's name in the effects script.
    /// </summary>
    public enum TransitionName
    {
        linearTransition,
        sinusoidalTransition,
        squareTransition,
        fifthTransition,
        circleTransition
    }

    /// <summary>
    /// Sent to the client as a number ("runMode").
    /// </summary>
    public enum EffectRunMode
    {
        UseDefault
    }

    /// <summary>
    /// The DOM event on the target control that starts the effects; sent by name, NotSet sends
    /// null.
    /// </summary>
    public enum SpecialEffectActivation
    {
        NotSet,
        click
    }
}
