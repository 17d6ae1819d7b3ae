/*
 * Pairs an optional operation error, shown through its enum description, with error data whose
 * message serves as the detail text.
 */
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Library.Models
{
    public class CentroErrorModel
    {
        private readonly CentroOperationError? _centroOperationError;
        private readonly ErrorData _errorData;

        public string Message => _centroOperationError.HasValue ? EnumUtilities.GetDescription(_centroOperationError.Value, true) : null;
        public string Details => IsEmpty ? null : _errorData.Message;
        /// <summary>
        /// Empty only when there is no description and the error data is empty. The parameterless
        /// constructor leaves the operation error null, so Message is null.
        /// </summary>
        public bool IsEmpty => string.IsNullOrEmpty(Message) && _errorData.IsEmpty;

        public CentroErrorModel(CentroOperationError centroOperationError, ErrorData errorData = default)
        {
            _centroOperationError = centroOperationError;
            _errorData = errorData;
        }

        public CentroErrorModel()
        {
            _errorData = default;
        }
    }
}
