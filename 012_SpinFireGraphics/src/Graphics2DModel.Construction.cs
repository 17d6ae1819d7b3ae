using System;
using System.Drawing;
using HPS;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.IO.Options.Visualization;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics
{
    public partial class Graphics2DModel
    {
        /// <summary>
        /// A 2D document over a renderer model whose subsegments are its drawings (sheets), each
        /// with its views below it, shown through the given view.
        /// </summary>
        private Graphics2DModel(Model model, HpsViewModel hpsView, bool createViewRepresentation, string filePath, string documentName,
                                Visualization2DOptions visualization2DOptions, bool isPellenixLegacyFile, SizeF documentSize, bool reverseViewOrder)
        {
            HPSModel = model;
            HPSView = hpsView;
            FilePath = filePath;
            DocumentName = documentName;
            IsPellenixLegacyFile = isPellenixLegacyFile;
            CreateViewRepresentation = createViewRepresentation;
            Visualization2DOptions = visualization2DOptions;
            DefaultDocumentSize = documentSize;
            ReloadStamps();

            SegmentKey modelSegmentKey = model.GetSegmentKey();
            DrawingRoot = new DrawingRootItemModel(this, documentName, modelSegmentKey);
            modelSegmentKey.ShowSubsegments(out SegmentKey[] drawingKeys);
            foreach (SegmentKey drawingKey in drawingKeys ?? new SegmentKey[0])
            {
                ModelKeys.Add(drawingKey);
                BuildNewDrawing(drawingKey, reverseViewOrder);
            }
        }

        /// <summary>Whether the importer makes a view of each representation of the drawing.</summary>
        public bool CreateViewRepresentation { get; }

        /// <summary>The 2D display options the document was opened with.</summary>
        public Visualization2DOptions Visualization2DOptions { get; }
    }
}

namespace SpinFire.Graphics
{
    /// <summary>The kinds of geometry a drawing is made of: what a section cut copied into a drawing keeps.</summary>
    internal static class Types
    {
        public static readonly Search.Type[] OBJECTS2D =
        {
            Search.Type.Line, Search.Type.Polygon, Search.Type.Shell, Search.Type.Mesh, Search.Type.Text, Search.Type.Marker,
            Search.Type.Circle, Search.Type.CircularArc, Search.Type.CircularWedge, Search.Type.Ellipse, Search.Type.EllipticalArc,
            Search.Type.NURBSCurve,
        };
    }

    internal static class DrawingPointExtensions
    {
        /// <summary>The points in the drawing's plane (their z dropped); null stays null.</summary>
        public static LinearAlgebra.Primitives.Point2F[] ConvertToPoint2D(this HPS.Point[] points) =>
            points == null ? null : Array.ConvertAll(points, point => new LinearAlgebra.Primitives.Point2F(point.x, point.y));
    }
}
