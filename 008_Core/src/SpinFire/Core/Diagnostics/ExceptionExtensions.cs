using System;
using System.Collections.Generic;

namespace SpinFire.Core.Diagnostics
{
    public static class ExceptionExtensions
    {
        /// <summary>The message of the exception and of each inner exception, one per line, outermost first.</summary>
        public static string GetAllMessages(this Exception exception)
        {
            var messages = new List<string>();
            for (var current = exception; current != null; current = current.InnerException)
            {
                messages.Add(current.Message);
            }
            return string.Join(Environment.NewLine, messages);
        }
    }
}
