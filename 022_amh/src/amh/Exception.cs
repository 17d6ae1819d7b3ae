/*
 * Inside namespace amh this type hides System.Exception, which is why the other exception types
 * spell out System.Exception in full.
 */
using System;
using System.Runtime.Serialization;

namespace amh {
	[Serializable]
	internal class Exception : System.Exception {
		protected Exception(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public Exception(string message, System.Exception innerException)
			: base(message, innerException) {
		}

		public Exception(string message)
			: base(message) {
		}
	}
}
