// Stands in for AjaxControlToolkit's AsyncFileUploadEventArgs: the arguments of
// AsyncFileUpload.UploadedComplete. The page reads the file from the control itself.
using System;

namespace AjaxControlToolkit
{
    public class AsyncFileUploadEventArgs : EventArgs
    {
    }
}
