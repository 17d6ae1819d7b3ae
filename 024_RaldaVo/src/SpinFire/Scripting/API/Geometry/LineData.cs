using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Scripting.API.Utilities;
using SpinFire.Scripting.Interfaces;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The auxiliary line data.
/// </summary>
public sealed class LineData
{
    /// <summary>
    /// The manager captured at creation is kept so Delete can act later without one being passed
    /// again.
    /// </summary>
    private readonly IScriptContextManager _scriptManager;

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    public string ID { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <summary>
    /// Deletes the current line.
    /// </summary>
    /// <returns>
    /// A message indicating the status of the operation.
    /// </returns>
    public string Delete(bool updateCanvas = true) => GeometryUtilities.DeleteLine(_scriptManager, this.ID, updateCanvas);

    /// <inheritdoc />
    public override string ToString() => Message ?? ID ?? string.Empty;

    /// <summary>
    /// The ID is what Delete sends to the manager, so it must identify the line the manager
    /// created.
    /// </summary>
    internal LineData(string ID, string? message, IScriptContextManager scriptManager)
    {
        this.ID = ID;
        this.Message = message;
        this._scriptManager = scriptManager;
    }
}
