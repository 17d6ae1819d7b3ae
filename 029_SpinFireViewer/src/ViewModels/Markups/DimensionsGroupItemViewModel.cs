/*
 * Acts as the tree group that holds one DimensionItemViewModel per markup in a DimensionsModel.
 * The constructor creates items for the markups that already exist and then listens for
 * MarkupAdded so later ones are added the same way. Other parts of the app reach it through
 * aggregator messages. Delete requests are forwarded to HandleDeleteMarkupRequest.
 * Coordinate-system updates refresh the dimensions tied to that system. Calibration changes rename
 * length dimensions. Unit and calibration updates walk Children, act only on
 * LengthDimensionItemViewModel entries, and end with a single canvas redraw.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;
using System.Windows.Controls;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public partial class DimensionsGroupItemViewModel : MarkupGroupItemViewModel, IHandle<DeleteMarkupMessage<DimensionModel>>, IHandle<CoordinateSystemUpdatedMessage>, IHandle<CalibrationFactorChangedMessage>
    {
        #region Properties

        /// <summary>
        /// Reads a static flag that raises no change notification, so ContextMenuOpening
        /// re-notifies it each time the menu opens.
        /// </summary>
        public override bool IsPasteEnabled => SpinFire.Graphics.GraphicsModel.IsDimensionsDataInCopyBuffer;

        public override string HideShowMenuItemHeader
        {
            get
            {
                // IsChecked is nullable. Both true and null (mixed) give the Hide prefix; only
                // false gives Show.
                var prefix = IsChecked != false ? HidePrefix : ShowPrefix;
                return string.Format(Application.Current.TryFindResource(@"HideShowItemString").ToString(), prefix, Application.Current.TryFindResource(@"Dimensions"));
            }
        }
        #endregion

        #region Methods

        protected override void OnMarkupAdded(object sender, MarkupEventArgs markupEventArgs)
        {
            CreateItemViewModel(markupEventArgs.MarkupModel);
        }

        public override void DeleteAll()
        {
            // Runs base.DeleteAll only when the user answers Yes; any other answer leaves every
            // markup in place.
            if (SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource(@"DeleteAllDimensionsConfirmation").ToString(), Application.Current.TryFindResource(@"DeleteDimensions").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Exclamation, null, false) == MessageBoxResult.Yes)
            {
                base.DeleteAll();
            }
        }

        public void Handle(CoordinateSystemUpdatedMessage message)
        {
            // The foreach casts each item, so it throws InvalidCastException if
            // MarkupItemViewModels holds anything other than a DimensionItemViewModel.
            foreach (DimensionItemViewModel itemViewModel in MarkupItemViewModels)
            {
                // Compares by identity, so only dimensions holding this exact coordinate-system
                // instance are refreshed.
                if (ReferenceEquals(itemViewModel.DimensionModel.RelativeCoordinateSystem, message.UpdatedCoordinateSystem))
                {
                    itemViewModel.DimensionModel.NotifyOfRelativeCoordinateSystemChanged();
                    itemViewModel.NotifyOfNameChange();
                }
            }

            // One redraw after the loop, even when no dimension matched.
            BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.UpdateCanvas();
            BrowserMarkupsViewModel.UpdateGroupsIsChecked();
        }

        public void Handle(DeleteMarkupMessage<DimensionModel> message)
        {
            // The IsUndoing flag from the message is passed on as-is.
            HandleDeleteMarkupRequest(message.MarkupModel, message.IsUndoing);
        }

        public override void ContextMenuOpening(ContextMenuEventArgs e)
        {
            NotifyOfPropertyChange(() => IsPasteEnabled);
        }

        #endregion

        #region Export

        public void Export()
        {           
            // With no markups, no export message is published. This method uses
            // PublishOnCurrentThread, while the item-level Export uses PublishOnUIThread.
            if (HasMarkups)
            {
                _events.PublishOnCurrentThread(new ExportTreeItemsMessage(ExportTreeItemsMessage.GroupType.DimensionMarkups));
            }
        }
        #endregion

        public void Handle(CalibrationFactorChangedMessage message)
        {
            UpdateMarkupsCalibration();
        }

        /// <summary>
        /// Records one ItemPropertyTransaction per length dimension whose unit differs. For
        /// example, with three length dimensions and one already in the target unit, two
        /// transactions are pushed. The canvas is redrawn once whether or not any were pushed.
        /// </summary>
        public void UpdateMarkupsUnits(LengthUnit lengthUnit)
        {
            // Notes and Anchors have no Length, so we will skip them.
            foreach (var viewModel in Children)
            {
                // Skips non-length items and items already in the requested unit.
                if (!(viewModel is LengthDimensionItemViewModel lengthDimensionItemViewModel) || lengthDimensionItemViewModel.LengthDimensionModel.LengthUnit == lengthUnit) continue;

                var transaction = new ItemPropertyTransaction(lengthDimensionItemViewModel.LengthDimensionModel, lengthUnit);
                transaction.Apply();
                BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.Push(transaction);
            }

            BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.UpdateCanvas();
        }

        /// <summary>
        /// Only renames length dimensions; no transaction is recorded, so this change is not pushed
        /// like unit changes are.
        /// </summary>
        public void UpdateMarkupsCalibration()
        {
            // Notes and Anchors have no Length, so we will skip them.
            foreach (var viewModel in Children)
            {
                if (viewModel is LengthDimensionItemViewModel lengthDimensionItemViewModel)
                {
                    lengthDimensionItemViewModel.LengthDimensionModel.UpdateNameAfterCalibration();
                }
            }

            BrowserMarkupsViewModel.DocumentBrowserViewModel.DocumentViewModel.InteractiveCanvas.GraphicsModel.UpdateCanvas();
        }

        #region Constructors

        public DimensionsGroupItemViewModel(IEventAggregator events, IWindowManager windowManager, BrowserMarkupsViewModel browserMarkupsViewModel, DimensionsModel dimensionsModel) : base(events, windowManager, browserMarkupsViewModel, dimensionsModel)
        {
            // Existing markups are wrapped before subscribing to MarkupAdded. A markup added
            // during this loop therefore gets no item from the event.
            foreach (var markupModel in dimensionsModel.MarkupModels)
            {
                CreateItemViewModel(markupModel);
            }
            dimensionsModel.MarkupAdded += OnMarkupAdded;
            // Sets the group's check state once all initial items exist.
            UpdateIsChecked(false);
        }
        #endregion
    }
}
