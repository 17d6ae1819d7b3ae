/*
 * Drives section cutting of the 3D scene. It keeps three axis-aligned section planes, created
 * lazily at list indices 0 to 2, and can append an offset section as a fourth entry. Whenever
 * planes change, UpdateSectionCutGraphics hands the enabled planes to SectionCutGraphicsModel.
 * User picks arrive through the pick-target interfaces. PlaceBy and AlignSection first record the
 * pick mode in LastPickOperation and switch the cut off, and the matching OnPick handler then
 * builds an axes matrix and re-places the planes. State can be captured as SectionCutData, hashed
 * through XML serialization to detect changes, and restored. Profiles are produced per assembly
 * item by cutting it in an offscreen window and gathering the cut geometry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Caliburn.Micro;
using HPS;
using MathNet.Numerics.LinearAlgebra;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using static SpinFire.Graphics.Utilities.SectionPlanes;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.IO.Data.Primitives;
using SpinFire.IO.Data.Sectioning;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.ExtendedHPS;
using SpinFire.Visualize.Utilities;
using Color = System.Windows.Media.Color;
using Plane = HPS.Plane;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Models.Sectioning
{
    /// <summary>
    /// The explicit interface members near the end forward picks to the protected handlers. IOrigin
    /// and IOrientation expose the frame of whichever plane LastSelectedSectionPlaneGraphicsModel
    /// resolves to. IHandle receives coordinate system changes once the constructor subscribes this
    /// instance.
    /// </summary>
    public class SectionCutModel : IPickCoordinateSystemAxisTarget, IPickCoordinateSystemTarget, IPickVertexTarget, IPick3VerticesTarget,
                                   IPick2VerticesTarget, IPickScreenPointsTarget, IPickEdgeTarget, IOrigin, IOrientation, IHandle<ActiveCoordinateSystemChangedMessage>
    {

        #region Enums

        /// <summary>
        /// Chooses how a later pick is interpreted. Position moves the selected plane's origin, and
        /// Orientation re-aims the axis named by ChangingAxis. PlaceBy rebuilds the planes from the
        /// picked geometry. OnPickVertex has no case for Orientation, so a vertex pick in that mode
        /// does nothing.
        /// </summary>
        public enum PickOperation
        {
            Position,
            Orientation,
            PlaceBy
        };

        public enum SectionDialogTab
        {
            Movement,
            Position,
            Orientation,
            Settings
        }

        #endregion


        #region Constants

        /// <summary>
        /// Sample resolution passed to Math3DUtilities.ComputeProjectionArea by
        /// CalculateProjectionArea.
        /// </summary>
        public const uint ProjectionAreaResolution = 1500;
        public const int ProjectionMarkupResolution = 500;

        #endregion

        #region Fields


        private readonly Graphics3DModel           _graphics3DModel;
        private          bool                      _isSectionCutEnabled;
        private          bool                      _areSectionPlanesEnabled;
        private readonly List<SectionProfileModel> _sectionProfileModels;
        /// <summary>
        /// When set, _getPlanesToUpdate puts each active plane in its own group instead of grouping
        /// all of them together. FlipSection toggles it together with the planes' own flip.
        /// </summary>
        private          bool                      _areSectionPlanesFlipped;
        /// <summary>
        /// Half the diagonal of the visible bounding box, as computed by
        /// _default3DBoundingBoxSideLength. It is handed to new plane models and refreshed by
        /// _updatePlaneSize.
        /// </summary>
        private          float                     _defaultPlaneSize;
        private          bool                      _displayProfilesFaces;
        private          bool                      _displayProfilesLines;
        private          bool                      _usePartColorForProfileFacesColor;
        /// <summary>
        /// While true, ResizePlane re-aligns every plane to the active coordinate system. Handle
        /// sets it again on a coordinate system change. Manual moves, AlignSection and PlaceBy
        /// clear it, so re-enabling the cut keeps the user's placement.
        /// </summary>
        private          bool                      _maintainActiveCoordinateSystem;
        private          bool                      _pickOperatorPending;
        /// <summary>
        /// Enabled state captured before a pick operation switches the cut off.
        /// OnCancelPickOperator restores it.
        /// </summary>
        private          bool                      _pickOperatorPrevEnabledStatus;
        private readonly List<HpsViewModel>        _profileViewInstancesList = new List<HpsViewModel>(); // used to keep a handle on them for disposal
        private readonly List<SegmentKey>          _subsegmentKeyList        = new List<SegmentKey>();   // used to keep a handle on them for disposal
        private readonly List<SegmentKey>          _tempSegmentKeyList       = new List<SegmentKey>();   // used to keep a handle on them for disposal
        /// <summary>
        /// Plane that OnPickVertex leaves as the only enabled one after an AlignSection pick
        /// completes.
        /// </summary>
        private          PlaneModel.AxisAlignedPlane _selectedPickAxisAlignedPlane;
        private          HPS.MatrixKit               _requestedRetainedViewMatrix;
        /// <summary>
        /// Step counter cycling through 0 to 3. TwoPlanesAsync uses it to choose which of the two
        /// active planes to flip next.
        /// </summary>
        private          int                         _xAligned;
        /// <summary>
        /// Step counter cycling through 0 to 7. ThreePlanesAsync uses it to choose which planes to
        /// flip next.
        /// </summary>
        private          int                         _yZAligned;
        /// <summary>
        /// Snapshot taken by SaveState. RollBack restores it and then clears it, so a rollback
        /// happens at most once per save.
        /// </summary>
        private          SectionCutData              _savedSectionCutData;
        /// <summary>
        /// Hash of the saved snapshot, compared by HasPendingChanges. It is reset to 0 after a
        /// rollback.
        /// </summary>
        private          int                         _hashSavedSectionCutData;
        private          bool                        _isProjectionModeEnabled;
        private          bool                        _isTracking;
        private          PlaneModel.AxisAlignedPlane _lastSelectedPlane;
        /// <summary>
        /// Offscreen window created by CreateProfiles to render and gather cut geometry. It lives
        /// until the next DeleteProfiles.
        /// </summary>
        private          HPS.OffScreenWindowKey      _offscreenWindowKey;

        #endregion



        #region Properties

        /// <summary>
        /// Index 3 is where CreateOffsetSection and SetFromSectionCutData append the offset
        /// section, after the three axis-aligned planes. An enabled offset section therefore always
        /// wins over the selected axis plane.
        /// </summary>
        private int ActiveAxisAlignedSectionPlane
        {
            get { return IsOffsetSection? 3 : (int)LastSelectedPlane; }
        }

        #region Properties - IPopupParameterTarget

        public bool PickOperatorPending
        {
            get { return _pickOperatorPending; }
            set { _pickOperatorPending = value; }
        }

        /// <summary>
        /// These frame accessors index SectionPlaneGraphicsModels without a bounds check, so the
        /// plane list must already be populated before they are read.
        /// </summary>
        protected float OriginX
        {
            get { return LastSelectedSectionPlaneGraphicsModel.Origin.x; }
        }

        protected float OriginY
        {
            get { return LastSelectedSectionPlaneGraphicsModel.Origin.y; }
        }

        protected float OriginZ
        {
            get { return LastSelectedSectionPlaneGraphicsModel.Origin.z; }
        }

        protected HPS.Point Origin
        {
            get { return LastSelectedSectionPlaneGraphicsModel.Origin; }
        }

        protected float XAxisX
        {
            get { return LastSelectedSectionPlaneGraphicsModel.XAxis.x; }
        }

        protected float XAxisY
        {
            get { return LastSelectedSectionPlaneGraphicsModel.XAxis.y; }
        }

        protected float XAxisZ
        {
            get { return LastSelectedSectionPlaneGraphicsModel.XAxis.z; }
        }

        protected float YAxisX
        {
            get { return LastSelectedSectionPlaneGraphicsModel.YAxis.x; }
        }

        protected float YAxisY
        {
            get { return LastSelectedSectionPlaneGraphicsModel.YAxis.y; }
        }

        protected float YAxisZ
        {
            get { return LastSelectedSectionPlaneGraphicsModel.YAxis.z; }
        }

        protected float ZAxisX
        {
            get { return LastSelectedSectionPlaneGraphicsModel.ZAxis.x; }
        }

        protected float ZAxisY
        {
            get { return LastSelectedSectionPlaneGraphicsModel.ZAxis.y; }
        }

        protected float ZAxisZ
        {
            get { return LastSelectedSectionPlaneGraphicsModel.ZAxis.z; }
        }

        #endregion

        public List<SectionProfileModel> SectionProfileModels
        {
            get { return _sectionProfileModels; }
        }

        public bool IsOffsetSection
        {
            get { return OffsetSection != null && OffsetSection.IsEnabled; }
        }

        /// <summary>
        /// Serializes the current state and compares its hash with the one stored by SaveState.
        /// After RollBack the stored hash is 0, so any real hash then counts as pending.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                var hash = _computeCodeHashBasedOnSerialization(GetSectionCutData());

                return _hashSavedSectionCutData != hash;
            }
        }

        public ImageKit ProjectionAreaMarkupImageKit { get; private set; }

        public double ProjectionAreaViewWidth { get; private set; }

        public double ProjectionAreaViewHeight { get; private set; }

        public Point ProjectionAreaCenter { get; private set; }

        /// <summary>
        /// Written by CalculateProjectionArea with the area computed along the current plane's
        /// normal.
        /// </summary>
        public double ProjectionArea { get; set; }

        /// <summary>
        /// Write-only pass-through that tells the graphics model a plane drag is in progress.
        /// </summary>
        public bool IsDragging
        {
            set { SectionCutGraphicsModel.IsDragging = value; }
        }

        public PlaneModel.AxisAlignedPlane LastSelectedPlane
        {
            get { return _lastSelectedPlane; }
            // The selected plane stays visible even while section planes are hidden. The old one
            // is hidden and the new one shown, so only the selection is drawn. The shadow plane is
            // rebuilt because CurrentPlane has changed. In offset mode both models resolve to the
            // offset section, so only its highlight and visibility are toggled.
            set
            {
                if (value != _lastSelectedPlane)
                {
                    LastSelectedSectionPlaneGraphicsModel.Highlight = false;
                    if (!ShowSectionPlanes)
                        LastSelectedSectionPlaneGraphicsModel.Visible = false;
                    _lastSelectedPlane = value;
                    LastSelectedSectionPlaneGraphicsModel.Highlight = true;
                    if (!ShowSectionPlanes)
                        LastSelectedSectionPlaneGraphicsModel.Visible = true;

                    SetShadowPlane();
                }
            }
        }

        public IEnumerable<SectionPlaneGraphicsModel> ActiveSectionPlanes
        {
            get { return SectionPlaneGraphicsModels.Where(plane => plane.IsEnabled); }
        }

        public IEnumerable<SectionPlaneGraphicsModel> ActiveVisibleSectionPlanes
        {
            get { return SectionPlaneGraphicsModels.Where(plane => plane.IsEnabled && plane.Visible); }
        }

        /// <summary>
        /// Reports 0 in offset mode, so the plane-count checks in CanAlignToPlane, SinglePlane,
        /// TwoPlanesAsync and ThreePlanesAsync treat an offset section as no axis planes in use.
        /// </summary>
        public int NumberOfPlanesInUse
        {
            get { return IsOffsetSection? 0 : ActiveSectionPlanes.Count(); }
        } 
        
        public SectionPlaneGraphicsModel LastSelectedSectionPlaneGraphicsModel
        {
            get { return SectionPlaneGraphicsModels[ActiveAxisAlignedSectionPlane]; }
        }

        public Plane CurrentPlane
        {
            get { return LastSelectedSectionPlaneGraphicsModel.Plane; }
        }

        public PickOperation LastPickOperation { get; set; }

        public SectionCutGraphicsModel SectionCutGraphicsModel { get; private set; }

        public IInteractiveSectionCutModel InteractiveSectionCutModel { get; set; }

        public List<SectionPlaneGraphicsModel> SectionPlaneGraphicsModels { get; private set; }

        public OffsetSectionGraphicsModel OffsetSection { get; private set; }

        /// <summary>
        /// Each of these getters reports false whenever the cut is off or an offset section is
        /// active, whatever the plane's own flag says. Each setter goes through SetPlaneStatus,
        /// which may also turn the whole cut on or off.
        /// </summary>
        public bool YZPlaneEnabled
        {
            get { return _isSectionPlaneEnabled(PlaneModel.AxisAlignedPlane.YZ); }
            set { SetPlaneStatus(PlaneModel.AxisAlignedPlane.YZ, value); }
        }

        public bool XZPlaneEnabled
        {
            get { return _isSectionPlaneEnabled(PlaneModel.AxisAlignedPlane.XZ); }
            set { SetPlaneStatus(PlaneModel.AxisAlignedPlane.XZ, value); }
        }

        public bool XYPlaneEnabled
        {
            get { return _isSectionPlaneEnabled(PlaneModel.AxisAlignedPlane.XY); }
            set { SetPlaneStatus(PlaneModel.AxisAlignedPlane.XY, value); }
        }

        public bool ShowSectionPlanes
        {
            get { return _areSectionPlanesEnabled; }
            set
            {
                // The message carries the cut's enabled state rather than the plane visibility, so
                // listeners re-read any properties they need.
                if (value != _areSectionPlanesEnabled)
                {
                    _areSectionPlanesEnabled = value;
                    _showPlanesInView();
                    _graphics3DModel.RefreshUpdateCanvas();
                    _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_isSectionCutEnabled));
                }
            }
        }

        public bool ShowProfileFaces
        {
            get { return _displayProfilesFaces; }
            set
            {
                if (value != _displayProfilesFaces)
                {
                    _displayProfilesFaces = value;
                    // Cached assembly item states are refreshed before the faces are switched, so
                    // the toggle works from current item states.
                    _graphics3DModel.UpdateCachedAssemblyItemStates();
                    _graphics3DModel.SetShowProfileFaces(_displayProfilesFaces);
                    _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_isSectionCutEnabled));
                }
            }
        }

        public bool ShowProfileEdges
        {
            get { return _displayProfilesLines; }
            set
            {
                if (value != _displayProfilesLines)
                {
                    _displayProfilesLines = value;
                    _graphics3DModel.SetShowProfileEdges(_displayProfilesLines);
                    _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_isSectionCutEnabled));
                }
            }
        }

        public bool UsePartColorForProfileFacesColor
        {
            get { return _usePartColorForProfileFacesColor; }
            set
            {
                if (_usePartColorForProfileFacesColor != value)
                {
                    _usePartColorForProfileFacesColor = value;
                    // Only takes visible effect while profile faces are displayed, because
                    // ResetProfileFacesColor does nothing otherwise.
                    ResetProfileFacesColor();
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isSectionCutEnabled; }
            set
            {
                // The progress values 0.10, 0.5 and 0.75 are reported as steps of this change.
                // ResizePlane then resizes the planes and, if allowed, re-aligns them before the
                // cut is drawn. The dragging and status calls below run even when the value did
                // not change.
                if (value != _isSectionCutEnabled)
                {
                    _isSectionCutEnabled = value;

                    _graphics3DModel.SetSectionCut(_isSectionCutEnabled);

                    _graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(0.10));

                    if (_isSectionCutEnabled)
                    {
                        // On the first enable the list is still empty. _disableAllSections then
                        // creates the three planes, and the selected one is switched on so the cut
                        // shows at least one plane.
                        if (!SectionPlaneGraphicsModels.Any(section => section.IsEnabled))
                        {
                            _disableAllSections();
                            SectionPlaneGraphicsModels[ActiveAxisAlignedSectionPlane].IsEnabled = true;
                        }
                    }

                    _graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(0.5));
                    ResizePlane();
                    _graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(0.75));

                }
                if (_isSectionCutEnabled)
                    InteractiveSectionCutModel?.EnableDraggingSectionPlane();
                else
                    InteractiveSectionCutModel?.CancelDraggingSectionPlane();

                _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_isSectionCutEnabled));
            }
        }

        public bool ProjectionModeEnabled
        {
            // The getter also requires the cut to be on and no offset section, but the setter
            // stores only the raw flag. Example: with the cut off, setting true reads back false
            // until the cut is enabled again.
            get { return _isSectionCutEnabled && !IsOffsetSection && _isProjectionModeEnabled; }
            set
            { 
                 if (value != _isProjectionModeEnabled)
                 {
                     _isProjectionModeEnabled = value;
                     SetShadowPlane();
                 }
            }
        }

        public bool IsTracking
        {
            get { return _isTracking; }
            set
            {
                // Every assignment acts, even with an unchanged value: true recomputes and
                // publishes the area text, false closes the measurement panel.
                _isTracking = value;

                if (_isTracking)
                    TrackAreaProperties();
                else
                    _graphics3DModel.CloseMeasurementResultInformationPanel();
            }
        }

        /// <summary>
        /// Chooses which axis of the selected plane _pointAxisAligned changes. The Orientation
        /// picks re-aim this axis.
        /// </summary>
        public IO.Data.Primitives.Axis ChangingAxis { get; set; }

        float IOrigin.OriginX
            { get { return Origin.x; } }

        float IOrigin.OriginY
            { get { return Origin.y; } }

        float IOrigin.OriginZ
            { get { return Origin.z; } }

        float IOrientation.XAxisX
            { get { return XAxisX; } }

        float IOrientation.XAxisY
            { get { return XAxisY; } }

        float IOrientation.XAxisZ
            { get { return XAxisZ; } }

        float IOrientation.YAxisX
            { get { return YAxisX; } }

        float IOrientation.YAxisY
            { get { return YAxisY; } }

        float IOrientation.YAxisZ
            { get { return YAxisZ; } }

        float IOrientation.ZAxisX
            { get { return ZAxisX; } }

        float IOrientation.ZAxisY
            { get { return ZAxisY; } }

        float IOrientation.ZAxisZ
            { get { return ZAxisZ; } }

        #endregion


        #region Constructor

        /// <summary>
        /// The planes list starts empty and is filled on first use by _disableAllSections or
        /// _setSectionPlane. The YZ plane, index 0, starts as the selection. Subscribing here is
        /// what routes ActiveCoordinateSystemChangedMessage to Handle.
        /// </summary>
        public SectionCutModel(Graphics3DModel graphics3DModel)
        {
            _graphics3DModel                   = graphics3DModel;
            _graphics3DModel.Events.Subscribe(this);
            _areSectionPlanesFlipped           = false;
            _areSectionPlanesEnabled           = true;
            _displayProfilesFaces = _displayProfilesLines = _graphics3DModel.ProfileEdgesAndFacesOnSectionCutEnabled;
            _usePartColorForProfileFacesColor  = true;
            _maintainActiveCoordinateSystem    = true;

            _xAligned                        = 0;
            _yZAligned                       = 0;
            _isProjectionModeEnabled         = false;
            _lastSelectedPlane               = PlaneModel.AxisAlignedPlane.YZ;
            // Reads the scene bounding box at construction. OnSceneUpdated and ResizePlane refresh
            // it later.
            _defaultPlaneSize                = _default3DBoundingBoxSideLength();
            OffsetSection                    = null;
            SectionCutGraphicsModel          = new SectionCutGraphicsModel(graphics3DModel);
            SectionPlaneGraphicsModels       = new List<SectionPlaneGraphicsModel>();
            _sectionProfileModels            = new List<SectionProfileModel>();
        }

        #endregion


        #region Constants

        /// <summary>
        /// Plane coefficients (a, b, c, d) with normals along X, Y and Z through the origin. Index
        /// i is the plane a PlaneModel.AxisAlignedPlane refers to wherever that enum is cast to
        /// int.
        /// </summary>
        private static readonly Plane[] axisAlignedPlanes = {new Plane(1, 0, 0, 0),
                                                             new Plane(0, 1, 0, 0),
                                                             new Plane(0, 0, 1, 0)};


        #endregion

        #region Private methods

        #region Methods - Static Private

        /// <summary>
        /// Any field that changes the serialized XML changes the string and almost surely its hash.
        /// Equal data always hashes equally within a run.
        /// </summary>
        private static int _computeCodeHashBasedOnSerialization(SectionCutData data)
        {
            var writer    = new StringWriter();
            var xmlDriver = new XmlSerializer(typeof(SectionCutData));
            xmlDriver.Serialize(writer, data);

            return HashCodeUtilities.Combine(31, writer.ToString().GetHashCode());
        }

        /// <summary>
        /// The first plane classifies the points and reports through its return whether trimming is
        /// needed. With more than one plane, the method returns false early unless the remaining
        /// planes also trim these points. Otherwise it trims by the first plane when needed, and by
        /// each further plane whose classification asks for it. The result is true if any trim
        /// happened, and points may be replaced through ref.
        /// </summary>
        private static bool _trimCapPointsByPlaneArray(ref Point[] points, Plane[] planes)
        {
            var plane1                 = new PlaneModel(planes[0]);
            var originLeadingPlaneList = new List<PlaneModel>();
            for (var i = 1; i < planes.Length; i++)
                originLeadingPlaneList.Add(new PlaneModel(planes[i]));

            bool[] unused;
            var trimOutside = plane1.ClassifyPoints(points, out unused);

            if (planes.Length > 1 && !PlaneModel.PointsTrimmedByPlanes(points, unused, originLeadingPlaneList))
            {
                return false;
            }

            if (trimOutside)
                plane1.TrimEdgePoints(unused, ref points);

            foreach (var frontPlane in originLeadingPlaneList)
            {
                if (frontPlane.ClassifyPoints(points, out unused))
                    trimOutside |= frontPlane.TrimEdgePoints(unused, ref points);
            }
            return trimOutside;
        }

        /// <summary>
        /// Builds a row-major HPS matrix: row 0 is refVector, row 1 is zVector, row 2 is their
        /// normalized cross product, and the last row holds the origin translation. Example: ref
        /// (1,0,0) and z (0,0,1) give a third row of (0,-1,0). Callers pass unit vectors that are
        /// perpendicular to each other.
        /// </summary>
        private static MatrixKit _createAxesMatrix(Vector zVector, Vector refVector, Point originPoint)
        {
            var b = refVector.Cross(zVector)
                             .Normalize();

            return new MatrixKit(new[] {refVector.x, refVector.y, refVector.z, 0f,
                                        zVector.x, zVector.y, zVector.z, 0f,
                                        b.x,       b.y,       b.z, 0f,
                                        originPoint.x,   originPoint.y,   originPoint.z, 1f});
        }

        private static void _showSectionPlaneCreationError(string messageResourceKey)
        {
            SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource(messageResourceKey).ToString(),
                                                         Application.Current.TryFindResource("Error").ToString(),
                                                         MessageBoxButton.OK,
                                                         MessageBoxImage.Error);
        }


        #endregion

        #region Methods - Private


        /// <summary>
        /// The count check covers the time before the planes are lazily created.
        /// </summary>
        private bool _isSectionPlaneEnabled(PlaneModel.AxisAlignedPlane plane)
        {
            if (!_isSectionCutEnabled || IsOffsetSection)
                return false;

            int planeIndex = (int)plane;
            return SectionPlaneGraphicsModels.Count > planeIndex && SectionPlaneGraphicsModels[planeIndex].IsEnabled;
        }

        /// <summary>
        /// Only the offset section's enabled flag is cleared here. The axis-aligned planes keep
        /// their flags, and callers clear or set those themselves.
        /// </summary>
        private void _disableAllSections(bool forceOrigin = false)
        {
            if (IsOffsetSection)
                OffsetSection.IsEnabled = false;

            // Planes are rebuilt when none exist yet or when forceOrigin asks for it. With
            // forceOrigin, the active coordinate system keeps its orientation but is shifted so
            // that its origin lands on the world origin. Without it, planes start at the
            // coordinate system origin unless that origin lies outside the model box, in which
            // case they move to the box centre.
            if (SectionPlaneGraphicsModels.Count == 0 | forceOrigin)
            {
                _initialisePlanes(axisAlignedPlanes);

                var matrix = _graphics3DModel.ActiveCoordinateSystemMatrix;
                var target = Point.Origin();
                target = matrix.Transform(target);

                if (forceOrigin)
                {
                    var vector = Point.Origin() - target;
                    if (vector != Vector.Zero())
                        matrix.Translate(vector.x, vector.y, vector.z);
                }
                else
                {
                    var bb = _graphics3DModel.GetModelAxisAlignedBoundingBox();

                    if (BoundingBoxUtilities.PointIsOutsideAxisAlignedBoundingBox(target, bb))
                    {
                        var vector = Point.Midpoint(bb[0], bb[1]) - target;
                        matrix.Translate(vector.x, vector.y, vector.z);
                    }
                }

                // Transforming by an identity matrix would leave the planes unchanged, so that
                // case is skipped.
                if (matrix != MatrixKit.GetDefault())
                {
                    for (var i = 0; i < SectionPlaneGraphicsModels.Count; ++i)
                        SectionPlaneGraphicsModels[i].Transform(matrix);
                }
            }
        }

        /// <summary>
        /// An enabled plane is drawn only while both planes display and the cut itself are on.
        /// Disabled planes are always hidden.
        /// </summary>
        private void _showPlanesInView()
        {
            foreach (var plane in SectionPlaneGraphicsModels)
            {
                if (plane.IsEnabled)
                    plane.Visible = _areSectionPlanesEnabled && _isSectionCutEnabled;
                else
                    plane.Visible = false;
            }
        }

        private void _resizeAllPlanes()
        {
            foreach (var plane in SectionPlaneGraphicsModels)
                plane.Resize();
        }

        /// <summary>
        /// Each inner array becomes one group for SectionCutGraphicsModel.SetPlanes and for
        /// TrimEdgePoints. Example: with YZ and XY active, the normal result is [[YZ, XY]] and the
        /// flipped result is [[YZ], [XY]]. An offset section supplies its own groups.
        /// </summary>
        private List<Plane[]> _getPlanesToUpdate()
        {
            if (IsOffsetSection)
                return OffsetSection.OffsetPlanes;

            var planes = new List<Plane[]>();
            if (_areSectionPlanesFlipped)
            {
                foreach (var plane in ActiveSectionPlanes)
                    planes.Add(new[] {plane.Plane});
            }
            else
            {
                var planesList = new List<Plane>();

                foreach (var plane in ActiveSectionPlanes)
                    planesList.Add(plane.Plane);
                planes.Add(planesList.ToArray());
            }

            return planes;
        }

        /// <summary>
        /// The index counts enabled planes, not list positions. Example: with only XZ and XY
        /// enabled, index 1 flips XY. An index past the enabled count flips nothing.
        /// </summary>
        private void _flipActivePlane(int index)
        {
            var count = -1;
            foreach (var plane in ActiveSectionPlanes)
            {
                count++;
                if (count == index)
                {
                    plane.Flip();
                    break;
                }
            }
        }

        /// <summary>
        /// ChangingAxis values other than the three axes leave the plane untouched.
        /// </summary>
        private void _pointAxisAligned(Vector vector)
        {
            switch (ChangingAxis)
            {
                case  IO.Data.Primitives.Axis.XAxis:
                    SetXAxis(vector.x, vector.y, vector.z);
                    break;

                case IO.Data.Primitives.Axis.YAxis:
                    SetYAxis(vector.x, vector.y, vector.z);
                    break;

                case IO.Data.Primitives.Axis.ZAxis:
                    SetZAxis(vector.x, vector.y, vector.z);
                    break;
            }
        }

        private void _initialisePlanes(Plane[] planes)
        {
            for (var i = 0; i < planes.Length; i++)
                _setSectionPlane(planes[i], i);
        }

        /// <summary>
        /// An existing model at that index is repointed to the new plane. Otherwise a new model is
        /// appended with a colour chosen by index: 0 is red, 1 is green and any other index is
        /// yellow. The interactive model may be absent, in which case Create receives null for it.
        /// </summary>
        private void _setSectionPlane(Plane plane, int planeIndex)
        {
            if (planeIndex < SectionPlaneGraphicsModels.Count)
            {
                SectionPlaneGraphicsModels[planeIndex].SetPlane(plane);
            }
            else
            {
                var defaultPlaneColor = planeIndex == 0? new RGBAColor(1f, 0f, 0f) : planeIndex == 1? new RGBAColor(0f, 1f, 0f) : new RGBAColor(1f, 1f, 0f);

                SectionPlaneGraphicsModels.Add(SectionPlaneGraphicsModel.Create(_graphics3DModel,
                                                                                InteractiveSectionCutModel?.CreateSectionPlaneGraphicsModel(false),
                                                                                plane,
                                                                                _defaultPlaneSize,
                                                                                defaultPlaneColor));
            }
        }

        /// <summary>
        /// Resets all three planes to the world axes before applying the matrix, so the result does
        /// not depend on earlier placement.
        /// </summary>
        private void _moveTransform(MatrixKit matrix)
        {
            _initialisePlanes(axisAlignedPlanes);

            if (matrix != MatrixKit.GetDefault())
            {
                for (var i = 0; i < SectionPlaneGraphicsModels.Count; i++)
                    SectionPlaneGraphicsModels[i].Transform(matrix);
            }
        }

        /// <summary>
        /// Returns the active coordinate system matrix shifted by the difference between
        /// modelOrigin and the point the matrix currently maps the origin to. Example: if it maps
        /// the origin to (1,2,3) and modelOrigin is (5,2,3), the shift is (4,0,0). Orientation is
        /// kept.
        /// </summary>
        private MatrixKit _moveOrigintoModelOrigin(Point modelOrigin)
        {
            var matrix = _graphics3DModel.ActiveCoordinateSystemMatrix;
            var target = matrix.Transform(Point.Origin());
            var vector = modelOrigin - target;

            if (vector != Vector.Zero())
                matrix.Translate(vector.x, vector.y, vector.z);

            return matrix;
        }

        /// <summary>
        /// Matches by reference and returns -1 when the plane is not in the list.
        /// </summary>
        private int _getPlaneIndex(SectionPlaneGraphicsModel plane)
        {
            for (var i = 0; i < SectionPlaneGraphicsModels.Count; ++i)
            {
                if (plane == SectionPlaneGraphicsModels[i])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Rebuilds the planes at the world origin first, then applies the picked axes matrix on
        /// top of that result.
        /// </summary>
        private void _transform(MatrixKit matrix)
        {
            _disableAllSections(true);

            foreach (var planeModel in SectionPlaneGraphicsModels)
                planeModel.Transform(matrix);
        }

        private void SetShadowPlane()
        {
            // Effects are always unset first, so turning projection off or changing planes leaves
            // no stale shadow. The light shines against the plane normal (a, b, c), which casts
            // the model onto the current plane with a half-transparent black shadow.
            _graphics3DModel.ModelSegmentKey.UnsetVisualEffects();

            if (ProjectionModeEnabled)
            {
                var visualEffectsKit = new VisualEffectsKit();
                var plane = CurrentPlane;
                var lightDirection = new Vector(-plane.a, -plane.b, -plane.c);

                visualEffectsKit.SetSimpleShadowPlane(plane)
                                .SetSimpleShadowColor(new RGBAColor(0.0f, 0.0f, 0.0f, 0.50f))
                                .SetSimpleShadowLightDirection(lightDirection);

                visualEffectsKit.SetSimpleShadow(true, 1024, 1, false);

                _graphics3DModel.ModelSegmentKey.SetVisualEffects(visualEffectsKit);
            }
        }

        /// <summary>
        /// A manual move or rotate stops ResizePlane from snapping the planes back to the
        /// coordinate system. The published index lets listeners refresh that plane's values.
        /// </summary>
        private void _updateOnSectionPlaneGraphicsModelEvent(SectionPlaneGraphicsModel plane)
        {
            _maintainActiveCoordinateSystem = false;
            UpdateSectionCutGraphics();
            _graphics3DModel.Events.PublishOnUIThread(new SectionPlaneUpdatedMessage(_getPlaneIndex(plane)));
        }

        /// <summary>
        /// Tries the visible bounding box first and then the variant called with false. If neither
        /// box is valid, the size falls back to 1. Example: a box from (0,0,0) to (2,2,1) has a
        /// diagonal of 3, giving 1.5.
        /// </summary>
        private float _default3DBoundingBoxSideLength()
        {
            var bb = _graphics3DModel.GetAxisAlignedBoundingBoxVisible();
            if (bb == null || !BoundingBoxUtilities.IsValid(bb))
                bb = _graphics3DModel.GetAxisAlignedBoundingBoxVisible(false);

            if (!BoundingBoxUtilities.IsValid(bb))
                return 1;

            return (float)(bb[1] - bb[0]).Length() / 2;
        }

        private void _updatePlaneSize()
        {
            var defaultPlaneSize = _default3DBoundingBoxSideLength();

            // The tolerance comparison avoids resizing every plane on small floating-point
            // differences.
            if (!Math3DUtilities.Equal(defaultPlaneSize, _defaultPlaneSize))
            {
                _defaultPlaneSize = defaultPlaneSize;
                _resizeAllPlanes();
            }
        }

        /// <summary>
        /// Uses the part's own colour unless it is fully transparent or part colouring is off, in
        /// which case the shared profile face colour is used.
        /// </summary>
        private Color _getProfileFacesColor(AssemblyItemModel assemblyItem)
        {
            // The cached colour is computed on demand, so Value is only read once it has been
            // filled.
            if (!assemblyItem.SectionProfileColor.HasValue)
                assemblyItem.UpdateSectionProfileColor();
            var color = assemblyItem.SectionProfileColor.Value;

            return (color.A == 0 || !_usePartColorForProfileFacesColor)? _graphics3DModel.ProfileFaceColor : color;
        }

        /// <summary>
        /// Restores a view from geometry data captured earlier, used after GetSectionCutEdges.
        /// Profiles are hidden and the cut shown again, the saved items are re-added, and the old
        /// item states are applied to the keys that were present before.
        /// </summary>
        private void _addGeometryDataToView(Graphics3DView view, GeometryData geometryData)
        {
            if (view != null)
            {
                var oldGeometryData = view.GeometryData;

                //method to clean up view while keeping access to subsegments
                ToggleProfilesInView(view, false);

                view.AddGeometryData(geometryData.AssemblyItemStatesByAssemblyItemModel, false);

                _graphics3DModel.ApplyAssemblyStatesToView(view, oldGeometryData.AssemblyItemStatesByAssemblyItemModel.Keys.ToList());
                ResetProfileFacesColor();
            }
        }

        /// <summary>
        /// Uses the active coordinate system, or the global one if none is active. With
        /// transformMatrix true, the three planes are reset to the world axes first so the caller's
        /// Transform starts from a clean state. A global system places the origin at the centre of
        /// the model or visible box instead of at its own origin.
        /// </summary>
        private void _getAlignmentMatrixAndDefaultOrigin(out MatrixKit matrix, out Point origin, bool transformMatrix)
        {
            var coordinateSystem = _graphics3DModel.MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem
                                   ?? _graphics3DModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates;

            var matrixAdjustment = coordinateSystem.GetOrientationMatrixElements();

            matrix = new MatrixKit(matrixAdjustment);
            if (transformMatrix)
                _initialisePlanes(axisAlignedPlanes);

            // start planes at origin by default
            origin = coordinateSystem.Origin;

            // if it's global, then start planes at bounding box center
            if (coordinateSystem == _graphics3DModel.MarkupsModel.CoordinateSystemsModel.GlobalCoordinates)
            {
                var bb = _graphics3DModel.GetModelOrVisibleAxisAlignedBoundingBox();
                origin = Point.Midpoint(bb[0], bb[1]);
            }
        }

        /// <summary>
        /// Async wrapper so EnableWithUpdate can run EnableSectionCutAsync through
        /// TaskUtilities.RunSync.
        /// </summary>
        private async Task _enableWithUpdate()
        {
            await EnableSectionCutAsync();
        }
        #endregion

        #endregion

        #region Event handlers

        protected void OnPickVertex(Point pickedPoint)
        {
            // In PlaceBy mode the planes adopt the active coordinate system's orientation at the
            // picked point. Then only the plane chosen in AlignSection is enabled and selected,
            // and the cut is regathered.
            switch (LastPickOperation)
            {
                case PickOperation.Position:
                    SetOrigin(pickedPoint.x, pickedPoint.y, pickedPoint.z);
                    break;

                case PickOperation.PlaceBy:
                    _pickOperatorPending = false;
                    var matrix           = _moveOrigintoModelOrigin(pickedPoint);
                    _moveTransform(matrix);
                    SectionPlaneGraphicsModels.ForEach(plane => plane.IsEnabled = false);
                    var index = (int)_selectedPickAxisAlignedPlane;
                    SectionPlaneGraphicsModels[index].IsEnabled = true;
                    LastSelectedPlane = _selectedPickAxisAlignedPlane;
                    UpdateSectionCutGraphics();
                    break;
            }
        }

        protected void OnPick()
        {
            EnableWithUpdate(); //This call is necessary to fix the flickering issue due to real time section cut.
            _graphics3DModel.RefreshUpdateCanvas();
        }

        #region Methods - Event handlers

        protected void OnPickEdge(Point[] edgePoints)
        {
            // The new axis runs from the second picked point towards the first.
            var zAxis = (edgePoints[0] - edgePoints[1]).Normalize();
            _pointAxisAligned(zAxis);
        }

        protected void OnPickCoordinateSystemAxis(Vector axisVector)
        {
            _pointAxisAligned(axisVector);
        }

        #endregion

        #endregion

        #region Public methods

        /// <summary>
        /// Completes an orthonormal frame around zAxis, which should be a unit vector. It crosses
        /// with X, or with Y when zAxis is parallel to X. Example: zAxis (1,0,0) gives xVector
        /// (0,0,1) and yVector (0,1,0). The three matrices share that frame and origin but place
        /// zAxis in row 2, row 0 and row 1 respectively.
        /// </summary>
        public static MatrixKit[] GetMatrices(Point origin, Vector zAxis)
        {
            var yVector = Vector.XAxis();
            var xVector = zAxis.Cross(yVector).Normalize();

            if (Math3DUtilities.Equal(xVector.Length(), 0))
            {
                yVector = Vector.YAxis();
                xVector = zAxis.Cross(yVector).Normalize();
            }

            yVector = xVector.Cross(zAxis).Normalize();

            return new []
                    {
                       new MatrixKit(new[]
                                     {
                                        yVector.x, yVector.y, yVector.z, 0.0f,
                                        xVector.x, xVector.y, xVector.z, 0.0f,
                                        zAxis.x,   zAxis.y,   zAxis.z,   0.0f,
                                        origin.x,  origin.y,  origin.z,  1.0f
                                     }),
                        new MatrixKit(new[]
                                      {
                                         zAxis.x,   zAxis.y,   zAxis.z,   0.0f,
                                         yVector.x, yVector.y, yVector.z, 0.0f,
                                         xVector.x, xVector.y, xVector.z, 0.0f,
                                         origin.x,  origin.y,  origin.z,  1.0f
                                      }),
                         new MatrixKit(new[]
                                       {
                                          xVector.x, xVector.y, xVector.z, 0.0f,
                                          zAxis.x,   zAxis.y,   zAxis.z,   0.0f,
                                          yVector.x, yVector.y, yVector.z, 0.0f,
                                          origin.x,  origin.y,  origin.z,  1.0f
                                       })
            };
        }

        /// <summary>
        /// Switches edges and lines of the view's cut-geometry segment together.
        /// </summary>
        public static void ShowCutGeometryInView(Graphics3DView graphics3DView, bool show)
        {
            graphics3DView.SectionCutGeometrySegmentKey.GetVisibilityControl()
                          .SetEdges(show)
                          .SetLines(show);
        }

        public void OnCancelPickOperator()
        {
            // Restores the state saved by AlignSection, PlaceBy or SetPreviousEnabledStatus. If
            // that state is unchanged, the IsEnabled setter still re-publishes status and
            // dragging.
            IsEnabled            = _pickOperatorPrevEnabledStatus;
        }

        public void SetPreviousEnabledStatus(bool previousStatus)
        {
            _pickOperatorPrevEnabledStatus = previousStatus;
        }

        public async Task EnableSectionCutAsync()
        {
            // Brackets the enable with started, message and finished events, and the IsEnabled
            // setter reports the intermediate progress steps.
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(string.Empty, true));
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingMessageMessage(string.Format("{0}...", Application.Current.TryFindResource("EnablingSectionCut"))));

            IsEnabled = true;

            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
        }

        public void EnableWithUpdate()
        {
            // Clearing the field first makes the IsEnabled setter treat true as a change. Planes
            // are then resized, re-aligned and redrawn even if the cut was already on. RunSync
            // blocks until the async enable has finished.
            _isSectionCutEnabled = false;
            TaskUtilities.RunSync(_enableWithUpdate);            
        }

        #region Methods - IHandle

        /// <summary>Handles any change in the active coordinate system</summary>
        /// <param name="message"></param>
        public void Handle(ActiveCoordinateSystemChangedMessage message)
        {
            // The next ResizePlane, for example from re-enabling the cut, re-aligns the planes to
            // the new system.
            _maintainActiveCoordinateSystem = true;
        }

        #endregion

        public void SetDefaultProfileColor()
        {
            _graphics3DModel.Scene.UpdateSectionProfileColor();
        }

        #region Methods - Plane manipulation

        /// <summary>Updates size of the plane, based on current 3D bounding box</summary>
        public void ResizePlane()
        {
            // Re-alignment happens only while the cut is on, no offset section is active and
            // _maintainActiveCoordinateSystem is still set. The final update does not regather cut
            // geometry, and with the cut off it clears the planes.
            if (_isSectionCutEnabled)
            {
                SetDefaultProfileColor();
                _updatePlaneSize();

                if (_maintainActiveCoordinateSystem && !IsOffsetSection)
                {
                    _getAlignmentMatrixAndDefaultOrigin(out var matrix, out var origin, true);
                    foreach (var plane in SectionPlaneGraphicsModels)
                    {
                        plane.Transform(matrix);
                        plane.MoveTo(origin);
                    }
                }
            }

            UpdateSectionCutGraphics(false);
            _showPlanesInView();
        }

        /// <summary>Resets Profile faces color according to new status of UsePartColorForProfileFacesColor</summary>
        public void ResetProfileFacesColor(bool updateCanvas = true)
        {
            // Nothing happens while profile faces are hidden. When part colours are off, every
            // profile uses the single ProfileFaceColor.
            if (_displayProfilesFaces)
            {
                if (_usePartColorForProfileFacesColor)
                {
                    SetDefaultProfileColor();
                }
                else
                {
                    _graphics3DModel.UpdateCachedAssemblyItemStates();
                    _graphics3DModel.Scene.SectionProfileColor = _graphics3DModel.ProfileFaceColor;
                }

                if (updateCanvas)
                    _graphics3DModel.UpdateCanvas();
            }
        }

        public bool CanAlignToPlane(PlaneModel.AxisAlignedPlane selectedPlane, PlaneModel.AxisAlignedPlane targetPlane)
        {
            // Example: with XY selected and only XY enabled, any target returns true because one
            // plane is in use. With YZ and XY enabled, aligning XY to YZ returns false because YZ
            // is already taken.
            if (IsOffsetSection)
                return false;

            if (selectedPlane == targetPlane || NumberOfPlanesInUse == 1)
                return true;

            return !SectionPlaneGraphicsModels[(int)targetPlane].IsEnabled;
        }

        public void AlignSectionPlane(SectionPlaneGraphicsModel sectionPlaneGraphicsModel, PlaneModel.AxisAlignedPlane plane)
        {
            // The target slot is reset to its world-axis plane and then given the active
            // coordinate system's orientation at the source plane's origin. If the target is a
            // different slot, the enabled flag and the selection move from the source to it.
            var matrix = _moveOrigintoModelOrigin(sectionPlaneGraphicsModel.Origin);
            var planeIndex = (int)plane;

            SectionPlaneGraphicsModels[planeIndex].SetPlane(axisAlignedPlanes[planeIndex]);
            SectionPlaneGraphicsModels[planeIndex].Transform(matrix);

            if (planeIndex != _getPlaneIndex(sectionPlaneGraphicsModel))
            {
                SectionPlaneGraphicsModels[planeIndex].IsEnabled = true;
                sectionPlaneGraphicsModel.IsEnabled = false;
                LastSelectedPlane = (PlaneModel.AxisAlignedPlane) planeIndex;
                _showPlanesInView();
            }

            UpdateSectionCutGraphics();
            _graphics3DModel.RefreshUpdateCanvas();
        }

        /// <summary>Enables/disables a plane. If it's the last remaining plane, disables it and finish the section cut completely.</summary>
        /// <param name="sectionPlane">The section plane whose status will be changed.</param>
        /// <param name="newPlaneStatus">New status (enabled/disabled)</param>
        public void SetPlaneStatus(PlaneModel.AxisAlignedPlane sectionPlane, bool newPlaneStatus)
        {
            // Indices not created yet are ignored. Enabling a plane while the cut is off turns the
            // whole cut on through IsEnabled. Disabling the last active plane switches the cut
            // off, keeping that plane selected. Disabling the selected plane moves the selection
            // to the first remaining active plane.
            var planeIndex = (int) sectionPlane;
            if (SectionPlaneGraphicsModels.Count <= planeIndex)
                return;
            SectionPlaneGraphicsModels[planeIndex].IsEnabled = newPlaneStatus;
            if (newPlaneStatus)
            {
                if (!_isSectionCutEnabled)
                    IsEnabled = true;
                else
                {
                    UpdateSectionCutGraphics();
                    _showPlanesInView();
                }
            }
            else
            {
                if (!ActiveSectionPlanes.Any())
                {
                    LastSelectedPlane = (PlaneModel.AxisAlignedPlane) planeIndex;
                    IsEnabled = false;
                    _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(IsEnabled));
                    return;
                }

                if ((int) LastSelectedPlane == planeIndex)
                {
                    planeIndex = _getPlaneIndex(ActiveSectionPlanes.First());
                    LastSelectedPlane = (PlaneModel.AxisAlignedPlane) planeIndex;
                }
                UpdateSectionCutGraphics();
                _showPlanesInView();
            }
            _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(IsEnabled));
        }

        public void CalculateProjectionArea(bool drawArea = true)
        {
            // The view's show condition is passed along so that only items visible in the
            // associated view are counted.
            var viewIndex = _graphics3DModel.AssociatedViewIndex;
            _graphics3DModel.ViewConditionalExpressions[viewIndex].ShowCondition(out var associatedCondition);

            var plane = CurrentPlane;
            // Rays run against the current plane's normal, the same direction SetShadowPlane uses
            // for its light.
            var rayDirection = new Vector(-plane.a, -plane.b, -plane.c);
            var middlePlaneBox = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();

            // Falls back to the scene's axis-aligned box when GetBounds reports failure for the
            // selected view.
            if (!_graphics3DModel.Scene.GetBounds(ref middlePlaneBox, _graphics3DModel.SelectedGraphics3DView))
                middlePlaneBox = _graphics3DModel.Scene.GetAxisAlignedBoundingBox(out _, _graphics3DModel.SelectedGraphics3DView);

            ProjectionArea = Math3DUtilities.ComputeProjectionArea(middlePlaneBox, _graphics3DModel.ModelSegmentKey, _graphics3DModel.GraphicsDriver,
                                                                   associatedCondition, rayDirection, ProjectionAreaResolution,
                                                                   out var projectionAreaMarkupImageKit, out var projectionAreaViewWidth,
                                                                   out var projectionAreaViewHeight, out var projectionAreaCenter);

            // The area centre is projected onto the current plane so that the markup lies on the
            // section plane. With drawArea false the values are only stored.
            var mirrorPlane = SpinFire.LinearAlgebra.Primitives.Plane.FromPlanarCoefficients(plane.a, plane.b, plane.c, plane.d);
            var projectionPoint = mirrorPlane.Project(projectionAreaCenter.ToPoint3D());

            ProjectionAreaCenter = projectionPoint.ToHpsPoint();
            ProjectionAreaMarkupImageKit = projectionAreaMarkupImageKit;
            ProjectionAreaViewWidth = projectionAreaViewWidth;
            ProjectionAreaViewHeight = projectionAreaViewHeight;

            if (drawArea)
                InteractiveSectionCutModel?.ProjectionArea();
        }

        public List<SectionProfileModel> GetSelectedProfileModels()
        {
            // Profiles selected in this model win. The graphics model's own profile list is
            // searched only when none are selected here.
            var profiles = SectionProfileModels.Where(profileAssembly => profileAssembly.IsSelected && profileAssembly.IsVisible).ToList();
            if (profiles.Count == 0)
            {
                profiles = _graphics3DModel.SectionProfileModels.Where(profileAssembly => profileAssembly.IsSelected && profileAssembly.IsVisible).ToList();
            }

            return profiles;
        }

        public void CalculateAreaProperties()
        {
            var profilesToMeasure = GetSelectedProfileModels();

            if (profilesToMeasure.Count <= 0)
                return;

            var sectionProfileSegmentKeys = new List<SegmentKey>();
            foreach (var profileModel in profilesToMeasure)
            {
                sectionProfileSegmentKeys.Add(profileModel.SegmentKey);
            }

            // The measurement frame comes from the first selected profile, and all selected
            // profile segments are measured together.
            var profile = profilesToMeasure.First();
            var areaProperties = AreaProperties.ComputeAreaProperties(sectionProfileSegmentKeys, profile.XAxis, profile.YAxis);

            if (!AreaProperties.IsAreaPropertiesValid(areaProperties, SectionCutMeasurementType.Area))
            {
                AreaProperties.ShowCouldNotCalculateAreaPropertiesMessage();
                return;
            }

            var sectionCutMarkup = SectionCutDimensionModel.Create(SectionCutMeasurementType.Area, _graphics3DModel, areaProperties);
            var selectedView     = _graphics3DModel.SelectedGraphics3DView;

            sectionCutMarkup.AddMarkupToView(selectedView);

            // The result of AddMarkup decides whether the markup is drawn in the user view
            // instances or in all views, with the selected view passed to DrawInAllViews.
            if (selectedView.AddMarkup(sectionCutMarkup))
            {
                _graphics3DModel.DrawInUserViewInstances(sectionCutMarkup, selectedView);
            }
            else
            {
                _graphics3DModel.DrawInAllViews(sectionCutMarkup, new List<Graphics3DView> { selectedView });
            }

            selectedView.Update();

            _graphics3DModel.Events.PublishOnUIThread(new MarkupCreatedMessage(sectionCutMarkup, selectedView));
        }

        public void TrackAreaProperties()
        {
            var selectedView = _graphics3DModel.SelectedGraphics3DView;
            // Requires at least one active plane, because First throws on an empty sequence. The
            // area is measured from the selected view's cut geometry, not from the profile models.
            var selectedPlane = _graphics3DModel.SectionCutModel.ActiveSectionPlanes.First();
            var areaProperties = AreaProperties.ComputeAreaProperties(selectedView.SectionCutGeometrySegmentKey, selectedPlane.XAxis, selectedPlane.YAxis);

            string measurementText;
            if (AreaProperties.IsAreaPropertiesValid(areaProperties, SectionCutMeasurementType.Area))
            {
                var areaPropertiesMarkup = SectionCutDimensionModel.Create(SectionCutMeasurementType.Area, _graphics3DModel, areaProperties);
                measurementText = areaPropertiesMarkup.Name;
            }
            else
            {
                measurementText = MarkupUtilities.FormatNoDataAreaProperties();
            }

            _graphics3DModel.Events.PublishOnUIThread(new TrackingPropertiesMessage(measurementText, "SectionCutDimensions"));
        }

        #endregion

        #region Methods - View methods

        public void DeleteProfiles()
        {
            // Each HPS key is deleted from the database and then disposed, and every list is
            // cleared. A second call therefore finds nothing left to delete.
            SectionProfileModels.ForEach(profileModel =>
            {
                profileModel.DeleteKeys();

                profileModel.SegmentKey.Delete();
                profileModel.SegmentKey.Dispose();
            });
            SectionProfileModels.Clear();

            foreach (var hpsViewModel in _profileViewInstancesList)
            {
                hpsViewModel.Delete();
                hpsViewModel.Dispose();
            }
            _profileViewInstancesList.Clear();

            foreach (var segmentKey in _subsegmentKeyList)
            {
                segmentKey.Delete();
                segmentKey.Dispose();
            }
            _subsegmentKeyList.Clear();

            foreach (var segmentKey in _tempSegmentKeyList)
            {
                segmentKey.Delete();
                segmentKey.Dispose();
            }
            _tempSegmentKeyList.Clear();

            if (_offscreenWindowKey != null)
            {
                _offscreenWindowKey.Delete();
                _offscreenWindowKey.Dispose();
                _offscreenWindowKey = null;
            }
        }

        /// <param name="cancellationToken">Cancellation token used to catch ESC being pressed.</param>
        /// <param name="sectionPlane">Section plane used to cut. If null, all section planes will be used to cut.</param>
        public List<SectionProfileModel> CreateProfiles(CancellationToken cancellationToken, SectionPlaneGraphicsModel sectionPlane = null)
        {
            // Earlier profiles are always discarded first. The offscreen window's key path is the
            // root from which cut geometry is later gathered.
            DeleteProfiles();

            _offscreenWindowKey = _graphics3DModel.CreateOffScreenWindow(1200, 1200);
            var keypath = new KeyPath();
            keypath.Append(_offscreenWindowKey);

            var cutGeometryGatheringOptions = new CutGeometryGatheringOptionsKit();
            cutGeometryGatheringOptions.SetLevel(CuttingSection.GatheringLevel.SegmentTree);

            // With no plane given, the first active plane is used, so at least one must be
            // enabled.
            if (sectionPlane == null)
                sectionPlane = ActiveSectionPlanes.First();

            var planeForObjectFilter = new PlaneModel(sectionPlane.Plane);

            var graphics3DView = _graphics3DModel.SelectedGraphics3DView;

            var collectedAssemblyItems     = new HashSet<AssemblyItemModel>();
            var openShells                 = _graphics3DModel.Scene.GetAllAssemblyItemsByBaseType<AssemblyItemModel>(AssemblyItemModel.AssemblyItemType.OpenShell).ToList();

            // Iterates backwards so RemoveAt does not shift entries not yet visited. An open shell
            // is replaced by its parent occurrence when that parent has a single Part child or
            // only open-shell children. An open shell with no parent is taken as is. Other open
            // shells stay in openShells and are added back unchanged below. The HashSet keeps a
            // shared parent from being added twice.
            for (var i = openShells.Count - 1; i >= 0; i--)
            {
                var openShell = openShells.ElementAt(i);
                var productOccurrence = openShell.TryGetParentProductOccurrence() as AssemblyBranchItemModel;

                if (productOccurrence != null)
                {
                    var children = productOccurrence.Children.Count;
                    // && binds tighter than ||, so this reads as (one child that is a Part) or
                    // (every child flagged OpenShell).
                    if (!(children == 1 && productOccurrence.Children[0].Type == AssemblyItemModel.AssemblyItemType.Part ||
                          productOccurrence.Children.Count(child => (child.Type & AssemblyItemModel.AssemblyItemType.OpenShell) != 0) == children))
                        continue;

                    collectedAssemblyItems.Add(productOccurrence);
                }
                else
                    collectedAssemblyItems.Add(openShell);

                openShells.RemoveAt(i);
            }

            // Only visible items whose bounding box in the selected view intersects the cutting
            // plane are processed.
            var assemblyItems = collectedAssemblyItems.Concat(openShells)
                                                      .Concat(_graphics3DModel.Scene.GetAllAssemblyItemsByBaseType<AssemblyItemModel>(AssemblyItemModel.AssemblyItemType.Solid))
                                                      .Where(item => item.IsVisible.GetValueOrDefault() && planeForObjectFilter.IntersectsBox(item.GetAxisAlignedBoundingBox(out _, graphics3DView)))
                                                      .ToList();

            // We dont want the section cut to show anything if there is no geometry intersected
            if (assemblyItems.Count == 0)
            {
                return _sectionProfileModels;
            }

            _graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("CalculatingSectionProfiles")}..."));
            // Example: four items give a width of 0.25. The first progress message reports 0.25,
            // and each processed item adds another 0.25.
            var width                      = 1f / assemblyItems.Count;
            var progressBar = 0f + width;
            _graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(progressBar));
            
            foreach (var assemblyItem in assemblyItems)
            { 
                // On cancel, every profile gathered so far is deleted, so the caller receives an
                // empty list.
                if (cancellationToken.IsCancellationRequested)
                {
                    DeleteProfiles();
                    break;
                }

                var name               = assemblyItem.TryGetParentProductOccurrenceAndCheckSiblings() == null ?
                                         assemblyItem.Name : assemblyItem.TryGetParentProductOccurrenceAndCheckSiblings().Name; 
                var includedMatrix     = assemblyItem.NetModellingMatrix;
                var includedProdMatrix = new MatrixKit();
                if (assemblyItem.TryGetParentProductOccurrenceAndCheckSiblings() != null)
                {
                    includedProdMatrix = assemblyItem.TryGetParentProductOccurrenceAndCheckSiblings().NetModellingMatrix;
                }

                // Creates a new cutting section for the cut geometry only
                var cuttingSection     = new CuttingSectionKit();
                // The cutting section is inserted into the item's own segment, so the world-space
                // plane is first brought into the item's local coordinates through its inverted
                // modelling matrix.
                var inverseMatrix      = includedMatrix.Invert();
                var plane              = inverseMatrix.Transform(new Plane(sectionPlane.Plane));

                cuttingSection.SetPlanes(new []{ plane });
                var includedCuttingSection = assemblyItem.SegmentKey.InsertCuttingSection(cuttingSection);
                // Capping is turned off on the item so that only the cut outline is produced.
                assemblyItem.SegmentKey.GetCuttingSectionAttributeControl().SetCappingLevel(CuttingSection.CappingLevel.Off);

                // Create view which will gather the cut geometry
                var hpsView           = HpsViewFactory.Create();
                _profileViewInstancesList.Add(hpsView);

                var profileSubsegment = hpsView.GetSegmentKey().Subsegment();
                _subsegmentKeyList.Add(profileSubsegment);

                var includeKey        = _offscreenWindowKey.IncludeSegment(profileSubsegment);

                new KeyPath().PushBack(profileSubsegment).PushBack(hpsView.GetSegmentKey()).PushBack(_offscreenWindowKey);

                var aabb = assemblyItem.GetAxisAlignedBoundingBox(out var _, graphics3DView);
                // The box grows by 10% of its diagonal before the camera is fitted. Example: a
                // diagonal of 50 adds 5.
                BoundingBoxUtilities.Enlarge(0.10f * (float)(aabb[1] - aabb[0]).Length(), ref aabb);

                var centerPoint       = new Vector(plane.a, plane.b, plane.c);

                // The plane move is not included in its matrix
                // So we need to transform it into global space
                centerPoint           = includedProdMatrix.Transform(centerPoint);
                var camera            = Math3DUtilities.FocusOnBox(aabb, centerPoint);

                profileSubsegment.SetCamera(camera);
                // Regular geometry is hidden, so the render shows only the cut faces and edges
                // produced by the cutting section.
                profileSubsegment.GetVisibilityControl()
                                 .SetGeometry(false)
                                 .SetFaces(true)
                                 .SetLines(true)
                                 .SetCuttingSections(true)
                                 .SetCutFaces(true)
                                 .SetCutEdges(true);

                profileSubsegment.IncludeSegment(assemblyItem.SegmentKey);
                profileSubsegment.SetModellingMatrix(includedProdMatrix);

                // The exhaustive update must finish before GatherCutGeometry reads from the
                // window.
                _offscreenWindowKey.UpdateWithNotifier(HPS.Window.UpdateType.Exhaustive).Wait();
    
                var outputSegmentKey = Database.CreateRootSegment();
                // Recorded for deletion whether or not anything is gathered into it.
                _tempSegmentKeyList.Add(outputSegmentKey);

                // A profile is created only when some cut geometry was gathered. Items the plane
                // misses inside their bounds produce none.
                if (keypath.GatherCutGeometry(outputSegmentKey, cutGeometryGatheringOptions) > 0)
                {
                    var color = _getProfileFacesColor(assemblyItem);
                    // Add the cut geometry to the main segment
                    var sectionProfileModel = new SectionProfileModel(outputSegmentKey, sectionPlane, name, color, _graphics3DModel);
                    sectionProfileModel.ShowInView(_graphics3DModel.SelectedGraphics3DView, true);
                    SectionProfileModels.Add(sectionProfileModel);
                }

                // Removes the per-item include and cutting section, so the item's shared segment
                // is no longer cut after it has been captured.
                includeKey.Delete();
                includeKey.Dispose();
                includedCuttingSection.Delete();

                progressBar += width;
                _graphics3DModel.Events.PublishOnUIThread(new ProcessingValueMessage(progressBar));
            }
            return SectionProfileModels;
        }

        public void ShowPlanesInView(Graphics3DView graphics3DView, bool show)
        {
            SectionPlaneGraphicsModels.ForEach(plane => plane.ShowInView(graphics3DView, show));
        }

        public void ShowProfilesInView(Graphics3DView graphics3DView, bool show)
        {
            SectionProfileModels.ForEach(profile => profile.ShowInView(graphics3DView, show));
        }

        public void ToggleSectionCutInView(Graphics3DView graphics3DView, bool show, bool setIsVisible = true)
        {
            ShowPlanesInView(graphics3DView, show);
            ShowCutGeometryInView(graphics3DView, show);

            if (setIsVisible)
                _graphics3DModel.Scene.SetIsVisible(show, graphics3DView.Index);
        }

        /// <summary>
        /// Profiles and the live section cut are shown in a view as alternatives: showing one hides
        /// the other.
        /// </summary>
        public void ToggleProfilesInView(Graphics3DView graphics3DView, bool show)
        {
            ShowProfilesInView(graphics3DView, show);
            ToggleSectionCutInView(graphics3DView, !show);
        }

        /// <summary>
        /// This method sets the planes in a segment and this is done because
        /// in view the planes are included in a segment 
        /// and moving the planes is done setting a new matrix to the root segment.
        /// </summary>
        /// <param name="gatherCutGeometry">If the section cut geometry must be recomputed</param>
        /// <param name="removePlanes"></param>
        public void UpdateSectionCutGraphics(bool gatherCutGeometry = true, bool removePlanes = true)
        {
            // With the cut off, the planes are cleared rather than updated. The shadow plane is
            // refreshed in both cases.
            if (_isSectionCutEnabled)
            {
                SectionCutGraphicsModel.SetPlanes(_getPlanesToUpdate(), gatherCutGeometry, removePlanes);
            }
            else
            {
                SectionCutGraphicsModel.ClearPlanes();
            }

            SetShadowPlane();
        }

        public SectionCutData GetSectionCutData()
        {
            // The matrix and status arrays are sized by the full plane list, so an offset section
            // contributes a fourth entry.
            var sectionCutData = new SectionCutData
                                 {
                                       EnabledStatus                     = IsEnabled,
                                       ShowSectionPlanes                 = ShowSectionPlanes,
                                       IsFlipped                         = _areSectionPlanesFlipped,
                                       IsOffsetSection                   = IsOffsetSection,
                                       ShowSectionProfiles               = ShowProfileFaces,
                                       UsePartColorForProfileFacesColor  = UsePartColorForProfileFacesColor,
                                       SectionProfileColor               = _graphics3DModel.ProfileFaceColor,
                                       Matrices                          = new Matrix4x4D[SectionPlaneGraphicsModels.Count],
                                       PlaneStatus                       = new bool[SectionPlaneGraphicsModels.Count]
                                 };

            for (var i = 0; i < SectionPlaneGraphicsModels.Count; i++)
            {
                sectionCutData.Matrices[i]    = MatrixConversions.ToMatrix4x4D(SectionPlaneGraphicsModels[i].MatrixKit);
                sectionCutData.PlaneStatus[i] = SectionPlaneGraphicsModels[i].IsEnabled;
            }

            if (IsOffsetSection)
            {
                sectionCutData.OffsetPoints = OffsetSection.OffsetPoints.ToPoint3Ds();
                sectionCutData.OffsetViewVector = OffsetSection.OffsetViewVector.ToVector3D();
            }

            return sectionCutData;
        }

        public void SetFromSectionCutData(SectionCutData data)
        {
            // The three planes are rebuilt first so indices 0 to 2 exist. An offset section is
            // created or updated and appended as index 3 before the matrices are applied. Data
            // must not hold more matrices than the list then contains.
            _disableAllSections(true);

            if (data.IsOffsetSection)
            {
                var points = new List<Point>(data.OffsetPoints.ToHpsPoints());
                var vector = data.OffsetViewVector.ToHpsVector();
                if (OffsetSection == null)
                {
                    OffsetSection = OffsetSectionGraphicsModel.Create(_graphics3DModel,
                                                                      InteractiveSectionCutModel?.CreateSectionPlaneGraphicsModel(true),
                                                                      points, vector);
                    SectionPlaneGraphicsModels.Add(OffsetSection);
                }
                else
                    OffsetSection.SetPointsAndDirection(points, vector);
            }

            for (var i = 0; i < data.Matrices.Length; ++i)
            {
                SectionPlaneGraphicsModels[i].MatrixKit = MatrixConversions.ToMatrixKit(data.Matrices[i]);
                SectionPlaneGraphicsModels[i].IsEnabled = data.PlaneStatus[i];
                SectionPlaneGraphicsModels[i].Resize();
            }

            _areSectionPlanesFlipped = data.IsFlipped;
            ShowSectionPlanes      = data.ShowSectionPlanes;
            ShowProfileFaces       = data.ShowSectionProfiles;
            // A true flag is applied through the property, which resets face colours. Otherwise
            // the saved explicit profile face colour is restored.
            if (data.UsePartColorForProfileFacesColor)
                UsePartColorForProfileFacesColor = data.UsePartColorForProfileFacesColor;
            else
                _graphics3DModel.SetProfileFaceColor(data.SectionProfileColor);

            if (data.EnabledStatus)
            {
                // The field is set directly instead of going through IsEnabled. That setter runs
                // ResizePlane, which would re-align the restored matrices while
                // _maintainActiveCoordinateSystem is set.
                _isSectionCutEnabled = true;
                _graphics3DModel.SetCutEdgeColor(_isSectionCutEnabled);
                UpdateSectionCutGraphics();
                _showPlanesInView();
                InteractiveSectionCutModel?.EnableDraggingSectionPlane();
                _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_isSectionCutEnabled));
            }
            else
                IsEnabled = false;
        }

        public void SaveState()
        {
            _savedSectionCutData  = GetSectionCutData();
            _hashSavedSectionCutData = _computeCodeHashBasedOnSerialization(_savedSectionCutData);

        }

        public void RollBack()
        {
            if (_savedSectionCutData != null)
            {
                // Restores the snapshot once. The cleared hash makes HasPendingChanges report
                // changes afterwards.
                SetFromSectionCutData(_savedSectionCutData);
                _savedSectionCutData = null;
                _hashSavedSectionCutData = 0;
            }
        }

        public Vector GetUpDirection()
        {
            // Crosses the direction with Z, or with Y if the two are parallel, and crosses back to
            // get an up vector perpendicular to the direction. Example: direction (1,0,0) gives
            // (0,-1,0) and then (0,0,1).
            var zAxis = GetDirection();
            var yAxis = zAxis.Cross(new Vector(0, 0, 1));

            if (Math3DUtilities.Equal(yAxis.Length(), 0))
            {
                yAxis = zAxis.Cross(new Vector(0, 1, 0));
            }

            return yAxis.Cross(zAxis).Normalize();
        }

        public Vector GetDirection()
        {
            if (IsOffsetSection && OffsetSection != null)
                return OffsetSection.Direction;

            if (SectionPlaneGraphicsModels.Count == 0)
                return Vector.Zero();

            // Takes the first enabled plane in order 0, 1, 2. If neither 0 nor 1 is enabled, plane
            // 2 is returned whatever its own state.
            if (!SectionPlaneGraphicsModels[0].IsEnabled)
            {
                return !SectionPlaneGraphicsModels[1].IsEnabled? SectionPlaneGraphicsModels[2].ZAxis
                                                               : SectionPlaneGraphicsModels[1].ZAxis;
            }
            return SectionPlaneGraphicsModels[0].ZAxis;
        }

        public Vector GetSelectedDirection()
        {
            // Uses the selected axis plane directly, so unlike
            // LastSelectedSectionPlaneGraphicsModel it never resolves to the offset section.
            var selectedPrecedencePlaneIndex = (int)LastSelectedPlane;
            
            if (SectionPlaneGraphicsModels.Count <= selectedPrecedencePlaneIndex)
                return Vector.Zero();

            return SectionPlaneGraphicsModels[selectedPrecedencePlaneIndex].ZAxis;
        }

        public void SelectPlane(SectionPlaneGraphicsModel selectedPlane, bool showContextMenu = false)
        {
            var index = _getPlaneIndex(selectedPlane);

            // An unknown plane gives index -1, which is still cast into the selection and
            // published.
            if (selectedPlane != LastSelectedSectionPlaneGraphicsModel)
            {
                LastSelectedSectionPlaneGraphicsModel.Highlight = false;
                LastSelectedPlane = (PlaneModel.AxisAlignedPlane)index;
            }

            selectedPlane.Highlight = true;

            _graphics3DModel.Events.PublishOnUIThread(new SectionPlaneSelectedMessage(index, showContextMenu));
        }

        public void HighlightPlane(PlaneModel.AxisAlignedPlane sectionPlane)
        {
            var planeIndex = (int)sectionPlane;
            if (planeIndex < SectionPlaneGraphicsModels.Count)
               SelectPlane(SectionPlaneGraphicsModels[planeIndex]);
        }

        public void HighlightPlaneAxis(PlaneModel.AxisAlignedPlane sectionPlane, IO.Data.Primitives.Axis axisDirection, bool enable)
        {
            var planeIndex = (int) sectionPlane;
            if (planeIndex < SectionPlaneGraphicsModels.Count)
                SectionPlaneGraphicsModels[planeIndex].HighlightAxis(axisDirection, enable);
        }

        #region Methods - Plane manipulation

        public void SetOrigin(float x, float y, float z)
        {
            // Each setter here changes only the selected plane and then regathers the cut
            // geometry.
            LastSelectedSectionPlaneGraphicsModel.MoveTo(new Point(x, y, z)); 
            UpdateSectionCutGraphics();
        }

        public void SetXAxis(float x, float y, float z)
        {
            LastSelectedSectionPlaneGraphicsModel.SetXAxis(new Vector(x, y, z));
            UpdateSectionCutGraphics();
        }

        public void SetYAxis(float x, float y, float z)
        {
            LastSelectedSectionPlaneGraphicsModel.SetYAxis(new Vector(x, y, z));
            UpdateSectionCutGraphics();
        }

        public void SetZAxis(float x, float y, float z)
        {
            LastSelectedSectionPlaneGraphicsModel.SetZAxis(new Vector(x, y, z));
            UpdateSectionCutGraphics();
        }

        public void Move(PlaneModel.AxisAlignedPlane sectionPlane, float directedDistance)
        {
            var planeIndex = (int)sectionPlane;
            // Indices for planes not created yet are ignored.
            if (planeIndex < SectionPlaneGraphicsModels.Count)
            {
                SectionPlaneGraphicsModels[planeIndex].MoveAlongNormal(directedDistance);
                UpdateSectionCutGraphics();
            }
        }

        public void RotateAroundAxis(PlaneModel.AxisAlignedPlane sectionPlane, double directedAngle, PlaneModel.PlaneAxis axis)
        {
            // The PlaneAxis value is passed to the plane model as an int.
            var clockwiseRotation = (int) axis;
            var planeIndex        = (int) sectionPlane;
            if (planeIndex < SectionPlaneGraphicsModels.Count)
            {
                SectionPlaneGraphicsModels[planeIndex].RotateAroundAxis(directedAngle, clockwiseRotation);
                UpdateSectionCutGraphics();
            }
        }

        #endregion

        public Point3D[][][] GetSectionCutEdges()
        {
            var segments = new List<Point3D[][]>();

            // Rebuilds the profiles, replacing any existing ones, with a token that is never
            // cancelled. The view's geometry data is cloned first so that it can be restored
            // afterwards.
            var profileModels = CreateProfiles(new CancellationTokenSource().Token);
            
            var view = _graphics3DModel.SelectedGraphics3DView;
            var geometryDataState = view.GeometryData.Clone();

            foreach (var profile in profileModels)
            {
                var polyCurves = new List<Point3D[]>();

                SearchResults results;
                // Every line under each profile segment, including its includes, becomes one point
                // array. The result is indexed as profile, then line, then point.
                profile.SegmentKey.Find(Search.Type.Line, Search.Space.SubsegmentsAndIncludes, out results);

                using (var iterator = results.GetIterator())
                {
                    while (iterator.IsValid())
                    {
                        Point[] curvePoints;
                        new LineKey(iterator.GetItem()).ShowPoints(out curvePoints);

                        polyCurves.Add(curvePoints.ToPoint3Ds());

                        iterator.Next();
                    }
                }

                segments.Add(polyCurves.ToArray());
            }

            _addGeometryDataToView(view, geometryDataState);

            return segments.ToArray();
        }

        public void FlipSection()
        {
            // Every plane in the list is flipped, disabled and offset ones included. The flag
            // change also alters how _getPlanesToUpdate groups the planes.
            _areSectionPlanesFlipped = !_areSectionPlanesFlipped;

            foreach (var plane in SectionPlaneGraphicsModels)
                plane.Flip();

            UpdateSectionCutGraphics();
        }

        public void FlipPlane(PlaneModel.AxisAlignedPlane sectionPlane)
        {
            var planeIndex = (int)sectionPlane;

            // The index is not range-checked here.
            SectionPlaneGraphicsModels[planeIndex].Flip();

            UpdateSectionCutGraphics();
        }
    
        public void FocusOnSectionPlane(PlaneModel.AxisAlignedPlane sectionPlane)
        {
            var graphics3DView            = _graphics3DModel.SelectedGraphics3DView;
            var planeIndex                = (int)sectionPlane;
            var planeNormal               = SectionPlaneGraphicsModels[planeIndex].ZAxis;
            var upDirection               = GetUpDirection();

            graphics3DView.SegmentKey.ShowCamera(out var oldCamera);

            // The camera looks along the plane normal at Origin, the selected plane's origin, even
            // when another plane is named. The named plane's box is then framed.
            oldCamera.SetPosition(Origin + planeNormal);
            oldCamera.SetTarget(Origin);
            oldCamera.SetUpVector(upDirection);

            graphics3DView.SetCamera(oldCamera);

            var bb = SectionPlaneGraphicsModels[planeIndex].BoundingBox;
            graphics3DView.DoFocusOn3DBox(bb);
        }

        /// <summary>Prepares section plane 1, blocking movement of other planes</summary>
        public void SinglePlane()
        {
            _graphics3DModel.Events.PublishOnUIThread(new ProcessingStartedMessage(string.Empty, true));
            _graphics3DModel.Events.PublishOnUIThread(new ProcessingMessageMessage($"{Application.Current.TryFindResource("PreparingSectionCutSinglePlane")}..."));

            // Runs first so any offset section is off, which makes ActiveAxisAlignedSectionPlane
            // resolve to an axis-aligned index.
            _disableAllSections();

            // Repeating the command with a single plane already in use flips that plane. Otherwise
            // only the selected plane is left enabled.
            if (NumberOfPlanesInUse == 1)
            {
                _flipActivePlane(0);
            }
            else
            {
                foreach (var plane in ActiveSectionPlanes)
                    plane.IsEnabled = false;
                SectionPlaneGraphicsModels[ActiveAxisAlignedSectionPlane].IsEnabled = true;
            }
            
            EnableWithUpdate();
            // The plane groups are set again with regathering after the forced enable.
            SectionCutGraphicsModel.SetPlanes(_getPlanesToUpdate(), true, true);

            _graphics3DModel.Events.PublishOnUIThread(new ProcessingFinishedMessage());
        }

        /// <summary>Prepares any two section planes, blocking movement of third plane</summary>
        public async Task TwoPlanesAsync(bool reverse = false)
        {
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(string.Empty, true));
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingMessageMessage($"{Application.Current.TryFindResource("PreparingSectionCutTwoPlanes")}..."));

            _disableAllSections();

            // With two planes in use, each call flips one of them. Forward steps 0 and 2 flip the
            // first active plane and steps 1 and 3 the second. Reverse decrements before flipping,
            // so it flips the same plane the previous forward call did. Example: forward at 0
            // flips plane 0 and moves to 1, then reverse moves back to 0 and flips plane 0 again.
            if (NumberOfPlanesInUse == 2)
            {
                if (reverse)
                {
                    _xAligned--;
                    _xAligned = _xAligned % 4;

                    // C# % keeps the sign of the dividend, so -1 % 4 is -1, and adding 4 wraps it
                    // to 3.
                    if (_xAligned < 0)    _xAligned += 4;
                }
                switch (_xAligned)
                {
                    case 0:
                    case 2:
                        _flipActivePlane(0);
                        break;
                    case 1:
                    case 3:
                        _flipActivePlane(1);
                        break;
                }
                if (!reverse)
                {
                    _xAligned++;
                    _xAligned = _xAligned % 4;
                }
            }
            else
            {
                foreach (var plane in ActiveSectionPlanes)
                    plane.IsEnabled = false;
                // Enables the selected plane plus one more: plane 1 when plane 0 is on, otherwise
                // plane 0. Example: with XY selected, XY and YZ end up enabled.
                SectionPlaneGraphicsModels[ActiveAxisAlignedSectionPlane].IsEnabled = true;

                if (SectionPlaneGraphicsModels[0].IsEnabled)
                    SectionPlaneGraphicsModels[1].IsEnabled = true;
                else
                    SectionPlaneGraphicsModels[0].IsEnabled = true;
            }
            EnableWithUpdate();

            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
        }

        public async Task ThreePlanesAsync(bool reverse = false)
        {
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingStartedMessage(string.Empty, true));
            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingMessageMessage($"{Application.Current.TryFindResource("PreparingSectionCutThreePlanes")}..."));

            _disableAllSections();

            // With all three in use, each call advances through an 8-step cycle of flips, reversed
            // in the same way as TwoPlanesAsync. All three planes are enabled afterwards in either
            // case.
            if (NumberOfPlanesInUse == 3)
            {
                if (reverse)
                {
                    _yZAligned--;
                    _yZAligned = _yZAligned % 8;
                    if (_yZAligned < 0)
                        _yZAligned += 8;
                }
                switch (_yZAligned)
                {
                    case 0:
                    case 4:
                        _flipActivePlane(0);
                        break;
                    case 1:
                    case 5:
                        _flipActivePlane(1);
                        break;
                    case 2:
                    case 6:
                        _flipActivePlane(1);
                        _flipActivePlane(2);
                        break;
                    case 3:
                    case 7:
                        _flipActivePlane(1);
                        break;
                }
                if (!reverse)
                {
                    _yZAligned++;
                    _yZAligned = _yZAligned % 8;
                }
            }
            SectionPlaneGraphicsModels[0].IsEnabled = true;
            SectionPlaneGraphicsModels[1].IsEnabled = true;
            SectionPlaneGraphicsModels[2].IsEnabled = true;
            EnableWithUpdate();

            await _graphics3DModel.Events.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
        }

        public void AlignSection(PlaneModel.AxisAlignedPlane alignment, MatrixKit matrixKit)
        {
            // Only records the request and starts a vertex pick. The cut stays off until
            // OnPickVertex places the planes or the pick is cancelled.
            _selectedPickAxisAlignedPlane      = alignment;
            _requestedRetainedViewMatrix       = matrixKit;
            _maintainActiveCoordinateSystem    = false;
            _pickOperatorPrevEnabledStatus     = IsEnabled;
            IsEnabled                          = false;
            LastPickOperation                  = PickOperation.PlaceBy;
            InteractiveSectionCutModel?.PickVertex();
        }

        void IPickVertexTarget.OnPickVertex(Point a)
        {
            OnPickVertex(a);
        }

        void IPickCoordinateSystemTarget.OnPickCoordinateSystem(Point a)
        {
            OnPickVertex(a);
        }

        public SectionProfileModel SectionProfileFromKey(HPS.Key sectionProfileKey)
        {
            return SectionProfileModels.Concat(_graphics3DModel.SectionProfileModels).FirstOrDefault(profile => profile.SegmentKey == sectionProfileKey);
        }

        public void UnselectSectionProfiles()
        {
            var profiles = GetSelectedProfileModels();
            if (profiles.Count > 0)
            {
                profiles.ForEach(profile => profile.IsSelected = false);
                _graphics3DModel.UpdateCanvas();
            }
        }

        public void PlaceBy(Utilities.SectionPlanes.PlaceBy placeBy)
        {
            // Re-alignment is stopped, the current state is saved for cancel, and the cut is
            // switched off while the chosen pick runs. The interactive model later calls back one
            // of the OnPick handlers.
            _maintainActiveCoordinateSystem = false;
            _pickOperatorPrevEnabledStatus = IsEnabled;
            IsEnabled = false;


            switch (placeBy)
            {
            case Utilities.SectionPlanes.PlaceBy.ThreePoints:
                    InteractiveSectionCutModel?.Pick3Vertices();
                    break;

            case Utilities.SectionPlanes.PlaceBy.TwoPoints:
                    InteractiveSectionCutModel?.Pick2Vertices();
                    break;

            case Utilities.SectionPlanes.PlaceBy.TwoScreenPoints:
                    InteractiveSectionCutModel?.PickScreenPoints();
                    break;
            case Utilities.SectionPlanes.PlaceBy.OffsetSection:
                    InteractiveSectionCutModel?.PickScreenOffsetPoints();
                    break;
            }

            LastPickOperation = PickOperation.PlaceBy;
        }

        protected void OnPick3Vertices(Point pickedPoint1, Point pickedPoint2, Point pickedPoint3)
        {
            // The normal of the picked triangle is the normalized cross product of the two edge
            // directions from the first point. Coincident or collinear picks are caught by the
            // zero checks below.
            var lineVector1 = (pickedPoint2 - pickedPoint1).Normalize();
            var lineVector2 = (pickedPoint3 - pickedPoint1).Normalize();
            var xAxis       = lineVector2.Cross(lineVector1);
            var yAxis       = xAxis.Normalize();

            switch (LastPickOperation)
            {
                case PickOperation.Orientation:
                    _pointAxisAligned(yAxis);
                    break;

                case PickOperation.PlaceBy:
                    _pickOperatorPending = false;
                    if (lineVector1 == Vector.Zero() || lineVector2 == Vector.Zero() || yAxis == Vector.Zero())
                    {
                        _showSectionPlaneCreationError("UnableToCreateSectionPlane3Points");
                        OnCancelPickOperator();
                        return;
                    }

                    // The normal becomes row 0 and the first edge direction row 1 of the axes
                    // matrix, with the first picked point as origin.
                    _transform(_createAxesMatrix(lineVector1, yAxis, pickedPoint1));
                    break;
            }
        }

        protected void OnPick2Vertices(Point pickedPoint1, Point pickedPoint2)
        {
            var lineVector = (pickedPoint2 - pickedPoint1).Normalize();

            switch (LastPickOperation)
            {
                case PickOperation.Orientation:
                    _pointAxisAligned(lineVector);
                    break;

                case PickOperation.PlaceBy:
                    _pickOperatorPending = false;
                    if (lineVector == Vector.Zero())
                    {
                        _showSectionPlaneCreationError("UnableToCreateSectionPlane2Points");
                        OnCancelPickOperator();
                        return;
                    }

                    // Reference X, or Y when the line is parallel to X, is used to build a vector
                    // perpendicular to the line. Example: line (0,0,1) gives (0,1,0) and then
                    // (1,0,0).
                    var refVector = Vector.XAxis();
                    if (lineVector.Cross(refVector) == Vector.Zero())
                        refVector = Vector.YAxis();

                    var xAxis = lineVector.Cross(refVector);
                    xAxis     = xAxis.Cross(lineVector);
                    var yAxis = xAxis.Normalize();

                    _transform(_createAxesMatrix(lineVector, yAxis, pickedPoint1));
                    break;
            }
        }

        protected bool PlaceBy2ScreenPoints(Point pickedPoint1, Point pickedPoint2, Graphics3DView graphics3DView)
        {
            var lineVector = (pickedPoint2 - pickedPoint1).Normalize();

            switch (LastPickOperation)
            {
                case PickOperation.Orientation:
                    _pointAxisAligned(lineVector);
                    break;

                case PickOperation.PlaceBy:
                    _pickOperatorPending = false;
                    if (lineVector == Vector.Zero())
                    {
                        _showSectionPlaneCreationError("UnableToCreateSectionPlane2Points");
                        OnCancelPickOperator();
                        return false;
                    }

                    // The view direction from camera position to target sets the second matrix
                    // row. The plane contains the picked line and the view direction, centred on
                    // the midpoint of the two points.
                    graphics3DView.SegmentKey.ShowCamera(out var viewCamera);
                    viewCamera.ShowTarget(out var viewTarget);
                    viewCamera.ShowPosition(out var viewPosition);

                    var viewVector = viewTarget - viewPosition;
                    var normalizedViewVector = viewVector.Normalize();

                    var xAxis = lineVector.Cross(normalizedViewVector);
                    var yAxis = xAxis.Normalize();

                    // A line parallel to the view direction gives no normal, so the placement is
                    // rejected like a zero-length line.
                    if (yAxis == Vector.Zero())
                    {
                        _showSectionPlaneCreationError("UnableToCreateSectionPlane2Points");
                        OnCancelPickOperator();
                        return false;
                    }

                    _transform(_createAxesMatrix(normalizedViewVector, yAxis, Point.Midpoint(pickedPoint1, pickedPoint2)));
                    break;
            }

            return true;
        }

        public bool CreateOffsetSection(Point[] pickedPoints, Graphics3DView graphics3DView)
        {
            // At least three distinct, non-collinear points must remain for an offset section.
            var points = Math3DUtilities.EliminateDuplicateAndCollinearPoints(pickedPoints);

            var pointsCount = points.Count;
            if (pointsCount < 3)
            {
                _showSectionPlaneCreationError("UnableToCreateSectionPlane3Points");
                OnCancelPickOperator();
                return false;
            }

            var vector = graphics3DView.CameraDirectionVector;

            // Rather than test using the model geometry, use the model bounding box.
            var aabb = _graphics3DModel.ModelAxisAlignedBoundingBox;
            // Points are projected onto a plane perpendicular to the camera direction through the
            // model box centre, so the offset path is flat in view space.
            var sectionMirror = SpinFire.LinearAlgebra.Primitives.Plane.FromDirectionPoint(vector.ToVector3D(), SpinFire.LinearAlgebra.Primitives.Point3D.Midpoint(aabb[0].ToPoint3D(), aabb[1].ToPoint3D()));

            var testPoints = new Point3D[pointsCount];
            for (var i = 0; i < pointsCount; ++i)
                testPoints[i] = sectionMirror.Project(points[i].ToPoint3D());

            // Rebuilding first makes the offset section the fourth list entry. An existing one is
            // removed and disposed before its replacement is appended.
            _disableAllSections(true);
            SectionPlaneGraphicsModels.ForEach(plane => plane.IsEnabled = false);

            if (OffsetSection != null)
            {
                SectionPlaneGraphicsModels.Remove(OffsetSection);
                OffsetSection.Dispose();
                OffsetSection = null;
            }

            OffsetSection = OffsetSectionGraphicsModel.Create(_graphics3DModel,
                                                              InteractiveSectionCutModel?.CreateSectionPlaneGraphicsModel(true),
                                                              testPoints.ToHpsPoints().ToList(), vector);

            SectionPlaneGraphicsModels.Add(OffsetSection);
            OffsetSection.IsEnabled = true;
            OffsetSection.Visible = true;
            OffsetSection.Highlight = true;

            TelemetryManager.TrackEvent(TelemetryManager.SectionCut, _graphics3DModel.TelemetryId, new Dictionary<string, string>()
            {
                { TelemetryManager.Type, TelemetryManager.OffsetPlane }
            });

            return true;
        }

        public bool OnPickScreenPoints(Point[] pickedPoints, Graphics3DView graphics3DView)
        {
            _pickOperatorPending = false;

            // Exactly two points place a plane by screen points. Any other count is treated as an
            // offset path.
            if (pickedPoints.Length == 2)
            {
                return PlaceBy2ScreenPoints(pickedPoints[0], pickedPoints[1], graphics3DView);
            }
            return CreateOffsetSection(pickedPoints, graphics3DView);
        }

        void IPick3VerticesTarget.OnPick3Vertices(Point a, Point b, Point c)
        {
            OnPick3Vertices(a, b, c);
        }

        void IPick2VerticesTarget.OnPick2Vertices(Point a, Point b)
        {
            OnPick2Vertices(a, b);
        }

        bool IPickScreenPointsTarget.OnPickScreenPoints(Point[] a, Graphics3DView b)
        {
            return OnPickScreenPoints(a, b);
        }

        void IPickEdgeTarget.OnPickEdge(Point[] a)
        {
            OnPickEdge(a);
        }

        void IPickCoordinateSystemAxisTarget.OnPickCoordinateSystemAxis(Vector a)
        {
            OnPickCoordinateSystemAxis(a);
        }

        public void MoveSectionPlane(float x, float y, float z)
        {
            MoveSectionPlane(new Vector(x, y, z), LastSelectedSectionPlaneGraphicsModel);
        }

        public void MoveSectionPlane(PlaneModel.AxisAlignedPlane plane, float x, float y, float z)
        {
            var planeIndex = (int)plane;
            if (planeIndex < SectionPlaneGraphicsModels.Count)
                MoveSectionPlane(new Vector(x, y, z), SectionPlaneGraphicsModels[planeIndex]);
        }

        /// <summary>
        /// Both overloads above end here. A moved plane clears the coordinate system lock and
        /// publishes its index.
        /// </summary>
        public void MoveSectionPlane(Vector delta, SectionPlaneGraphicsModel selectedPlane)
        {
            selectedPlane.MovePlane(delta);
            _updateOnSectionPlaneGraphicsModelEvent(selectedPlane);
        }

        public void RotateSectionPlane(float x, float y, float z, float angle, SectionPlaneGraphicsModel selectedPlane)
        {
            RotateSectionPlane(new Vector(x, y, z), angle, selectedPlane);
        }

        public void RotateSectionPlane(Vector axis, float angle, SectionPlaneGraphicsModel selectedPlane)
        {
            selectedPlane.RotatePlane(axis, angle);
            _updateOnSectionPlaneGraphicsModelEvent(selectedPlane);
        }

        /// <summary>
        /// Disposes every plane model, including an offset section in the list, and then the shared
        /// cut graphics.
        /// </summary>
        public void Dispose()
        {
            foreach (var planeModel in SectionPlaneGraphicsModels)
            {
                planeModel.Dispose();
            }
            SectionCutGraphicsModel.Dispose();
        }

        /// <summary>
        /// Matches on segment key and returns null when no plane owns it.
        /// </summary>
        public SectionPlaneGraphicsModel FindSectionPlane(SegmentKey segmentKey)
        {
            foreach (var targetPlane in SectionPlaneGraphicsModels)
            {
                if (targetPlane.SegmentKey == segmentKey)
                    return targetPlane;
            }
            return null;
        }

        public void ResetSectionPlanes()
        {
            _disableAllSections(true);
            // An offset section only gets the rebuild. Axis planes are then given the active
            // coordinate system's orientation and its default origin, without a second reset of
            // the planes.
            if (!IsOffsetSection)
            {
                _getAlignmentMatrixAndDefaultOrigin(out var matrix, out var origin, false);
                foreach (var plane in SectionPlaneGraphicsModels)
                {
                    plane.Transform(matrix);
                    plane.MoveTo(origin);
                }
            }
            UpdateSectionCutGraphics();
        }

        public void ResetSectionPlane(PlaneModel.AxisAlignedPlane sectionPlane)
        {
            var planeIndex = (int) sectionPlane;
            var plane = axisAlignedPlanes[planeIndex];
            // Creates the plane if missing, then places just this one at the coordinate system's
            // default origin.
            _setSectionPlane(plane, planeIndex);

            if (!IsOffsetSection && SectionPlaneGraphicsModels.Count > planeIndex)
            {
                _getAlignmentMatrixAndDefaultOrigin(out var matrix, out var origin, false);
                var planeModel = SectionPlaneGraphicsModels[planeIndex];
                planeModel.Transform(matrix);
                planeModel.MoveTo(origin);
            }

            UpdateSectionCutGraphics();
        }

        public bool TrimEdgePoints(ref Point[] points)
        {
            var sectionPlaneGroups = _getPlanesToUpdate();

            // The result is the OR of every plane group's trim, and false when there are no
            // groups.
            if (sectionPlaneGroups.Count == 0)
                return false;

            var result = false;
            foreach (var planes in sectionPlaneGroups)
            {
                result |= _trimCapPointsByPlaneArray(ref points, planes);
            }

            return result;
        }

        public void EnableSelectability()
        {
            foreach (var section in SectionPlaneGraphicsModels)
            {
                section.EnableSelectability();
            }
        }

        public void DisableSelectability()
        {
            foreach (var section in SectionPlaneGraphicsModels)
            {
                section.DisableSelectability();
            }
        }

        public void OnSceneUpdated()
        {
            // Planes are resized only when the scene's box size has actually changed.
            _updatePlaneSize();
        }

        #endregion

        #endregion
    }
}
