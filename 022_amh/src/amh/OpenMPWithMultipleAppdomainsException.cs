/*
 * Exception with no message argument, so its Message is the runtime's default text.
 */
using System;
using System.Runtime.Serialization;

namespace amh {
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : System.Exception {
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public OpenMPWithMultipleAppdomainsException() {
		}
	}
}
