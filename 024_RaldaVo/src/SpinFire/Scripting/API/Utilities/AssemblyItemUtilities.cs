using System;
using System.Linq;

using SpinFire.Common.Models;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Options.Visualization;
using SpinFire.Scripting.API.Geometry;
using SpinFire.Scripting.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Models.Assembly;

namespace SpinFire.Scripting.API.Utilities
{
    /// <summary>
    /// Provides utility methods for working with assembly items and assemblies, including retrieving assembly item
    /// properties, physical properties, children items, selections, colors, and visibility states for scripting
    /// scenarios.
    /// </summary>
    /// <remarks>The AssemblyItemUtilities class offers a set of static methods to facilitate scripting and
    /// automation involving assembly structures. Methods include querying item properties, manipulating selections,
    /// updating visualizations, and working with colors or visibility. All methods require a non-null
    /// IScriptContextManager instance; if a null reference is provided, methods will return a "no script manager"
    /// message rather than perform the requested operation. This utility class is particularly useful for
    /// developers building scripts that interact programmatically with assembly data and visualization
    /// features.</remarks>
    public static class AssemblyItemUtilities
    {
        #region Get

        /// <summary>
        /// Retrieves the physical properties of the currently selected assembly items.
        /// </summary>
        /// <param name="scriptManager">The script manager context used to access assembly item information. Cannot be null.</param>
        /// <returns>An instance of <see cref="PhysicalPropertiesData"/> containing the physical properties of the selected
        /// assembly items. If <paramref name="scriptManager"/> is null, returns a <see cref="PhysicalPropertiesData"/>
        /// with an empty collection and a message indicating that no script manager is available.</returns>
        public static PhysicalPropertiesData GetPhysicalProperties(this IScriptContextManager scriptManager)
        {
            // A null manager yields an empty result set plus the shared message instead of
            // throwing, so a Python caller can always read both fields without a null check.
            if (scriptManager == null) return new PhysicalPropertiesData(Array.Empty<AssemblyItemPhysicalPropertiesModel>(), ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // The manager reports through an out message alongside the data; both are passed on
            // unchanged so the script sees the same text the manager produced.
            var physicalProperties = scriptManager.GetPhysicalProperties(out message);
            // The wrapper pairs the data with its message, letting one return value cross into
            // Python where out parameters are awkward to consume.
            return new PhysicalPropertiesData(physicalProperties, message);
        }

        /// <summary>
        /// Retrieves the properties of an assembly item associated with the specified script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager from which to obtain the assembly item properties. Cannot be null.</param>
        /// <returns>An instance of <see cref="AssemblyItemPropertiesData"/> containing the properties of the assembly item if
        /// available; if <paramref name="scriptManager"/> is null, returns an instance with an error message indicating the
        /// absence of a script manager.</returns>
        public static AssemblyItemPropertiesData GetProperties(this IScriptContextManager scriptManager)
        {
            // As with physical properties, a null manager returns an empty array rather than null,
            // so scripts can iterate the result without a guard.
            if (scriptManager == null) return new AssemblyItemPropertiesData(Array.Empty<AssemblyItemPropertiesModel>(), ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // The out message is captured before wrapping; the properties and message travel
            // together so a partial result still explains itself.
            var properties = scriptManager.GetProperties(out message);
            return new AssemblyItemPropertiesData(properties, message);
        }

        /// <summary>
        /// Retrieves the currently selected tree items from the specified script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager from which to obtain the selected tree items. Cannot be null.</param>
        /// <returns>An instance of <see cref="TreeItemsData"/> containing the selected tree items and a status message. If
        /// <paramref name="scriptManager"/> is null, returns an instance with an empty item collection and a message indicating
        /// that no script manager is available.</returns>
        public static TreeItemsData GetSelectedItems(this IScriptContextManager scriptManager)
        {
            // An empty TreeItemModel array keeps the return shape identical to the success path,
            // so callers branch on the message, never on null.
            if (scriptManager == null) return new TreeItemsData(Array.Empty<TreeItemModel>(), ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // The selection is read through the manager; this method adds nothing beyond the null
            // guard and the pairing of items with message.
            var items = scriptManager.GetSelectedItems(out message);
            return new TreeItemsData(items, message);
        }

        /// <summary>
        /// Retrieves the top-level tree parent items from the specified script context manager.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the returned object will indicate that
        /// no script manager is available and will contain no tree items.</remarks>
        /// <param name="scriptManager">The script context manager from which to obtain the tree parent items. Cannot be null.</param>
        /// <returns>An instance of <see cref="TreeParentItemsData"/> containing the children tree parent items and a status
        /// message.</returns>
        public static TreeParentItemsData GetChildren(this IScriptContextManager scriptManager)
        {
            // Returns an empty TreeParentItemModel array with the shared message, matching the
            // shape of a successful call.
            if (scriptManager == null) return new TreeParentItemsData(Array.Empty<TreeParentItemModel>(), ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // Child items and the status message come from one call so they always describe the
            // same state of the tree.
            var treeItems = scriptManager.GetChildren(out message);
            return new TreeParentItemsData(treeItems, message);
        }

        #endregion Get

        #region Rename

        /// <summary>
        /// Renames the currently selected item using the specified script context manager.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method returns a result indicating
        /// failure with a message that no script manager is available. No changes are made in this
        /// case.</remarks>
        /// <param name="scriptManager">The script context manager that manages the item to be renamed. Cannot be null.</param>
        /// <param name="name">The new name to assign to the selected item. Cannot be null.</param>
        /// <returns>A ResultData object indicating whether the rename operation succeeded and containing a descriptive message.
        /// Returns a failure result if <paramref name="scriptManager"/> is null.</returns>
        public static ResultData RenameSelectedItem(this IScriptContextManager scriptManager, string name)
        {
            // A null manager is reported as a failed ResultData, so scripts see false instead of
            // an exception and no rename is attempted.
            if (scriptManager == null) return new ResultData(false, ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // The boolean outcome and the manager's message are kept together; the name is passed
            // through as given, with no check here.
            var result = scriptManager.RenameSelectedItem(name, out message);
            return new ResultData(result, message);
        }

        #endregion Rename

        #region Select

        /// <summary>
        /// Selects an item identified by its hierarchical path using the specified script context manager.
        /// </summary>
        /// <remarks>Use this method to programmatically select an item in a hierarchical structure via the
        /// provided script context manager. If <paramref name="scriptManager"/> is null, the method returns a message
        /// indicating that no script manager is available. The selection behavior and validity of the path depend on
        /// the implementation of the script context manager.</remarks>
        /// <param name="scriptManager">The script context manager used to perform the selection. Cannot be null.</param>
        /// <param name="path">An array of integers representing the hierarchical path to the item to select. Each element specifies the index at
        /// successive levels of the item hierarchy.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified item; otherwise, false to add the item to the
        /// current selection.</param>
        /// <returns>A string message indicating the result of the selection operation. If <paramref name="scriptManager"/> is
        /// null, returns a message indicating that no script manager is available; otherwise, returns the result of
        /// the selection operation.</returns>
        public static string SelectItem(this IScriptContextManager scriptManager, int[] path, bool clearSelection = true)
        {
            // Every mutating wrapper below follows this pattern: a null manager returns the shared
            // message and the call is never forwarded.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The path and clearSelection flag are forwarded untouched; interpreting the index
            // path is left to the manager.
            return scriptManager.SelectItem(path, clearSelection);
        }

        /// <summary>
        /// Selects multiple items in the script context manager using the specified hierarchical paths.
        /// </summary>
        /// <param name="scriptManager">The script context manager instance used to perform the selection. Cannot be null.</param>
        /// <param name="paths">An array of integer arrays, where each inner array represents the hierarchical path to an item to select.
        /// Cannot be null.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified items; otherwise, false to add the items
        /// to the current selection. The default is true.</param>
        /// <returns>An array of strings containing status or error messages resulting from the selection operation. Returns a
        /// message indicating the absence of a script manager if <paramref name="scriptManager"/> is null.</returns>
        public static string[] SelectItems(this IScriptContextManager scriptManager, int[][] paths, bool clearSelection = true)
        {
            // The array overload still returns a one-element array on a null manager, so callers
            // expecting string[] get a consistent type.
            if (scriptManager == null) return new string[] { ScriptingUtilities.NoScriptManagerMessage };
            // One message per request comes back from the manager; the paths array is not checked
            // for null here.
            return scriptManager.SelectItems(paths, clearSelection);
        }

        /// <summary>
        /// Selects items in the script context manager by name.
        /// </summary>
        /// <remarks>Use this method to select items in the script context manager using their display names.
        /// If <paramref name="scriptManager"/> is null, the method returns a message indicating the absence of a script
        /// manager.</remarks>
        /// <param name="scriptManager">The script context manager in which the selection will be performed. Cannot be null.</param>
        /// <param name="name">The name of the item to select. This value cannot be null.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified item; otherwise, false to add the item to
        /// the current selection. The default is true.</param>
        /// <returns>A string message indicating the result of the selection operation. If the script manager is null, returns a
        /// message stating that no script manager is available.</returns>
        public static string SelectItems(this IScriptContextManager scriptManager, string name, bool clearSelection = true)
        {
            // The single-name overload returns one string, unlike the int[][] overload, so scripts
            // must not assume an array from every SelectItems call.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // Overload resolution picks this form for a plain string; the name is forwarded
            // without trimming or null checks.
            return scriptManager.SelectItems(name, clearSelection);
        }

        /// <summary>
        /// Selects the specified items in the current script context using the provided <see
        /// cref="IScriptContextManager"/> instance.
        /// </summary>
        /// <remarks>If no items are found matching the provided names, no selection changes are made,
        /// and the return value will indicate this outcome.</remarks>
        /// <param name="scriptManager">The script context manager used to perform the selection operation. Cannot be null.</param>
        /// <param name="names">An array of item names to select. Each name must match an item in the current script context. Cannot be null or
        /// empty.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified items; otherwise, false to add the
        /// items to the current selection.</param>
        /// <returns>A string representing the operation result or a relevant message. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SelectItems(this IScriptContextManager scriptManager, string[] names, bool clearSelection = true)
        {
            // With a string array the result is still a single string, not one entry per name.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The names array is passed as is, so null or empty arrays reach the manager
            // unchanged.
            return scriptManager.SelectItems(names, clearSelection);
        }

        /// <summary>
        /// Selects items in the script context manager that match the specified tree item type.
        /// </summary>
        /// <param name="scriptManager">The script context manager used to perform the operation. Cannot be null.</param>
        /// <param name="type">The tree item type to select. Only items of this type will be selected.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting items of the specified type; otherwise, false to
        /// add to the current selection.</param>
        /// <returns>A string containing the result of the selection operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SelectItems(this IScriptContextManager scriptManager, TreeItemModel.TreeItemType type, bool clearSelection = true)
        {
            // Selecting by tree item type forwards the enum value directly; no range check on the
            // type happens here.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SelectItems(type, clearSelection);
        }

        /// <summary>
        /// Selects items in the script context based on the specified array of tree item types.
        /// </summary>
        /// <remarks>If no items match the specified types, no items will be selected. The method does not
        /// throw if the array is empty or if no matches are found.</remarks>
        /// <param name="scriptManager">The script context manager used to perform the selection operation. Cannot be null.</param>
        /// <param name="types">An array of tree item types to select. Only items matching one of these types will be included in the selection.
        /// Cannot be null.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting items; otherwise, false to add the items to the current
        /// selection. The default is true.</param>
        /// <returns>A string containing the result or status of the selection operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SelectItems(this IScriptContextManager scriptManager, TreeItemModel.TreeItemType[] types, bool clearSelection = true)
        {
            // The types array is forwarded without checks, so an empty or null array is handled,
            // or not, by the manager.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SelectItems(types, clearSelection);
        }

        /// <summary>
        /// Selects the parent tree items associated with the specified item names in the script context manager.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method returns a message indicating
        /// the absence of a script manager. Use this method to programmatically select parent items in the tree view by
        /// item names.</remarks>
        /// <param name="scriptManager">The script context manager instance on which the selection operation will be performed. Cannot be null.</param>
        /// <param name="name">The name of the item whose parent tree item should be selected. The name is matched against all descendants of the
        /// active tree items.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified parent tree items; otherwise, false to add the
        /// items to the current selection. The default is true.</param>
        /// <returns>A string message indicating the result of the selection operation. If successful, this message may provide
        /// information about the selected item; otherwise, it may indicate that no matching item or script manager was
        /// found.</returns>
        public static string SelectParentItems(this IScriptContextManager scriptManager, string name, bool clearSelection = true)
        {
            // Parent selection by name is forwarded; the matching rules live in the manager.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SelectParentItems(name, clearSelection);
        }

        /// <summary>
        /// Selects the parent tree items associated with the specified array of item names in the script context
        /// manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager in which the selection operation will be performed. Cannot be null.</param>
        /// <param name="names">An array of item names whose parent tree items should be selected. Cannot be null or empty.</param>
        /// <param name="clearSelection">true to clear any existing selection before selecting the specified parent items; otherwise, false to
        /// add them to the current selection.</param>
        /// <returns>A string containing the result or status of the selection operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SelectParentItems(this IScriptContextManager scriptManager, string[] names, bool clearSelection = true)
        {
            // The names array reaches the manager unchanged, including null or empty input.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SelectParentItems(names, clearSelection);
        }

        /// <summary>
        /// Clears all currently selected items in the script context manager.
        /// </summary>
        /// <param name="scriptManager">The script context manager instance on which to clear selected items. Cannot be null.</param>
        /// <returns>A string message indicating the result of the operation. If the script manager is null, returns a message
        /// stating that no script manager is available; otherwise, returns the result of the item selection clearing
        /// operation.</returns>
        public static string ClearSelectedItems(this IScriptContextManager scriptManager)
        {
            // Clearing takes no arguments, so the only local decision is the null-manager guard.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.ClearSelectedItems();
        }

        #endregion Select

        #region Color

        /// <summary>
        /// Sets both the front and back colors of the script context using the specified color text.
        /// </summary>
        /// <param name="scriptManager">The script context manager instance on which to set the colors. Cannot be null.</param>
        /// <param name="colorText">A string representation of the color to apply to both the front and back. The format should be recognized by the
        /// underlying color setting implementation.</param>
        /// <returns>A string message indicating the result of the operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SetFrontAndBackColors(this IScriptContextManager scriptManager, string colorText)
        {
            // The color text is not parsed here; a bad string is reported by the manager's
            // returned message, not by an exception in this wrapper.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SetFrontAndBackColors(colorText);
        }

        /// <summary>
        /// Sets the front-facing color for the script rendering context using the specified color string.
        /// </summary>
        /// <remarks>The specified color will affect the rendering of elements in the script context where
        /// front-facing color is applicable. If the provided script manager is null, the method does not perform any
        /// operation and returns an appropriate message.</remarks>
        /// <param name="scriptManager">The script context manager instance on which to set the front color. Cannot be null.</param>
        /// <param name="colorText">The color to apply, specified as a valid color string (such as "#RRGGBB" or a recognized color name).</param>
        /// <returns>A string containing a message indicating success or failure of the operation. Returns an error message if
        /// <paramref name="scriptManager"/> is null.</returns>
        public static string SetFrontColor(this IScriptContextManager scriptManager, string colorText)
        {
            // Only the front color is changed; the text is forwarded without validation.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SetFrontColor(colorText);
        }

        /// <summary>
        /// Sets the background color of the script context using the specified color code.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method does not set the color and
        /// returns a message indicating the absence of a script manager.</remarks>
        /// <param name="scriptManager">The script context manager instance on which to set the background color. Cannot be null.</param>
        /// <param name="colorText">A string representing the background color to apply. Expected to be a valid hexadecimal color code (such as
        /// "#FF0000" for red).</param>
        /// <returns>A string containing a message describing the result of the operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SetBackColor(this IScriptContextManager scriptManager, string colorText)
        {
            // Only the back color is changed; the text is forwarded without validation.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SetBackColor(colorText);
        }

        #endregion Color

        #region Visibility

        /// <summary>
        /// Sets the rendering mode for the specified script context manager.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method does not set any rendering
        /// mode and returns an appropriate error message. Use this method to control how assembly components are
        /// rendered within the script context.</remarks>
        /// <param name="scriptManager">The script context manager instance on which to set the rendering mode. Cannot be null.</param>
        /// <param name="renderMode">The rendering mode to apply to the script context manager.</param>
        /// <returns>A string containing a message describing the result of the operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SetRenderMode(this IScriptContextManager scriptManager, RenderMode renderMode)
        {
            // The render mode enum is forwarded directly; no range check happens here.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SetRenderMode(renderMode);
        }

        /// <summary>
        /// Sets the transparency for the specified script context manager.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method returns a message indicating
        /// the absence of a script manager.</remarks>
        /// <param name="scriptManager">The script context manager instance on which to set the transparency. Cannot be null.</param>
        /// <param name="transparency">The transparency to apply to the script context manager.</param>
        /// <returns>A string containing a message describing the result of the operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string SetTransparency(this IScriptContextManager scriptManager, int transparency)
        {
            // The transparency value is forwarded without clamping, so its accepted range is
            // whatever the manager enforces.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            return scriptManager.SetTransparency(transparency);
        }

        #endregion Visibility

        #region Move

        /// <summary>
        /// Moves the selected assembly items by the specified offsets using the named coordinate system.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and its items.</param>
        /// <param name="x">The distance to move along the X-axis.</param>
        /// <param name="y">The distance to move along the Y-axis.</param>
        /// <param name="z">The distance to move along the Z-axis.</param>
        /// <param name="coordinateSystemName">The name of the coordinate system to use for the move, or <see langword="null"/> to use the default coordinate
        /// system.</param>
        /// <returns>A string result returned by the script manager. Returns a message if the script manager is <see
        /// langword="null"/>.</returns>
        public static string MoveSelectedAssemblyItems(this IScriptContextManager scriptManager, float x, float y, float z, string coordinateSystemName = null)
        {
            // Passing null for the name leaves the choice of coordinate system to the manager;
            // this overload and the int one resolve by argument type.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // Offsets are floats, so Python ints and floats both convert; no zero-move shortcut is
            // taken here.
            return scriptManager.MoveAssemblyItems(x, y, z, coordinateSystemName);
        }

        /// <summary>
        /// Moves the selected assembly items in the script context by the specified offsets and coordinate system number.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and selected items.</param>
        /// <param name="x">The movement offset along the X-axis, in assembly units.</param>
        /// <param name="y">The movement offset along the Y-axis, in assembly units.</param>
        /// <param name="z">The movement offset along the Z-axis, in assembly units.</param>
        /// <param name="coordinateSystemNumber">The zero-based coordinate system number to use for the move. Use 0 for the default system.</param>
        /// <returns>A string result returned by the script manager. Returns a message if the script manager is <see
        /// langword="null"/>.</returns>
        public static string MoveSelectedAssemblyItems(this IScriptContextManager scriptManager, float x, float y, float z, int coordinateSystemNumber = 0)
        {
            // With no name given, a call such as MoveSelectedAssemblyItems(1, 0, 0) binds to this
            // int overload with coordinate system 0.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The coordinate system number is forwarded without a range check.
            return scriptManager.MoveAssemblyItems(x, y, z, coordinateSystemNumber);
        }

        #endregion Move

        #region Rotate

        /// <summary>
        /// Rotates the currently selected assembly items around the specified axis using the specified coordinate
        /// system.
        /// </summary>
        /// <remarks>This extension method is convenient for fluent interfaces and scripting APIs that
        /// operate on assembly item managers. The method delegates to the underlying script context manager to perform
        /// the rotation operation.</remarks>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and script environment.</param>
        /// <param name="axis">The axis around which to rotate the selected assembly items.</param>
        /// <param name="directedAngle">The angle, in degrees, by which to rotate the selected items. Positive values rotate clockwise; negative
        /// values rotate counterclockwise.</param>
        /// <param name="coordinateSystemName">The name of the coordinate system to use for the rotation. If null, the default coordinate system is used.</param>
        /// <returns>A string result returned by the script context manager. Returns an error message if the script manager is
        /// null.</returns>
        public static string RotateSelectedAssemblyItems(this IScriptContextManager scriptManager, Axis axis, double directedAngle, string coordinateSystemName = null)
        {
            // The angle is a double while moves use floats; the value and null name are forwarded
            // unchanged.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // A zero angle is still forwarded, so the manager decides whether that is a no-op.
            return scriptManager.RotateAssemblyItems(axis, directedAngle, coordinateSystemName);
        }

        /// <summary>
        /// Rotates the currently selected assembly items around the specified axis using the specified coordinate
        /// system and directed angle.
        /// </summary>
        /// <remarks>Use this method to rotate assembly items in an interactive or scripted environment. If
        /// the <paramref name="scriptManager"/> parameter is <see langword="null"/>, the method returns a message
        /// indicating that no script manager is available.</remarks>
        /// <param name="scriptManager">The script context manager that provides access to assembly items and script functionality.</param>
        /// <param name="axis">The axis around which to rotate the selected assembly items.</param>
        /// <param name="directedAngle">The angle, in degrees, by which to rotate the assembly items. A positive value rotates the items clockwise;
        /// a negative value rotates them counterclockwise.</param>
        /// <param name="coordinateSystemNumber">The number identifying the coordinate system to use for the rotation. Use 0 to specify the default coordinate
        /// system.</param>
        /// <returns>A string result returned by the script context manager. Returns a message if the script manager is <see
        /// langword="null"/>.</returns>
        public static string RotateSelectedAssemblyItems(this IScriptContextManager scriptManager, Axis axis, double directedAngle, int coordinateSystemNumber = 0)
        {
            // The default number 0 makes this the overload chosen when a script omits the
            // coordinate system.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The axis and coordinate system number go to the manager without validation.
            return scriptManager.RotateAssemblyItems(axis, directedAngle, coordinateSystemNumber);
        }

        #endregion Rotate

        #region Scale

        /// <summary>
        /// Scales the selected assembly items by the specified factors along the X, Y, and Z axes using the given
        /// coordinate system.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and script environment.</param>
        /// <param name="scaleX">The scaling factor to apply along the X axis.</param>
        /// <param name="scaleY">The scaling factor to apply along the Y axis.</param>
        /// <param name="scaleZ">The scaling factor to apply along the Z axis.</param>
        /// <param name="coordinateSystemName">The name of the coordinate system to use for the scaling operation. If null, the default coordinate system is
        /// used.</param>
        /// <returns>A string result returned by the script manager. Returns a message if the script manager is <see
        /// langword="null"/>.</returns>
        public static string ScaleSelectedAssemblyItems(this IScriptContextManager scriptManager, float scaleX, float scaleY, float scaleZ, string coordinateSystemName)
        {
            // This overload has no default for the name, so omitting it selects the int overload
            // below instead.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // Zero or negative factors are not rejected here; any check belongs to the manager.
            return scriptManager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemName);
        }

        /// <summary>
        /// Scales the selected assembly items in the script context by the specified factors along the X, Y, and Z axes
        /// using the given coordinate system.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and its items.</param>
        /// <param name="scaleX">The scaling factor to apply along the X axis.</param>
        /// <param name="scaleY">The scaling factor to apply along the Y axis.</param>
        /// <param name="scaleZ">The scaling factor to apply along the Z axis.</param>
        /// <param name="coordinateSystemNumber">The zero-based index that specifies which coordinate system to use for the scaling operation. Use 0 for the
        /// default coordinate system.</param>
        /// <returns>A string result returned by the script manager. Returns a message if the script manager is <see
        /// langword="null"/>.</returns>
        public static string ScaleSelectedAssemblyItems(this IScriptContextManager scriptManager, float scaleX, float scaleY, float scaleZ, int coordinateSystemNumber = 0)
        {
            // Omitting the last argument binds here with coordinate system 0.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The three factors are forwarded separately, so unequal values give non-uniform
            // scaling.
            return scriptManager.ScaleAssemblyItems(scaleX, scaleY, scaleZ, coordinateSystemNumber);
        }

        /// <summary>
        /// Applies a uniform scaling transformation to all selected assembly items using the specified coordinate
        /// system.
        /// </summary>
        /// <param name="scriptManager">The script context manager that provides access to the assembly environment.</param>
        /// <param name="uniformScaling">The scaling factor to apply uniformly to all selected assembly items. Must be a positive value.</param>
        /// <param name="coordinateSystemName">The name of the coordinate system to use for the scaling operation. Cannot be null or empty.</param>
        /// <returns>A string result returned by the script manager. Returns an error message if the script manager is null.</returns>
        public static string UniformScaleSelectedAssemblyItems(this IScriptContextManager scriptManager, float uniformScaling, string coordinateSystemName)
        {
            // A uniform factor such as 2 forwards one value instead of three equal ones; no sign
            // or zero check happens here.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The coordinate system name is forwarded without an emptiness check.
            return scriptManager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemName);
        }

        /// <summary>
        /// Applies a uniform scaling transformation to all selected assembly items using the specified uniform scaling
        /// factor and coordinate system.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method does not perform any scaling
        /// and returns an appropriate message.</remarks>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and its selected items.</param>
        /// <param name="uniformScaling">The scaling factor to apply uniformly to all selected assembly items. Must be a non-zero value.</param>
        /// <param name="coordinateSystemNumber">The index of the coordinate system to use for the scaling operation. Use 0 for the default coordinate system.</param>
        /// <returns>A string result indicating the outcome of the scaling operation, or an error message if the script manager is
        /// unavailable.</returns>
        public static string UniformScaleSelectedAssemblyItems(this IScriptContextManager scriptManager, float uniformScaling, int coordinateSystemNumber = 0)
        {
            // Omitting the coordinate system selects this overload with number 0.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The factor is not checked for zero or sign before forwarding.
            return scriptManager.UniformScaleAssemblyItems(uniformScaling, coordinateSystemNumber);
        }

        /// <summary>
        /// Converts the selected assembly items from one coordinate system to another using their numeric identifiers.
        /// </summary>
        /// <remarks>Use this method to transform selected assembly items between coordinate systems during
        /// scripting operations. If the script context manager is not available, the method returns a message indicating
        /// the absence of a script manager.</remarks>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and its items.</param>
        /// <param name="fromCoordinateSystemNumber">The numeric identifier of the source coordinate system from which to convert the selected assembly items.</param>
        /// <param name="toCoordinateSystemNumber">The numeric identifier of the target coordinate system to which the selected assembly items will be
        /// converted.</param>
        /// <returns>A string representing the result of the conversion operation, or an error message if the script manager is
        /// unavailable.</returns>
        public static string FromToSelectedAssemblyItems(this IScriptContextManager scriptManager, int fromCoordinateSystemNumber, int toCoordinateSystemNumber)
        {
            // Equal from and to numbers are still forwarded; the wrapper does not short-circuit
            // them.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // Both coordinate system numbers go to the manager without range checks.
            return scriptManager.FromToAssemblyItems(fromCoordinateSystemNumber, toCoordinateSystemNumber);
        }

        /// <summary>
        /// Converts the selected assembly items from one coordinate system to another using their names.
        /// </summary>
        /// <remarks>If the script context manager is not available, the method returns a message
        /// indicating the absence of a script manager. Use this method to transform assembly items between coordinate
        /// systems as part of scripted operations.</remarks>
        /// <param name="scriptManager">The script context manager that provides access to the assembly and its items.</param>
        /// <param name="fromCoordinateSystemName">The name of the coordinate system from which to convert the selected assembly items.</param>
        /// <param name="toCoordinateSystemName">The name of the coordinate system to which the selected assembly items will be converted.</param>
        /// <returns>A string representing the result of the conversion operation. Typically returns an empty string or a result
        /// message; returns an error message if the script manager is unavailable.</returns>
        public static string FromToSelectedAssemblyItems(this IScriptContextManager scriptManager, string fromCoordinateSystemName, string toCoordinateSystemName)
        {
            // The names are forwarded as given; null or unknown names are reported by the manager.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // Mixing a name and a number is not possible, as the overloads take two ints or two
            // strings.
            return scriptManager.FromToAssemblyItems(fromCoordinateSystemName, toCoordinateSystemName);
        }

        #endregion Scale

        #region Mirror

        /// <summary>
        /// Mirrors the selected assembly items across the specified axis-aligned plane within the given coordinate
        /// system.
        /// </summary>
        /// <param name="scriptManager">The script context manager instance used to perform the mirroring operation. Cannot be null.</param>
        /// <param name="plane">The axis-aligned plane across which to mirror the selected assembly items.</param>
        /// <param name="coordinateSystemNumber">The index of the coordinate system in which to perform the mirroring operation. Use 0 for the default
        /// coordinate system.</param>
        /// <returns>A string message indicating the result of the mirroring operation. Returns an error message if the script
        /// manager is null.</returns>
        public static string MirrorSelectedAssemblyItems(this IScriptContextManager scriptManager, PlaneModel.AxisAlignedPlane plane, int coordinateSystemNumber = 0)
        {
            // Omitting the coordinate system binds here with number 0.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The plane enum and number are forwarded without validation.
            return scriptManager.MirrorAssemblyItems(plane, coordinateSystemNumber);
        }

        /// <summary>
        /// Mirrors the selected assembly items across the specified axis-aligned plane using the named coordinate
        /// system.
        /// </summary>
        /// <param name="scriptManager">The script context manager instance on which to perform the mirroring operation. Cannot be null.</param>
        /// <param name="plane">The axis-aligned plane across which to mirror the selected assembly items.</param>
        /// <param name="coordinateSystemName">The name of the coordinate system to use for the mirroring operation. Cannot be null or empty.</param>
        /// <returns>A string containing the result or status of the mirroring operation. Returns an error message if <paramref
        /// name="scriptManager"/> is null.</returns>
        public static string MirrorSelectedAssemblyItems(this IScriptContextManager scriptManager, PlaneModel.AxisAlignedPlane plane, string coordinateSystemName)
        {
            // Passing a name selects this overload; it has no default, so the int overload is used
            // when the name is omitted.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The name reaches the manager unchanged, including null.
            return scriptManager.MirrorAssemblyItems(plane, coordinateSystemName);
        }

        #endregion Mirror

        #region Export

        /// <summary>
        /// Exports all points managed by the specified script context manager to a file at the given path.
        /// </summary>
        /// <param name="scriptManager">The script context manager containing the points to export. Cannot be null.</param>
        /// <param name="path">The file path where the points will be exported. If null or whitespace, the export is performed
        /// without a path.</param>
        /// <returns>A string containing a message about the result of the export operation, or an error message if the script
        /// manager is not available.</returns>
        public static string ExportAllPoints(this IScriptContextManager scriptManager, string path)
        {
            // The export path is checked only after the manager, so a null manager is always
            // reported first.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // A null, empty or whitespace path calls the parameterless export, leaving the
            // destination to the manager.
            if (!string.IsNullOrWhiteSpace(path)) return scriptManager.ExportAllPoints(path);
            // Reached only when no usable path was given.
            return scriptManager.ExportAllPoints();
        }

        /// <summary>
        /// Exports the selected points from the specified script context manager to a file at the given path.
        /// </summary>
        /// <remarks>If <paramref name="scriptManager"/> is null, the method does not perform any export
        /// and returns an error message indicating that no script manager is available. Use this method to export
        /// selected points for further processing or analysis.</remarks>
        /// <param name="scriptManager">The script context manager instance from which to export selected points. Cannot be null.</param>
        /// <param name="path">The file system path where the exported points will be saved. Must be a valid, writable path.</param>
        /// <returns>A string containing the result of the export operation, such as a success message or error details. Returns
        /// an error message if <paramref name="scriptManager"/> is null.</returns>
        public static string ExportSelectedPoints(this IScriptContextManager scriptManager, string path)
        {
            // Unlike ExportAllPoints, the path here is forwarded even when blank.
            if (scriptManager == null) return ScriptingUtilities.NoScriptManagerMessage;
            // The manager's message is the only report of whether the file was written.
            return scriptManager.ExportSelectedPoints(path);
        }

        #endregion Export

        #region Create

        /// <summary>
        /// Creates an axis-aligned bounding box through the manager and returns success with its
        /// message; showPanel defaults to false.
        /// </summary>
        public static ResultData CreateAxisAlignedBoundingBox(this IScriptContextManager scriptManager, bool showPanel = false)
        {
            // A null manager is reported as a failed ResultData, matching the rename wrapper.
            if (scriptManager == null) return new ResultData(false, ScriptingUtilities.NoScriptManagerMessage);
            string message;
            // The out message is filled before the boolean is wrapped, so both describe the same
            // attempt.
            var result = scriptManager.CreateAxisAlignedBoundingBox(out message, showPanel);
            return new ResultData(result, message);
        }

        #endregion Create
    }
}
