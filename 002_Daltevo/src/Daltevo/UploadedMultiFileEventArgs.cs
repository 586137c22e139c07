/*
 * Event data carrying a list of HttpPostedFileItem entries, serialized under the name
 * "postedMultiFile".
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Daltevo
{
  [DataContract]
  public class UploadedMultiFileEventArgs : EventArgs
  {
    private List<HttpPostedFileItem> postedMultiFileValue;
    public UploadedMultiFileEventArgs()
      : base()
    {
    }

    [DataMember(Name = "postedMultiFile")]
    public List<HttpPostedFileItem> PostedMultiFile
    {
      get
      {
        // The list is created lazily on first read, so callers always get a list to add to, and
        // there is no setter.
        if (postedMultiFileValue == null)
          postedMultiFileValue = new List<HttpPostedFileItem>();
        return postedMultiFileValue;
      } // get
    } // PostedMultiFile
  } // UploadedMultiFileEventArgs
}
