/*
 * Previews a part's selected orientations as translucent convex hulls, laid side by side along X
 * in a dedicated HPS segment. That segment is included into the selected 3D view's segment only
 * while the preview is shown. DisplayOrientationShell reads each part's orientation data from the
 * Graphics3DModel cache and uses each hull's bounds to space the hulls before inserting shells.
 * DeleteOrientationShell removes the include, flushes the segment and deletes the shells. The two
 * methods share the shell key list, the include key and the display flag. The finalizer disposes
 * the segment and shell key wrappers.
 */
using HPS;
using SpinFire.Geometry;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize;
using SpinFire.Graphics;
using System;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Packing3D;

public partial class PackingPartSelectionBoxModel {
    /// <summary>
    /// Entry types of the packing caches that Graphics3DModel and SpinFire.Graphics declare; no
    /// member of theirs is read yet.
    /// </summary>
    public class PartSelectionBox { }

    public class PackingAreaList { }

    private readonly Graphics3DModel _graphics3DModel;
    
    /// <summary>
    /// One cached orientation of a part: its hull, bounding box local matrix and material mapping.
    /// The matrix parameter is passed by read-only reference.
    /// </summary>
    internal readonly struct DataStruct {
        public readonly ConvexHull3D Hull;
        public readonly Matrix4x4D BoundingBoxLocalMatrix;
        public readonly MaterialMappingKit MaterialMappingKit;

        public DataStruct(ConvexHull3D hull, in Matrix4x4D boundingBoxLocalMatrix, MaterialMappingKit materialMappingKit) {
            Hull = hull;
            BoundingBoxLocalMatrix = boundingBoxLocalMatrix;
            MaterialMappingKit = materialMappingKit;
        }
    }

    private const int Factor = 5;
    /// <summary>
    /// Face alpha applied to every preview shell.
    /// </summary>
    private const float ShellTransparency = 0.2f;
    /// <summary>
    /// Multiplier on each hull's largest extent that gives its slot width along X. A value of 1.2
    /// makes a slot 20% wider than that extent.
    /// </summary>
    private const double Gap = 1.2;

    public HPS.SegmentKey OrientationShellSegmentKey;
    public List<HPS.ShellKey> OrientationShellKeys {
        get => _orientationShellKeys;
        set => _orientationShellKeys = value;
    }
    private List<HPS.ShellKey> _orientationShellKeys;
    
    /// <summary>
    /// Include of the preview segment into the view's segment. DisplayOrientationShell sets it and
    /// DeleteOrientationShell deletes and clears it.
    /// </summary>
    private IncludeKey? _orientationShellInclude;

    /// <summary>
    /// Set true only after a display finishes and false after a delete. An early return from
    /// DisplayOrientationShell leaves it unchanged.
    /// </summary>
    public bool IsOrientationBeingDisplayed {
        get => _isOrientationBeingDisplayed;
        set => _isOrientationBeingDisplayed = value;
    }

    private bool _isOrientationBeingDisplayed;

    public void DisplayOrientationShell(string[] keys, int[] selectedOrientations, Container packingContainer, StackPacking.StackingDirection stackingDirection) {
        // A null or empty selection draws nothing and changes no state.
        if (selectedOrientations == null || selectedOrientations.Length == 0) {
            return;
        }
        
        Dictionary<string, DataStruct[]> uniqueOrientationsEachPart = new(keys.Length);
        
        foreach (string key in keys) {
            // If any key has no cached orientations, the method returns before it creates the list
            // or inserts a shell, so a partial set is never shown.
            if (!_graphics3DModel.UniqueOrientationsEachPart.TryGetValue(key, out DataStruct[] data)) {
                return;
            }
            uniqueOrientationsEachPart[key] = data;
        }
        
        // This replaces the list without deleting earlier shells. Call DeleteOrientationShell
        // first when a preview is already shown, or those shells stop being tracked.
        OrientationShellKeys = new List<HPS.ShellKey>(selectedOrientations.Length * keys.Length);
        
        foreach (KeyValuePair<string, DataStruct[]> kvp in uniqueOrientationsEachPart) {
            DataStruct[] data = kvp.Value;
            string key = kvp.Key;

            Bounds3D[] bounds = new Bounds3D[selectedOrientations.Length];
            double[] scaleXs = new double[selectedOrientations.Length];
            double[] scaleYs = new double[selectedOrientations.Length];
            double[] scaleZs = new double[selectedOrientations.Length];
            double[] scales = new double[selectedOrientations.Length];

            for (int index = 0; index < selectedOrientations.Length; index++) {
                // Each selected value indexes the part's orientation array, so a value outside
                // that array throws.
                ConvexHull3D_Extensions.ComputeAxisAlignedBounds(data[selectedOrientations[index]].Hull.Points, out bounds[index]);

                Bounds3D bound = bounds[index];
                scaleXs[index] = bound.Maximum.X - bound.Minimum.X;
                scaleYs[index] = bound.Maximum.Y - bound.Minimum.Y;
                scaleZs[index] = bound.Maximum.Z - bound.Minimum.Z;
                // The largest extent sizes the slot whatever the hull's direction. For example,
                // bounds of 4 x 2 x 3 give 4.
                scales[index] = Math.Max(scaleXs[index], Math.Max(scaleYs[index], scaleZs[index]));
            }

            // Starting at minus the first slot makes this the sum of every slot but the first.
            // Scales 4 and 2 give -4.8 + 4.8 + 2.4 = 2.4.
            double totalWidth = -(scales[0] * Gap);

            for (int index = 0; index < selectedOrientations.Length; index++) {
                totalWidth += scales[index] * Gap;
            }

            // Subtracting half that width centres the row on the origin.
            double offset = totalWidth * 0.5;
            // Position also starts one slot back, so the first hull lands at 0 - offset. With
            // scales 4 and 2 and an offset of 1.2, the x positions come out as -1.2 and 1.2.
            double position = -(scales[0] * Gap);
            
            for (int index = 0; index < selectedOrientations.Length; index++) {
                ConvexHull3D hull = _graphics3DModel.UniqueOrientationsEachPart[key][selectedOrientations[index]].Hull;

                ConvexHull3D newHull =
                    new ConvexHull3D(hull.Points, hull.FacePlaneIndices);

                // The position is a running sum of the gap-scaled slots, matching totalWidth.
                position += scales[index] * Gap;
                Vector3D origin = new Vector3D(
                    position - offset,
                    0,
                    0);

                newHull = newHull.Translated(origin);

                MaterialMappingKit materialMapping =
                    _graphics3DModel.UniqueOrientationsEachPart[key][selectedOrientations[index]].MaterialMappingKit;

                // Each shell goes into the shared preview segment with the part's material
                // mapping, its face alpha set to ShellTransparency.
                HPS.ShellKey orientationShellKey =
                    OrientationShellSegmentKey.InsertShell(newHull.ToShellKit())
                        .SetMaterialMapping(materialMapping.SetFaceAlpha(ShellTransparency));
                
                OrientationShellKeys.Add(orientationShellKey);
            }
        }
        
        // The segment is included into the view only after every shell has been inserted.
        _orientationShellInclude = _graphics3DModel.SelectedGraphics3DView.SegmentKey.IncludeSegment(OrientationShellSegmentKey);
        IsOrientationBeingDisplayed = true;
    }

    /// <summary>
    /// Every step checks for null first, so this also runs when no preview exists or none was ever
    /// shown.
    /// </summary>
    public void DeleteOrientationShell() {
        if (_orientationShellInclude != null) {
            _orientationShellInclude.Delete();
            // The include is deleted from the scene before its wrapper is disposed, then cleared
            // so a second call skips it.
            _orientationShellInclude.Dispose();
            _orientationShellInclude = null;
        }

        // Flush empties the segment but keeps it, so the next display can reuse it.
        OrientationShellSegmentKey?.Flush();
        
        if (OrientationShellKeys != null) {
            // The shells are deleted, but the list keeps its keys until the next display replaces
            // it.
            foreach (HPS.ShellKey key in OrientationShellKeys) {
                key.Delete();
            }
        }

        IsOrientationBeingDisplayed = false;  
    }

    public PackingPartSelectionBoxModel(Graphics3DModel graphics3DModel) {
        _graphics3DModel = graphics3DModel;
        // Each instance creates its own root segment, which is part of no view until a display
        // includes it.
        OrientationShellSegmentKey = HPS.Database.CreateRootSegment().Subsegment("Orientation Shell Segment");
        OrientationShellSegmentKey.GetPerformanceControl().SetDisplayLists(HPS.Performance.DisplayLists.Segment);
        // Everything in the preview segment is visible except vertices and edges.
        OrientationShellSegmentKey.GetVisibilityControl().SetEverything(true).SetVertices(false).SetEdges(false);
        OrientationShellKeys = null;
    }

    /// <summary>
    /// The finalizer only disposes the wrappers of the segment and shell keys; it does not delete
    /// them from the database.
    /// </summary>
    ~PackingPartSelectionBoxModel() {
        OrientationShellSegmentKey?.Dispose();
        if (OrientationShellKeys != null) {
            foreach (HPS.ShellKey key in OrientationShellKeys) {
                key?.Dispose();
            }
        }
    }
}
