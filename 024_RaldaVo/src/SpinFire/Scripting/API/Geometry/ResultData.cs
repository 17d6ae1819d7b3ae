using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Sectioning;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The result data.
/// </summary>
public sealed class ResultData
{
    /// <summary>
    /// Gets the result.
    /// </summary>
    public bool Result { get; }

    /// <summary>
    /// Gets the operation message or information.
    /// </summary>
    public string Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // This prints the flag then the message, for example "True. Saved".
        return $"{this.Result}. {this.Message}";
    }

    internal ResultData(bool result, string message)
    {
        this.Result = result;
        this.Message = message;
    }
}
