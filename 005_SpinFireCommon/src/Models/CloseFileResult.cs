/*
 * Serializable data contract that pairs the status of a close-file request with a message; the
 * constructor sets both members.
 */
using System.Runtime.Serialization;

namespace SpinFire.Common.Models
{
    [DataContract]
    public class CloseFileResult
    {
        [DataMember]
        public CloseFileStatus CloseFileStatus { get; set; }

        [DataMember]
        public string Message { get; set; }

        public CloseFileResult(CloseFileStatus closeFileStatus, string message)
        {
            CloseFileStatus = closeFileStatus;
            Message = message;
        }
    }
}
