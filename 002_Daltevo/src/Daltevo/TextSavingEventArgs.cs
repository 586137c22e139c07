/*
 * Event data with the text passed at construction in read-only Data, and a reply in
 * MessageToClient; only the reply is a data member, serialized under the name "messageFromServer".
 */
using System;
using System.Runtime.Serialization;

namespace Daltevo
{
    [DataContract]
    public class TextSavingEventArgs : EventArgs
    {
        private string dataValue;
        public TextSavingEventArgs(string data)
        {
            dataValue = data;
        }

        public string Data
        {
            get { return dataValue; }
        }

        [DataMember(Name = "messageFromServer")]
        public string MessageToClient { get; set; }
    }
}
