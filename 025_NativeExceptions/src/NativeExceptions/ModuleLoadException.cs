/*
 * Serializable exception for a module that fails to load, with message and inner-exception
 * constructors.
 */
using System;

namespace NativeExceptions {
  [Serializable]
  class ModuleLoadException : System.Exception {
    /// <summary>
    /// Text ending in a newline that describes a second failure raised after the first load
    /// failure.
    /// </summary>
    public const string NestedFailureMessage = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }

    public ModuleLoadException( string message, System.Exception innerException) : base (message, innerException) {
    }

    public ModuleLoadException(string message) : base(message) {
    }
  }
}
