/*
 * Boundary area markup built from visited edge points, which can carry a surface shell for
 * highlighting. Create copies the points into an array and stores the center, area, insert point
 * and optional shell lists with the surface marked visible. It then sets the geometry scale and
 * updates the name.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

#nullable enable
namespace SpinFire.Graphics.Models.Markups;

public class BoundaryAreaByEdgesModel : BoundaryAreaWithSurfaceModel
{
    public override void HighlightShells(bool enable)
    {
        // Goes through every graphics model this markup has and toggles each highlighted shell
        // item in it; if there are none, nothing happens.
        foreach (var item in MarkupGraphicsModels.SelectMany(x => x.Items.OfType<HighlightedShellModel>()))
            item.SetHighlight(enable);
    }

    public static BoundaryAreaByEdgesModel Create(GraphicsModel graphicsModel, List<Point3D> visitedPoints,
        in Point3D centerPoint, double area, in Point3D insertPoint,
        Point3D[]? shellPointList = null, int[]? shellFaceList = null, double geometryScale = 1.0)
    {
        // ToArray copies the list, so later changes to the caller's list do not reach the stored
        // data.
        var data = new BoundaryAreaByEdgesData
        {
            VisitedPoints = visitedPoints.ToArray(),
            CenterPoint = centerPoint,
            Area = area,
            InsertPoint = insertPoint,
            IsSurfaceVisible = true,
            SurfaceShellPointList = shellPointList,
            SurfaceShellFaceList = shellFaceList,
        };

        var model = new BoundaryAreaByEdgesModel(graphicsModel, data);
        // The scale is applied before UpdateName so the area label uses it.
        model.SetMarkupGeometryScale(geometryScale);
        model.UpdateName();
        return model;
    }

    public BoundaryAreaByEdgesModel(GraphicsModel graphicsModel, BoundaryAreaByEdgesData boundaryAreaByEdgesData)
        : base(MarkupType.BoundaryAreaByEdges, graphicsModel, boundaryAreaByEdgesData)
    {
    }
}
