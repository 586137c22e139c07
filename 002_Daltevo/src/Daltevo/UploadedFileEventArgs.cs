/*
 * Carries an uploaded file to event handlers, with the form field it came from when the
 * two-argument constructor is used; otherwise that field id is null. Only ServerSideFilePath takes
 * part in data-contract serialization, while the posted file and field id are skipped.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using System.Web.Hosting;

namespace Daltevo
{
	[DataContract]
	public class UploadedFileEventArgs : EventArgs
	{
		private string fieldIdValue;
		private HttpPostedFile postedFileValue;

		public UploadedFileEventArgs(HttpPostedFile file)
		{
			this.postedFileValue = file;
		}

		public UploadedFileEventArgs(string fieldId, HttpPostedFile file)
		{
			this.fieldIdValue = fieldId;
			this.postedFileValue = file;
		}

		[IgnoreDataMember]
		public string FieldId
		{
			get
			{
				return this.fieldIdValue;
			}
		}

		[IgnoreDataMember]
		public HttpPostedFile PostedFile
		{
			get
			{
				return this.postedFileValue;
			}
			set
			{
				this.postedFileValue = value;
			}
		}

		/// <summary>
		/// A server-side location of uploaded file.
		/// </summary>
		[DataMember(Name="serverSideFilePath")]
		public string ServerSideFilePath
		{
			get;
			set;
		}
	}
}
