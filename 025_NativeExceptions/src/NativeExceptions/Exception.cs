/*
 * Declares a serializable exception that, inside the NativeExceptions namespace, hides
 * System.Exception by name, so the sibling types write System.Exception in full.
 */
using System;

namespace NativeExceptions {
  [Serializable]
  class Exception : System.Exception {

    protected Exception(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context) { }

    public Exception(string message, System.Exception innerException) : base(message, innerException) { }

    public Exception(string message) : base(message) { }

  }
}
