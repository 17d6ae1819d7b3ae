using SpinFire.Common.Models;
using SpinFire.IO.Data.Primitives;
using SpinFire.Scripting.API.Geometry;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Managers;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Models.Geometry;

namespace SpinFire.Scripting.API.Utilities
{
    /// <summary>
    /// Provides utility methods for creating and managing geometry objects such as lines and shells within a script
    /// context, enabling scripted geometry manipulation and scene updates.
    /// </summary>
    /// <remarks>The GeometryUtilities class offers a set of static methods for inserting, updating, and
    /// deleting geometry elements in a 2D or 3D script context. These methods are typically used in scripting
    /// environments to automate graphics operations, manage user geometry, and synchronize changes with the rendering
    /// engine. All methods require a non-null IScriptContextManager instance; passing null will result in a message
    /// indicating that no script manager is available. Methods that insert geometry return result objects containing
    /// identifiers and status messages for the operation. Thread safety and specific script context requirements depend
    /// on the underlying script manager implementation.</remarks>
    public static class GeometryUtilities
    {
        /// <summary>
        /// Default line and face color for 3D contexts, used when a script passes no color.
        /// </summary>
        public const string Default3DColorText = "#FFFFFFFF";
        /// <summary>
        /// Default color for 2D contexts, used in place of the 3D default when Is3D is false.
        /// </summary>
        public const string Default2DColorText = "#FF000000";
        /// <summary>
        /// Default line width; also the default parameter value for the insert methods.
        /// </summary>
        public const int DefaultWidth = 2;

        /// <summary>
        /// Inserts a straight line segment between the specified start and end points using the provided script
        /// context.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the graphics environment and script execution context.
        /// Cannot be null.</param>
        /// <param name="startPoint">An array of three floating-point values representing the X, Y, and Z coordinates of the line's starting
        /// point.</param>
        /// <param name="endPoint">An array of three floating-point values representing the X, Y, and Z coordinates of the line's ending point.</param>
        /// <param name="colorText">The color of the line specified as a string. If null, the default color for the current 2D or 3D context is
        /// used.</param>
        /// <param name="width">The width, in pixels, of the line. Must be greater than zero. The default is 2.</param>
        /// <param name="updateCanvas">true to refresh the canvas immediately after inserting the line; otherwise, false.</param>
        /// <returns>A LineData object containing the identifier of the inserted line, a result message, and a reference to the
        /// script context manager. If <paramref name="scriptManager"/> is null, returns a LineData object with an error
        /// message and null values.</returns>
        public static LineData InsertLine(this IScriptContextManager scriptManager, float[] startPoint, float[] endPoint, string colorText = null, float width = GeometryUtilities.DefaultWidth, bool updateCanvas = true)
        {
            // A null manager yields LineData with a null id and null manager, so scripts must
            // check the id before reusing it.
            if (scriptManager == null) return new LineData(null, ScriptingUtilities.NoScriptManagerMessage, null);
            // The default color is picked from Is3D only when the caller passes null; an empty
            // string is forwarded as given.
            colorText = colorText ?? (scriptManager.Is3D ? Default3DColorText : Default2DColorText);
            var result = scriptManager.InsertLine(startPoint, endPoint, colorText, width, updateCanvas);
            // The manager is stored in the result so later operations on the line reach the same
            // context that created it.
            return new LineData(result.LineId, result.Message, scriptManager);
        }

        /// <summary>
        /// Inserts a polyline into the specified script context using the provided points and rendering options.
        /// </summary>
        /// <param name="scriptManager">The script context manager to which the polyline will be added. Cannot be null.</param>
        /// <param name="points">An array of points, where each point is represented by a float array of length 2 or 3, defining the vertices
        /// of the polyline.</param>
        /// <param name="colorText">The color of the polyline specified as a string. If null, a default color is used based on whether the script
        /// context is 3D.</param>
        /// <param name="width">The width of the polyline in pixels. Must be greater than zero. The default is 2.</param>
        /// <param name="updateCanvas">true to update the canvas after inserting the polyline; otherwise, false.</param>
        /// <returns>A LineData object containing the identifier and status message of the inserted polyline, or an error message
        /// if the script context manager is null.</returns>
        public static LineData InsertPolyline(this IScriptContextManager scriptManager, float[][] points, string colorText = null, float width = GeometryUtilities.DefaultWidth, bool updateCanvas = true)
        {
            // A null manager yields LineData with null id and manager, as for a single line.
            if (scriptManager == null) return new LineData(null, ScriptingUtilities.NoScriptManagerMessage, null);
            // The same 3D/2D default color rule applies as for single lines.
            colorText = colorText ?? (scriptManager.Is3D ? Default3DColorText : Default2DColorText);
            // The points-array overload of InsertLine is used, so polylines and lines share
            // LineData and one id space.
            var result = scriptManager.InsertLine(points, colorText, width, updateCanvas);
            return new LineData(result.LineId, result.Message, scriptManager);
        }

        /// <summary>
        /// Updates the canvas associated with the specified script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager containing the canvas to update. Cannot be null.</param>
        /// <returns>A string containing a message indicating the result of the update operation. If <paramref name="scriptManager"/>
        /// is null, returns a message indicating that no script manager is available.</returns>
        public static string UpdateCanvas(this IScriptContextManager scriptManager)
        {
            // Useful after inserting several items with updateCanvas false, so the canvas redraws
            // once.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.UpdateCanvas();
        }

        /// <summary>
        /// Deletes the specified line from the script context managed by the given script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager that manages the script and its lines. Cannot be null.</param>
        /// <param name="lineID">The unique identifier of the line to delete within the script context.</param>
        /// <param name="updateCanvas">true to update the canvas after deleting the line; otherwise, false.</param>
        /// <returns>A string containing the result message of the deletion operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string DeleteLine(this IScriptContextManager scriptManager, string lineID, bool updateCanvas = true)
        {
            // The line id is forwarded without a check; an unknown id is reported through the
            // returned message.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.DeleteLine(lineID, updateCanvas);
        }

        /// <summary>
        /// Deletes all objects that were created by the user within the specified script context.
        /// </summary>
        /// <returns>A string containing a message indicating the result of the operation.</returns>
        public static string DeleteUserGeometry(this IScriptContextManager scriptManager)
        {
            // Always passes true, so the canvas is updated after the deletion.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.DeleteUserGeometry(true);
        }

        /// <summary>
        /// Inserts a new shell into the specified script context using the provided vertex and face data, with optional
        /// styling characteristics.
        /// </summary>
        /// <remarks>This extension method is intended for use in scripting scenarios where geometry and
        /// visualization are manipulated programmatically. If <paramref name="scriptManager"/> is null, the method does
        /// not perform any operation. The order and structure of <paramref name="points"/> and <paramref
        /// name="faces"/> must correspond to the expected mesh topology of the script context.</remarks>
        /// <param name="scriptManager">The script context manager instance to which the shell will be added. Cannot be null.</param>
        /// <param name="points">An array of three-dimensional vertex coordinates, where each inner array contains the x, y, and z values of a
        /// point. Cannot be null or empty.</param>
        /// <param name="faces">An array representing the indices of vertices that form each face of the shell. Each face is defined by a
        /// sequence of indices referencing entries in <paramref name="points"/>. Cannot be null or empty.</param>
        /// <param name="faceColorText">The color of the shell's faces, specified as a string. If null, the default color for the script context's
        /// current dimensionality is used.</param>
        /// <param name="updateCanvas">true to update the canvas after inserting the shell; otherwise, false.</param>
        /// <param name="setFaces">true to include the shell's faces in the rendering; otherwise, false.</param>
        /// <param name="setEdges">true to include the shell's edges in the rendering; otherwise, false.</param>
        /// <param name="setLights">true to enable lighting effects on the shell; otherwise, false.</param>
        /// <param name="edgeColorText">The color of the shell's edges, specified as a string. If null, the default edge color is used.</param>
        /// <param name="faceColorTexts">An optional array of color strings specifying the color for each face. If null, all faces use <paramref
        /// name="faceColorText"/>.</param>
        /// <param name="faceVisibilities">An optional array indicating the visibility of each face. If null, all faces are visible.</param>
        /// <returns>A ShellData object containing the identifier of the inserted shell, the result message, and a reference to
        /// the script context manager. If <paramref name="scriptManager"/> is null, returns a ShellData object with an
        /// error message and null values.</returns>
        public static ShellData InsertShell(this IScriptContextManager scriptManager, float[][] points, int[] faces, string faceColorText = null, bool updateCanvas = true, bool setFaces = true, bool setEdges = true, bool setLights = false,
            string edgeColorText = null, string[] faceColorTexts = null, bool[] faceVisibilities = null)
        {
            // A null manager yields ShellData with a null id and null manager.
            if (scriptManager == null) return new ShellData(null, ScriptingUtilities.NoScriptManagerMessage, null);
            // Only the face color gets the 3D/2D default; edgeColorText stays null when omitted.
            faceColorText = faceColorText ?? (scriptManager.Is3D ? Default3DColorText : Default2DColorText);
            // All optional arrays are forwarded as given, so per-face colors or visibilities of
            // the wrong length are handled by the manager.
            var result = scriptManager.InsertShell(points, faces, faceColorText, updateCanvas, setFaces, setEdges, setLights, edgeColorText, faceColorTexts, faceVisibilities);
            // The manager is kept with the shell id so later calls target the creating context.
            return new ShellData(result.ShellId, result.Message, scriptManager);
        }

        /// <summary>
        /// Deletes the specified shell from the script context managed by the provided script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager responsible for managing the script and its shells. Cannot be null.</param>
        /// <param name="shellID">The unique identifier of the shell to delete. Must correspond to an existing shell in the script context.</param>
        /// <param name="updateCanvas">Specifies whether the canvas should be updated after deleting the shell. If <see langword="true"/>, the canvas
        /// is refreshed; otherwise, it is not.</param>
        /// <returns>A string containing the result message from the deletion operation. If the script manager is <see
        /// langword="null"/>, returns a message indicating that no script manager is available.</returns>
        public static string DeleteShell(this IScriptContextManager scriptManager, string shellID, bool updateCanvas = true)
        {
            // The shell id is forwarded unchecked; an unknown id is reported through the returned
            // message.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.DeleteShell(shellID, updateCanvas);
        }
    }
}
