using SpinFire.Scripting.API.Geometry;
using SpinFire.Scripting.Interfaces;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace SpinFire.Scripting.API.Utilities;

/// <summary>
/// The graphics utilities that provide functionalities for the scripts implementation.
/// </summary>
public static class GraphicsUtilities
{
    /// <summary>
    /// Shared guard for the create methods. It checks in a fixed order: script manager, then
    /// position, orientation and rotation. The first missing value decides the message. On success
    /// the out value is null and callers must not use it.
    /// </summary>
    private static bool CheckParameters(IScriptContextManager? scriptManager,
                                        CSPositionParams? positionParams,
                                        CSOrientationParams? orientationParams,
                                        CSRotationParams? rotationParams,
                                        out CoordinateSystemData? coordinateSystemData)
    {
        if (scriptManager == null)
        {
            // The message is looked up from application resources, so a script gets readable text
            // instead of an exception.
            coordinateSystemData = new(null, ScriptingUtilities.NoScriptManagerMessage);
            return false;
        }

        if (positionParams == null)
        {
            // TryFindResource returns null when the key is absent, and ToString on that null would
            // throw, so each key must exist in the application resources.
            coordinateSystemData = new(null, Application.Current.TryFindResource("PositionParametersMissing").ToString());
            return false;
        }

        if (orientationParams == null)
        {
            coordinateSystemData = new(null, Application.Current.TryFindResource("OrientationParametersMissing").ToString());
            return false;
        }

        if (rotationParams == null)
        {
            coordinateSystemData = new(null, Application.Current.TryFindResource("RotationParametersMissing").ToString());
            return false;
        }

        // Null here means the caller goes on to the real call. It is never returned to a script.
        coordinateSystemData = null;
        return true;
    }

    /// <summary>
    /// Copies the current graphics screenshot.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="width">The image width.</param>
    /// <param name="height">The image height.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string CopyScreenshotToClipboard(this IScriptContextManager? scriptManager, int? width = null, int? height = null)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // This blocks on the async call so scripts get a plain string. If it runs on a thread the
        // awaited work needs to resume on, it can deadlock.
        return scriptManager.CopyScreenshotToClipboard(width, height).GetAwaiter().GetResult();
    }


    /// <summary>
    /// Export the current graphics model to a specified file format. Supports PNG, BMP, JPEG and GIF.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="path">The file path.</param>
    /// <param name="width">The image width.</param>
    /// <param name="height">The image height.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ExportImage(this IScriptContextManager? scriptManager, string path, int? width = null, int? height = null)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // A blank or whitespace path falls through to the overload without a path, so the manager
        // picks the destination.
        if (!string.IsNullOrWhiteSpace(path))
        {
            return scriptManager.ExportImage(path, width, height);
        }

        return scriptManager.ExportImage(width, height);
    }


    /// <summary>
    /// Imports a graphics file, such as PWM, KPF and other file formats.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="filePath">The file path.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ImportFile(this IScriptContextManager? scriptManager, string filePath)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // This blocks until the import finishes. The status text from the manager is returned
        // unchanged.
        return scriptManager.ImportFile(filePath).GetAwaiter().GetResult();
    }


    /// <summary>
    /// Saves the current project.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string SaveCurrentFile(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // The true flag lets the save overwrite the project's existing file, unlike SaveFile,
        // whose default is false.
        return scriptManager.SaveFile(true).GetAwaiter().GetResult();
    }


    /// <summary>
    /// Saves the graphics view as a project file.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="path">The file path.</param>
    /// <param name="replaceExistingFile">if set to true then it allows to override the existing file.</param>
    public static string SaveFile(this IScriptContextManager? scriptManager, string path, bool replaceExistingFile = false)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // A blank path saves without an explicit path, and replaceExistingFile is still passed on.
        if (!string.IsNullOrWhiteSpace(path))
        {
            return scriptManager.SaveFile(path, replaceExistingFile).GetAwaiter().GetResult();
        }

        return scriptManager.SaveFile(replaceExistingFile).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Gets the coordinate systems data.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <returns>The coordinate systems data results.</returns>
    public static CoordinateSystemsData GetCoordinateSystems(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // The message comes from the out parameter even when the array is returned, so a script
        // can see both.
        return new(scriptManager.GetCoordinateSystems(out var message), message);
    }


    /// <summary>
    /// Zooms the screen view to fit all graphic objects.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ZoomFit(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.ZoomFit();
    }

    /// <summary>
    /// Gets the coordinate system based on the index.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <param name="baseIndex">The base coordinate system name. Leave empty or null if the base coordinate system is the global (ModelWorldOrigin) coordinate system.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData GetCoordinateSystem(this IScriptContextManager? scriptManager, int index, string baseIndex)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // The named base is found first, and its index is the base of the lookup by index.
        var baseCoordinateSystem = scriptManager.GetCoordinateSystem(baseIndex, null, out var message);
        return baseCoordinateSystem == null ? new(null, message) : GetCoordinateSystem(scriptManager, index, baseCoordinateSystem.Index);
    }

    /// <summary>
    /// Gets the coordinate system based on the name.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <param name="baseName">The base coordinate system name. Leave empty or null if the base coordinate system is the global (ModelWorldOrigin) coordinate system.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData GetCoordinateSystem(this IScriptContextManager? scriptManager, string name, int baseName) => GetCoordinateSystem(scriptManager, name, null);

    /// <summary>
    /// Gets the coordinate system based on the index.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <param name="baseIndex">The base coordinate system index. When the value is -1 then the base coordinate system is the global coordinate system.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData GetCoordinateSystem(this IScriptContextManager? scriptManager, int index, int baseIndex = -1)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // A baseIndex of -1 means the global coordinate system. Any other value is passed through
        // unchecked.
        return new(scriptManager.GetCoordinateSystem(index, baseIndex, out var message), message);
    }

    /// <summary>
    /// Gets the coordinate system based on the name.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <param name="baseName">The base coordinate system name. Leave empty or null if the base coordinate system is the global (ModelWorldOrigin) coordinate system.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData GetCoordinateSystem(this IScriptContextManager? scriptManager, string name, string? baseName = null)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        return new(scriptManager.GetCoordinateSystem(name, baseName, out var message), message);
    }

    /// <summary>
    /// Creates new coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="baseIndex">The base coordinate system index. Use -1 for the global coordinate system.</param>
    /// <param name="name">The name.</param>
    /// <param name="positionParams">The position parameters.</param>
    /// <param name="orientationParams">The orientation parameters.</param>
    /// <param name="rotationParams">The rotation parameters.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData CreateCoordinateSystem(this IScriptContextManager? scriptManager,
                                                              int baseIndex,
                                                              string name,
                                                              CSPositionParams positionParams,
                                                              CSOrientationParams orientationParams,
                                                              CSRotationParams rotationParams)
    {
        // All three parameter objects are required when creating, unlike update, where each one
        // may be null.
        if (!CheckParameters(scriptManager, positionParams, orientationParams, rotationParams, out var coordinateSystemData))
        {
            // When CheckParameters fails it always sets the data, so the null-forgiving operator
            // holds.
            return coordinateSystemData!;
        }

        // The explicit operators turn the script-facing parameter types into the UI graphics model
        // types that the manager expects.
        return new(scriptManager!.CreateCoordinateSystem(baseIndex,
                                                         name,
                                                         (UI.Graphics.Models.Geometry.CSPositionParams)positionParams!,
                                                         (UI.Graphics.Models.Geometry.CSOrientationParams)orientationParams!,
                                                         (UI.Graphics.Models.Geometry.CSRotationParams)rotationParams!,
                                                         out var message),
                   message);
    }

    /// <summary>
    /// Creates new coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="baseName">The base coordinate system name. Leave empty or null if the base coordinate system is the global (ModelWorldOrigin) coordinate system.</param>
    /// <param name="name">The name.</param>
    /// <param name="positionParams">The position parameters.</param>
    /// <param name="orientationParams">The orientation parameters.</param>
    /// <param name="rotationParams">The rotation parameters.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData CreateCoordinateSystem(this IScriptContextManager? scriptManager,
                                                              string? baseName,
                                                              string name,
                                                              CSPositionParams positionParams,
                                                              CSOrientationParams orientationParams,
                                                              CSRotationParams rotationParams)
    {
        if (!CheckParameters(scriptManager, positionParams, orientationParams, rotationParams, out var coordinateSystemData))
        {
            return coordinateSystemData!;
        }

        // A null or empty baseName is passed on as is; the documented meaning is the global
        // coordinate system.
        return new(scriptManager!.CreateCoordinateSystem(baseName,
                                                         name,
                                                         (UI.Graphics.Models.Geometry.CSPositionParams)positionParams!,
                                                         (UI.Graphics.Models.Geometry.CSOrientationParams)orientationParams!,
                                                         (UI.Graphics.Models.Geometry.CSRotationParams)rotationParams!,
                                                         out var message),
                   message);
    }

    /// <summary>
    /// Updates an existing coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <param name="newName">The new name. Leave empty or null to keep the same name.</param>
    /// <param name="positionParams">The position parameters.</param>
    /// <param name="orientationParams">The orientation parameters.</param>
    /// <param name="rotationParams">The rotation parameters.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData UpdateCoordinateSystem(this IScriptContextManager? scriptManager,
                                                              int index,
                                                              string? newName,
                                                              CSPositionParams? positionParams,
                                                              CSOrientationParams? orientationParams,
                                                              CSRotationParams? rotationParams)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // A null parameter set is passed through as null instead of converted, which the
        // documentation describes as keeping that part unchanged.
        return new(scriptManager.UpdateCoordinateSystem(index,
                                                        newName,
                                                        positionParams != null ? (UI.Graphics.Models.Geometry.CSPositionParams)positionParams : null,
                                                        orientationParams != null ? (UI.Graphics.Models.Geometry.CSOrientationParams)orientationParams : null,
                                                        rotationParams != null ? (UI.Graphics.Models.Geometry.CSRotationParams)rotationParams : null,
                                                        out var message),
                   message);
    }

    /// <summary>
    /// Updates an existing coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <param name="newName">The new name. Leave empty or null to keep the same name.</param>
    /// <param name="positionParams">The position parameters.</param>
    /// <param name="orientationParams">The orientation parameters.</param>
    /// <param name="rotationParams">The rotation parameters.</param>
    /// <returns>The coordinate system data results.</returns>
    public static CoordinateSystemData UpdateCoordinateSystem(this IScriptContextManager? scriptManager,
                                                              string name,
                                                              string? newName,
                                                              CSPositionParams? positionParams,
                                                              CSOrientationParams? orientationParams,
                                                              CSRotationParams? rotationParams)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // This mirrors the index overload, but the target is chosen by name.
        return new(scriptManager.UpdateCoordinateSystem(name,
                                                        newName,
                                                        positionParams != null ? (UI.Graphics.Models.Geometry.CSPositionParams)positionParams : null,
                                                        orientationParams != null ? (UI.Graphics.Models.Geometry.CSOrientationParams)orientationParams : null,
                                                        rotationParams != null ? (UI.Graphics.Models.Geometry.CSRotationParams)rotationParams : null,
                                                        out var message),
                   message);
    }


    /// <summary>
    /// Shows the coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string? ShowCoordinateSystem(this IScriptContextManager? scriptManager, int index)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.ShowCoordinateSystem(index);
    }


    /// <summary>
    /// Hides the coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string HideCoordinateSystem(this IScriptContextManager? scriptManager, int index)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.HideCoordinateSystem(index);
    }


    /// <summary>
    /// Shows the coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string? ShowCoordinateSystem(this IScriptContextManager? scriptManager, string name)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.ShowCoordinateSystem(name);
    }


    /// <summary>
    /// Hides the coordinate system.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string HideCoordinateSystem(this IScriptContextManager? scriptManager, string name)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.HideCoordinateSystem(name);
    }

    /// <summary>
    /// Sets the coordinate system as active.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="index">The index.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string SetCoordinateSystemActive(this IScriptContextManager? scriptManager, int index)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.SetCoordinateSystemActive(index);
    }


    /// <summary>
    /// Sets the coordinate system as active.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="name">The name.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string SetCoordinateSystemActive(this IScriptContextManager? scriptManager, string name)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.SetCoordinateSystemActive(name);
    }
}
