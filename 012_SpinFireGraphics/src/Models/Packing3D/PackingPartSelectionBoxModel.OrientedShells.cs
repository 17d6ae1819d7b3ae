using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.Geometry.Algorithms.Packing3D;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Packing3D;

public partial class PackingPartSelectionBoxModel {
    /// <summary>The six orientation types the packing dialog offers (three axis-aligned, three minimum box).</summary>
    private const int OrientationCount = 6;

    /// <summary>Faces of a <see cref="Box3D.Corners"/> box as a facelist, each face wound outwards.</summary>
    private static readonly int[] BoxFaces = {
        4, 0, 1, 2, 3, 4, 4, 7, 6, 5, 4, 0, 4, 5, 1, 4, 1, 5, 6, 2, 4, 2, 6, 7, 3, 4, 3, 7, 4, 0
    };

    /// <summary>
    /// Fills the model's orientation cache that <see cref="DisplayOrientationShell"/> reads: for each
    /// packable item and each scene child, its box turned into every orientation as the packing turns
    /// it, moved to start at the origin, keyed by its UniqueAssemblyId. Items with no geometry get no entry.
    /// </summary>
    public void ComputeOrientedShellsDictionary(IEnumerable<AssemblyItemModel> packableItems, IEnumerable<AssemblyItemModel> sceneChildren) {
        _graphics3DModel.UniqueOrientationsEachPart.Clear();
        foreach (AssemblyItemModel item in packableItems.Concat(sceneChildren)) {
            Point[] bounds = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            if (!item.AccumulateAxisAlignedBoundingBox(ref bounds, _graphics3DModel.SelectedGraphics3DView)) {
                continue;
            }
            Point3D[] corners = new Box3D(bounds.ToPoint3Ds()).Corners;
            if (!item.GetMaterialMapping(out MaterialMappingKit material)) {
                material = new MaterialMappingKit();
            }
            _graphics3DModel.UniqueOrientationsEachPart[item.UniqueAssemblyId] = Enumerable.Range(0, OrientationCount).Select(index => {
                Matrix4x4D rotation = Packing3DModel.GetOrientationRotation(index);
                Box3D turned = new Box3D(rotation.Transform(corners));
                Matrix4x4D local = rotation.Translate(-turned.Min.X, -turned.Min.Y, -turned.Min.Z);
                return new DataStruct(new ConvexHull3D(local.Transform(corners), BoxFaces), local, material);
            }).ToArray();
        }
    }
}
