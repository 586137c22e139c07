/*
 * Serializable holder for a command name, its argument and a message, which appear in the data
 * contract as commandName, commandArgument and message.
 */
namespace Daltevo {
    using System.Runtime.Serialization;

    [DataContract]
    public class CallbackHandler {
        private string commandArgumentValue;
        private string commandNameValue;
        private string messageValue;

        /// <summary>
        /// DataContractSerializer does not run this constructor when deserializing, so deserialized
        /// values arrive only through the property setters below.
        /// </summary>
        public CallbackHandler(string commandName, string commandArgument, string message) {
            this.commandNameValue = commandName;
            this.commandArgumentValue = commandArgument;
            this.messageValue = message;
        }

        [DataMember(Name="commandArgument")]
        public string CommandArgument {
            get {
                return commandArgumentValue;
            }
            set {
                commandArgumentValue = value;
            }
        }

        [DataMember(Name="commandName")]
        public string CommandName {
            get {
                return commandNameValue;
            }
            set {
                commandNameValue = value;
            }
        }

        [DataMember(Name="message")]
        public string Message {
            get {
                return messageValue;
            }
            set {
                messageValue = value;
            }
        }
    }
}
