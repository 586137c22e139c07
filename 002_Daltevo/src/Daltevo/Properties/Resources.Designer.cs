namespace Daltevo.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Daltevo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ColorPicker_DesignerLoadingMessage {
            get {
                return ResourceManager.GetString("ColorPicker_DesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string ColorPicker_Title {
            get {
                return ResourceManager.GetString("ColorPicker_Title", resourceCulture);
            }
        }
        
        public static string Editor_AbortRequestButtonText {
            get {
                return ResourceManager.GetString("Editor_AbortRequestButtonText", resourceCulture);
            }
        }
        
        public static string Editor_addcolumnafter {
            get {
                return ResourceManager.GetString("Editor_addcolumnafter", resourceCulture);
            }
        }
        
        public static string Editor_addcolumnbefore {
            get {
                return ResourceManager.GetString("Editor_addcolumnbefore", resourceCulture);
            }
        }
        
        public static string Editor_addrowafter {
            get {
                return ResourceManager.GetString("Editor_addrowafter", resourceCulture);
            }
        }
        
        public static string Editor_addrowbefore {
            get {
                return ResourceManager.GetString("Editor_addrowbefore", resourceCulture);
            }
        }
        
        public static string Editor_bold {
            get {
                return ResourceManager.GetString("Editor_bold", resourceCulture);
            }
        }
        
        public static string Editor_Cancel {
            get {
                return ResourceManager.GetString("Editor_Cancel", resourceCulture);
            }
        }
        
        public static string Editor_CancelButtonText {
            get {
                return ResourceManager.GetString("Editor_CancelButtonText", resourceCulture);
            }
        }
        
        public static string Editor_CellDesigner_BorderColor {
            get {
                return ResourceManager.GetString("Editor_CellDesigner_BorderColor", resourceCulture);
            }
        }
        
        public static string Editor_cellsdesigner {
            get {
                return ResourceManager.GetString("Editor_cellsdesigner", resourceCulture);
            }
        }
        
        public static string Editor_CellsDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_CellsDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_CodeHighlightingMessage {
            get {
                return ResourceManager.GetString("Editor_CodeHighlightingMessage", resourceCulture);
            }
        }
        
        public static string Editor_codehilighter {
            get {
                return ResourceManager.GetString("Editor_codehilighter", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighter_Code {
            get {
                return ResourceManager.GetString("Editor_CodeHilighter_Code", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighter_EnableLineNumber {
            get {
                return ResourceManager.GetString("Editor_CodeHilighter_EnableLineNumber", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighter_Language {
            get {
                return ResourceManager.GetString("Editor_CodeHilighter_Language", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighter_ShowLanguageName {
            get {
                return ResourceManager.GetString("Editor_CodeHilighter_ShowLanguageName", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighter_Title {
            get {
                return ResourceManager.GetString("Editor_CodeHilighter_Title", resourceCulture);
            }
        }
        
        public static string Editor_CodeHilighterLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_CodeHilighterLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_copy {
            get {
                return ResourceManager.GetString("Editor_copy", resourceCulture);
            }
        }
        
        public static string Editor_createlink {
            get {
                return ResourceManager.GetString("Editor_createlink", resourceCulture);
            }
        }
        
        public static string Editor_csslist {
            get {
                return ResourceManager.GetString("Editor_csslist", resourceCulture);
            }
        }
        
        public static string Editor_CssStyleMessage {
            get {
                return ResourceManager.GetString("Editor_CssStyleMessage", resourceCulture);
            }
        }
        
        public static string Editor_cut {
            get {
                return ResourceManager.GetString("Editor_cut", resourceCulture);
            }
        }
        
        public static string Editor_delete {
            get {
                return ResourceManager.GetString("Editor_delete", resourceCulture);
            }
        }
        
        public static string Editor_deletecolumn {
            get {
                return ResourceManager.GetString("Editor_deletecolumn", resourceCulture);
            }
        }
        
        public static string Editor_deleteelement {
            get {
                return ResourceManager.GetString("Editor_deleteelement", resourceCulture);
            }
        }
        
        public static string Editor_deleterow {
            get {
                return ResourceManager.GetString("Editor_deleterow", resourceCulture);
            }
        }
        
        public static string Editor_deletetable {
            get {
                return ResourceManager.GetString("Editor_deletetable", resourceCulture);
            }
        }
        
        public static string Editor_designview {
            get {
                return ResourceManager.GetString("Editor_designview", resourceCulture);
            }
        }
        
        public static string Editor_div {
            get {
                return ResourceManager.GetString("Editor_div", resourceCulture);
            }
        }
        
        public static string Editor_ErrorsLoggedMessage_Message {
            get {
                return ResourceManager.GetString("Editor_ErrorsLoggedMessage_Message", resourceCulture);
            }
        }
        
        public static string Editor_ErrorsLoggedMessage_ShowAgain {
            get {
                return ResourceManager.GetString("Editor_ErrorsLoggedMessage_ShowAgain", resourceCulture);
            }
        }
        
        public static string Editor_ErrorsLoggedMessage_Title {
            get {
                return ResourceManager.GetString("Editor_ErrorsLoggedMessage_Title", resourceCulture);
            }
        }
        
        public static string Editor_ErrorsLoggedMessage_ViewLog {
            get {
                return ResourceManager.GetString("Editor_ErrorsLoggedMessage_ViewLog", resourceCulture);
            }
        }
        
        public static string Editor_FileBrowser_Explorer {
            get {
                return ResourceManager.GetString("Editor_FileBrowser_Explorer", resourceCulture);
            }
        }
        
        public static string Editor_FileBrowser_LoadingMessage {
            get {
                return ResourceManager.GetString("Editor_FileBrowser_LoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_FileBrowser_Title {
            get {
                return ResourceManager.GetString("Editor_FileBrowser_Title", resourceCulture);
            }
        }
        
        public static string Editor_FileBrowser_Upload {
            get {
                return ResourceManager.GetString("Editor_FileBrowser_Upload", resourceCulture);
            }
        }
        
        public static string Editor_FileUpload_ChooseFile {
            get {
                return ResourceManager.GetString("Editor_FileUpload_ChooseFile", resourceCulture);
            }
        }
        
        public static string Editor_FileUpload_FileUploaderProgress {
            get {
                return ResourceManager.GetString("Editor_FileUpload_FileUploaderProgress", resourceCulture);
            }
        }
        
        public static string Editor_FileUpload_FileUploadingMessage {
            get {
                return ResourceManager.GetString("Editor_FileUpload_FileUploadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_FileUpload_Title {
            get {
                return ResourceManager.GetString("Editor_FileUpload_Title", resourceCulture);
            }
        }
        
        public static string Editor_FloatingToolBarTip {
            get {
                return ResourceManager.GetString("Editor_FloatingToolBarTip", resourceCulture);
            }
        }
        
        public static string Editor_fontname {
            get {
                return ResourceManager.GetString("Editor_fontname", resourceCulture);
            }
        }
        
        public static string Editor_fontsize {
            get {
                return ResourceManager.GetString("Editor_fontsize", resourceCulture);
            }
        }
        
        public static string Editor_forecolor {
            get {
                return ResourceManager.GetString("Editor_forecolor", resourceCulture);
            }
        }
        
        public static string Editor_formatblock {
            get {
                return ResourceManager.GetString("Editor_formatblock", resourceCulture);
            }
        }
        
        public static string Editor_Heading {
            get {
                return ResourceManager.GetString("Editor_Heading", resourceCulture);
            }
        }
        
        public static string Editor_hilitecolor {
            get {
                return ResourceManager.GetString("Editor_hilitecolor", resourceCulture);
            }
        }
        
        public static string Editor_HtmlValidationMessage {
            get {
                return ResourceManager.GetString("Editor_HtmlValidationMessage", resourceCulture);
            }
        }
        
        public static string Editor_htmlview {
            get {
                return ResourceManager.GetString("Editor_htmlview", resourceCulture);
            }
        }
        
        public static string Editor_htmlviewhilight {
            get {
                return ResourceManager.GetString("Editor_htmlviewhilight", resourceCulture);
            }
        }
        
        public static string Editor_HtmlViewHilightMessage {
            get {
                return ResourceManager.GetString("Editor_HtmlViewHilightMessage", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_Browse {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_Browse", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_BrowseServer {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_BrowseServer", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_HyperLink {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_HyperLink", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_Target {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_Target", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_Title {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_Title", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_Type {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_Type", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesigner_Url {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesigner_Url", resourceCulture);
            }
        }
        
        public static string Editor_HyperLinkDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_HyperLinkDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_ImageUploadDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_ImageUploadDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_ImageUploadingMessage {
            get {
                return ResourceManager.GetString("Editor_ImageUploadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_indent {
            get {
                return ResourceManager.GetString("Editor_indent", resourceCulture);
            }
        }
        
        public static string Editor_insertimage {
            get {
                return ResourceManager.GetString("Editor_insertimage", resourceCulture);
            }
        }
        
        public static string Editor_insertorderedlist {
            get {
                return ResourceManager.GetString("Editor_insertorderedlist", resourceCulture);
            }
        }
        
        public static string Editor_inserttable {
            get {
                return ResourceManager.GetString("Editor_inserttable", resourceCulture);
            }
        }
        
        public static string Editor_insertunorderedlist {
            get {
                return ResourceManager.GetString("Editor_insertunorderedlist", resourceCulture);
            }
        }
        
        public static string Editor_italic {
            get {
                return ResourceManager.GetString("Editor_italic", resourceCulture);
            }
        }
        
        public static string Editor_justifycenter {
            get {
                return ResourceManager.GetString("Editor_justifycenter", resourceCulture);
            }
        }
        
        public static string Editor_justifyfull {
            get {
                return ResourceManager.GetString("Editor_justifyfull", resourceCulture);
            }
        }
        
        public static string Editor_justifyleft {
            get {
                return ResourceManager.GetString("Editor_justifyleft", resourceCulture);
            }
        }
        
        public static string Editor_justifyright {
            get {
                return ResourceManager.GetString("Editor_justifyright", resourceCulture);
            }
        }
        
        public static string Editor_LoadingMessage {
            get {
                return ResourceManager.GetString("Editor_LoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_MultiFileUploader {
            get {
                return ResourceManager.GetString("Editor_MultiFileUploader", resourceCulture);
            }
        }
        
        public static string Editor_MultiFileUploaderAddAnother {
            get {
                return ResourceManager.GetString("Editor_MultiFileUploaderAddAnother", resourceCulture);
            }
        }
        
        public static string Editor_MultiFileUploaderLoading {
            get {
                return ResourceManager.GetString("Editor_MultiFileUploaderLoading", resourceCulture);
            }
        }
        
        public static string Editor_MultiFileUploaderProgress {
            get {
                return ResourceManager.GetString("Editor_MultiFileUploaderProgress", resourceCulture);
            }
        }
        
        public static string Editor_MultiFileUploadRequiredMessage {
            get {
                return ResourceManager.GetString("Editor_MultiFileUploadRequiredMessage", resourceCulture);
            }
        }
        
        public static string Editor_Ok {
            get {
                return ResourceManager.GetString("Editor_Ok", resourceCulture);
            }
        }
        
        public static string Editor_outdent {
            get {
                return ResourceManager.GetString("Editor_outdent", resourceCulture);
            }
        }
        
        public static string Editor_para {
            get {
                return ResourceManager.GetString("Editor_para", resourceCulture);
            }
        }
        
        public static string Editor_Paragraph {
            get {
                return ResourceManager.GetString("Editor_Paragraph", resourceCulture);
            }
        }
        
        public static string Editor_paste {
            get {
                return ResourceManager.GetString("Editor_paste", resourceCulture);
            }
        }
        
        public static string Editor_Preformatted {
            get {
                return ResourceManager.GetString("Editor_Preformatted", resourceCulture);
            }
        }
        
        public static string Editor_preview {
            get {
                return ResourceManager.GetString("Editor_preview", resourceCulture);
            }
        }
        
        public static string Editor_print {
            get {
                return ResourceManager.GetString("Editor_print", resourceCulture);
            }
        }
        
        public static string Editor_quote {
            get {
                return ResourceManager.GetString("Editor_quote", resourceCulture);
            }
        }
        
        public static string Editor_redo {
            get {
                return ResourceManager.GetString("Editor_redo", resourceCulture);
            }
        }
        
        public static string Editor_removeformat {
            get {
                return ResourceManager.GetString("Editor_removeformat", resourceCulture);
            }
        }
        
        public static string Editor_RetryRequestButtonText {
            get {
                return ResourceManager.GetString("Editor_RetryRequestButtonText", resourceCulture);
            }
        }
        
        public static string Editor_RetryRequestMessage {
            get {
                return ResourceManager.GetString("Editor_RetryRequestMessage", resourceCulture);
            }
        }
        
        public static string Editor_RichTextSavingMessage {
            get {
                return ResourceManager.GetString("Editor_RichTextSavingMessage", resourceCulture);
            }
        }
        
        public static string Editor_save {
            get {
                return ResourceManager.GetString("Editor_save", resourceCulture);
            }
        }
        
        public static string Editor_selectall {
            get {
                return ResourceManager.GetString("Editor_selectall", resourceCulture);
            }
        }
        
        public static string Editor_span {
            get {
                return ResourceManager.GetString("Editor_span", resourceCulture);
            }
        }
        
        public static string Editor_spell {
            get {
                return ResourceManager.GetString("Editor_spell", resourceCulture);
            }
        }
        
        public static string Editor_SpellCheckComplete_Message {
            get {
                return ResourceManager.GetString("Editor_SpellCheckComplete_Message", resourceCulture);
            }
        }
        
        public static string Editor_SpellCheckComplete_ShowAgain {
            get {
                return ResourceManager.GetString("Editor_SpellCheckComplete_ShowAgain", resourceCulture);
            }
        }
        
        public static string Editor_SpellCheckComplete_Title {
            get {
                return ResourceManager.GetString("Editor_SpellCheckComplete_Title", resourceCulture);
            }
        }
        
        public static string Editor_SpellCheckerLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_SpellCheckerLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_SpellCheckingMessage {
            get {
                return ResourceManager.GetString("Editor_SpellCheckingMessage", resourceCulture);
            }
        }
        
        public static string Editor_strikethrough {
            get {
                return ResourceManager.GetString("Editor_strikethrough", resourceCulture);
            }
        }
        
        public static string Editor_subscript {
            get {
                return ResourceManager.GetString("Editor_subscript", resourceCulture);
            }
        }
        
        public static string Editor_SuggestionListHeaderTitle {
            get {
                return ResourceManager.GetString("Editor_SuggestionListHeaderTitle", resourceCulture);
            }
        }
        
        public static string Editor_SuggestionListIgnoreLabel {
            get {
                return ResourceManager.GetString("Editor_SuggestionListIgnoreLabel", resourceCulture);
            }
        }
        
        public static string Editor_superscript {
            get {
                return ResourceManager.GetString("Editor_superscript", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Appearance {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Appearance", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_BackgroundColor {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_BackgroundColor", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Border {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Border", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_BorderColor {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_BorderColor", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_BorderStyle {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_BorderStyle", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Center {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Center", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_ColumnsSpanned {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_ColumnsSpanned", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Height {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Height", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_HorizontalAlign {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_HorizontalAlign", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Justify {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Justify", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Layout {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Layout", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Left {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Left", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_NoWrap {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_NoWrap", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Right {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Right", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_RowsSpanned {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_RowsSpanned", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Title {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Title", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_VerticalAlign {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_VerticalAlign", resourceCulture);
            }
        }
        
        public static string Editor_TableCellDesigner_Width {
            get {
                return ResourceManager.GetString("Editor_TableCellDesigner_Width", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_AddNew {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_AddNew", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Appearance {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Appearance", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Attributes {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Attributes", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_BackgroundColor {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_BackgroundColor", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Border {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Border", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_BorderColor {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_BorderColor", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_BorderStyle {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_BorderStyle", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_CellPadding {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_CellPadding", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_CellSpacing {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_CellSpacing", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Columns {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Columns", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Height {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Height", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Layout {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Layout", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Rows {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Rows", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_SummaryDescription {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_SummaryDescription", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Title {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Title", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Update {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Update", resourceCulture);
            }
        }
        
        public static string Editor_TableDesigner_Width {
            get {
                return ResourceManager.GetString("Editor_TableDesigner_Width", resourceCulture);
            }
        }
        
        public static string Editor_TableDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_TableDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_underline {
            get {
                return ResourceManager.GetString("Editor_underline", resourceCulture);
            }
        }
        
        public static string Editor_undo {
            get {
                return ResourceManager.GetString("Editor_undo", resourceCulture);
            }
        }
        
        public static string Editor_unselect {
            get {
                return ResourceManager.GetString("Editor_unselect", resourceCulture);
            }
        }
        
        public static string Editor_warninglog {
            get {
                return ResourceManager.GetString("Editor_warninglog", resourceCulture);
            }
        }
        
        public static string Editor_wordcleanup {
            get {
                return ResourceManager.GetString("Editor_wordcleanup", resourceCulture);
            }
        }
        
        public static string Editor_WordCleanup_Title {
            get {
                return ResourceManager.GetString("Editor_WordCleanup_Title", resourceCulture);
            }
        }
        
        public static string Editor_WordPasteCleanupLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_WordPasteCleanupLoadingMessage", resourceCulture);
            }
        }
        
        public static string Editor_WordPastingCleanupMessage {
            get {
                return ResourceManager.GetString("Editor_WordPastingCleanupMessage", resourceCulture);
            }
        }
        
        public static string Editor_WordSuggestionLoadingMessage {
            get {
                return ResourceManager.GetString("Editor_WordSuggestionLoadingMessage", resourceCulture);
            }
        }
        
        public static string ImagePicker_Cancel {
            get {
                return ResourceManager.GetString("ImagePicker_Cancel", resourceCulture);
            }
        }
        
        public static string ImagePicker_FileUpload_ChooseFile {
            get {
                return ResourceManager.GetString("ImagePicker_FileUpload_ChooseFile", resourceCulture);
            }
        }
        
        public static string ImagePicker_FileUpload_Title {
            get {
                return ResourceManager.GetString("ImagePicker_FileUpload_Title", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageBrowser_Explorer {
            get {
                return ResourceManager.GetString("ImagePicker_ImageBrowser_Explorer", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageBrowser_Preview {
            get {
                return ResourceManager.GetString("ImagePicker_ImageBrowser_Preview", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageBrowser_Title {
            get {
                return ResourceManager.GetString("ImagePicker_ImageBrowser_Title", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageBrowserLoadingMessage {
            get {
                return ResourceManager.GetString("ImagePicker_ImageBrowserLoadingMessage", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Align {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Align", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_AlternateText {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_AlternateText", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Appearance {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Appearance", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_BorderWidth {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_BorderWidth", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Browse {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Browse", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_BrowseServer {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_BrowseServer", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Height {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Height", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Image {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Image", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_ImageUrl {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_ImageUrl", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Left {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Left", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Margin {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Margin", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_None {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_None", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Padding {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Padding", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Right {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Right", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Spacing {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Spacing", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Title {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Title", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_UploadImage {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_UploadImage", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesigner_Width {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesigner_Width", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("ImagePicker_ImageDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageUploadDesignerLoadingMessage {
            get {
                return ResourceManager.GetString("ImagePicker_ImageUploadDesignerLoadingMessage", resourceCulture);
            }
        }
        
        public static string ImagePicker_ImageUploadingMessage {
            get {
                return ResourceManager.GetString("ImagePicker_ImageUploadingMessage", resourceCulture);
            }
        }
        
        public static string ImagePicker_Ok {
            get {
                return ResourceManager.GetString("ImagePicker_Ok", resourceCulture);
            }
        }
        
        public static string ImagePicker_ThumbnailLoading {
            get {
                return ResourceManager.GetString("ImagePicker_ThumbnailLoading", resourceCulture);
            }
        }
        
        public static string MediaFrame_LoadFailure {
            get {
                return ResourceManager.GetString("MediaFrame_LoadFailure", resourceCulture);
            }
        }
        
        public static string MediaFrame_LoadingMessage {
            get {
                return ResourceManager.GetString("MediaFrame_LoadingMessage", resourceCulture);
            }
        }
        
        public static string MediaFrame_MoreButtonTitle {
            get {
                return ResourceManager.GetString("MediaFrame_MoreButtonTitle", resourceCulture);
            }
        }
        
        public static string MediaFrame_Title {
            get {
                return ResourceManager.GetString("MediaFrame_Title", resourceCulture);
            }
        }
        
        public static string SlidePane_LoadingDataMessage {
            get {
                return ResourceManager.GetString("SlidePane_LoadingDataMessage", resourceCulture);
            }
        }
        
        public static string UpdatePanelProgress_AbortRequestButtonText {
            get {
                return ResourceManager.GetString("UpdatePanelProgress_AbortRequestButtonText", resourceCulture);
            }
        }
        
        public static string UpdatePanelProgress_CancelButtonText {
            get {
                return ResourceManager.GetString("UpdatePanelProgress_CancelButtonText", resourceCulture);
            }
        }
        
        public static string UpdatePanelProgress_LoadingMessage {
            get {
                return ResourceManager.GetString("UpdatePanelProgress_LoadingMessage", resourceCulture);
            }
        }
        
        public static string UpdatePanelProgress_RetryRequestButtonText {
            get {
                return ResourceManager.GetString("UpdatePanelProgress_RetryRequestButtonText", resourceCulture);
            }
        }
        
        public static string UpdatePanelProgress_RetryRequestMessage {
            get {
                return ResourceManager.GetString("UpdatePanelProgress_RetryRequestMessage", resourceCulture);
            }
        }
    }
}
