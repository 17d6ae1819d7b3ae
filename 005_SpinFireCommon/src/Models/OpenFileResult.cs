/*
 * Serializable data contract that returns the status of an open-file request and, optionally, a
 * viewer id, which stays null when none is given.
 */
using System.Runtime.Serialization;

namespace SpinFire.Common.Models
{
    [DataContract]
    public class OpenFileResult
    {
        [DataMember]
        public OpenFileStatus OpenFileStatus { get; set; }

        [DataMember]
        public string ViewerId { get; set; }

        public OpenFileResult(OpenFileStatus openFileStatus, string viewerId = null)
        {
            OpenFileStatus = openFileStatus;
            ViewerId = viewerId;
        }
    }
}
