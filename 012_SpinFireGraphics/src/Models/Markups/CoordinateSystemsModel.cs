/*
 * Keeps the coordinate-system markups for a 3D model, with a global coordinate system that the
 * constructor creates and adds as the first member. Imported frames, such as CAM placements, go
 * through RetrieveCoordinateSystemModels. That method turns the frame into a world matrix using
 * the parent's net modelling matrix. It adds a new coordinate system only when no existing member
 * has the same 16 matrix elements. ActiveCoordinateSystem stays null until it is first assigned,
 * and assigning null selects the global system.
 */
using System.Runtime.CompilerServices;
using SpinFire.Geometry;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Import;
using SpinFire.Visualize.Utilities;
using System;
using System.Windows;

namespace SpinFire.Graphics.Models.Markups
{
    public class CoordinateSystemsModel : MarkupGroupModel
    {
        #region Private

        /// <summary>
        /// Backs DefaultNameUsingCounter. It starts at 0 and only ever increases.
        /// </summary>
        private int _nameCounter = 0;

        private CoordinateSystemModel _activeCoordinateSystem = null;

        #endregion

        #region Properties

        public GlobalCoordinatesModel GlobalCoordinates { get; private set; } = null;

        public Graphics3DModel Graphics3DModel { get; private set; } = null;

        public override string Name => Application.Current.TryFindResource("CoordinateSystems").ToString();

        public CoordinateSystemModel ActiveCoordinateSystem
        {
            get => _activeCoordinateSystem;
            set
            {
                // A null value falls back to the global system, so Activate always has a target
                // once the setter runs. Activate is called even when the same system is assigned
                // again.
                if (value == null)
                {
                    value = GlobalCoordinates;
                }
                _activeCoordinateSystem = value;
                _activeCoordinateSystem.Activate();
            }
        }

        /// <summary>
        /// Reading this property has a side effect: it returns the current value and then
        /// increments it, so successive reads give 0, 1, 2, and so on.
        /// </summary>
        public int DefaultNameUsingCounter => _nameCounter++;

        #endregion

        #region Methods

        /// <summary>Adds a coordinate system for the frame of a CAM placement the file defines (see RetrieveCoordinateSystemModels).</summary>
        internal void LoadMarkups(HPS.Exchange.CAMPlacement placement, Assembly.CoordinateSystemModel coordinateSystemModel)
        {
            var origin = new LinearAlgebra.Primitives.Point3D(placement.Origin.x, placement.Origin.y, placement.Origin.z);
            RetrieveCoordinateSystemModels(new FrameTransformationsResult(origin, placement.XAxis, placement.YAxis), coordinateSystemModel);
        }

        /// <summary>
        /// Builds a frame matrix whose first three rows are unit X, Y and Z axes and whose last row
        /// is the origin. It multiplies that matrix by the parent's net modelling matrix, then
        /// skips the frame if an equal one is already in the group.
        /// </summary>
        internal void RetrieveCoordinateSystemModels(FrameTransformationsResult frameTransformationsResult, Assembly.CoordinateSystemModel coordinateSystemModel)
        {
            var origin = frameTransformationsResult.Origin;
            var oX = origin.X.ToVector();
            oX.Normalize(false, 1e-20f);
            var oY = origin.Y.ToVector();
            oY.Normalize(false, 1e-20f);
            // Z is the cross product of the normalized X and Y. It is normalized again because its
            // length is the sine of the angle between them when they are not perpendicular.
            var oZ = oX.Cross(oY);
            oZ.Normalize(false, 1e-20f);

            var retrievedMatrix = new HPS.MatrixKit(new float[]
            {
                oX.x, oX.y, oX.z, 0f,
                oY.x, oY.y, oY.z, 0f,
                oZ.x, oZ.y, oZ.z, 0f,
                (float)origin.location.X, (float)origin.location.Y, (float)origin.location.Z, 1f
            }); //This is a global matrix
            coordinateSystemModel.Parent.GetKeyPath().ShowNetModellingMatrix(out var netModellingMatrix);
            retrievedMatrix.Multiply(netModellingMatrix).ShowElements(out var elements);

            var isExistingCoordinateSystemModel = false;

            foreach (var markupModel in MarkupModels)
            {
                var isEqual = true;
                // Each existing member is compared, including the global system added in the
                // constructor.
                var equalityChecker = ((CoordinateSystemModel)markupModel).GetModellingMatrixElements();

                for (var i = 0; i < 16; ++i)
                {
                    // Two matrices count as equal only if every one of the 16 elements matches
                    // within 1e-9. The first difference moves on to the next member.
                    if (!Math3DUtilities.Equal(elements[i], equalityChecker[i], 1e-9f))
                    {
                        isEqual = false;
                        break;
                    }
                }

                if (isEqual)
                {
                    isExistingCoordinateSystemModel = true;
                    break;
                }
            }

            if (!isExistingCoordinateSystemModel)
            {
                var csm = CoordinateSystemModel.Create(this, coordinateSystemModel.Name);
                // Imported systems draw their graphics at the CAD model unit ratio, while the
                // global system uses 1.
                csm.CreateCoordinateSystemGraphicsModel(Graphics3DModel.CADModelUnitsRatio);
                csm.SetModellingMatrixElements(elements);
                // A new system is visible only when construction and reference geometry is set to
                // ImportAndShow; otherwise it is added hidden.
                csm.Visible = (Graphics3DModel.ConstructionAndReferences == ConstructionAndReferences.ImportAndShow ? true : false);
                AddMarkupModel(csm);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// GlobalCoordinates is created and added before any imported system, so it is always the
        /// first entry in MarkupModels.
        /// </summary>
        public CoordinateSystemsModel(Graphics3DModel graphics3DModel)
            : base(GroupType.CoordinateSystems, graphics3DModel)
        {
            Graphics3DModel = graphics3DModel;
            GlobalCoordinates = GlobalCoordinatesModel.Create(this);
            AddMarkupModel(GlobalCoordinates);
        }

        #endregion
    }
}
