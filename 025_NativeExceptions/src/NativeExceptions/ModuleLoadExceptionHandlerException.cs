/*
 * Describes a load failure during whose handling a second exception occurred: the primary one
 * travels as InnerException and the second in m_nestedException. ToString prints the type and
 * message followed by both exceptions between start and end markers. Serialization writes the
 * nested exception under the key NestedException and the protected constructor reads it back under
 * the same key, so the two keys must stay equal.
 */
using System;

namespace NativeExceptions {
  [Serializable]
  class ModuleLoadExceptionHandlerException : ModuleLoadException {
    System.Exception m_nestedException;

    /// <summary>
    /// Placeholders: 0 the type, 1 the message, 2 the primary exception text, 3 the nested
    /// exception text.
    /// </summary>
    private const String s_ExceptionFormatString = "\n" + "{0}: {1}\n" +

                                                   "--- Start of primary exception ---\n" + "{2}\n" + "--- End of primary exception ---\n\n" +

                                                   "--- Start of nested exception ---\n" + "{3}\n" + "--- End of nested exception ---\n";

    /// <summary>
    /// Restores the nested exception after the base fields; SerializationInfo.GetValue throws when
    /// the key is missing from info.
    /// </summary>
    protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {

      String nestedExceptionKey = "NestedException";

      Type exceptionType = typeof(System.Exception);

      m_nestedException = (System.Exception)info.GetValue(nestedExceptionKey, exceptionType);

      GC.KeepAlive(this);
    }


    public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException) {
      m_nestedException = nestedException;
    }

    public System.Exception NestedException {
      get {
        return m_nestedException;
      }
      set {
        m_nestedException = value;
      }
    }
    /// <summary>
    /// Null inner, nested or message texts become empty strings so String.Format gets four non-null
    /// arguments; the runtime type is used, so a derived type prints its own name.
    /// </summary>
    public override String ToString() {
      String innerText;

      if (this.InnerException != null)
        innerText = this.InnerException.ToString();
      else
        innerText = String.Empty;

      String nestedText;
      if (m_nestedException != null)
        nestedText = m_nestedException.ToString();
      else
        nestedText = String.Empty;

      Object[] parameters = new Object[4];

      Type thisType = this.GetType();
      parameters[0] = ((thisType));

      String messageOrEmpty;
      if (this.Message != null)
        messageOrEmpty = (this.Message);
      else
        messageOrEmpty = String.Empty;
      parameters[1] = ((messageOrEmpty));

      String innerTextOrEmpty;
      if (innerText != null)
        innerTextOrEmpty = (innerText);
      else
        innerTextOrEmpty = String.Empty;
      parameters[2] = (innerTextOrEmpty);

      String nestedTextOrEmpty;
      if (nestedText != null)
        nestedTextOrEmpty = (nestedText);
      else
        nestedTextOrEmpty = String.Empty;
      parameters[3] = (nestedTextOrEmpty);

      string retVal = String.Format(ModuleLoadExceptionHandlerException.s_ExceptionFormatString, parameters);

      GC.KeepAlive(this);
      return retVal;

    }



    /// <summary>
    /// Calls the base first so the standard exception fields are stored, then adds the nested
    /// exception as a System.Exception value.
    /// </summary>
    [System.Security.SecurityCritical]
    public override void
    GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                  System.Runtime.Serialization.StreamingContext context) {
      base.GetObjectData(info, context);

      String nestedExceptionKey = "NestedException";

      System.Exception nestedException = NestedException;
      Type exceptionType = typeof(System.Exception);

      info.AddValue(nestedExceptionKey, nestedException, exceptionType);

      GC.KeepAlive(this);
    }

  }
}
