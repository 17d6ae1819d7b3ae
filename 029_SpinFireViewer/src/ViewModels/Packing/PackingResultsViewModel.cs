/*
 * Shows the results of a packing run in a dialog. A slider picks a step of the packing sequence
 * and a part index picks one packed part. UpdateResultsData turns the per-step arrays of the
 * model's PackingResultsData into display strings, using unit abbreviations from the canvas model,
 * and changing either the slider or the part reruns it. While the slider is held down, a
 * one-second timer keeps redrawing the canvas. Activation and deactivation toggle flags on
 * Packing3DViewModel, and closing can reset the packed geometry and restore item visibility.
 */
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Common.Messages;
using SpinFire.Controls.DialogManager;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views;
using SpinFire.LinearAlgebra;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Packing
{
    /// <summary>
    /// Represents a PackingResults dialog view model
    /// </summary>
    public class PackingResultsViewModel : Screen, IPackingResultsViewModel, IDisposable
    {
        #region Member Variables

        private readonly IEventAggregator events;
        private readonly Interactive3DCanvas interactive3DCanvas;
        /// <summary>
        /// Fires every second while the slider mouse button is down. The slider preview handlers
        /// start and stop it, and Dispose releases it.
        /// </summary>
        private readonly Timer timer;

        /// <summary>
        /// Set to true by the constructor. Close replaces it with its argument, which defaults to
        /// false, and OnDeactivate reads it to decide whether to reset the packed geometry.
        /// </summary>
        private bool resetGeometryDataToDefault;
        /// <summary>
        /// Index into the per-part arrays of the current slider step. UpdateResultsData resets it
        /// to 0 when it is out of range.
        /// </summary>
        private int selectedResultPart;

        private string resultSelectedPartNumberPacked;
        private string resultTotalPartNumberPacked;
        private string resultSelectedPartVolumeOfPart;
        private string resultSelectedPartWeightOfPart;
        private string resultSelectedPartTotalWeight;
        private int maxSliderPosition;

        private string resultTotalWeightOfPackedItems;
        private string resultTotalWeightPercentageOfPackedItems;
        private string packedVolumePercentage;
        private string resultSelectedPartContainerVolumeFilled;
        private string resultSelectedPartContainerWeightFilled;
        private string resultTotalPackedVolume;
        private string resultTotalPartWeight;
        private string totalWeight;
        private string resultSelectedPartPackedWeightOfPart;
        private string weightFilledPercentage;
        private Visibility weightFieldsVisibility;
        private bool isDisposed;

        private Packing3DViewModel packing3DViewModel;
        private Packing3DModel packing3DModel;
        /// <summary>
        /// Its setter raises no change notification, so code that replaces or refills the list
        /// notifies ResultPartsList itself.
        /// </summary>
        private BindableCollection<PackingPartViewModel> resultPartsList;

        #endregion

        #region Properties

        public Packing3DViewModel Packing3DViewModel
        {
            get { return this.packing3DViewModel; }
            set { this.packing3DViewModel = value; }
        }

        public Packing3DModel Packing3DModel
        {
            get { return this.packing3DModel; }
            set { this.packing3DModel = value; }
        }

        public BindableCollection<PackingPartViewModel> ResultPartsList
        {
            get { return this.resultPartsList; }
            set { this.resultPartsList = value; }
        }

        public int SelectedResultPart
        {
            get { return this.selectedResultPart; }
            set
            {
                // The equality guard also ends recursion. When UpdateResultsData resets an
                // out-of-range index to 0, the nested set runs one more update, and a repeated set
                // to 0 returns here at once.
                if (value == this.selectedResultPart)
                    return;

                this.selectedResultPart = value;
                this.NotifyOfPropertyChange(() => SelectedResultPart);

                this.UpdateResultsData();
            }
        }

        public string ResultSelectedPartNumberPacked
        {
            get { return this.resultSelectedPartNumberPacked; }
            set
            {
                // Each string setter skips equal values, so repeated updates raise no redundant
                // notifications.
                if (value == this.resultSelectedPartNumberPacked)
                    return;

                this.resultSelectedPartNumberPacked = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartNumberPacked);
            }
        }


        public string ResultTotalPartNumberPacked
        {
            get { return this.resultTotalPartNumberPacked; }
            set
            {
                if (value == this.resultTotalPartNumberPacked)
                    return;

                this.resultTotalPartNumberPacked = value;
                this.NotifyOfPropertyChange(() => ResultTotalPartNumberPacked);
            }
        }

        public string ResultSelectedPartVolumeOfPart
        {
            get { return this.resultSelectedPartVolumeOfPart; }
            set
            {
                if (value == this.resultSelectedPartVolumeOfPart)
                    return;

                this.resultSelectedPartVolumeOfPart = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartVolumeOfPart);
            }
        }

        public string ResultSelectedPartWeightOfPart
        {
            get { return this.resultSelectedPartWeightOfPart; }
            set
            {
                if (value == this.resultSelectedPartWeightOfPart)
                    return;

                this.resultSelectedPartWeightOfPart = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartWeightOfPart);
            }
        }

        public string ResultSelectedPartTotalWeight
        {
            get { return this.resultSelectedPartTotalWeight; }
            set
            {
                if (value == this.resultSelectedPartTotalWeight)
                    return;

                this.resultSelectedPartTotalWeight = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartTotalWeight);
            }
        }

        public string ResultTotalWeightOfPackedItems
        {
            get { return this.resultTotalWeightOfPackedItems; }
            set
            {
                if (value == this.resultTotalWeightOfPackedItems)
                    return;

                this.resultTotalWeightOfPackedItems = value;
                this.NotifyOfPropertyChange(() => ResultTotalWeightOfPackedItems);
            }
        }

        public string ResultTotalWeightPercentageOfPackedItems
        {
            get { return this.resultTotalWeightPercentageOfPackedItems; }
            set
            {
                if (value == this.resultTotalWeightPercentageOfPackedItems)
                    return;

                this.resultTotalWeightPercentageOfPackedItems = value;
                this.NotifyOfPropertyChange(() => ResultTotalWeightPercentageOfPackedItems);
            }
        }

        public string PackedVolumePercentage
        {
            get { return this.packedVolumePercentage; }
            set
            {
                if (value == this.packedVolumePercentage)
                    return;

                this.packedVolumePercentage = value;
                this.NotifyOfPropertyChange(() => PackedVolumePercentage);
            }
        }

        public string ResultSelectedPartContainerVolumeFilled
        {
            get { return this.resultSelectedPartContainerVolumeFilled; }
            set
            {
                if (value == this.resultSelectedPartContainerVolumeFilled)
                    return;

                this.resultSelectedPartContainerVolumeFilled = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartContainerVolumeFilled);
            }
        }

        public string ResultSelectedPartContainerWeightFilled
        {
            get { return this.resultSelectedPartContainerWeightFilled; }
            set
            {
                if (value == this.resultSelectedPartContainerWeightFilled)
                    return;

                this.resultSelectedPartContainerWeightFilled = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartContainerWeightFilled);
            }
        }

        public string ResultSelectedPartPackedWeightOfPart
        {
            get { return this.resultSelectedPartPackedWeightOfPart; }
            set
            {
                if (value == this.resultSelectedPartPackedWeightOfPart)
                    return;

                this.resultSelectedPartPackedWeightOfPart = value;
                this.NotifyOfPropertyChange(() => ResultSelectedPartPackedWeightOfPart);
            }
        }

        public string ResultTotalPackedVolume
        {
            get { return this.resultTotalPackedVolume; }
            set
            {
                if (value == this.resultTotalPackedVolume)
                    return;

                this.resultTotalPackedVolume = value;
                this.NotifyOfPropertyChange(() => ResultTotalPackedVolume);
            }
        }

        public string ResultTotalPartWeight
        {
            get { return this.resultTotalPartWeight; }
            set
            {
                if (value == this.resultTotalPartWeight)
                    return;

                this.resultTotalPartWeight = value;
                this.NotifyOfPropertyChange(() => ResultTotalPartWeight);
            }
        }

        public string TotalWeight
        {
            get { return this.totalWeight; }
            set
            {
                if (value == this.totalWeight)
                    return;

                this.totalWeight = value;
                this.NotifyOfPropertyChange(() => TotalWeight);
            }
        }

        public string WeightFilledPercentage
        {
            get { return this.weightFilledPercentage; }
            set
            {
                if (value == this.weightFilledPercentage)
                    return;

                this.weightFilledPercentage = value;
                this.NotifyOfPropertyChange(() => WeightFilledPercentage);
            }
        }

        public string PackingContainerDimensions
        {
            get
            {
                // Formats width x height x length, each followed by the length unit, for example
                // "120 mm x 80 mm x 100 mm".
                return Packing3DModel.ComputeContainerWidth + " " + LengthUnitAbbreviation + " x " +
                       Packing3DModel.ComputeContainerHeight + " " + LengthUnitAbbreviation + " x " +
                       Packing3DModel.ComputeContainerLength + " " + LengthUnitAbbreviation;
            }
        }

        public string PackingContainerWeightCapacity
        {
            get
            {
                return Packing3DModel.Packing3DGeometryData.PackingContainerWeightCapacity +
                       " " + WeightUnitAbbreviation;
            }
        }

        public string PackingContainerTareWeight
        {
            get
            {
                return Packing3DModel.Packing3DGeometryData.PackingContainerTareWeight + " " +
                       WeightUnitAbbreviation;
            }
        }

        public Visibility WeightFieldsVisibility
        {
            get
            {
                // Computed from the last entry of TotalFilledWeight, the final packing step, which
                // must exist. Weight fields are shown only when that total is above zero.
                return Packing3DModel.PackingResultsData.TotalFilledWeight.Last() > 0
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
            set
            {
                if(value == this.weightFieldsVisibility)
                    return;

                this.weightFieldsVisibility = value;
                this.NotifyOfPropertyChange(() => WeightFieldsVisibility);
            }
        }

        public int MaxSliderPosition
        {
            get { return this.maxSliderPosition; }
            set
            {
                if (value == this.maxSliderPosition)
                    return;

                this.maxSliderPosition = value;
                this.NotifyOfPropertyChange(() => MaxSliderPosition);
            }
        }

        public int SliderValue
        {
            // The step index is stored in the model; this property only forwards it.
            get { return Packing3DModel.GetSliderValue(); }
            set
            {
                // There is no equality guard, so every assignment, even of the same value,
                // recomputes the results and notifies.
                Packing3DModel.SetSliderValue(value);

                this.UpdateResultsData();
                this.NotifyOfPropertyChange(() => SliderValue);
            }

        }

        /// <summary>
        /// Static, with the model passed in. The timer lambda reads the Packing3DModel property on
        /// each tick, so it follows any later assignment. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread when no synchronizing object is set, and none is set here.
        /// </summary>
        private static void OnTimerElapsed(object sender, ElapsedEventArgs e, Packing3DModel packingModel)
        {
            packingModel.RefreshUpdateCanvas();
        }

        public void SetSliderValue(int value)
        {
            SliderValue = value;
        }

        public void OnSliderPreviewMouseDown()
        {
            this.timer.Start();
        }

        public void OnSliderPreviewMouseUp()
        {
            // The timer is stopped before one last refresh, so the canvas shows the step where the
            // slider was released.
            this.timer.Stop();

            Packing3DModel.RefreshUpdateCanvas();
        }

        /// <summary>
        /// Splits the range into 20 tick intervals; with a maximum of 200, ticks fall every 10
        /// steps. The value is computed, so UpdateResultsData notifies it.
        /// </summary>
        public double TickFrequency => MaxSliderPosition / (double)20;

        /// <summary>
        /// Null when the canvas or its model is missing, so formatted strings then end with a bare
        /// space where the unit would go.
        /// </summary>
        public string LengthUnitAbbreviation => this.interactive3DCanvas?.Graphics3DModel?.LengthUnitAbbreviation;

        public string WeightUnitAbbreviation => this.interactive3DCanvas?.Graphics3DModel?.WeightUnitAbbreviation;

        public void ChangePartsList()
        {
            // Refills the existing collection, so bindings keep the same instance. Index i
            // addresses both SelectedParts and the geometry data's AssemblyItems, so AssemblyItems
            // must be at least as long. The orientation label is the enum name of OrientationIndex
            // cast to PackingOrientationType.
            ResultPartsList.Clear();
            for (var i = 0; i < Packing3DModel.SelectedParts.Length; i++)
            {
                ResultPartsList.Add(
                    new PackingPartViewModel(this.events, this.interactive3DCanvas.Graphics3DModel, this.Packing3DViewModel,
                        this.interactive3DCanvas.Graphics3DModel.GetAssemblyItemModel(Packing3DModel.Packing3DGeometryData.AssemblyItems[i].AssemblyPath), this.Packing3DViewModel.UseWeights, ((PackingOrientationType)Packing3DModel.SelectedParts[i].OrientationIndex).ToString()));
            }

            this.NotifyOfPropertyChange(() => this.ResultPartsList);
        }

        public void UpdateResultsData()
        {
            var resultsDataModel = Packing3DModel.PackingResultsData;


            // Clamps the part index to the parts counted at the current step. With three parts the
            // valid indices are 0 to 2, so 5 or -1 becomes 0. Assigning through the property
            // reruns this method once before it continues.
            if (SelectedResultPart > resultsDataModel.TotalNumberPackedByPart[SliderValue].Length-1 || SelectedResultPart < 0)
            {
                SelectedResultPart = 0;
            }

            // The total is the sum of per-part counts at this step. Counts [4, 2, 0] give "6", and
            // with part 1 selected the selected count is "2".
            ResultTotalPartNumberPacked = resultsDataModel.TotalNumberPackedByPart[SliderValue].Sum().ToString();
            ResultSelectedPartNumberPacked = resultsDataModel.TotalNumberPackedByPart[SliderValue][SelectedResultPart].ToString();

            ResultTotalPartWeight = $"{resultsDataModel.TotalFilledWeight[SliderValue]} {WeightUnitAbbreviation}";
            TotalWeight = $"{resultsDataModel.TotalWeightIncludingContainer[SliderValue]} {WeightUnitAbbreviation}";

            var referenceParts = Packing3DModel.SelectedReferenceParts;

            // Part volume and weight come from the reference part at the same index, rounded to
            // two decimals. Volume uses the cubed length unit.
            ResultSelectedPartVolumeOfPart = $"{Math.Round(referenceParts[SelectedResultPart].ShellVolume, 2)} {LengthUnitAbbreviation}³";
            ResultSelectedPartWeightOfPart = $"{Math.Round(referenceParts[SelectedResultPart].SelectedPart.Weight, 2)} {WeightUnitAbbreviation}";

            // The slider range becomes the packed count of the final step. This replaces any
            // earlier value, such as the one set in PackingResultSetDefaults.
            MaxSliderPosition = resultsDataModel.TotalNumberPacked.Last();

            // These values are computed when read, so they are refreshed here explicitly after the
            // model data may have changed.
            this.NotifyOfPropertyChange(() => WeightFieldsVisibility);

            this.NotifyOfPropertyChange(() => this.PackingContainerTareWeight);
            this.NotifyOfPropertyChange(() => this.PackingContainerWeightCapacity);
            this.NotifyOfPropertyChange(() => this.PackingContainerDimensions);
            this.NotifyOfPropertyChange(() => this.TickFrequency);
        }

        public void PackingResultSetDefaults()
        {
            // UpdateResultsData then sets the range from the final step's packed count. It needs
            // SliderValue and SelectedResultPart to index valid entries.
            MaxSliderPosition = Packing3DModel.Packing3DGeometryData.PackedPartTransformations.Length;

            UpdateResultsData();

            // Creates a fresh collection, unlike ChangePartsList, which refills the existing one.
            // If SelectedParts is null, the lifted comparison i < null is false, so the loop is
            // skipped and the list stays empty.
            ResultPartsList = new BindableCollection<PackingPartViewModel>();
            for (var i = 0; i < Packing3DModel.SelectedParts?.Length; i++)
            {
                ResultPartsList.Add(
                    new PackingPartViewModel(this.events, this.interactive3DCanvas.Graphics3DModel, this.Packing3DViewModel,
                        this.interactive3DCanvas.Graphics3DModel.GetAssemblyItemModel(Packing3DModel.Packing3DGeometryData.AssemblyItems[i].AssemblyPath), this.Packing3DViewModel.UseWeights, ((PackingOrientationType)Packing3DModel.SelectedParts[i].OrientationIndex).ToString()));
            }

            this.NotifyOfPropertyChange(() => this.ResultPartsList);
        }

        public void TryResultsClose()
        {
            this.TryClose();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Stops any measurement in progress and marks the results window open. Part selection
            // and pack-as-full-model stay disabled while the results are shown.
            this.interactive3DCanvas.CancelMeasurements();
            this.events.Subscribe(this);
            this.Packing3DViewModel.IsPackingResultsWindowOpen = true;
            this.Packing3DViewModel.PackingPartSelectionBoxViewModel.PartsSelectionModeEnabled = false;
            this.Packing3DViewModel.PackingPartSelectionBoxViewModel.PackAsFullModelEnabled = false;
        }

        protected override void OnDeactivate(bool close)
        {
            // Caches the window position under WPF window property names. The manual startup
            // location lets Left and Top take effect when these settings are applied to a window.
            var window = (Window)GetView();

            ((Packing3DViewModel)this.interactive3DCanvas.Graphics3DModel.Packing3DViewModel).Cached3DPackingResultsWindowSettingsByName = new Dictionary<string, object>
            {
                { "WindowStartupLocation", WindowStartupLocation.Manual },
                { "Left", window.Left },
                { "Top", window.Top },
            };

            base.OnDeactivate(close);

            // Cancels measurements and unsubscribes after the base deactivation has run.
            this.events.PublishOnUIThread(new CancelMeasurementsMessage());
            this.events.Unsubscribe(this);

            if (this.resetGeometryDataToDefault)
            {
                // Resets the packed geometry. In Custom selection mode with the packing window
                // still open, the hidden assembly items are hidden again. Saved visibility is then
                // restored and saved anew, and annotations are turned off.
                this.interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.ResetGeometryDataToDefault(AssemblyItemState.AssemblyItemStateType.Packed);

                if (this.Packing3DViewModel.IsPacking3DWindowOpen && this.Packing3DViewModel.PackingPartSelectionBoxViewModel.CurrentSelectionType == SelectionMode.Custom)
                {
                    foreach (var i in this.interactive3DCanvas.Graphics3DModel.Packing3DHiddenAssemblyItemModels)
                        i.IsVisible = false;
                }

                if (this.Packing3DViewModel.IsPacking3DWindowOpen)
                {
                    this.interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.RestoreAssemblyItemsVisibility(true);
                    this.interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.SaveAssemblyItemsVisibility();
                }

                this.Packing3DViewModel.SetAnnotationsVisible(false);
            }

            // These steps run on every deactivation, whatever the reset flag: mark the window
            // closed, allow container refresh, return to preview mode and zoom to fit. Part
            // selection mode is re-enabled only when the selector does not pack only full models.
            this.Packing3DViewModel.IsPackingResultsWindowOpen = false;
            this.Packing3DViewModel.Packing3DContainerModel.AllowRefresh();
            this.Packing3DViewModel.SetPreviewMode();
            this.interactive3DCanvas.Graphics3DModel.ZoomFit(true);
            this.Packing3DViewModel.PackingPartSelectionBoxViewModel.PartsSelectionModeEnabled = !this.Packing3DViewModel.PackingPartSelectionBoxViewModel.PackOnlyFullModels;
            this.Packing3DViewModel.PackingPartSelectionBoxViewModel.PackAsFullModelEnabled = true;
        }

        public void SetVisibilityLockObject(object visibilityLockObject, bool isOpenedWindowVisible)
        {
            // GetView returns null before the window has been shown, and in that case the
            // visibility change is skipped.
            var window = (Window)GetView();

            if (window != null)
            {
                DialogManager.ChangeOpenedWindowVisibility(window, isOpenedWindowVisible, visibilityLockObject);
            }
        }

        public void OpenPackingResultsSystemDialog(IWindowManager windowManager, IDictionary<string, object> settingsByName)
        {
            // ShowWindow opens a non-modal window, and settingsByName can carry its startup
            // location and position.
            windowManager.ShowWindow(this, null, settingsByName);
        }

        public void Close(bool resetGeometryDataToDefault = false)
        {
            // Stored for OnDeactivate, which runs during TryClose. PackEnabled is restored before
            // the window closes.
            this.resetGeometryDataToDefault = resetGeometryDataToDefault;
            this.Packing3DViewModel.PackEnabled = true;
            this.TryClose();
        }

        #endregion

        #region Constructor

        public PackingResultsViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas,
            Packing3DViewModel packing3DViewModel, Packing3DModel packing3DModel)
        {
            // Events, canvas and both model references must be set before
            // PackingResultSetDefaults, which reads them all. The timer is created afterwards and
            // is not touched by that setup.
            this.events = events;
            events.Subscribe(this);
            this.interactive3DCanvas = interactive3DCanvas;

            Packing3DViewModel = packing3DViewModel;
            this.Packing3DModel = packing3DModel;
            this.resetGeometryDataToDefault = true;

            PackingResultSetDefaults();


            // Uses a 1000 ms interval with AutoReset, so it keeps firing until it is stopped.
            this.timer = new Timer(1000);
            this.timer.Elapsed += (a, b) => OnTimerElapsed(a, b, Packing3DModel);
            this.timer.AutoReset = true;
        }

        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
                return;

            if (disposing)
            {
                // Only the timer is released here; event subscriptions are removed in
                // OnDeactivate.
                this.timer.Dispose();
            }

            isDisposed = true;
        }

        #endregion
    }
}
