using System;
using System.Windows;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// Represents a specific transformation to be applied to modified models.
    /// </summary>
    public partial class TransformModel : IOrigin, IOrientation
    {
        private readonly GraphicsModel _graphicsModel;

        #region Properties

        public MatrixKit[] MatrixKits { get; private set; }

        public bool IsTransformDialogActive { get; set; }

        public float OriginX { get; set; }
        public float OriginY { get; set; }
        public float OriginZ { get; set; }
        public float XAxisX { get; private set; }
        public float XAxisY { get; private set; }
        public float XAxisZ { get; private set; }
        public float YAxisX { get; private set; }
        public float YAxisY { get; private set; }
        public float YAxisZ { get; private set; }
        public float ZAxisX { get; private set; }
        public float ZAxisY { get; private set; }
        public float ZAxisZ { get; private set; }

        public string Description { get; private set; }
        public Axis ChangingAxis { get; set; }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets a description string for a given coordinate system.
        /// </summary>
        /// <param name="coordinateSystem">The coordinate system to get the description string of.</param>
        /// <returns>A string that describes the coordinate system.</returns>
        private static string GetCoordinateSystemDescription(CoordinateSystemModel coordinateSystem)
        {
            // Any coordinate system other than the global one adds a "relative to" suffix; null or
            // global returns an empty string, which leaves a trailing space after the
            // description's format.
            if (coordinateSystem != null && coordinateSystem.Type != MarkupModel.MarkupType.GlobalCoordinates)
            {
                return string.Format("{0} {1}", Application.Current.TryFindResource("RelativeTo"), coordinateSystem.Name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Transform the TransformModel's MatricKits so that they are defined relative to the specified matrix.
        /// </summary>
        /// <param name="transform">The transformation matrix.</param>
        private void ApplyDependentTransformation(float[] transform)
        {
            // Conjugates each kit by the given matrix: each result is tInvert * M * t, so an
            // operation expressed in that frame's axes is applied as seen from that frame.
            var t = new MatrixKit(transform);
            // Invert is applied to a fresh copy so t itself stays unchanged for the right-hand
            // multiply below.
            var tInvert = new MatrixKit(t).Invert();
            for (var i = 0; i < MatrixKits.Length; i++)
            {
                // A new kit is built from tInvert for each element, because Multiply is chained on
                // the kit it is called on; reusing tInvert would accumulate earlier products.
                MatrixKits[i] = new MatrixKit(tInvert).Multiply(MatrixKits[i]).Multiply(t);
            }
        }

        /// <summary>
        /// Transform the TransformModel's MatricKits so that they are defined relative to the coordinate system given,
        /// if relativeTo does not point to null. 
        /// </summary>
        /// <param name="relativeTo">The coordinate system to make the transform relative to.</param>
        private void ApplyTransformRelativeTo(CoordinateSystemModel relativeTo)
        {
            // A null coordinate system leaves the kits as built, so the transform is applied in
            // global axes.
            if (relativeTo != null)
            {
                var toCoordinateSystemMatrixElements = relativeTo.GetModellingMatrixElements();
                ApplyDependentTransformation(toCoordinateSystemMatrixElements);
            }
        }

        /// <summary>
        /// Appends how many copies of the transformation this TransformModel represents to the 
        /// description of the TransformModel.
        /// </summary>
        /// <param name="numberOfCopies">The number of transformed copies to create</param>
        private void AppendNumberOfMoveCopies(int numberOfCopies)
        {
            // A single copy adds nothing, so a plain move, rotate or mirror keeps a short
            // description; zero or several copies append a count such as " (3 Copies)".
            if (numberOfCopies != 1)
            {
                Description += string.Format(" ({0} ", numberOfCopies)
                                + string.Format("{0})", Application.Current.TryFindResource("Copies"));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the origin point of this TransformModel.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        /// <param name="z">The z-coordinate.</param>
        public void SetOrigin(float x, float y, float z)
        {
            OriginX = x;
            OriginY = y;
            OriginZ = z;
        }

        /// <summary>
        /// Sets the x-axis of this TransformModel.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        /// <param name="z">The z-coordinate.</param>
        public void SetXAxis(float x, float y, float z)
        {
            XAxisX = x;
            XAxisY = y;
            XAxisZ = z;
        }

        /// <summary>
        /// Sets the y-axis of this TransformModel.
        /// </summary>
        /// <param name="x">The x-coordiante.</param>
        /// <param name="y">The y-coordiante.</param>
        /// <param name="z">The z-coordiante.</param>
        public void SetYAxis(float x, float y, float z)
        {
            YAxisX = x;
            YAxisY = y;
            YAxisZ = z;
        }

        /// <summary>
        /// Sets the z-axis of this TransformModel.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        /// <param name="z">The z-coordinate.</param>
        public void SetZAxis(float x, float y, float z)
        {
            ZAxisX = x;
            ZAxisY = y;
            ZAxisZ = z;
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a move operation.
        /// </summary>
        /// <param name="dx">The translation by the x axis.</param>
        /// <param name="dy">The translation by the y axis.</param>
        /// <param name="dz">The translation by the z axis.</param>
        /// <param name="relativeTo">The reference coordinate system</param>
        /// <param name="numberOfCopies">The number of transformed copies to create.</param>
        public void SetTransform(float dx, float dy, float dz, CoordinateSystemModel relativeTo = null,
            int numberOfCopies = 1)
        {
            // One kit per copy, and each copy is offset cumulatively. For example, dx = 10 with 3
            // copies gives translations of 10, 20 and 30. A count of zero leaves an empty array,
            // and a negative count throws when the array is sized.
            MatrixKits = new MatrixKit[numberOfCopies];
            for (var i = 0; i < numberOfCopies; i++)
            {
                var numberOfCopy = i + 1;
                MatrixKits[i] = new MatrixKit().Translate(dx * numberOfCopy, dy * numberOfCopy, dz * numberOfCopy);
            }

            // The relative-to conversion must run after every kit exists, because it rewrites the
            // whole array in place.
            ApplyTransformRelativeTo(relativeTo);
            AppendMoveDescription(dx, dy, dz, numberOfCopies, relativeTo);
        }

        /// <summary>
        /// Appends the the TransformModel's Description property with a move description
        /// given the axis deltas, the number of copies created, and the coordinate system
        /// that the move is relative to. If the number of copies is not 1 or relativeTo is
        /// not null, the Description is augmented with this information to reflect the complete
        /// transformation applied to models.
        /// </summary>
        /// <param name="dx">The delta along the x axis.</param>
        /// <param name="dy">The delta along the y axis.</param>
        /// <param name="dz">The delta along the z axis.</param>
        /// <param name="numberOfCopies">The number of transformations copies.</param>
        /// <param name="relativeTo">The coordinate system the transformation is (possibly) relative to.</param>
        public void AppendMoveDescription(float dx, float dy, float dz, int numberOfCopies = 1,
            CoordinateSystemModel relativeTo = null)
        {
            var formattedMoveDescription = MarkupUtilities.FormatPoint(_graphicsModel,
                _graphicsModel.LengthUnit,
                dx,
                dy,
                dz,
                _graphicsModel.DecimalPlaces);

            // The format always places the coordinate-system text last; the copy count is appended
            // after it.
            Description = string.Format("{0} {1} {2}",
                Application.Current.TryFindResource("MoveBy"),
                formattedMoveDescription,
                GetCoordinateSystemDescription(relativeTo));

            AppendNumberOfMoveCopies(numberOfCopies);
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a rotate operation.
        /// </summary>
        /// <param name="selectedAxis">The X/Y/Z axis containing the axis center.</param>
        /// <param name="degrees">The total rotation angle in degrees.</param>
        /// <param name="relativeTo">The reference coordinate system.</param>
        /// <param name="numberOfCopies">The number of transformed copies to create.</param>
        public void SetTransform(Axis selectedAxis, double degrees, CoordinateSystemModel relativeTo,
            int numberOfCopies = 1)
        {
            // Any axis value other than X or Y falls through to Z.
            var rAxis = selectedAxis == Axis.YAxis
                ? Vector.YAxis()
                : selectedAxis == Axis.XAxis ? Vector.XAxis() : Vector.ZAxis();

            // The rotation pivots on the global origin; a non-null relativeTo then moves both
            // pivot and axis into that coordinate system.
            SetRotation(rAxis, Point.Origin(), (float) degrees, relativeTo, numberOfCopies);
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a rotate operation based on the origin.
        /// </summary>
        /// <param name="selectedAxis">The X/Y/Z axis containing the axis center.</param>
        /// <param name="degrees">The total rotation angle in degrees.</param>
        /// <param name="numberOfCopies">The number of transformed copies to create.</param>
        public void SetTransformBasedOnOrigin(Axis selectedAxis, double degrees, int numberOfCopies = 1)
        {
            var rAxis = selectedAxis == Axis.YAxis
                ? Vector.YAxis()
                : selectedAxis == Axis.XAxis ? Vector.XAxis() : selectedAxis == Axis.NegativeZ ? new Vector(0, 0, -1) : Vector.ZAxis();

            // Pivots on this model's own origin properties, so SetOrigin must be called
            // beforehand; no coordinate-system conversion is applied.
            SetRotation(rAxis, new Point(OriginX, OriginY, OriginZ), (float) degrees, null, numberOfCopies);
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a rotate operation.
        /// </summary>
        /// <param name="axis">The axis to rotate by.</param>
        /// <param name="origin">The origin point to rotate by.</param>
        /// <param name="degrees">The total rotation angle in degrees.</param>
        /// <param name="relativeTo">The reference coordinate system</param>
        /// <param name="numberOfCopies">The number of transformed copies to create.</param>
        public void SetRotation(Vector axis, Point origin, float degrees, CoordinateSystemModel relativeTo = null,
            int numberOfCopies = 1)
        {
            MatrixKits = new MatrixKit[numberOfCopies];
            for (var i = 0; i < numberOfCopies; i++)
            {
                // Copy i is rotated by degrees * (i + 1). For example, 30 degrees with 3 copies
                // gives rotations of 30, 60 and 90.
                MatrixKits[i] = Math3DUtilities.RotateOffAxis(axis, origin, degrees * (i + 1));
            }

            ApplyTransformRelativeTo(relativeTo);
            AppendRotationDecription(degrees, relativeTo, numberOfCopies);
        }

        /// <summary>
        /// Appends the TransformModel's Description property with a rotation description given the degrees,
        /// how many copies of the transformation were made, and what coordinate system the rotation was performed
        /// relative to.
        /// </summary>
        /// <param name="degrees">The degrees rotated around an axis.</param>
        /// <param name="relativeTo">The relative to coordinate system.</param>
        /// <param name="numberOfCopies">The number of copies made.</param>
        public void AppendRotationDecription(float degrees, CoordinateSystemModel relativeTo = null,
            int numberOfCopies = 1)
        {
            // The angle is converted to radians because FormatAngle is given radians here; for
            // example, 90 degrees becomes about 1.5708.
            var angleInRadians = degrees*(Math.PI/180);

            var formattedRotationDescription =
                MarkupUtilities.FormatAngle(_graphicsModel.AngularUnit, true, angleInRadians,
                    _graphicsModel.DecimalPlaces);
            Description = string.Format("{0} {1} {2}",
                Application.Current.TryFindResource("RotateBy"), formattedRotationDescription,
                GetCoordinateSystemDescription(relativeTo));

            AppendNumberOfMoveCopies(numberOfCopies);
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a scale operation.
        /// </summary>
        /// <param name="scaleX">The scaling factor in the X direction.</param>
        /// <param name="scaleY">The scaling factor in the Y direction.</param>
        /// <param name="scaleZ">The scaling factor in the Z direction.</param>
        /// <param name="uniformScaling">The scale value to use in all directions when uniform scaling is enabled.</param>
        /// <param name="uniformScalingEnabled">Whether to apply scaling of equal compensation amounts to all directions.</param>
        /// <param name="relativeTo">The reference coordinate system</param>
        public void SetTransform(float scaleX, float scaleY, float scaleZ, float uniformScaling,
            bool uniformScalingEnabled, CoordinateSystemModel relativeTo = null)
        {
            // When uniform scaling is on, the per-axis values are discarded; the description then
            // reports the uniform value on all three axes.
            if (uniformScalingEnabled)
            {
                scaleX = uniformScaling;
                scaleY = uniformScaling;
                scaleZ = uniformScaling;
            }

            // A scale always yields exactly one kit; there is no copy count for this operation.
            MatrixKits = new[] {new MatrixKit().Scale(scaleX, scaleY, scaleZ)};

            ApplyTransformRelativeTo(relativeTo);
            AppendScalingDescription(scaleX, scaleY, scaleZ, relativeTo);
        }

        /// <summary>
        /// Appends the TransformModel's Description property with a scaling description given the x-scale,
        /// the y-scale, the z-scale, and the coordinate system it is defined relative to if relativeTo is
        /// not null.
        /// </summary>
        /// <param name="scaleX">The x-scale.</param>
        /// <param name="scaleY">The y-scale.</param>
        /// <param name="scaleZ">The z-scale.</param>
        /// <param name="relativeTo">The coordinate system the transformation is (possibly) relative to.</param>
        public void AppendScalingDescription(float scaleX, float scaleY, float scaleZ,
            CoordinateSystemModel relativeTo = null)
        {
            // Scale factors are formatted with the same point formatter used for moves, so they
            // are printed with the current length unit.
            var formattedScaleDescription = MarkupUtilities.FormatPoint(_graphicsModel,
                _graphicsModel.LengthUnit,
                scaleX,
                scaleY,
                scaleZ,
                _graphicsModel.DecimalPlaces);

            Description = string.Format("{0} {1} {2}",
                Application.Current.TryFindResource("ScaleBy"),
                formattedScaleDescription,
                GetCoordinateSystemDescription(relativeTo));
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a scale operation based on the origin of a 2D
        /// drawing model.
        /// </summary>
        /// <param name="drawing">The drawing to scale</param>
        /// <param name="scaleX">The scaling factor in the X direction.</param>
        /// <param name="scaleY">The scaling factor in the Y direction.</param>
        /// <param name="scaleZ">The scaling factor in the Z direction.</param>
        /// <param name="uniformScaling">The scale value to use in all directions when uniform scaling is enabled.</param>
        /// <param name="uniformScalingEnabled">Whether to apply scaling of equal compensation amounts to all directions.</param>
        public void Set2DTransformBasedOnOrigin(DrawingItemModel drawing, float scaleX, float scaleY, float scaleZ,
            float uniformScaling, bool uniformScalingEnabled)
        {
            if (uniformScalingEnabled)
            {
                scaleX = uniformScaling;
                scaleY = uniformScaling;
                scaleZ = uniformScaling;
            }

            // Starts from the drawing's net modelling matrix but overwrites its translation column
            // with this model's origin and forces the Z diagonal to 1. The scale therefore pivots
            // on OriginX/Y/Z within the drawing's plane orientation.
            float[] matrixElements;
            drawing.NetModellingMatrix.ShowElements(out matrixElements);
            matrixElements[10] = 1;
            matrixElements[12] = OriginX;
            matrixElements[13] = OriginY;
            matrixElements[14] = OriginZ;

            var t = new MatrixKit(matrixElements);
            var tInverted = new MatrixKit(t).Invert();

            MatrixKits = new[] {new MatrixKit().Scale(scaleX, scaleY, scaleZ)};

            for (var i = 0; i < MatrixKits.Length; i++)
            {
                // The product here is t⁻¹·(S·t) without a fresh copy, so tInverted and the kit are
                // changed by Multiply. This is harmless only because the array holds exactly one
                // kit.
                MatrixKits[i] = tInverted.Multiply(MatrixKits[i].Multiply(t));
            }

            AppendScalingDescription(scaleX, scaleY, scaleZ);
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a change of coordinate system.
        /// </summary>
        /// <param name="fromCoordinateSystem">The coordinate system to convert previous measurements into.</param>
        /// <param name="toCoordinateSystem">The new coordinate system to make existing measurements stay the same as.</param>
        public void SetTransform(CoordinateSystemModel fromCoordinateSystem, CoordinateSystemModel toCoordinateSystem)
        {
            var fromCoordinateSystemMatrixElements = fromCoordinateSystem.GetModellingMatrixElements();
            var toCoordinateSystemMatrixElements = toCoordinateSystem.GetModellingMatrixElements();

            // Undoes the source frame, then applies the target frame, so geometry keeps its
            // coordinates when read in the new system. Both arguments are dereferenced without a
            // null check.
            MatrixKits = new[]
            {
                new MatrixKit().Multiply(new MatrixKit(fromCoordinateSystemMatrixElements).Invert())
                    .Multiply(new MatrixKit(toCoordinateSystemMatrixElements))
            };

            Description = $"{Application.Current.TryFindResource("ChangeToCoordinateSystem")} "
                          + $"{toCoordinateSystem.Name}";
        }

        /// <summary>
        /// Sets the type and expression of this TransformModel to a mirror operation.
        /// </summary>
        /// <param name="selectedPlane">The axis-aligned plane to base the mirror operation on.</param>
        /// <param name="relativeTo">The reference coordinate system.</param>
        public void SetTransform(PlaneModel.AxisAlignedPlane selectedPlane, CoordinateSystemModel relativeTo)
        {
            float[] matrixElements;
            // Starts from the identity; negating a single diagonal entry reflects across the named
            // plane, for example element 0 for YZ flips X.
            new MatrixKit().ShowElements(out matrixElements);
            // A plane value not listed here leaves the identity, so nothing is mirrored even
            // though a description is still written.
            switch (selectedPlane)
            {
                case PlaneModel.AxisAlignedPlane.YZ:
                    matrixElements[0] = -1;
                    break;
                case PlaneModel.AxisAlignedPlane.XZ:
                    matrixElements[5] = -1;
                    break;
                case PlaneModel.AxisAlignedPlane.XY:
                    matrixElements[10] = -1;
                    break;
            }

            MatrixKits = new[] {new MatrixKit(matrixElements)};
            ApplyTransformRelativeTo(relativeTo);
            Description = string.Format("{0} {1} {2}",
                Application.Current.TryFindResource("MirrorThrough"), Application.Current.TryFindResource(selectedPlane.ToString()),
                GetCoordinateSystemDescription(relativeTo));
        }

        #endregion

        /// <summary>
        /// Constructs a new TransformModel, keeping track of the GraphicsModel the TransformModel is defined on.
        /// </summary>
        /// <param name="graphicsModel">The graphics model this TransformModel is defined on.</param>
        public TransformModel(GraphicsModel graphicsModel)
        {
            _graphicsModel = graphicsModel;
            // Starts as empty rather than null so the copy-count suffix can be appended safely.
            Description = string.Empty;
        }
    }
}
