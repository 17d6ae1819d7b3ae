/*
 * Colors a model's surfaces by draft angle: the angle between each vertex normal and a chosen pull
 * direction, measured from the plane perpendicular to that direction. Changing the analysis type
 * or any delta or limit setting recomputes five marker angles through UpdateMarkers. GetColor then
 * sorts each vertex angle into the bands those markers bound. Analyze stores the selected view's
 * geometry data the first time it runs on that view, swaps in draft-angle geometry, and writes
 * per-vertex colors into a shell for each surface. Reset puts every stored geometry back.
 * SelectedReferenceFrame must be set before Analyze, because every surface's normals are
 * transformed through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;

using Caliburn.Micro;

using SpinFire.Common.Properties;
using SpinFire.Common.Services;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.Visualize.Utilities;

using HPS;

using Vector = HPS.Vector;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Graphics.Models.Analysis
{
    public class DraftAngleAnalysisModel : ColorBarAnalysisModel
    {
        /// <summary>
        /// Clamp bounds for every delta and limit value, matching the -90 to 90 range that
        /// FindAngle can return.
        /// </summary>
        private const float MINIMUM_DRAFT_ANGLE_DEVIATION = -90;
        private const float MAXIMUM_DRAFT_ANGLE_DEVIATION = 90;

        /// <summary>
        /// Pairs a graphics view with an assembly item whose type is limited to AssemblyItemModel
        /// or a subclass.
        /// </summary>
        private struct AnalysisItemStore<TAssemblyItem>
            where TAssemblyItem : AssemblyItemModel
        {
            public Graphics3DView Graphics3DView;
            public TAssemblyItem AssemblyItem;

            public AnalysisItemStore( Graphics3DView graphics3DView, TAssemblyItem assemblyItem )
            {
                this.Graphics3DView = graphics3DView;
                this.AssemblyItem = assemblyItem;
            }


        }

        private DraftAngleType myDraftAngleType;
        private DirectionType myDirectionType;

        private float myDeltaAngle;
        private float myDeltaLower;
        private float myDeltaUpper;
        private float myLimitMin;
        private float myLimitMax;
        private Vector myPullDirection;
        private CoordinateSystemModel myReferenceFrame;

        /// <summary>
        /// Changing the type only recomputes the markers; surfaces already colored keep their
        /// colors until Analyze runs again.
        /// </summary>
        public DraftAngleType SelectedDraftAngleType
        {
            get
            {
                return this.myDraftAngleType;
            }
            set
            {
                if (this.myDraftAngleType != value)
                {
                    this.myDraftAngleType = value;
                    this.UpdateMarkers();
                }
            }
        }

        public DirectionType SelectedDirection
        {
            get
            {
                return this.myDirectionType;
            }
            // Each enum value sets a unit axis vector, negated for the Negative cases. Assigning
            // the current value again leaves PullDirection unchanged.
            set
            {
                if (this.myDirectionType != value)
                {
                    this.myDirectionType = value;
                    switch (this.myDirectionType)
                    {
                        case DirectionType.NegativeX: PullDirection = Vector.XAxis() * -1; break;
                        case DirectionType.NegativeY: PullDirection = Vector.YAxis() * -1; break;
                        case DirectionType.NegativeZ: PullDirection = Vector.ZAxis() * -1; break;
                        case DirectionType.PositiveX: PullDirection = Vector.XAxis(); break;
                        case DirectionType.PositiveY: PullDirection = Vector.YAxis(); break;
                        case DirectionType.PositiveZ: PullDirection = Vector.ZAxis(); break;
                    }
                }
            }
        }

        public Vector PullDirection
        {
            get { return this.myPullDirection; }
            private set { this.myPullDirection = value; }
        }

        public CoordinateSystemModel SelectedReferenceFrame
        {
            get { return this.myReferenceFrame; }
            set { this.myReferenceFrame = value; }
        }

        public float DeltaDraftAngle
        {
            get { return this.myDeltaAngle; }
            set
            {
                // Unlike the other delta and limit setters, this one has no ordering check, so any
                // value is accepted and clamped to the range -90 to 90.
                if (!Math3DUtilities.Equal(this.myDeltaAngle, value))
                {
                    this.myDeltaAngle = ValidateDraftAngle(value);
                    this.UpdateMarkers();
                }
            }
        }
        public float DeltaLower
        {
            get { return this.myDeltaLower; }
            set
            {
                // A value that is not below DeltaUpper is silently ignored. The order check runs
                // before clamping, so with DeltaUpper 3, setting -120 passes the check and is
                // stored as -90.
                if (!Math3DUtilities.Equal(this.myDeltaLower, value) && Math3DUtilities.Less(value, this.myDeltaUpper))
                {
                    this.myDeltaLower = ValidateDraftAngle(value);
                    this.UpdateMarkers();
                }
            }
        }
        public float DeltaUpper
        {
            get { return this.myDeltaUpper; }
            set
            {
                // A value that is not above DeltaLower is silently ignored. Accepted values are
                // clamped to at most 90.
                if (!Math3DUtilities.Equal(this.myDeltaUpper, value) && Math3DUtilities.Greater(value, this.myDeltaLower))
                {
                    this.myDeltaUpper = ValidateDraftAngle(value);
                    this.UpdateMarkers();
                }
            }
        }

        public float LimitMin
        {
            get { return this.myLimitMin; }
            set
            {
                // Same rule as DeltaLower, but against LimitMax: the value must be below the
                // current maximum, or the setter changes nothing.
                if (!Math3DUtilities.Equal(this.myLimitMin, value) && Math3DUtilities.Less(value, this.myLimitMax))
                {
                    this.myLimitMin = ValidateDraftAngle(value);
                    this.UpdateMarkers();
                }
            }
        }
        public float LimitMax
        {
            get { return this.myLimitMax; }
            set
            {
                // The value must be above LimitMin, or it is ignored.
                if (!Math3DUtilities.Equal(this.myLimitMax, value) && Math3DUtilities.Greater(value, this.myLimitMin))
                {
                    this.myLimitMax = ValidateDraftAngle(value);
                    this.UpdateMarkers();
                }
            }
        }

        /// <summary>
        /// Each color setter writes the value to the persisted viewer settings and also refreshes
        /// the matching RGB copy that GetColor reads. Without the second step, a new color would
        /// not show until the model is rebuilt.
        /// </summary>
        public override Color LowerOutOfRangeMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleLowerOutOfRangeColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleLowerOutOfRangeColor = value;
                LowerOutOfRangeMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color LowerMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleLowerColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleLowerColor = value;
                LowerMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color LowerMiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleLowerMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleLowerMiddleColor = value;
                LowerMiddleMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color MiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleMiddleColor = value;
                MiddleMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color UpperMiddleMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleUpperMiddleColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleUpperMiddleColor = value;
                UpperMiddleMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color UpperMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleUpperColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleUpperColor = value;
                UpperMarkerRGBColor = value.ToRGBColor();
            }
        }
        public override Color UpperOutOfRangeMarkerColor
        {
            get
            {
                return Viewer3DSettings.Default.DraftAngleUpperOutOfRangeColor;
            }
            set
            {
                Viewer3DSettings.Default.DraftAngleUpperOutOfRangeColor = value;
                UpperOutOfRangeMarkerRGBColor = value.ToRGBColor();
            }
        }

        /// <summary>
        /// Returns the draft angle in degrees, rounded to two decimals: 90 minus the angle between
        /// the vectors. A normal perpendicular to the pull gives dot 0, acos pi/2, and result 0. A
        /// normal along the pull gives 90, and one opposite it gives -90.
        /// </summary>
        private static double FindAngle( Vector faceNormal, Vector pullDirection )
        {
            float dotProduct = faceNormal.Dot( pullDirection );
            double acosAngleInRadians;
            // Dot products within 0.0001 of 1 are snapped to an angle of zero, and values at or
            // below -1 are snapped to pi. This handles rounding in normalized vectors at the ends
            // of the acos domain.
            if( dotProduct > 0.9999 && dotProduct < 1.0001 )
            {
                acosAngleInRadians = 0;
            }
            else if( dotProduct <= -1 )
            {
                acosAngleInRadians = Math.PI;
            }
            else
            {
                acosAngleInRadians = Math.Acos( dotProduct );
            }

            double angleDegrees = ( ( Math.PI / 2 ) - acosAngleInRadians ) * ( 180 / Math.PI );
            return Math.Round( angleDegrees, 2 );
        }

        /// <summary>
        /// Clamps to the range -90 to 90 using the LessOrEqual and GreaterOrEqual comparisons; for
        /// example 120 becomes 90 and -95 becomes -90.
        /// </summary>
        private static float ValidateDraftAngle( float angle )
        {
            if( ((double)angle).LessOrEqual( MINIMUM_DRAFT_ANGLE_DEVIATION ) )
                return MINIMUM_DRAFT_ANGLE_DEVIATION;
            else if( ((double)angle).GreaterOrEqual( MAXIMUM_DRAFT_ANGLE_DEVIATION ) )
                return MAXIMUM_DRAFT_ANGLE_DEVIATION;
            else
                return angle;
        }

        /// <summary>
        /// Sets the five band boundaries that GetColor reads. They must be recomputed whenever the
        /// type or any delta or limit changes, which every relevant setter does.
        /// </summary>
        private void UpdateMarkers()
        {
            switch( SelectedDraftAngleType )
            {
                case DraftAngleType.Delta:
                    {
                        // Delta mode centers the bands on DeltaDraftAngle. With DeltaDraftAngle 5,
                        // DeltaLower -3 and DeltaUpper 3, the markers are 2, 3.5, 5, 6.5 and 8.
                        LowerMarker = ( DeltaLower + DeltaDraftAngle );
                        UpperMarker = ( DeltaUpper + DeltaDraftAngle );
                        MiddleMarker = DeltaDraftAngle;
                        LowerMiddleMarker = DeltaLower / 2F + DeltaDraftAngle;
                        UpperMiddleMarker = DeltaUpper / 2F + DeltaDraftAngle;
                        break;
                    }
                case DraftAngleType.Limit:
                    {
                        // Limit mode uses the limits as outer markers, their mean as the middle,
                        // and the halfway points beside it. With -3 and 3 this gives -3, -1.5, 0,
                        // 1.5 and 3.
                        LowerMarker = LimitMin;
                        UpperMarker = LimitMax;
                        MiddleMarker = ( LimitMin + LimitMax ) / 2F;
                        LowerMiddleMarker = ( LowerMarker + MiddleMarker ) / 2F;
                        UpperMiddleMarker = ( UpperMarker + MiddleMarker ) / 2F;
                        break;
                    }
                case DraftAngleType.PartingLineVisualization:
                // Parting-line mode and AngleDifferenceBetweenLowerAndUpperLimits both zero every
                // marker. Only parting-line mode has a separate coloring branch in GetColor.
                default:
                    {
                        LowerMarker = 0;
                        UpperMarker = 0;
                        MiddleMarker = 0;
                        LowerMiddleMarker = 0;
                        UpperMiddleMarker = 0;
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps one draft angle to a color by testing the markers from lowest to highest; each band
        /// includes its lower bound. With the default markers -3, -1.5, 0, 1.5 and 3 and no
        /// gradient, -2 gets the lower color, 1 gets the middle color, and 4 gets the upper
        /// out-of-range color.
        /// </summary>
        private RGBColor GetColor( float draftAngle )
        {
            if( SelectedDraftAngleType != DraftAngleType.PartingLineVisualization )
            {
                if( draftAngle < LowerMarker )
                {
                    return LowerOutOfRangeMarkerRGBColor;
                }
                else if( draftAngle < LowerMiddleMarker )
                {
                    if( !IsGradient )
                    {
                        return LowerMarkerRGBColor;
                    }
                    else
                    {
                        // In gradient mode, the two markers that bound the band and their colors
                        // are passed to ProportionalColor together with the angle.
                        return ProportionalColor( LowerMarkerRGBColor, LowerMarker, LowerMiddleMarkerRGBColor, LowerMiddleMarker, draftAngle );
                    }

                }
                else if( draftAngle < MiddleMarker )
                {
                    if( !IsGradient )
                    {
                        return MiddleMarkerRGBColor;
                    }
                    else
                    {
                        return ProportionalColor( LowerMiddleMarkerRGBColor, LowerMiddleMarker, MiddleMarkerRGBColor, MiddleMarker, draftAngle );
                    }
                }
                else if( draftAngle < UpperMiddleMarker )
                {
                    if( !IsGradient )
                    {
                        return MiddleMarkerRGBColor;
                    }
                    else
                    {
                        return ProportionalColor( MiddleMarkerRGBColor, MiddleMarker, UpperMiddleMarkerRGBColor, UpperMiddleMarker, draftAngle );
                    }
                }
                else if( draftAngle <= UpperMarker )
                {
                    if( !IsGradient )
                    {
                        return UpperMarkerRGBColor;
                    }
                    else
                    {
                        return ProportionalColor( UpperMiddleMarkerRGBColor, UpperMiddleMarker, UpperMarkerRGBColor, UpperMarker, draftAngle );
                    }
                }
                else
                {
                    return UpperOutOfRangeMarkerRGBColor;
                }
            }
            else
            {
                // Parting-line mode splits the surface at zero: angles of zero or below take the
                // lower color, and positive angles take the upper color.
                if( ((double)draftAngle).LessOrEqual( 0 ) )
                {
                    return LowerMarkerRGBColor;
                }
                return UpperMarkerRGBColor;
            }
        }

        /// <summary>
        /// Analyzes every child of the scene root.
        /// </summary>
        public void Analyze( CancellationToken cancellationToken )
        {
            this.Analyze( this.Graphics3DModel.Scene.Children, cancellationToken );
        }


        /// <summary>
        /// Flattens each given item into all of its nested surface items, then analyzes those
        /// surfaces.
        /// </summary>
        public void Analyze( IEnumerable<AssemblyItemModel> selectedAssemblyItemModels, CancellationToken cancellationToken )
        {
            IEnumerable<SurfaceItemModel> selectedSurfaceItemModels =
                selectedAssemblyItemModels
                .SelectMany( a => a.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(
                    AssemblyItemModel.AssemblyItemType.Surface ) );

            this.Analyze( selectedSurfaceItemModels, cancellationToken );
        }

        public void Analyze( IEnumerable<SurfaceItemModel> selectedSurfaceItemModels, CancellationToken cancellationToken )
        {
            // Copies the sequence into an array once so it can be counted and walked without
            // enumerating the source again.
            SurfaceItemModel[] surfaceItemModels = selectedSurfaceItemModels as SurfaceItemModel[] ?? selectedSurfaceItemModels.ToArray();

            // This check does not stop the analysis; it only decides whether the warning at the
            // end is shown.
            bool hasVisibleParts = surfaceItemModels.FirstOrDefault( a => a.IsVisible.GetValueOrDefault() ) != null;

            GeometryData originalGeometryData = this.Graphics3DModel.SelectedGraphics3DView.GeometryData;
            bool isFirstRun = false;
            // Only the first run on a view records its geometry data, so Reset restores the state
            // from before any analysis, not the result of an earlier run.
            if( !_previousGeometryDataByGraphicsView.ContainsKey( this.Graphics3DModel.SelectedGraphics3DView ) )
            {
                _previousGeometryDataByGraphicsView.Add( this.Graphics3DModel.SelectedGraphics3DView, originalGeometryData );
                isFirstRun = true;
            }

            this.SetViewItemModel();

            DraftAngleAnalysisGeometryData draftAngleonalysisGeometryData = originalGeometryData as DraftAngleAnalysisGeometryData;
            // If the view already shows draft-angle geometry from an earlier run, the new graphics
            // model is built from the earlier one instead of from the scene model.
            DraftAngleAnalysisGraphicsModel draftAngleAnalysisGraphicsModel = draftAngleonalysisGeometryData == null
                ? new DraftAngleAnalysisGraphicsModel( this.Graphics3DModel )
                : new DraftAngleAnalysisGraphicsModel( draftAngleonalysisGeometryData.DraftAngleAnalysisGraphicsModel );

            this.Graphics3DModel.SelectedGraphics3DView.ChangeGeometryData(
                new DraftAngleAnalysisGeometryData( this.Graphics3DModel.SelectedGraphics3DView.GeometryData )
                {
                    DraftAngleAnalysisGraphicsModel = draftAngleAnalysisGraphicsModel
                }
            );

            float progressPercentageSoFar = 0;
            // Each finished surface advances progress by an equal share: with 4 surfaces, progress
            // is reported as 0.25, 0.5, 0.75 and 1.
            float progressItemIncrement = 1f / surfaceItemModels.Length;

            foreach( SurfaceItemModel surfaceItemModel in surfaceItemModels )
            {
                // On cancellation the view gets back the geometry it had when this call started.
                // The stored entry is dropped only if this call created it, so a later Reset does
                // not treat a cancelled first run as analyzed.
                if( cancellationToken.IsCancellationRequested )
                {
                    this.Graphics3DModel.SelectedGraphics3DView.ChangeGeometryData( originalGeometryData );
                    if( isFirstRun )
                    {
                        _previousGeometryDataByGraphicsView.Remove( this.Graphics3DModel.SelectedGraphics3DView );
                    }
                    return;
                }
                // Normals are expressed in the selected reference frame and normalized, so the dot
                // product in FindAngle is a cosine.
                Vector[] vertexNormals = this.SelectedReferenceFrame.TransformAndNormalize( surfaceItemModel.GetVertexNormals( this.Graphics3DModel.SelectedGraphics3DView ) );

                RGBColor[] usedColorsStorage = new RGBColor[vertexNormals.Length];
                for( int i = 0; i < vertexNormals.Length; i++ )
                {
                    double dotProduct = FindAngle( vertexNormals[i], this.PullDirection );
                    usedColorsStorage[i] = GetColor( ( float )dotProduct );
                }

                ShellKey usedShellKey = draftAngleAnalysisGraphicsModel.GetShellKey( surfaceItemModel );
                // Colors are written from vertex 0 in the same order as the normals, so the color
                // array lines up vertex for vertex with the shell.
                usedShellKey.SetVertexRGBColorsByRange( 0, usedColorsStorage );
                this.Graphics3DModel.SetReplacementEntityForAssemblyItem( surfaceItemModel, usedShellKey );

                progressPercentageSoFar += progressItemIncrement;
                ColorBarAnalysisViewModel.NotifyOfProcessingValueChanged( progressPercentageSoFar );
            }

            // These calls run only after every surface has been colored, so the view is refreshed
            // once rather than once per surface.
            draftAngleAnalysisGraphicsModel.UpdateUsedCADModelItemModels();
            draftAngleAnalysisGraphicsModel.AddToSelectedView();
            this.Graphics3DModel.SelectedGraphics3DView.Update();

            if(!hasVisibleParts && !ApplicationProperties.IsAct3DTest)
            {
                // The warning is raised through Execute.OnUIThread, which runs it on the UI
                // thread, and it is skipped when ApplicationProperties.IsAct3DTest is set.
                Execute.OnUIThread(() =>
                {
                    MessageBox.Show(
                        Application.Current.TryFindResource("NoVisiblePartsFoundForAnalysis").ToString(),
                        Application.Current.TryFindResource("Analysis").ToString(),
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                });
            }
        }

        /// <summary>
        /// Forgets the stored original geometry without restoring it. Views analyzed so far keep
        /// their colors, and a later Reset will not restore them.
        /// </summary>
        public void ClearAnalyzedSurfacesStory()
        {
            _previousGeometryDataByGraphicsView.Clear();
        }

        /// <summary>
        /// Gives each stored view back its original geometry and then empties the store. Only the
        /// views that were restored are passed to the base class reset.
        /// </summary>
        public void Reset()
        {
            HashSet<Graphics3DView> graphics3DViews = new HashSet<Graphics3DView>();
            foreach( KeyValuePair<Graphics3DView, GeometryData> prevItem in _previousGeometryDataByGraphicsView )
            {
                prevItem.Key.ChangeGeometryData( prevItem.Value );
                graphics3DViews.Add( prevItem.Key );
            }
            _previousGeometryDataByGraphicsView.Clear();

            base.ResetViews( graphics3DViews );
        }

        public enum DraftAngleType
        {
            Delta,
            Limit,
            PartingLineVisualization,
            AngleDifferenceBetweenLowerAndUpperLimits
        }
        public enum DirectionType
        {
            PositiveX,
            NegativeX,
            PositiveY,
            NegativeY,
            PositiveZ,
            NegativeZ
        }

        /// <summary>
        /// Starts with a zero delta angle and ±3 degree delta and limit ranges, so the markers are
        /// -3, -1.5, 0, 1.5 and 3. The initial pull direction is the positive Z axis.
        /// </summary>
        public DraftAngleAnalysisModel( Graphics3DModel graphics3DModel )
            : base( graphics3DModel )
        {
            this.Graphics3DModel = graphics3DModel;

            this.myDeltaAngle = 0;
            this.myDeltaLower = -3f;
            this.myDeltaUpper = 3;
            this.myLimitMin = -3;
            this.myLimitMax = 3;

            this.UpdateMarkers();

            // The backing field is assigned directly, so the SelectedDirection setter does not run
            // here. The matching vector is set on the next line by hand.
            this.myDirectionType = DirectionType.PositiveZ;
            this.PullDirection = Vector.ZAxis();

            // Copies the persisted colors into the RGB fields that GetColor reads, so coloring
            // works before any color property is set.
            LowerOutOfRangeMarkerRGBColor = Viewer3DSettings.Default.DraftAngleLowerOutOfRangeColor.ToRGBColor();
            LowerMarkerRGBColor = Viewer3DSettings.Default.DraftAngleLowerColor.ToRGBColor();
            LowerMiddleMarkerRGBColor = Viewer3DSettings.Default.DraftAngleLowerMiddleColor.ToRGBColor();
            MiddleMarkerRGBColor = Viewer3DSettings.Default.DraftAngleMiddleColor.ToRGBColor();
            UpperMiddleMarkerRGBColor = Viewer3DSettings.Default.DraftAngleUpperMiddleColor.ToRGBColor();
            UpperMarkerRGBColor = Viewer3DSettings.Default.DraftAngleUpperColor.ToRGBColor();
            UpperOutOfRangeMarkerRGBColor = Viewer3DSettings.Default.DraftAngleUpperOutOfRangeColor.ToRGBColor();
        }

        

    }
}
