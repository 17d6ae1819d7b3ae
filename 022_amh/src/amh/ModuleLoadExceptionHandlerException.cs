using System;
using System.Runtime.Serialization;

namespace amh {
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
		/// <summary>
		/// Format slots are type name, message, inner (primary) exception and nested exception, in
		/// that order.
		/// </summary>
		private const string ERR_MSG_SUFFIX = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
		private System.Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			System.Exception tempValue2;
			Type type = typeof(System.Exception);
			String name = "NestedException";
			// Must use the same key and type as GetObjectData, or deserialization throws.
			tempValue2 = (System.Exception)info.GetValue(name, type);
			this.NestedException = tempValue2;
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

		public override string ToString() {
			object[] tempValue;

			// Null inner or nested exceptions become empty strings so the format never shows null.
			String innerExceptionStr = this.InnerException != null ? this.InnerException.ToString() : String.Empty;
			String nestedExceptionStr = this.NestedException != null ? this.NestedException.ToString() : String.Empty;

			tempValue = new object[4];
			String tempValue2;
			String tempValue3;
			String tempValue4;
			Type tempValue5 = this.GetType();
			tempValue[0] = tempValue5;
			tempValue4 = this.Message != null ? this.Message : String.Empty;
			tempValue[1] = tempValue4;
			tempValue3 = innerExceptionStr != null ? innerExceptionStr : String.Empty;
			tempValue[2] = tempValue3;
			tempValue2 = nestedExceptionStr != null ? nestedExceptionStr : String.Empty;
			tempValue[3] = tempValue2;
			// The result holds only the formatted block; the base exception text and stack trace
			// are left out.
			String result = String.Format(ModuleLoadExceptionHandlerException.ERR_MSG_SUFFIX, tempValue);
			GC.KeepAlive(this);
			return result;
		}

		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			// The base call writes the standard fields first; NestedException is added under its
			// own key.
			base.GetObjectData(info, context);
			System.Exception tempValue2;
			Type type = typeof(System.Exception);
			tempValue2 = this.NestedException;
			String name = "NestedException";
			info.AddValue(name, (object)tempValue2, type);
			GC.KeepAlive(this);
		}
	}
}
