/*
 * Pairs an uploaded HttpPostedFile with the id of its form field and the client-side path, all
 * three fixed by the constructor, plus a settable server-side path. Data contract serialization
 * writes only ServerSideFilePath, as "serverSideFilePath", since the other properties are
 * read-only and carry no DataMember.
 */
using System.Web;
using System.Runtime.Serialization;

namespace Daltevo
{
    [DataContract]
    public class HttpPostedFileItem
    {
        public HttpPostedFileItem(string fieldId, string filePath, HttpPostedFile file)
        {
            this.fieldIdValue = fieldId;
            this.clientSideFilePathValue = filePath;
            this.fileValue = file;
        }

        private string clientSideFilePathValue;
        private string fieldIdValue;
        private HttpPostedFile fileValue;

        #region ClientSideFilePath
        public string ClientSideFilePath
        {
            get { return this.clientSideFilePathValue; }
        }
        #endregion

        #region FieldId
        [IgnoreDataMember]
        public string FieldId
        {
            get { return this.fieldIdValue; }
        }
        #endregion

        #region File
        [IgnoreDataMember]
        public HttpPostedFile File
        {
            get { return this.fileValue; }
        }
        #endregion

        #region ServerSideFilePath
        [DataMember(Name="serverSideFilePath")]
        public string ServerSideFilePath { get; set; }
        #endregion
    }
}
