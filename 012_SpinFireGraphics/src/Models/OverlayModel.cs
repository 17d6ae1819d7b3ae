using System;
using HPS;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// Represents 0-bounded 3D or 2D screen space elements such as markers or selection boxes.
    /// </summary>
    public class OverlayModel
    {
        #region Disposal

        /// <summary>
        /// Deletes the root segment of this overlay.
        /// </summary>
        public void Dispose()
        {
            // Deleting the root segment also removes everything created beneath it; the key must
            // not be used afterwards.
            OverlaySegmentKey.Delete();
        }
        #endregion

        #region Properties

        /// <summary>
        /// The HPS::SegmentKey created for the root segment of this OverlayModel.
        /// </summary>
        public SegmentKey OverlaySegmentKey { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Includes this Overlay onto the given parent segment key.
        /// </summary>
        /// <param name="segmentKey">The segment to include this Overlay on</param>
        /// <returns>An Include Key corresponding to the inclusion of this Overlay.</returns>
        public IncludeKey IncludeSegment(SegmentKey segmentKey)
        {
            // The order is reversed from what the name suggests: the given segment is included
            // under this overlay's segment, not the other way round.
            return OverlaySegmentKey.IncludeSegment(segmentKey);
        }
        #endregion

        /// <summary>
        /// Constructs a new OverlayModel object. Calling IncludeSegment() with a parent segment key
        /// will finish customization of the Overlay.
        /// </summary>
        /// <param name="parentSegmentKey">The segment to parent this OverlayModel to.</param>
        /// <param name="segmentKeyName">The name of the overlay segment key to create under the parent segment.</param>
        public OverlayModel(SegmentKey parentSegmentKey, string segmentKeyName = "PellenixOverlay")
        {
            var subwindowSettingsKit = new SubwindowKit();
            // Covers the whole parent window, from -1 to 1 on both axes, with a transparent
            // background so the scene below stays visible.
            subwindowSettingsKit.SetSubwindow(new Rectangle(-1, 1, -1, 1),
                Subwindow.Type.Standard);
            subwindowSettingsKit.SetBackground(Subwindow.Background.Transparent);

            OverlaySegmentKey = parentSegmentKey.Subsegment(segmentKeyName);

            OverlaySegmentKey.SetSubwindow(subwindowSettingsKit);
            // The default camera gives the overlay a fixed view, independent of the scene camera.
            OverlaySegmentKey.SetCamera(CameraKit.GetDefault());
        }
    }

    /// <summary>
    /// Represents the overlay border border around the selected view.
    /// </summary>
    public class SelectedViewBorderModel
    {
        private SegmentKey _selectedViewBorderSegmentKey;
        private LineKey _currentViewLinesKey;

        public void SetVisibility(bool isVisible)
        {
            // Only line visibility is toggled, because the border consists solely of lines.
            _selectedViewBorderSegmentKey.GetVisibilityControl().SetLines(isVisible);
        }

        #region Disposal

        public void Dispose()
        {
            // The line is deleted before its segment; both fields are then nulled, so a second
            // Dispose call throws.
            _currentViewLinesKey.Delete();
            _currentViewLinesKey = null;

            _selectedViewBorderSegmentKey.Delete();
            _selectedViewBorderSegmentKey = null;
        }

        #endregion

        /// <summary>
        /// Instantiates the SelectedViewBorderModel.
        /// </summary>
        /// <param name="overlayModel">The overlaymodel that this SelectedViewBorderModel's segment is included on.</param>
        public SelectedViewBorderModel(OverlayModel overlayModel)
        {
            // The border is a separate root segment that is drawn only through its inclusion in
            // the overlay.
            _selectedViewBorderSegmentKey = Database.CreateRootSegment();

            _selectedViewBorderSegmentKey.GetVisibilityControl().SetEverything(false);
            _selectedViewBorderSegmentKey.GetVisualEffectsControl().SetPostProcessEffectsEnabled(false);
            // A depth range of zero draws the border in front of all scene geometry.
            _selectedViewBorderSegmentKey.GetDrawingAttributeControl().SetDepthRange(0f, 0f);
            _selectedViewBorderSegmentKey.GetSelectabilityControl().SetEverything(Selectability.Value.Off);

            _selectedViewBorderSegmentKey.GetLineAttributeControl().SetWeight(3f);
            _selectedViewBorderSegmentKey.GetMaterialMappingControl().SetLineColor(new RGBAColor(1f, 0f, 0f));
            // Hides everything again after the line styling; lines appear only when
            // SetVisibility(true) is called.
            _selectedViewBorderSegmentKey.GetVisibilityControl().SetEverything(false);
            _selectedViewBorderSegmentKey.GetCameraControl().
                SetProjection(Camera.Projection.OrthographicWhenParallel);

            overlayModel.IncludeSegment(_selectedViewBorderSegmentKey);

            // A closed loop along the -1..1 edges of the overlay window; the fifth point repeats
            // the first to close the rectangle.
            _currentViewLinesKey = _selectedViewBorderSegmentKey.InsertLine(new[] {new Point(-1f, -1f, 0f),
                new Point(1f, -1f, 0f),
                new Point(1f, 1f, 0f),
                new Point(-1f, 1f, 0f),
                new Point(-1f, -1f, 0f)});
        }
    }

    /// <summary>
    /// Represents a triangle or triangular face consisting of 3 points.
    /// </summary>
    public class TriangleModel
    {
        private SimpleSphere? _boundingSphere;
        private Point[] _boundingBox;
        public SimpleSphere BoundingSphere
        {
            get
            {
                // The sphere is computed lazily and cached. Points are fixed after construction,
                // so the cache never goes stale.
                if (!_boundingSphere.HasValue)
                {
                    _boundingSphere = new SimpleSphere(Centroid, (float) Radius);
                }

                return _boundingSphere.Value;
            }
        }
        public Point[] BoundingBox
        {
            get
            {
                if (_boundingBox == null)
                {
                    // Starts from an empty accumulator box and grows it over the three points,
                    // then caches the result.
                    _boundingBox = Utilities.BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
                    BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(Points, ref _boundingBox);
                }

                return _boundingBox;
            }
        }

        #region Properties

        /// <summary>
        /// Gets the points that comprise this triangle.
        /// </summary>
        public Point[] Points { get; private set; }

        /// <summary>
        /// Gets the center of the triangle.
        /// </summary>
        public Point Centroid { get; private set; }

        /// <summary>
        /// Gets the radius of the circumsphere of this triangle.
        /// </summary>
        public double Radius { get; private set; }

        /// <summary>
        /// Gets the maximum extent, in model space, of this triangle.
        /// </summary>
        public double MaximumExtent { get; private set; }

        /// <summary>
        /// Gets the outward pointing normal of this triangle.
        /// </summary>
        public Vector Normal { get; private set; }

        #endregion

        /// <summary>
        /// Checks if this boundary triangle is the same as another boundary triangle, within the tolerance were using.
        /// </summary>
        /// <param name="triangle2">The triangle to compare against.</param>
        /// <returns>True if they have points equal within tolerance, false otherwise./</returns>
        public bool Equal(TriangleModel triangle2)
        {
            // Points are compared in order, so the same triangle with its vertices rotated or
            // reversed is not treated as equal.
            if (Math3DUtilities.Equal(Points[0], triangle2.Points[0], 0.00001) &&
                Math3DUtilities.Equal(Points[1], triangle2.Points[1], 0.00001) &&
                Math3DUtilities.Equal(Points[2], triangle2.Points[2], 0.00001))
            {
                return true;
            }

            return false;
        }

        public bool QuickBoundsCheck(TriangleModel otherTriangle, double minimumDistance)
        {
            // Returns true when either bound proves the triangles are farther apart than
            // minimumDistance; false means only that a closer check is needed.
            return Math3DUtilities.BoundingSphereDistanceGreaterThan(BoundingSphere, otherTriangle.BoundingSphere,
                       minimumDistance) ||
                   Math3DUtilities.BoundingBoxDistanceGreaterThan(BoundingBox,
                       otherTriangle.BoundingBox,
                       minimumDistance);
        }

        /// <summary>
        /// Constructs a new instance of BoundaryTriangleModel, and calculates other beneficial
        /// properties for face placement respect to scoping solid.
        /// </summary>
        /// <param name="point1">The first point of the triangle.</param>
        /// <param name="point2">The second point of the triangle.</param>
        /// <param name="point3">The third point of the triangle.</param>
        /// <param name="calculateNormal">Whether or not the normal should be calculated.</param>
        public TriangleModel(Point point1, Point point2, Point point3, bool calculateNormal = true)
        {
            _boundingSphere = null;
            _boundingBox = null;
            Centroid = new Point((point1.x + point2.x + point3.x) / 3.0f,
                (point1.y + point2.y + point3.y) / 3.0f,
                (point1.z + point2.z + point3.z) / 3.0f);
            Points = new[] { point1, point2, point3 };

            MaximumExtent = 0;
            for (var i = 0; i < 3; i++)
            {
                // Squared distances are compared to avoid a square root per vertex. MaximumExtent
                // therefore holds the squared distance, and Radius is its square root.
                var distanceSquared = (Centroid - Points[i]).LengthSquared();
                if (distanceSquared > MaximumExtent)
                {
                    MaximumExtent = distanceSquared;
                }
            }
            // This is the largest centroid-to-vertex distance, which is used as the bounding
            // sphere radius.
            Radius = Math.Sqrt(MaximumExtent);

            if (calculateNormal)
            {
                var s1 = Points[1] - Centroid;
                var s2 = Points[2] - Centroid;
                // Counter-clockwise order of point1, point2 and point3 gives the normal direction.
                // Degenerate triangles rely on the 1e-20 tolerance passed to Normalize. When
                // calculateNormal is false, Normal keeps its default value.
                Normal = s1.Cross(s2).Normalize(false, 1e-20f);
            }
        }
    }

    /// <summary>
    /// Represents 0-bounded 3D or 2D screen space elements such as markers or selection boxes.
    /// </summary>
    public class WindowSpaceOverlayModel : OverlayModel
    {
        /// <summary>
        /// Updates the overlay scale to account for changes to the aspect ratio of the window.
        /// </summary>
        /// <param name="windowAspectRatio">The aspect ratio of the window.</param>
        public void UpdateOverlayScale(float windowAspectRatio)
        {
            // Stretches the longer window axis so the overlay's -1..1 square stays square on
            // screen. For example, an aspect ratio of 2 gives scaleX = 2 and scaleY = 1, and 0.5
            // gives scaleX = 1 and scaleY = 2.
            var scaleX = windowAspectRatio > 1.0f ? windowAspectRatio : 1.0f;
            var scaleY = windowAspectRatio > 1.0f ? 1.0f : 1.0f / windowAspectRatio;
            // X is negated, which mirrors the overlay horizontally; each call replaces the
            // previous matrix rather than multiplying onto it.
            OverlaySegmentKey.SetModellingMatrix(MatrixKit.GetDefault().Scale(-scaleX, scaleY, 1.0f));
        }

        /// <summary>
        /// Constructs a new instance of the WindowSpaceOverlayModel, a special type of overlay that does not change with window resize.
        /// </summary>
        /// <param name="parentSegmentKey">The segment to parent this overlay model to.</param>
        public WindowSpaceOverlayModel(SegmentKey parentSegmentKey) : base(parentSegmentKey,
            "PellenixWindowSpaceOverlay")
        {
        }
    }
}
