using SpinFire.Graphics.Models;
using SpinFire.Scripting.API.Geometry;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Models.Sectioning;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Utilities;

/// <summary>
/// The section plane utilities that provide functionalities for the scripts implementation.
/// </summary>
public static class SectionPlaneUtilities
{
    /// <summary>
    /// Toggles the sectioning from showing from a single section plane to all three section planes.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    public static void ToggleSinglePlane(this IScriptContextManager? scriptManager)
    {
        // With no manager this returns silently, because these toggles have no status value to
        // report.
        if (scriptManager == null)
        {
            return;
        }

        scriptManager.SectionOperations(Graphics.Models.Sectioning.SectionOperation.SinglePlane);
    }

    /// <summary>
    /// Toggles the sectioning from showing from two section planes to all three section planes.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    public static void ToggleTwoPlanes(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return;
        }

        scriptManager.SectionOperations(Graphics.Models.Sectioning.SectionOperation.TwoPlanes);
    }

    /// <summary>
    /// Toggles the sectioning from showing from all three section planes to a single section plane.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    public static void ToggleThreePlanes(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return;
        }

        scriptManager.SectionOperations(Graphics.Models.Sectioning.SectionOperation.ThreePlanes);
    }

    /// <summary>
    /// Moves the section plane to the specified translation amount.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="x">The x translation.</param>
    /// <param name="y">The y translation.</param>
    /// <param name="z">The z translation.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string MoveSelectedSectionPlane(this IScriptContextManager? scriptManager, float x, float y, float z)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.MoveSelectedSectionPlane(x, y, z);
    }

    /// <summary>
    /// Moves the section plane to the specified translation amount.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="plane">The section plane axis of the section plane to be rotated.</param>
    /// <param name="x">The x translation.</param>
    /// <param name="y">The y translation.</param>
    /// <param name="z">The z translation.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string MoveSectionPlane(this IScriptContextManager? scriptManager, PlaneModel.AxisAlignedPlane plane, float x, float y, float z)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.MoveSectionPlane(plane, x, y, z);
    }

    /// <summary>
    /// Rotates the selected section plane with the specified axis and rotation angle.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="plane">The section plane axis of the section plane to be rotated.</param>
    /// <param name="axis">The selected rotation axis.</param>
    /// <param name="directedAngle">The rotation angle in degrees.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string RotateSectionPlane(this IScriptContextManager? scriptManager, PlaneModel.AxisAlignedPlane plane, PlaneModel.PlaneAxis axis, double directedAngle)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.RotateSectionPlane(plane, axis, directedAngle);
    }


    /// <summary>
    /// Resets the transformation of selected section plane.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="plane">The section plane axis of the section plane to be reset.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ResetSectionPlaneTransformation(this IScriptContextManager? scriptManager, PlaneModel.AxisAlignedPlane plane)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.ResetSectionPlaneTransformation(plane);
    }

    /// <summary>
    /// Resets all the transformations on all section planes.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ResetSectionPlaneTransformations(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        return scriptManager.ResetSectionPlaneTransformations();
    }

    /// <summary>
    /// Gets the section cut edges profile.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <returns>The section cut edges profile.</returns>
    public static SectionCutEdgesProfile GetSectionCutEdges(this IScriptContextManager? scriptManager)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        // This blocks on the async fetch so the call stays synchronous for scripts.
        var sectionCutEdgesModel = scriptManager.GetSectionCutEdges().GetAwaiter().GetResult();

        // Each plane's point set is paired by position with the matching entry in PointsText. Both
        // jagged arrays must have the same shape, or indexing throws. If Points is null, the
        // profile keeps only the error message.
        return new(sectionCutEdgesModel.Points?.Select((a, i) => new SectionCutPlaneEdges(a.Select((c, d) => new CutEdge(c, sectionCutEdgesModel.PointsText![i][d])).ToArray())).ToArray(),
                   sectionCutEdgesModel.ErrorMessage);
    }

    /// <summary>
    /// Export the current graphics model cross-sections.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="path">The file path.</param>
    /// <returns>A message indicating the status of the operation.</returns>
    public static string ExportSectionCutProfiles(this IScriptContextManager? scriptManager, string path)
    {
        if (scriptManager == null)
        {
            return ScriptingUtilities.NoScriptManagerMessage;
        }

        // A blank path exports through the overload without a path.
        if (!string.IsNullOrWhiteSpace(path))
        {
            return scriptManager.ExportSectionCutProfiles(path);
        }

        return scriptManager.ExportSectionCutProfiles();
    }


    /// <summary>
    /// Gets the projection area of the section planes.
    /// </summary>
    /// <param name="scriptManager">The script manager instance.</param>
    /// <param name="plane">The plane.</param>
    /// <returns>The projection area data.</returns>
    public static ProjectionAreaData GetProjectionArea(this IScriptContextManager? scriptManager, PlaneModel.AxisAlignedPlane? plane = null)
    {
        if (scriptManager == null)
        {
            return new(null, ScriptingUtilities.NoScriptManagerMessage);
        }

        ProjectionAreaModel? projArea;
        string? message;
        // With no plane given, the manager computes the area without a plane filter, and the
        // overload it picks decides which planes count.
        if (plane.HasValue)
        {
            projArea = scriptManager.GetProjectionArea(plane.Value, out message);
        }
        else
        {
            projArea = scriptManager.GetProjectionArea(out message);
        }

        return new(projArea, message);
    }
}
