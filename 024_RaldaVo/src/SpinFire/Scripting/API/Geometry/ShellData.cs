using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Scripting.API.Utilities;
using SpinFire.Scripting.Interfaces;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The shell data.
/// </summary>
public sealed class ShellData
{
    /// <summary>
    /// This is kept so Delete can reach the manager that created the shell.
    /// </summary>
    private readonly IScriptContextManager _scriptManager;

    /// <summary>
    /// Gets the ID.
    /// </summary>
    public string ID { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <summary>
    /// Deletes the current shell.
    /// </summary>
    /// <returns>
    /// A message indicating the status of the operation.
    /// </returns>
    public string Delete(bool updateCanvas = true) => GeometryUtilities.DeleteShell(_scriptManager, this.ID, updateCanvas);

    /// <inheritdoc />
    public override string ToString() => Message ?? ID ?? string.Empty;

    /// <summary>
    /// The ID is used for Delete, and ToString shows it only when there is no message.
    /// </summary>
    internal ShellData(string id, string? message, IScriptContextManager scriptManager)
    {
        this.ID = id;
        this.Message = message;
        this._scriptManager = scriptManager;
    }
}
