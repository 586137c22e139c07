/*
 * Handler signatures for the controls' events: each takes the sender and an EventArgs subclass
 * that carries that event's data, so a handler has to match both the delegate name and its
 * argument type when it is attached.
 */
namespace Daltevo
{
    public delegate void ColorSelectionEventHandler(object sender, ColorSelectionEventArgs e);

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public delegate void TextSavingEventHandler(object sender, TextSavingEventArgs e);

    public delegate void UploadedFileEventHandler(object sender, UploadedFileEventArgs e);

    public delegate void UploadedMultiFileEventHandler(object sender, UploadedMultiFileEventArgs e);

    public delegate void UploadedImageFileEventHandler(object sender, UploadedImageFileEventArgs e);

    /// <summary>
    /// The ImageEventArgs passed here carries the image src read from the JSON object the client
    /// posted in the picker's hidden properties field.
    /// </summary>
    public delegate void ImageEventHandler(object sender, ImageEventArgs e);

    public delegate void SelectedImageEventHandler(object sender, SelectedImageEventArgs e);

    public delegate void SlidePaneItemCommandEventHandler(object sender, SlidePaneItemCommandEventArgs e);

    public delegate void CssSelectedIndexChangedEventHandler(object sender, CssSelectedIndexChangedEventArgs e);

    /// <summary>
    /// The handler gets the whitespace check box's new state and the stylesheet selected in
    /// FormCss.
    /// </summary>
    public delegate void WhiteSpaceCheckedChangedEventHandler(object sender, WhiteSpaceCheckedChangedEventArgs e);
}
