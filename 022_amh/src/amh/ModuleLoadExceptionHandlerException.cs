/*
 * Extends ModuleLoadException with a nested exception, one that occurred after the primary
 * exception held in InnerException. It carries the nested exception through serialization under
 * the key NestedException, and ToString prints both exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace amh {
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
		/// <summary>
		/// The placeholders are {0} the runtime type, {1} the message, {2} the primary (inner)
		/// exception text and {3} the nested exception text. ToString fills them in that order.
		/// </summary>
		private const string ERR_MSG_SUFFIX = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
		private System.Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			System.Exception nested;
			Type type = typeof(System.Exception);
			String name = "NestedException";
			// This key must match the one GetObjectData writes. If the entry is missing, GetValue
			// throws SerializationException.
			nested = (System.Exception)info.GetValue(name, type);
			this.NestedException = nested;
			GC.KeepAlive(this);
		}

		public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException)
			: base(message, innerException) {
			this.NestedException = nestedException;
		}

		public System.Exception NestedException {
			get {
				return this.nestedException;
			}
			set {
				this.nestedException = value;
			}
		}

		/// <summary>
		/// Builds the text from the format alone, without base.ToString, so the result starts with
		/// a newline. Any null part prints as empty.
		/// </summary>
		public override string ToString() {
			object[] arguments;

			String innerExceptionStr = this.InnerException != null ? this.InnerException.ToString() : String.Empty;
			String nestedExceptionStr = this.NestedException != null ? this.NestedException.ToString() : String.Empty;

			arguments = new object[4];
			String nestedOrEmpty;
			String innerOrEmpty;
			String messageOrEmpty;
			Type type = this.GetType();
			arguments[0] = type;
			messageOrEmpty = this.Message != null ? this.Message : String.Empty;
			arguments[1] = messageOrEmpty;
			innerOrEmpty = innerExceptionStr != null ? innerExceptionStr : String.Empty;
			arguments[2] = innerOrEmpty;
			nestedOrEmpty = nestedExceptionStr != null ? nestedExceptionStr : String.Empty;
			arguments[3] = nestedOrEmpty;
			String result = String.Format(ModuleLoadExceptionHandlerException.ERR_MSG_SUFFIX, arguments);
			GC.KeepAlive(this);
			return result;
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			System.Exception nested;
			Type type = typeof(System.Exception);
			nested = this.NestedException;
			String name = "NestedException";
			// Stored with the declared type System.Exception so the serialization constructor can
			// read it back. A null nested exception is stored as null.
			info.AddValue(name, nested, type);
			GC.KeepAlive(this);
		}
	}
}
