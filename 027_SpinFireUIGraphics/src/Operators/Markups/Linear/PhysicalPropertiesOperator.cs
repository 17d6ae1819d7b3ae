/*
 * Places a markup showing a computed physical property, such as volume or weight, of an assembly
 * item. The options are created in the constructor around this operator and returned as the
 * options instance. Their CalculationAllowed flag is cleared when a recalculation starts and set
 * again in OnFinish. RecalculatePhysicalData removes a visible, valid markup, remembers its
 * position and starts a calculation task for the focused item. CreateMarkup draws at the
 * remembered position or at the context-menu point and then finishes. OnFinish stores the new
 * markup and its position for the next recalculation, and Stop and Dispose drop the stored markup.
 */
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.Visualize.Utilities;
using Caliburn.Micro;
using Point = HPS.Point;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class PhysicalPropertiesOperator : PlaceMarkupOperator
	{
		private readonly PhysicalOperatorOptions _options;
        private PhysicalProperty _property;
        private MarkupModel _markupModel;
        /// <summary>
        /// The last markup's position, reused so that a recalculated markup is placed where the old
        /// one stood instead of at the context-menu point.
        /// </summary>
        private Point3D? _lastPositionBeforeCalculationDataRecalculation;
		private ProximityToSurfaceInformation _proximityToSurfaceInformation;
        private PhysicalPropertiesCalculationData _physicalPropertiesCalculationData;
        private SelectedMaterial[] _selectedMaterials;

        /// <summary>
        /// Gets or sets a value representing the markup position from which data were calculated.
        /// </summary>
        private Point3D? Position
        {
            get => _lastPositionBeforeCalculationDataRecalculation;
            set => _lastPositionBeforeCalculationDataRecalculation = value;
        }

		/// <summary>
		/// Setting the property also sets the display name key to the enum name; for example,
		/// Volume gives the key "Volume".
		/// </summary>
		public PhysicalProperty Property
        {
			get => _property;
			set
			{
				_property = value;
				MeasurementDisplayNameResourceKey = value.ToString();
			}
		}

        internal ProximityToSurfaceInformation ProximityToSurfaceInformation 
		{
			get => _proximityToSurfaceInformation;
			set => _proximityToSurfaceInformation = value;
		}

        public PhysicalPropertiesCalculationData PhysicalPropertiesCalculationData
        {
            get => _physicalPropertiesCalculationData;
            set => _physicalPropertiesCalculationData = value;
        }

		/// <summary>The markup the calculation belongs to (recalculation replaces it).</summary>
		public MarkupModel Markup
		{
			get => _markupModel;
			set => _markupModel = value;
		}

		public SelectedMaterial[] SelectedMaterials
        {
            get => _selectedMaterials;
            set => _selectedMaterials = value;
        }

		/// <summary>
		/// The information panel is locked only for volume, and only while the skip-open-shells
		/// option holds a value.
		/// </summary>
		public override bool LockInformationPanel => Property == PhysicalProperty.Volume && _options.SkipOpenShells != null;

		protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            return _options;
        }

        public override bool HyperlinkIsVisible => false;

		public override bool IsUsedForMeasurement => false;

		/// <summary>
		/// Gets or sets a value representing the skip open shells calculation option.
		/// </summary>
		public bool? SkipOpenShells
		{
			get => _options.SkipOpenShells;
			set
			{
				_options.SkipOpenShells = value;
				// A non-null choice, true or false, shows the skip-open-shells message, and null
				// clears it.
				Message = value is not null ? "SkipOpenShellsCalculationMessage" : string.Empty;
			}
		}

		/// <summary>
		/// Clearing the markup and position means the next markup after a stop is placed at the
		/// context-menu point.
		/// </summary>
		protected override void Stop()
        {
            _markupModel = null;
            Position = null;

			base.Stop();
		}

		public void RecalculatePhysicalData()
        {
            // Runs only when the last focused browser item is an assembly item; otherwise nothing
            // changes.
            if (InteractiveCanvas.Browser3DAssemblyViewModel.SelectionModel.LastFocusedItem is IAssemblyItemViewModel
                assemblyItemViewModel)
            {
				// Calculation stays disabled until OnFinish enables it again.
				_options.CalculationAllowed = false;

                // Falls back to the selected 3D view's point when no view has been activated for a
                // measurement.
                var recalculationPosition = _interactiveViewActivatedMeasurement?.Graphics3DView.WorldPointOnContextMenuClose ??
                                            InteractiveCanvas.Graphics3DModel.SelectedGraphics3DView.WorldPointOnContextMenuClose;
                // Property and option are captured before the old markup is removed.
                var property = Property;
				var skipOpenShells = SkipOpenShells;

				// Only a visible, valid markup, with a browser view model present, gives up its
				// last position and is deleted; otherwise Position keeps its earlier value.
				if (_markupModel is { Visible: true, IsValid: true })
                {
                    if (InteractiveCanvas?.Document3DBrowserViewModel != null)
                    {
                        Position = _markupModel.MarkupData.LastPositionPoint;

                        InteractiveCanvas.Document3DBrowserViewModel.DeleteDimensionModel((DimensionModel)_markupModel);
                    }
                }

                // Cleared in every case, so a hidden or invalid markup is simply forgotten rather
                // than deleted.
                _markupModel = null;

                // The task gets a one-item list and either the saved position or the context-menu
                // point, and its out result is discarded.
                AssemblyItemModel.CalculatePhysicalPropertyTask(property, new List<AssemblyItemModel>{ assemblyItemViewModel.AssemblyItemModel }, out _,
					skipOpenShells, Position ?? new Point3D(recalculationPosition.x, recalculationPosition.y, recalculationPosition.z));
			}
        }

		protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
        {
            // The markup is anchored at the surface point from the proximity information, and that
            // point also becomes the selection point.
            var ptonSurf = _proximityToSurfaceInformation.MarkupPositionPoint;
			SelectionPoint = ptonSurf.ToHpsPoint();
           
			// Weight uses its own model, which also takes the selected materials; every other
			// property uses the general physical-properties model.
			return Property != PhysicalProperty.Weight ? PhysicalPropertiesModel.Create(InteractiveCanvas.Graphics3DModel, ptonSurf, Property, _proximityToSurfaceInformation, PhysicalPropertiesCalculationData, initialPoint)
				: WeightDimensionModel.Create(InteractiveCanvas.Graphics3DModel, ptonSurf, Property, _proximityToSurfaceInformation, PhysicalPropertiesCalculationData, SelectedMaterials, initialPoint);
        }

        public override void CreateMarkup()
        {
            // Does nothing once a markup exists. The view used is remembered for a later
            // recalculation's fallback position.
            if (MarkupCreated == false)
            {
                _interactiveViewActivatedMeasurement = InteractiveCanvas.SelectedInteractive3DView;

				DrawMarkup(_lastPositionBeforeCalculationDataRecalculation != null ? 
                    _lastPositionBeforeCalculationDataRecalculation.Value.ToHpsPoint() :
                    _interactiveViewActivatedMeasurement.Graphics3DView.WorldPointOnContextMenuClose);
				Finish();
			}
		}

		protected override bool OnFinish()
        {
            // Records the finished markup and its last position so that RecalculatePhysicalData
            // can delete it and place it again.
            _markupModel = MarkupModel;
			_lastPositionBeforeCalculationDataRecalculation = _markupModel?.MarkupData.LastPositionPoint;

			_options.CalculationAllowed = true;

            return base.OnFinish();
		}

		protected override void Dispose(bool disposing)
        {
            _markupModel = null;

            base.Dispose(disposing);
        }

		public PhysicalPropertiesOperator(IEventAggregator? events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas)
        {
			// The options are built with this operator and returned by InitializeOptionsInstance,
			// so every request gets this same instance.
			_options = new PhysicalOperatorOptions(this);
        }
    }
}
