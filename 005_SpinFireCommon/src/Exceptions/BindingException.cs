using System;

namespace SpinFire.Common.Exceptions
{
    /// <summary>
    /// A WPF data binding error, raised by BindingExceptionThrower with the binding trace message.
    /// </summary>
    public class BindingException : Exception
    {
        public BindingException(string message) : base(message)
        {
        }
    }
}
