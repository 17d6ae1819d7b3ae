/*
 * Exception raised when a module fails to load. PrimaryFailureMessage holds the text that
 * describes a nested exception occurring after the primary one.
 */
using System;
using System.Runtime.Serialization;

namespace amh {
	[Serializable]
	internal class ModuleLoadException : System.Exception {
		public const string PrimaryFailureMessage = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		public ModuleLoadException(string message, System.Exception innerException)
			: base(message, innerException) {
		}

		public ModuleLoadException(string message)
			: base(message) {
		}
	}
}
