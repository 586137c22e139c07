/*
 * Carries an uploaded image file, and optionally the id of the field it came from, to event
 * handlers. Handlers can set a message for the client, and that message is the only member marked
 * to go into the data-contract serialized form.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using Sylara.CodeHilighter.Engine.SyntaxHighlighting;
using System.Web.Script.Serialization;


namespace Daltevo
{
    #region UploadedImageFileEventArgs
    [DataContractAttribute]
    public class UploadedImageFileEventArgs : EventArgs
    {
        private string fieldIdValue;
        private HttpPostedFile postedImageFileValue;

        /// <summary>
        /// Leaves FieldId null, because only the other constructor sets fieldIdValue.
        /// </summary>
        public UploadedImageFileEventArgs(HttpPostedFile image)
        {
            postedImageFileValue = image;
        }
        public UploadedImageFileEventArgs(string fieldId, HttpPostedFile image)
        {
            fieldIdValue = fieldId;
            postedImageFileValue = image;
        }

        [IgnoreDataMember]
        public string FieldId
        {
            get { return fieldIdValue; }
        }

        /// <summary>
        /// Serialized under the name messageFromServer. FieldId and PostedImageFile are marked
        /// IgnoreDataMember, so they stay out of the serialized form.
        /// </summary>
        [DataMember(Name = "messageFromServer")]
        public string MessageToClient
        {
            get;
            set;
        }

        [IgnoreDataMember]
        public HttpPostedFile PostedImageFile
        {
            get { return postedImageFileValue; }
            // Only code in the same assembly can replace the file after construction. Handlers
            // elsewhere can only read it.
            internal set { postedImageFileValue = value; }
        }
    }
    #endregion
}
