/*
 * A dialog view model for calibrating the scale of a 2D drawing from a span the user picks on the
 * canvas. The user picks two points or an edge, and the canvas fills CalibrateDrawingModel. Its
 * PointsSelected event then recomputes the measured span (direct, X-only or Y-only) into
 * DistanceOnPaper. DistanceOnPaper, DistanceOnDrawing and CalibrationFactor are kept consistent:
 * the measured span times the factor, read as millimeters and converted to the selected unit,
 * gives the drawing distance. Editing the drawing distance rescales the factor, and editing the
 * factor rescales the drawing distance. Apply writes the factor and unit to the graphics model as
 * one aggregate transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using UnitsNet;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Transactions;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Messages;
using static SpinFire.UI.Graphics.Utilities.CoordinateUtilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class CalibrateDrawingViewModel : Screen, IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Static, so it is shared by every instance and replaced on each
        /// OpenCalibrateDrawingDialog call.
        /// </summary>
        private static IWindowManager _windowManager;

        private readonly Document2DBrowserViewModel _document2DBrowserViewModel;
        private readonly IEventAggregator _events;
        private readonly Interactive2DCanvas _interactive2DCanvas;
        private readonly GraphicsModel _graphicsModel;

        /// <summary>
        /// True while the canvas pick operator held by the model is running.
        /// </summary>
        public bool IsPicking => CalibrateDrawingModel.IsOperatorActive;

        public CalibrateDrawingModel CalibrateDrawingModel
        {
            get => _calibrateDrawingModel;
            set => _calibrateDrawingModel = value;
        }
        private CalibrateDrawingModel _calibrateDrawingModel;

        public Point3D FirstPoint => CalibrateDrawingModel.FirstPoint;
        public Point3D SecondPoint => CalibrateDrawingModel.SecondPoint;
        public double CalculatedDistance => CalibrateDrawingModel.CalculatedDistance;

        private PickTargetObject _selectedPickTargetObject;
        public PickTargetObject SelectedPickTargetObject
        {
            get => _selectedPickTargetObject;
            set
            {
                if (_selectedPickTargetObject!=value)
                {
                    _selectedPickTargetObject = value;
                    // Changing the target mid-pick restarts picking in the new mode; Pick first
                    // disposes the current line.
                    if (IsPicking) Pick();
                }
            }
        }


        private MeasurementType _selectedMeasurementType;
        public MeasurementType SelectedMeasurementType
        {
            get => _selectedMeasurementType;
            set
            {
                if (_selectedMeasurementType != value)
                {
                    _selectedMeasurementType = value;
                    // Recomputes DistanceOnPaper from the picked points, so switching type
                    // overwrites a hand-edited drawing distance.
                    SelectedMeasurementTypeChanged();
                }
            }
        }

        private LengthUnit _selectedLengthUnit;
        public LengthUnit SelectedLengthUnit
        {
            get => _selectedLengthUnit;
            set
            {
                if (_selectedLengthUnit != value)
                {
                    // Converts the existing value to the new unit while the field still holds the
                    // old unit, e.g. 100 millimeters becomes 10 centimeters. The enum casts map by
                    // underlying numeric value. With a zero distance only the unit is stored.
                    if (_distanceOnDrawing != 0)
                    {
                        //recalculate distance on drawing
                        var oldDrawingLength = Length.From(_distanceOnDrawing, (UnitsNet.Units.LengthUnit)_selectedLengthUnit);
                        _distanceOnDrawing = oldDrawingLength.As((UnitsNet.Units.LengthUnit)value);
                        _distanceOnDrawingText = DistanceToString(_distanceOnDrawing);

                        // The text was just replaced with a formatted number, so validity is
                        // re-derived from both texts.
                        IsDrawingAndCalibrationInvalid = !CheckDrawingAndCalibrationAreValid();
                    }
                    // Assigned only after the conversion above, which must read the previous unit.
                    _selectedLengthUnit = value;
                    NotifyOfPropertyChange(() => IsDrawingAndCalibrationInvalid);
                    NotifyOfPropertyChange(() => DistanceOnDrawingText);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        
        private double _distanceOnPaper;
        public double DistanceOnPaper
        {
            get => _distanceOnPaper;
            set
            {
                // No equality check, so every assignment recomputes the drawing distance, e.g.
                // span 50 with factor 2 gives 100 mm, shown as 10 when the unit is centimeters.
                _distanceOnPaper = value;
                //update distance on drawing
                var distanceOnPaper = Length.From(_distanceOnPaper * CalibrationFactor, UnitsNet.Units.LengthUnit.Millimeter);
                _distanceOnDrawing = distanceOnPaper.As((UnitsNet.Units.LengthUnit)_selectedLengthUnit);
                _distanceOnDrawingText = DistanceToString(_distanceOnDrawing);

                NotifyOfPropertyChange(() => DistanceOnDrawingText);
                NotifyOfPropertyChange(() => DistanceOnPaperText);
            }
        }

        public string DistanceOnPaperText => DistanceToString(DistanceOnPaper);

        private double _distanceOnDrawing;
        public double DistanceOnDrawing
        {
            get => _distanceOnDrawing;
            set
            {
                // With no measured span yet, the value is not stored and only change notifications
                // fire.
                if (_distanceOnPaper != 0)
                {
                    // The factor scales by the same ratio, e.g. drawing 10 to 20 gives ratio 2 and
                    // factor 2 to 4, so span 50 × 4 = 200 mm = 20 cm stays consistent.
                    var factorRatio = value / _distanceOnDrawing; // determines the percentage change of the distance on drawing
                    _distanceOnDrawing = value;

                    //update calibration factor
                    _calibrationFactor *= factorRatio;
                    _calibrationFactorText = DistanceToString(_calibrationFactor);
                }

                NotifyOfPropertyChange(() => DistanceOnDrawingText);
                NotifyOfPropertyChange(() => CalibrationFactorText);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        private string _distanceOnDrawingText;
        public string DistanceOnDrawingText
        {
            get => _distanceOnDrawingText;
            set
            {
                // Starts invalid and only a parsed positive number clears it; the raw text is kept
                // either way so the user's entry stays visible.
                IsDrawingAndCalibrationInvalid = true;
                if (double.TryParse(value, out var newDistanceOnDrawing) && newDistanceOnDrawing > 0)
                {
                    IsDrawingAndCalibrationInvalid = false;
                    // Goes through the DistanceOnDrawing setter, which rescales the factor and its
                    // text.
                    DistanceOnDrawing = newDistanceOnDrawing;
                }
                _distanceOnDrawingText = value;

                NotifyOfPropertyChange(() => DistanceOnDrawingText);
                NotifyOfPropertyChange(() => IsDrawingAndCalibrationInvalid);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        private double _calibrationFactor;
        public double CalibrationFactor
        {
            get => _calibrationFactor;
            set
            {
                //recalculate distance on drawing
                _distanceOnDrawing = _distanceOnDrawing / _calibrationFactor * value;
                _calibrationFactor = value;
                _distanceOnDrawingText = DistanceToString(_distanceOnDrawing);

                NotifyOfPropertyChange(() => CalibrationFactorText);
                NotifyOfPropertyChange(() => DistanceOnDrawingText);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        private string _calibrationFactorText;
        public string CalibrationFactorText
        {
            get => _calibrationFactorText;
            set
            {
                IsDrawingAndCalibrationInvalid = true;
                // double.TryParse without a culture argument uses the current culture, matching
                // DistanceToString.
                if (double.TryParse(value, out var newCalibrationFactor) && newCalibrationFactor > 0)
                {
                    IsDrawingAndCalibrationInvalid = false;
                    // The setter rescales the drawing distance and its text but leaves the raw
                    // factor text to the next line.
                    CalibrationFactor = newCalibrationFactor;
                }
                _calibrationFactorText = value;

                NotifyOfPropertyChange(() => CalibrationFactorText);
                NotifyOfPropertyChange(() => IsDrawingAndCalibrationInvalid);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        /// <summary>
        /// Set by both text setters and by a unit change; while true it forces HasPendingChanges to
        /// false.
        /// </summary>
        private bool _isDrawingAndCalibrationInvalid;
        public bool IsDrawingAndCalibrationInvalid
        {
            get => _isDrawingAndCalibrationInvalid;
            private set => _isDrawingAndCalibrationInvalid = value;
        }

        private int _initialRecentActionCount;
        /// <summary>
        /// Compares the graphics model's action count with the count stored at construction and
        /// after each Apply. None of the property setters here changes either count.
        /// </summary>
        public bool HasPendingChanges => _initialRecentActionCount != _graphicsModel.RecentActionCount && !IsDrawingAndCalibrationInvalid;


        #region Combo Box Contents and Selections

        /// <summary>
        /// Which component of the picked span counts as the measurement.
        /// </summary>
        public enum MeasurementType
        {
            Direct,
            XAxisAligned,
            YAxisAligned
        }

        /// <summary>
        /// Maps each choice to its localized label for the combo boxes; rebuilt by
        /// InitializeViewModel on every language change.
        /// </summary>
        private Dictionary<PickTargetObject, string> _pickTargetObjectsByType;
        public Dictionary<PickTargetObject, string> PickTargetObjectsByType
        {
            get => _pickTargetObjectsByType;
            protected set => _pickTargetObjectsByType = value;
        }

        private Dictionary<MeasurementType, string> _measurementTypeOptions;
        public Dictionary<MeasurementType, string> MeasurementTypeOptions
        {
            get => _measurementTypeOptions;
            set => _measurementTypeOptions = value;
        }

        private Dictionary<LengthUnit, string> _lengthUnits;
        public Dictionary<LengthUnit, string> LengthUnits
        {
            get => _lengthUnits;
            set => _lengthUnits = value;
        }

        /// <summary>
        /// Direct takes the model's CalculatedDistance, and the axis options take an absolute
        /// coordinate difference, e.g. (1,2) and (4,6) give 3 for X and 4 for Y. The result feeds
        /// DistanceOnPaper.
        /// </summary>
        private void SelectedMeasurementTypeChanged()
        {
            var distanceOnDrawing = 0d;
            switch (SelectedMeasurementType)
            {
                case MeasurementType.Direct:
                    distanceOnDrawing = CalculatedDistance;
                    break;
                case MeasurementType.XAxisAligned:
                    distanceOnDrawing = Math.Abs(FirstPoint.X - SecondPoint.X);
                    break;
                case MeasurementType.YAxisAligned:
                    distanceOnDrawing = Math.Abs(FirstPoint.Y - SecondPoint.Y);
                    break;
            }
            DistanceOnPaper = distanceOnDrawing;
        }

        /// <summary>
        /// Rebuilding also resets the selections to Point, Direct and the graphics model's unit, so
        /// a language change can switch an Edge pick back to Point.
        /// </summary>
        private void UpdateLanguage()
        {
            DisplayName = Application.Current.TryFindResource("CalibrateDrawing").ToString();
            InitializeViewModel();

            NotifyOfPropertyChange(() => LengthUnits);
            NotifyOfPropertyChange(() => SelectedLengthUnit);
            NotifyOfPropertyChange(() => SelectedMeasurementType);
            NotifyOfPropertyChange(() => SelectedPickTargetObject);
        }

        /// <summary>
        /// In the constructor this runs before the factor is loaded. _distanceOnDrawing is still
        /// zero, so setting the unit converts nothing. Direct equals the enum default, so no
        /// recomputation fires.
        /// </summary>
        private void InitializeViewModel()
        {
            PickTargetObjectsByType = new Dictionary<PickTargetObject, string>();
            PickTargetObjectsByType.Add(PickTargetObject.Point, Application.Current.TryFindResource(PickTargetObject.Point.ToString()).ToString());
            PickTargetObjectsByType.Add(PickTargetObject.Edge, Application.Current.TryFindResource(PickTargetObject.Edge.ToString()).ToString());
            // Dictionary insertion order makes First() the Point entry.
            SelectedPickTargetObject = PickTargetObjectsByType.First().Key;

            MeasurementTypeOptions = new Dictionary<MeasurementType, string>();
            MeasurementTypeOptions.Add(MeasurementType.Direct, Application.Current.TryFindResource(MeasurementType.Direct.ToString()).ToString());
            MeasurementTypeOptions.Add(MeasurementType.XAxisAligned, Application.Current.TryFindResource(MeasurementType.XAxisAligned.ToString()).ToString());
            MeasurementTypeOptions.Add(MeasurementType.YAxisAligned, Application.Current.TryFindResource(MeasurementType.YAxisAligned.ToString()).ToString());
            SelectedMeasurementType = MeasurementTypeOptions.First().Key;

            LengthUnits = new Dictionary<LengthUnit, string>();
            // One entry per member of the LengthUnit enum, labelled by the resource named after
            // that member.
            foreach (LengthUnit length in Enum.GetValues(typeof(LengthUnit)))
            {
                LengthUnits.Add(length, Application.Current.TryFindResource(length.ToString()).ToString());
            }
            SelectedLengthUnit = _graphicsModel.LengthUnit;
        }

        #endregion Combo Box Contents and Selections

        /// <summary>
        /// Checks if the input of Calibration Factor and Distance on Drawing are both convertable to type double.
        /// </summary>
        /// <returns> true if both are convertable. False, otherwise.</returns>
        private bool CheckDrawingAndCalibrationAreValid()
        {
            // Checks only that both texts parse, not that they are positive as the text setters
            // require.
            return (double.TryParse(_calibrationFactorText, out _) && double.TryParse(_distanceOnDrawingText, out _));
        }

        /// <summary>
        /// Up to four decimals with trailing zeros dropped, e.g. 2.5 gives "2.5" and 1/3 gives
        /// "0.3333", using the current culture's separator.
        /// </summary>
        private static string DistanceToString(double distance) =>
            distance.ToString("0.####", System.Globalization.CultureInfo.CurrentCulture);

        public void Pick()
        {
            // Clears the previous measurement line so only the new pick is shown.
            CalibrateDrawingModel.DisposeLine();

            switch (_selectedPickTargetObject)
            {
                case PickTargetObject.Point:
                    // The canvas drives the interaction and fills the model; completion returns
                    // through PointsSelected to OnPointsSelected.
                    _interactive2DCanvas.TwoPointCalibration(CalibrateDrawingModel);
                    break;
                case PickTargetObject.Edge:
                    _interactive2DCanvas.EdgeCalibration(CalibrateDrawingModel);
                    break;
            }
        }

        public void OK()
        {
            // Apply must finish before closing, because deactivation disposes the line and
            // detaches the handlers.
            Apply();
            Cancel();
        }
        public void Cancel()
        {
            TryClose();
        }

        public void Apply()
        {
            // Start transaction
            _graphicsModel.TransactionManager.BeginAggregateTransaction(TransactionType.ChangeCalibrationFactor);

            // Update calibration factor transaction
            var transaction = new CalibrationFactorTransaction(_graphicsModel, _calibrationFactor);
            // Each transaction is applied to the model and then pushed to its history.
            transaction.Apply();
            _graphicsModel.Push(transaction);

            // Update length unit transaction
            transaction = new CalibrationFactorTransaction(_graphicsModel, _selectedLengthUnit);
            transaction.Apply();
            _graphicsModel.Push(transaction);

            // Update units of any existing markup text
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.DimensionsGroupItemViewModel.UpdateMarkupsUnits(_selectedLengthUnit);

            // End transaction
            _graphicsModel.TransactionManager.EndAggregateTransaction();
            // Snapshot taken after the aggregate closes, so HasPendingChanges reads false right
            // after Apply.
            _initialRecentActionCount = _graphicsModel.RecentActionCount;
            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public void OnPointsSelected(object sender, EventArgs eventArgs)
        {
            // Recomputes with the current measurement type whenever the canvas reports new points.
            SelectedMeasurementTypeChanged();
        }

        #region IHandle

        public void Handle(UpdateLanguageMessage message)
        {
            UpdateLanguage();
        }

        #endregion IHandle

        #region IDispose

        protected override void OnActivate()
        {
            base.OnActivate();
            // Graphics toolbar buttons stay disabled while the dialog is active; OnDeactivate
            // re-enables them.
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: true));
        }

        protected override void OnDeactivate(bool close)
        {
            // Undoes what the constructor set up: the line, the PointsSelected handler and the
            // event aggregator subscription.
            CalibrateDrawingModel.DisposeLine();
            CalibrateDrawingModel.PointsSelected -= OnPointsSelected;
            _events.Unsubscribe(this);
            base.OnDeactivate(close: close);
            _events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(disable: false));

            // Cancels canvas measurements only when the model is a Graphics2DModel with a view
            // attached.
            if (_graphicsModel is Graphics2DModel model && model.Graphics2DView != null)
                _interactive2DCanvas.CancelMeasurements();
        }

        #endregion IDispose

        /// <summary>
        /// Each call shows a new instance, and its title comes from the same resource
        /// UpdateLanguage uses.
        /// </summary>
        public static void OpenCalibrateDrawingDialog(IWindowManager windowManager, IEventAggregator events, Document2DBrowserViewModel document2DBrowserViewModel)
        {
            _windowManager = windowManager;

            _windowManager.ShowWindow(new CalibrateDrawingViewModel(events, document2DBrowserViewModel)
            {
                DisplayName = Application.Current.TryFindResource("CalibrateDrawing").ToString()
            });
        }

        /// <summary>
        /// Order matters: the canvas and graphics model are resolved before the model is created
        /// and InitializeViewModel reads the model's unit.
        /// </summary>
        public CalibrateDrawingViewModel(IEventAggregator events, Document2DBrowserViewModel document2DBrowserViewModel)
        {
            _events = events;
            _events.Subscribe(this);
            _document2DBrowserViewModel = document2DBrowserViewModel;
            _graphicsModel = document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel;
            // An explicit cast, so a canvas that is not an Interactive2DCanvas throws
            // InvalidCastException here.
            _interactive2DCanvas = (Interactive2DCanvas)document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas;
            CalibrateDrawingModel = new CalibrateDrawingModel(document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel);
            // This is the only link from a finished pick back to the distance fields.
            CalibrateDrawingModel.PointsSelected += OnPointsSelected;
            InitializeViewModel();

            // Assigned to the field, bypassing the setter, whose rescale divides by the current
            // factor, which is still zero here.
            _calibrationFactor = document2DBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.CalibrationFactor;
            _calibrationFactorText = DistanceToString(_calibrationFactor);
            // The drawing distance is still zero, so this text starts as "0".
            _distanceOnDrawingText = DistanceToString(_distanceOnDrawing);

            // Baseline for HasPendingChanges.
            _initialRecentActionCount = _graphicsModel.RecentActionCount;
        }
    }
}
