/*
 * Maps a base CSS class name to named style entries and produces stylesheet text for several
 * controls. Each StyleUtility instance holds one base class name; most properties return a new
 * StyleItem that pairs a fixed key with that base joined to a suffix by a hyphen, and a few return
 * the base alone. The static Get*Styles methods share one sequence: host a new control in a
 * throwaway Page and HtmlForm, initialize the page, and apply skin and formatting options read
 * from a NameValueCollection. They then ask the control for the stylesheet picked by the "cssfile"
 * value, dispose the page, and trim whitespace unless formatting was requested.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

#endregion

namespace Daltevo
{
    /// <summary>
    /// Holds no state but the base class name, so one instance serves every property lookup for
    /// that base, and each getter builds a fresh StyleItem on every call rather than caching one.
    /// </summary>
    internal class StyleUtility
    {
        #region Private Fields

        /// <summary>
        /// Each two-element array keeps the StyleItem key at index 0 and the class suffix at index
        /// 1; the matching property passes index 0 through unchanged and formats index 1 after the
        /// base class name with f1.
        /// </summary>
        static string[] activeButtonStyleValue = new string[] { "ActiveButtonStyle", "activebutton" };
        /// <summary>
        /// The suffix contains a space, so formatting yields two tokens: base "ed" gives
        /// "ed-htmlelementlabels blockquote", and only the first token carries the base prefix.
        /// </summary>
        static string[] blockQuoteDesignViewStyleValue = new string[] { "BlockQuoteDesignViewStyle", "htmlelementlabels blockquote" };
        /// <summary>
        /// Plain-string fields hold only a key; the properties that use them hand back the base
        /// class name itself with no suffix.
        /// </summary>
        static string colorPickerValue = "ColorPicker";
        static string[] designAreaValue = new string[] { "DesignArea", "designarea" };
        static string[] divDesignViewStyleValue = new string[] { "DivDesignViewStyle", "htmlelementlabels div" };
        static string[] dropDownClassNameListHoverStyleValue = new string[] { "DropDownClassNameListHoverStyle", "dropdownclassnamelist-hover" };
        static string[] dropDownClassNameListStyleValue = new string[] { "DropDownClassNameListStyle", "dropdownclassnamelist" };
        static string[] dropDownFontnameHoverStyleValue = new string[] { "DropDownFontnameHoverStyle", "dropdownfontname-hover" };
        static string[] dropDownFontnameStyleValue = new string[] { "DropDownFontnameStyle", "dropdownfontname" };
        static string[] dropDownFontsizeHoverStyleValue = new string[] { "DropDownFontsizeHoverStyle", "dropdownfontsize-hover" };
        static string[] dropDownFontsizeStyleValue = new string[] { "DropDownFontsizeStyle", "dropdownfontsize" };
        static string[] dropDownFormatblockHoverStyleValue = new string[] { "DropDownFormatblockHoverStyle", "dropdownformatblock-hover" };
        static string[] dropDownFormatblockStyleValue = new string[] { "DropDownFormatblockStyle", "dropdownformatblock" };
        static string[] dropDownHeaderStyleValue = new string[] { "DropDownHeaderStyle", "dropdownheaderstyle" };
        static string[] dropDownSpellCheckerActiveStyleValue = new string[] { "DropDownSpellCheckerActiveStyle", "dropdownspellcheckeractive" };
        static string[] dropDownSpellCheckerHoverStyleValue = new string[] { "DropDownSpellCheckerHoverStyle", "dropdownspellchecker-hover" };
        static string[] dropDownSpellCheckerStyleValue = new string[] { "DropDownSpellCheckerStyle", "dropdownspellchecker" };
        static string[] dropDownSpellSuggestionHoverStyleValue = new string[] { "DropDownSpellSuggestionHoverStyle", "dropdownspellsuggestion-hover" };
        static string[] dropDownSpellSuggestionMenuItemHoverStyleValue = new string[] { "DropDownSpellSuggestionMenuItemHoverStyle", "dropdownspellsuggestion-menu-hover" };
        static string[] dropDownSpellSuggestionMenuItemStyleValue = new string[] { "DropDownSpellSuggestionMenuItemStyle", "dropdownspellsuggestion-menu" };
        static string[] dropDownSpellSuggestionMenuStyleValue = new string[] { "DropDownSpellSuggestionMenuStyle", "dropdownspellsuggestion" };
        static string[] dropDownStyleValue = new string[] { "DropDownStyle", "dropdownstyle" };
        static string editorValue = "Editor";
        /// <summary>
        /// Joins base and suffix with a hyphen; used by every array-backed property, e.g. "ed" and
        /// "designarea" become "ed-designarea".
        /// </summary>
        static string f1 = "{0}-{1}";
        /// <summary>
        /// Joins two values with a space, so the result reads as two separate class tokens; used
        /// only by TabItemStyle and ToolBarItemStyle with the literal "b".
        /// </summary>
        static string f2 = "{0} {1}";
        static string[] firstButtonStyleValue = new string[] { "FirstButtonStyle", "firstbutton" };
        /// <summary>
        /// The suffix keeps its mixed case, so base "ed" yields "ed-floatingToolBar", not an
        /// all-lowercase name.
        /// </summary>
        static string[] floatingToolBarStyleValue = new string[] { "FloatingToolBarStyle", "floatingToolBar" };
        static string[] htmlElementHilightStyleValue = new string[] { "HtmlElementHilightStyle", "htmlelementhilightstyle" };
        static string[] htmlViewColorHilightStyleValue = new string[] { "HtmlViewColorHilightStyle", "htmlviewcolorhilight" };
        static string[] htmlViewStyleValue = new string[] { "HtmlViewStyle", "htmlview" };
        static string[] iFrameBodyStyleValue = new string[] { "IFrameBodyStyle", "iframebodystyle" };
        static string[] iFrameHtmlStyleValue = new string[] { "IFrameHtmlStyle", "iframehtmlstyle" };
        static string imagePickerValue = "ImagePicker";
        static string[] lastButtonStyleValue = new string[] { "LastButtonStyle", "lastbutton" };
        static string[] listItemDesignViewStyleValue = new string[] { "ListItemDesignViewStyle", "htmlelementlabels li" };
        static string[] mediaFrameBodyStyleValue = new string[] { "MediaFrameBodyStyle", "mediaframebody" };
        static string[] mediaFrameCloseButtonStyleValue = new string[] { "MediaFrameCloseButtonStyle", "mediaframeclosebutton" };
        static string[] mediaFrameHeaderCaptionStyleValue = new string[] { "MediaFrameHeaderCaptionStyle", "mediaframeheadercaption" };
        static string[] mediaFrameHeaderStyleValue = new string[] { "MediaFrameHeaderStyle", "mediaframeheader" };
        static string[] mediaFrameStyleValue = new string[] { "MediaFrameStyle", "mediaframe" };
        static string mediaFrameValue = "MediaFrame";
        static string[] nextButtonStyleValue = new string[] { "NextButtonStyle", "nextbutton" };
        /// <summary>
        /// The suffix carries ":hover", which string.Format appends unchanged, giving
        /// "ed-pagerbutton:hover".
        /// </summary>
        static string[] pagerButtonHoverStyleValue = new string[] { "PagerButtonHoverStyle", "pagerbutton:hover" };
        static string[] pagerButtonStyleValue = new string[] { "PagerButtonStyle", "pagerbutton" };
        static string[] paragraphDesignViewStyleValue = new string[] { "ParagraphDesignViewStyle", "htmlelementlabels p" };
        static string[] pauseButtonStyleValue = new string[] { "PauseButtonStyle", "pausebutton" };
        static string[] popupBodyStyleValue = new string[] { "PopupBodyStyle", "popupbody" };
        static string[] popupHeaderCaptionStyleValue = new string[] { "PopupHeaderCaptionStyle", "popupheadercaption" };
        static string[] popupHeaderStyleValue = new string[] { "PopupHeaderStyle", "popupheader" };
        static string[] popupStyleValue = new string[] { "PopupStyle", "popup" };
        static string[] previousButtonStyleValue = new string[] { "PreviousButtonStyle", "previousbutton" };
        /// <summary>
        /// As with the design-view labels, the space splits the result, so base "ed" gives
        /// "ed-progressbar p".
        /// </summary>
        static string[] progressbarMessageStyleValue = new string[] { "ProgressbarMessageStyle", "progressbar p" };
        static string[] progressbarStyleValue = new string[] { "ProgressbarStyle", "progressbar" };
        static string[] selectedPagerButtonStyleValue = new string[] { "SelectedPagerButtonStyle", "selectedpagerbutton" };
        static string[] slideShowButtonStyleValue = new string[] { "SlideShowButtonStyle", "slideshowbutton" };
        static string[] spanDesignViewStyleValue = new string[] { "SpanDesignViewStyle", "htmlelementlabels span" };
        static string[] tabContainerStyleValue = new string[] { "TabContainerStyle", "tabcontainer" };
        static string[] tabItemHoverStyleValue = new string[] { "TabItemHoverStyle", "tabhoverbutton" };
        /// <summary>
        /// Used by TabItemStyle, which takes its class name as an argument instead of using the
        /// stored base.
        /// </summary>
        static string tabItemStyleValue = "TabItemStyle";
        static string[] tableCellDesignViewStyleValue = new string[] { "TableCellDesignViewStyle", "htmlelementlabels td" };
        static string tabStyleValue = "TabStyle";
        static string[] thumbnailsContainerStyleValue = new string[] { "ThumbnailsContainerStyle", "thumbnailscontainer" };
        static string[] thumbnailStyleValue = new string[] { "ThumbnailStyle", "thumbnail" };
        static string[] toolBarItemHoverStyleValue = new string[] { "ToolBarItemHoverStyle", "toolBarhoverbutton" };
        static string toolBarItemStyleValue = "ToolBarItemStyle";
        static string toolBarStyleValue = "ToolBarStyle";
        static string updatePanelProgressValue = "UpdatePanelProgress";
        static string[] warningsLogStyleValue = new string[] { "WarningsLogStyle", "warningslog" };

        /// <summary>
        /// Set once by the constructor and read through ClassName by every instance property; it is
        /// never reassigned afterwards.
        /// </summary>
        string classNameValue;

        #endregion

        #region Ctors and Destructors

        /// <summary>
        /// Stores the name as given with no check. A null name makes string.Format treat the base
        /// as empty, so ActiveButtonStyle would yield "-activebutton", and the base-only properties
        /// would pass null on.
        /// </summary>
        public StyleUtility(string className)
        {
            classNameValue = className;
        }

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// With base "ed", the key is "ActiveButtonStyle" and the class is "ed-activebutton".
        /// </summary>
        public StyleItem ActiveButtonStyle
        {
            get
            {
                return new StyleItem(activeButtonStyleValue[0], string.Format(f1, ClassName, activeButtonStyleValue[1]));
            }
        }

        public StyleItem BlockQuoteDesignViewStyle
        {
            get
            {
                return new StyleItem(blockQuoteDesignViewStyleValue[0], string.Format(f1, ClassName, blockQuoteDesignViewStyleValue[1]));
            }
        }

        /// <summary>
        /// Unlike the hyphenated entries, this returns the bare base class, so base "ed" gives
        /// class "ed" under key "ColorPicker".
        /// </summary>
        public StyleItem ColorPicker
        {
            get
            {
                return new StyleItem(colorPickerValue, ClassName);
            }
        }

        /// <summary>
        /// With base "ed", this yields class "ed-designarea" under key "DesignArea".
        /// </summary>
        public StyleItem DesignArea
        {
            get
            {
                return new StyleItem(designAreaValue[0], string.Format(f1, ClassName, designAreaValue[1]));
            }
        }

        public StyleItem DivDesignViewStyle
        {
            get
            {
                return new StyleItem(divDesignViewStyleValue[0], string.Format(f1, ClassName, divDesignViewStyleValue[1]));
            }
        }

        /// <summary>
        /// The hover variant differs from DropDownClassNameListStyle only in its "-hover" suffix:
        /// base "ed" gives "ed-dropdownclassnamelist-hover", next to "ed-dropdownclassnamelist".
        /// </summary>
        public StyleItem DropDownClassNameListHoverStyle
        {
            get
            {
                return new StyleItem(dropDownClassNameListHoverStyleValue[0], string.Format(f1, ClassName, dropDownClassNameListHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownClassNameListStyle
        {
            get
            {
                return new StyleItem(dropDownClassNameListStyleValue[0], string.Format(f1, ClassName, dropDownClassNameListStyleValue[1]));
            }
        }

        public StyleItem DropDownFontnameHoverStyle
        {
            get
            {
                return new StyleItem(dropDownFontnameHoverStyleValue[0], string.Format(f1, ClassName, dropDownFontnameHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownFontnameStyle
        {
            get
            {
                return new StyleItem(dropDownFontnameStyleValue[0], string.Format(f1, ClassName, dropDownFontnameStyleValue[1]));
            }
        }

        /// <summary>
        /// Base "ed" gives "ed-dropdownfontsize-hover". The literal hyphen in the suffix follows
        /// the one added by f1.
        /// </summary>
        public StyleItem DropDownFontsizeHoverStyle
        {
            get
            {
                return new StyleItem(dropDownFontsizeHoverStyleValue[0], string.Format(f1, ClassName, dropDownFontsizeHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownFontsizeStyle
        {
            get
            {
                return new StyleItem(dropDownFontsizeStyleValue[0], string.Format(f1, ClassName, dropDownFontsizeStyleValue[1]));
            }
        }

        public StyleItem DropDownFormatblockHoverStyle
        {
            get
            {
                return new StyleItem(dropDownFormatblockHoverStyleValue[0], string.Format(f1, ClassName, dropDownFormatblockHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownFormatblockStyle
        {
            get
            {
                return new StyleItem(dropDownFormatblockStyleValue[0], string.Format(f1, ClassName, dropDownFormatblockStyleValue[1]));
            }
        }

        public StyleItem DropDownHeaderStyle
        {
            get
            {
                return new StyleItem(dropDownHeaderStyleValue[0], string.Format(f1, ClassName, dropDownHeaderStyleValue[1]));
            }
        }

        /// <summary>
        /// The active state has its own suffix with no hyphen before "active": base "ed" gives
        /// "ed-dropdownspellcheckeractive".
        /// </summary>
        public StyleItem DropDownSpellCheckerActiveStyle
        {
            get
            {
                return new StyleItem(dropDownSpellCheckerActiveStyleValue[0], string.Format(f1, ClassName, dropDownSpellCheckerActiveStyleValue[1]));
            }
        }

        public StyleItem DropDownSpellCheckerHoverStyle
        {
            get
            {
                return new StyleItem(dropDownSpellCheckerHoverStyleValue[0], string.Format(f1, ClassName, dropDownSpellCheckerHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownSpellCheckerStyle
        {
            get
            {
                return new StyleItem(dropDownSpellCheckerStyleValue[0], string.Format(f1, ClassName, dropDownSpellCheckerStyleValue[1]));
            }
        }

        public StyleItem DropDownSpellSuggestionHoverStyle
        {
            get
            {
                return new StyleItem(dropDownSpellSuggestionHoverStyleValue[0], string.Format(f1, ClassName, dropDownSpellSuggestionHoverStyleValue[1]));
            }
        }

        /// <summary>
        /// Base "ed" gives "ed-dropdownspellsuggestion-menu-hover". The menu item entries build on
        /// the same "dropdownspellsuggestion" stem as the menu itself.
        /// </summary>
        public StyleItem DropDownSpellSuggestionMenuItemHoverStyle
        {
            get
            {
                return new StyleItem(dropDownSpellSuggestionMenuItemHoverStyleValue[0], string.Format(f1, ClassName, dropDownSpellSuggestionMenuItemHoverStyleValue[1]));
            }
        }

        public StyleItem DropDownSpellSuggestionMenuItemStyle
        {
            get
            {
                return new StyleItem(dropDownSpellSuggestionMenuItemStyleValue[0], string.Format(f1, ClassName, dropDownSpellSuggestionMenuItemStyleValue[1]));
            }
        }

        public StyleItem DropDownSpellSuggestionMenuStyle
        {
            get
            {
                return new StyleItem(dropDownSpellSuggestionMenuStyleValue[0], string.Format(f1, ClassName, dropDownSpellSuggestionMenuStyleValue[1]));
            }
        }

        public StyleItem DropDownStyle
        {
            get
            {
                return new StyleItem(dropDownStyleValue[0], string.Format(f1, ClassName, dropDownStyleValue[1]));
            }
        }

        /// <summary>
        /// Like ColorPicker, this hands back the base class name unchanged under the "Editor" key.
        /// </summary>
        public StyleItem Editor
        {
            get
            {
                return new StyleItem(editorValue, ClassName);
            }
        }

        public StyleItem FirstButtonStyle
        {
            get
            {
                return new StyleItem(firstButtonStyleValue[0], string.Format(f1, ClassName, firstButtonStyleValue[1]));
            }
        }

        public StyleItem FloatingToolBarStyle
        {
            get
            {
                return new StyleItem(floatingToolBarStyleValue[0], string.Format(f1, ClassName, floatingToolBarStyleValue[1]));
            }
        }

        /// <summary>
        /// The suffix spells "hilight" as stored, so base "ed" gives "ed-htmlelementhilightstyle".
        /// </summary>
        public StyleItem HtmlElementHilightStyle
        {
            get
            {
                return new StyleItem(htmlElementHilightStyleValue[0], string.Format(f1, ClassName, htmlElementHilightStyleValue[1]));
            }
        }

        public StyleItem HtmlViewColorHilightStyle
        {
            get
            {
                return new StyleItem(htmlViewColorHilightStyleValue[0], string.Format(f1, ClassName, htmlViewColorHilightStyleValue[1]));
            }
        }

        public StyleItem HtmlViewStyle
        {
            get
            {
                return new StyleItem(htmlViewStyleValue[0], string.Format(f1, ClassName, htmlViewStyleValue[1]));
            }
        }

        public StyleItem IFrameBodyStyle
        {
            get
            {
                return new StyleItem(iFrameBodyStyleValue[0], string.Format(f1, ClassName, iFrameBodyStyleValue[1]));
            }
        }

        public StyleItem IFrameHtmlStyle
        {
            get
            {
                return new StyleItem(iFrameHtmlStyleValue[0], string.Format(f1, ClassName, iFrameHtmlStyleValue[1]));
            }
        }

        /// <summary>
        /// Returns the base class as is, paired with the "ImagePicker" key.
        /// </summary>
        public StyleItem ImagePicker
        {
            get
            {
                return new StyleItem(imagePickerValue, ClassName);
            }
        }

        public StyleItem LastButtonStyle
        {
            get
            {
                return new StyleItem(lastButtonStyleValue[0], string.Format(f1, ClassName, lastButtonStyleValue[1]));
            }
        }

        public StyleItem ListItemDesignViewStyle
        {
            get
            {
                return new StyleItem(listItemDesignViewStyleValue[0], string.Format(f1, ClassName, listItemDesignViewStyleValue[1]));
            }
        }

        /// <summary>
        /// Returns the bare base class under the "MediaFrame" key, while the MediaFrame*Style
        /// properties below add their suffixes to the same base.
        /// </summary>
        public StyleItem MediaFrame
        {
            get
            {
                return new StyleItem(mediaFrameValue, ClassName);
            }
        }

        public StyleItem MediaFrameBodyStyle
        {
            get
            {
                return new StyleItem(mediaFrameBodyStyleValue[0], string.Format(f1, ClassName, mediaFrameBodyStyleValue[1]));
            }
        }

        public StyleItem MediaFrameCloseButtonStyle
        {
            get
            {
                return new StyleItem(mediaFrameCloseButtonStyleValue[0], string.Format(f1, ClassName, mediaFrameCloseButtonStyleValue[1]));
            }
        }

        public StyleItem MediaFrameHeaderCaptionStyle
        {
            get
            {
                return new StyleItem(mediaFrameHeaderCaptionStyleValue[0], string.Format(f1, ClassName, mediaFrameHeaderCaptionStyleValue[1]));
            }
        }

        public StyleItem MediaFrameHeaderStyle
        {
            get
            {
                return new StyleItem(mediaFrameHeaderStyleValue[0], string.Format(f1, ClassName, mediaFrameHeaderStyleValue[1]));
            }
        }

        public StyleItem MediaFrameStyle
        {
            get
            {
                return new StyleItem(mediaFrameStyleValue[0], string.Format(f1, ClassName, mediaFrameStyleValue[1]));
            }
        }

        public StyleItem NextButtonStyle
        {
            get
            {
                return new StyleItem(nextButtonStyleValue[0], string.Format(f1, ClassName, nextButtonStyleValue[1]));
            }
        }

        /// <summary>
        /// Base "ed" gives "ed-pagerbutton:hover", so the pseudo-class stays part of the returned
        /// class string.
        /// </summary>
        public StyleItem PagerButtonHoverStyle
        {
            get
            {
                return new StyleItem(pagerButtonHoverStyleValue[0], string.Format(f1, ClassName, pagerButtonHoverStyleValue[1]));
            }
        }

        public StyleItem PagerButtonStyle
        {
            get
            {
                return new StyleItem(pagerButtonStyleValue[0], string.Format(f1, ClassName, pagerButtonStyleValue[1]));
            }
        }

        public StyleItem ParagraphDesignViewStyle
        {
            get
            {
                return new StyleItem(paragraphDesignViewStyleValue[0], string.Format(f1, ClassName, paragraphDesignViewStyleValue[1]));
            }
        }

        public StyleItem PauseButtonStyle
        {
            get
            {
                return new StyleItem(pauseButtonStyleValue[0], string.Format(f1, ClassName, pauseButtonStyleValue[1]));
            }
        }

        public StyleItem PopupBodyStyle
        {
            get
            {
                return new StyleItem(popupBodyStyleValue[0], string.Format(f1, ClassName, popupBodyStyleValue[1]));
            }
        }

        public StyleItem PopupHeaderCaptionStyle
        {
            get
            {
                return new StyleItem(popupHeaderCaptionStyleValue[0], string.Format(f1, ClassName, popupHeaderCaptionStyleValue[1]));
            }
        }

        public StyleItem PopupHeaderStyle
        {
            get
            {
                return new StyleItem(popupHeaderStyleValue[0], string.Format(f1, ClassName, popupHeaderStyleValue[1]));
            }
        }

        public StyleItem PopupStyle
        {
            get
            {
                return new StyleItem(popupStyleValue[0], string.Format(f1, ClassName, popupStyleValue[1]));
            }
        }

        public StyleItem PreviousButtonStyle
        {
            get
            {
                return new StyleItem(previousButtonStyleValue[0], string.Format(f1, ClassName, previousButtonStyleValue[1]));
            }
        }

        /// <summary>
        /// Because the suffix holds a space, the result is "ed-progressbar p" for base "ed"; the
        /// "p" token is not prefixed.
        /// </summary>
        public StyleItem ProgressbarMessageStyle
        {
            get
            {
                return new StyleItem(progressbarMessageStyleValue[0], string.Format(f1, ClassName, progressbarMessageStyleValue[1]));
            }
        }

        public StyleItem ProgressbarStyle
        {
            get
            {
                return new StyleItem(progressbarStyleValue[0], string.Format(f1, ClassName, progressbarStyleValue[1]));
            }
        }

        public StyleItem SelectedPagerButtonStyle
        {
            get
            {
                return new StyleItem(selectedPagerButtonStyleValue[0], string.Format(f1, ClassName, selectedPagerButtonStyleValue[1]));
            }
        }

        public StyleItem SlideShowButtonStyle
        {
            get
            {
                return new StyleItem(slideShowButtonStyleValue[0], string.Format(f1, ClassName, slideShowButtonStyleValue[1]));
            }
        }

        public StyleItem SpanDesignViewStyle
        {
            get
            {
                return new StyleItem(spanDesignViewStyleValue[0], string.Format(f1, ClassName, spanDesignViewStyleValue[1]));
            }
        }

        public StyleItem TabContainerStyle
        {
            get
            {
                return new StyleItem(tabContainerStyleValue[0], string.Format(f1, ClassName, tabContainerStyleValue[1]));
            }
        }

        /// <summary>
        /// The suffix is "tabhoverbutton", not "tabitem"-based: base "ed" gives
        /// "ed-tabhoverbutton".
        /// </summary>
        public StyleItem TabItemHoverStyle
        {
            get
            {
                return new StyleItem(tabItemHoverStyleValue[0], string.Format(f1, ClassName, tabItemHoverStyleValue[1]));
            }
        }

        public StyleItem TableCellDesignViewStyle
        {
            get
            {
                return new StyleItem(tableCellDesignViewStyleValue[0], string.Format(f1, ClassName, tableCellDesignViewStyleValue[1]));
            }
        }

        public StyleItem ThumbnailsContainerStyle
        {
            get
            {
                return new StyleItem(thumbnailsContainerStyleValue[0], string.Format(f1, ClassName, thumbnailsContainerStyleValue[1]));
            }
        }

        public StyleItem ThumbnailStyle
        {
            get
            {
                return new StyleItem(thumbnailStyleValue[0], string.Format(f1, ClassName, thumbnailStyleValue[1]));
            }
        }

        /// <summary>
        /// Case is preserved from the field, so base "ed" gives "ed-toolBarhoverbutton".
        /// </summary>
        public StyleItem ToolBarItemHoverStyle
        {
            get
            {
                return new StyleItem(toolBarItemHoverStyleValue[0], string.Format(f1, ClassName, toolBarItemHoverStyleValue[1]));
            }
        }

        /// <summary>
        /// Returns the base class under the "UpdatePanelProgress" key with no suffix.
        /// </summary>
        public StyleItem UpdatePanelProgress
        {
            get
            {
                return new StyleItem(updatePanelProgressValue, ClassName);
            }
        }

        /// <summary>
        /// Base "ed" yields "ed-warningslog" under key "WarningsLogStyle".
        /// </summary>
        public StyleItem WarningsLogStyle
        {
            get
            {
                return new StyleItem(warningsLogStyleValue[0], string.Format(f1, ClassName, warningsLogStyleValue[1]));
            }
        }

        #endregion

        #region Private Instance Properties

        /// <summary>
        /// Read-only access to the constructor argument; every instance property reads the base
        /// through it.
        /// </summary>
        string ClassName
        {
            get
            {
                return classNameValue;
            }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Builds the stylesheet text for a ColorPicker from request-style options. An unknown or
        /// empty enum name in "s" or "cssfile" makes Enum.Parse throw ArgumentException; a missing
        /// key falls back to the default after ??.
        /// </summary>
        public static string GetColorPickerStyles(HttpContext context, NameValueCollection nvc)
        {
            ColorPicker cp = new ColorPicker();

            // The control is placed inside a form inside a page before initialization, so it has
            // that parent chain when the page is initialized.
            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(cp);
            // Initializes the page and the control tree built above. The skin and other properties
            // below are assigned only after this call.
            containerPage.DesignerInitialize();

            // A missing "s" falls back to Classic, but "s=" gives an empty string, which skips the
            // ?? and makes Enum.Parse throw. The name match is case-sensitive. Repeated keys come
            // back comma-joined, and Enum.Parse then ORs the listed members.
            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            cp.Skin = skin;

            // The literal "None" is treated like an absent value. The comparison is ordinal and
            // case-sensitive, so "none" would still be assigned as a custom skin.
            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                cp.CustomSkin = cskin;
            }

            // The folder is only set when present and non-empty, so the control keeps its own
            // default otherwise.
            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                cp.CustomSkinFolder = cskinfolder;
            }

            // A null or empty "cc" leaves the control's CssClass as it was.
            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                cp.CssClass = cc;
            }

            // bool.TryParse accepts "true" or "false" in any letter case. On any other text, or a
            // missing key, it returns false, fcss stays false and FormatCss is left untouched.
            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                cp.FormatCss = fcss;
            }

            // A missing "cssfile" selects Auto. The switch handles only Auto and Shared, so any
            // other member leaves cssStyles empty.
            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = cp.GetCssStyle();
                    break;
                case CssFile.Shared:
                    cssStyles = cp.GetSharedCssStyle();
                    break;
            }

            // The page is disposed only after the CSS text has been read, since both getters run
            // against the control hosted in it.
            containerPage.Dispose();
            containerPage = null;

            // Output is whitespace-trimmed unless "fcss" parsed as true: "fcss=true" returns the
            // text as produced, while "fcss=false", "fcss=yes" or no key all trim.
            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        /// <summary>
        /// Follows the same host, configure, read and dispose sequence as GetColorPickerStyles, but
        /// also reads "im", "dir" and "tbm", and accepts TreeView as a CSS file choice.
        /// </summary>
        public static string GetEditorStyles(HttpContext context, NameValueCollection nvc)
        {
            Editor ed = new Editor();

            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(ed);
            containerPage.DesignerInitialize();

            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            ed.Skin = skin;

            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                ed.CustomSkin = cskin;
            }

            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                ed.CustomSkinFolder = cskinfolder;
            }

            // A missing "im" selects ImageSprite. As with the skin, an empty or unmatched name
            // throws before any CSS is produced.
            IconType im = (IconType)Enum.Parse(typeof(IconType), nvc["im"] ?? IconType.ImageSprite.ToString());
            ed.IconsMode = im;

            // A missing "dir" selects LTR. The direction is assigned before the stylesheet is
            // requested, so it is set before GetCssStyle and its sibling getters run.
            Dir dir = (Dir)Enum.Parse(typeof(Dir), nvc["dir"] ?? Dir.LTR.ToString());
            ed.Direction = dir;

            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                ed.CssClass = cc;
            }

            // A missing "tbm" selects Advanced; a present value must match a ToolBarType member
            // name exactly.
            ToolBarType tbm = (ToolBarType)Enum.Parse(typeof(ToolBarType), nvc["tbm"] ?? ToolBarType.Advanced.ToString());
            ed.ToolBarMode = tbm;

            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                ed.FormatCss = fcss;
            }

            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = ed.GetCssStyle();
                    break;
                case CssFile.Shared:
                    cssStyles = ed.GetSharedCssStyle();
                    break;
                // The editor and image picker are the only controls here whose switch covers
                // TreeView; for the others that value produces empty output.
                case CssFile.TreeView:
                    cssStyles = ed.GetTreeViewCssStyle();
                    break;
            }

            containerPage.Dispose();
            containerPage = null;

            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        /// <summary>
        /// Same sequence as GetColorPickerStyles, with TreeView handled in the switch like
        /// GetEditorStyles, and without the editor's icon, direction and toolbar options.
        /// </summary>
        public static string GetImagePickerStyles(HttpContext context, NameValueCollection nvc)
        {
            ImagePicker ip = new ImagePicker();

            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(ip);
            containerPage.DesignerInitialize();

            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            ip.Skin = skin;

            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                ip.CustomSkin = cskin;
            }

            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                ip.CustomSkinFolder = cskinfolder;
            }

            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                ip.CssClass = cc;
            }

            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                ip.FormatCss = fcss;
            }

            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            // Auto, Shared and TreeView each map to a different getter on the control; a value
            // outside these three leaves cssStyles as the empty string.
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = ip.GetCssStyle();
                    break;
                case CssFile.Shared:
                    cssStyles = ip.GetSharedCssStyle();
                    break;
                case CssFile.TreeView:
                    cssStyles = ip.GetTreeViewCssStyle();
                    break;
            }

            containerPage.Dispose();
            containerPage = null;

            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        /// <summary>
        /// Same sequence and option keys as GetColorPickerStyles, applied to a MediaFrame; only
        /// Auto and Shared produce text.
        /// </summary>
        public static string GetMediaFrameStyles(HttpContext context, NameValueCollection nvc)
        {
            MediaFrame mf = new MediaFrame();

            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(mf);
            containerPage.DesignerInitialize();

            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            mf.Skin = skin;

            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                mf.CustomSkin = cskin;
            }

            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                mf.CustomSkinFolder = cskinfolder;
            }

            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                mf.CssClass = cc;
            }

            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                mf.FormatCss = fcss;
            }

            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = mf.GetCssStyle();
                    break;
                case CssFile.Shared:
                    cssStyles = mf.GetSharedCssStyle();
                    break;
            }

            containerPage.Dispose();
            containerPage = null;

            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        /// <summary>
        /// Same sequence as the other style methods, applied to a SlidePane, but only the Auto
        /// choice produces text.
        /// </summary>
        public static string GetSlidePaneStyles(HttpContext context, NameValueCollection nvc)
        {
            SlidePane sp = new SlidePane();

            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(sp);
            containerPage.DesignerInitialize();

            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            sp.Skin = skin;

            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                sp.CustomSkin = cskin;
            }

            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                sp.CustomSkinFolder = cskinfolder;
            }

            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                sp.CssClass = cc;
            }

            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                sp.FormatCss = fcss;
            }

            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            // Only Auto is handled here, so "cssfile=Shared" parses without error yet returns an
            // empty string, which stays empty after trimming.
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = sp.GetCssStyle();
                    break;
            }

            containerPage.Dispose();
            containerPage = null;

            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        /// <summary>
        /// Same sequence as GetColorPickerStyles, applied to an UpdatePanelProgress; Auto and
        /// Shared are the handled choices.
        /// </summary>
        public static string GetUpdatePanelProgressStyles(HttpContext context, NameValueCollection nvc)
        {
            UpdatePanelProgress upp = new UpdatePanelProgress();

            Page containerPage = new Page();
            HtmlForm containerForm = new HtmlForm();
            containerPage.Controls.Add(containerForm);
            containerForm.Controls.Add(upp);
            containerPage.DesignerInitialize();

            SkinNames skin = (SkinNames)Enum.Parse(typeof(SkinNames), nvc["s"] ?? SkinNames.Classic.ToString());
            upp.Skin = skin;

            string cskin = nvc["cs"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskin) && !cskin.Equals("None"))
            {
                upp.CustomSkin = cskin;
            }

            string cskinfolder = nvc["csf"] ?? string.Empty;
            if (!string.IsNullOrEmpty(cskinfolder))
            {
                upp.CustomSkinFolder = cskinfolder;
            }

            string cc = nvc["cc"];
            if (!string.IsNullOrEmpty(cc))
            {
                upp.CssClass = cc;
            }

            bool fcss = false;
            if (bool.TryParse(nvc["fcss"], out fcss))
            {
                upp.FormatCss = fcss;
            }

            CssFile cssfile = (CssFile)Enum.Parse(typeof(CssFile), nvc["cssfile"] ?? CssFile.Auto.ToString());
            string cssStyles = string.Empty;
            // Any CssFile member other than Auto or Shared falls through the switch and yields
            // empty output.
            switch (cssfile)
            {
                case CssFile.Auto:
                    cssStyles = upp.GetCssStyle();
                    break;
                case CssFile.Shared:
                    cssStyles = upp.GetSharedCssStyle();
                    break;
            }

            containerPage.Dispose();
            containerPage = null;

            if (!fcss)
            {
                return Helper.TrimWhiteSpace(cssStyles);
            }
            return cssStyles;
        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Uses the className argument, not the stored base. With "tabs" the class becomes "tabs
        /// b", two tokens joined by f2.
        /// </summary>
        public StyleItem TabItemStyle(string className)
        {
            return new StyleItem(tabItemStyleValue, string.Format(f2, className, "b"));
        }

        /// <summary>
        /// Passes the given class name through unchanged under the "TabStyle" key, ignoring the
        /// stored base.
        /// </summary>
        public StyleItem TabStyle(string className)
        {
            return new StyleItem(tabStyleValue, className);
        }

        /// <summary>
        /// Like TabItemStyle, appends " b" to the argument: "bar" gives "bar b" under the
        /// "ToolBarItemStyle" key.
        /// </summary>
        public StyleItem ToolBarItemStyle(string className)
        {
            return new StyleItem(toolBarItemStyleValue, string.Format(f2, className, "b"));
        }

        /// <summary>
        /// Returns the argument unchanged under the "ToolBarStyle" key; the instance's base class
        /// name plays no part.
        /// </summary>
        public StyleItem ToolBarStyle(string className)
        {
            return new StyleItem(toolBarStyleValue, className);
        }

        #endregion
    }
}
