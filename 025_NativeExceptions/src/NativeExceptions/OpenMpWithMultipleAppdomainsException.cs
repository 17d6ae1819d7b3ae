/*
 * Serializable exception with only a parameterless and a deserialization constructor, so it
 * carries the default message.
 */
using System;

namespace NativeExceptions {
  [Serializable]
  class OpenMPWithMultipleAppdomainsException : System.Exception {

        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) {}
        public OpenMPWithMultipleAppdomainsException() { }
    }
}
