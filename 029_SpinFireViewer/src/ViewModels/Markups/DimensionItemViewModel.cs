/*
 * Presents one dimension markup in the markups tree and exposes its decimal places,
 * environment-decimals flag and unit display for binding. Every property reads the DimensionModel
 * cast from MarkupModel. A change to decimal places is recorded as an ItemPropertyTransaction on
 * GraphicsModel. The other settings write the model directly and raise their own notifications.
 * The constructor subscribes to the model's DecimalPlacesChanged event and Dispose unsubscribes,
 * so bindings follow changes that start in the model. Delete and Export do no work here; they
 * publish messages through the event aggregator for other handlers to act on.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Transactions;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class DimensionItemViewModel : MarkupItemViewModel, ITreeItemEqualType, IGroupType, IHandle<DecimalPlacesMessage>
    {
        #region Fields

        /// <summary>
        /// Set once Dispose has run, so a second call returns before touching the event
        /// subscription again.
        /// </summary>
        private bool _disposed;

        #endregion

        #region Properties

        public bool CanBeInMultiselect { get => true; }

        /// <summary>
        /// The cast runs on every read and throws if MarkupModel is not a DimensionModel.
        /// </summary>
        public DimensionModel DimensionModel => (DimensionModel)MarkupModel;

        public int DecimalPlaces
        {
            get => DimensionModel.DecimalPlaces;
            set
            {
                // Equal values return early, so no empty transaction is recorded.
                if (DimensionModel.DecimalPlaces != value)
                {
                    // The setter raises no change notification itself. Bindings refresh through
                    // DimensionModelOnDecimalPlacesChanged when the model raises
                    // DecimalPlacesChanged.
                    var transaction = new ItemPropertyTransaction(DimensionModel, value);
                    transaction.Apply();
                    GraphicsModel.Push(transaction);
                    DimensionModel.UpdateViews();
                }
            }
        }

        public bool DecimalsAsEnvironment
        {
            get => DimensionModel.DecimalsAsEnvironment;
            set
            {
                // Only true has an effect; assigning false is ignored. This change is written
                // straight to the model, not as a transaction.
                if (value)
                {
                    DimensionModel.SetDecimalsAsEnvironment();
                    DimensionModel.UpdateViews();
                    NotifyOfPropertyChange(() => DecimalsAsEnvironment);
                    // DecimalPlaces is notified as well, because switching to environment decimals
                    // can change the count it reports.
                    NotifyOfPropertyChange(() => DecimalPlaces);
                    NotifyOfNameChange();
                }
            }
        }

        /// <summary>
        /// The MeasurementValue can be displayed with or without the LengthUnit or AngleUnit.
        /// </summary>
        public bool DisplayUnits
        {
            get => DimensionModel.DisplayUnits;
            set
            {
                // Same equality guard as DecimalPlaces, but the value is assigned directly and the
                // tree name is refreshed too.
                if (DimensionModel.DisplayUnits != value)
                {
                    DimensionModel.DisplayUnits = value;
                    DimensionModel.UpdateViews();
                    NotifyOfPropertyChange(() => DisplayUnits);
                    NotifyOfNameChange();
                }
            }
        }

        public int TypeId => 2;
        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs for every DecimalPlacesChanged raised by the model, whatever caused it, and
        /// refreshes both decimal properties and the name.
        /// </summary>
        private void DimensionModelOnDecimalPlacesChanged(object sender, EventArgs eventArgs)
        {
            NotifyOfPropertyChange(() => DecimalPlaces);
            NotifyOfPropertyChange(() => DecimalsAsEnvironment);
            NotifyOfNameChange();
        }

        #endregion

        #region Disposal

        /// <summary>
        /// The event is detached only for disposing == true. The flag is set before the base call,
        /// so repeated calls stop at the guard.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                DimensionModel.DecimalPlacesChanged -= DimensionModelOnDecimalPlacesChanged;
            }
            _disposed = true;
            
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Refreshes only DecimalsAsEnvironment; DecimalPlaces and the name are not re-read here.
        /// </summary>
        public void Handle(DecimalPlacesMessage message)
        {
            NotifyOfPropertyChange(() => DecimalsAsEnvironment);
        }

        /// <summary>
        /// Refreshes the name and redraws the model's text box before the base handler runs.
        /// </summary>
        public override void Handle(UpdateLanguageMessage message)
        {
            NotifyOfNameChange();
            MarkupModel.RedrawTextBox();
            base.Handle(message);
        }

        /// <summary>
        /// Publishes a DeleteMarkupMessage, which DimensionsGroupItemViewModel handles. The
        /// confirmation and canvas-update flags are passed through unchanged.
        /// </summary>
        public override void Delete(bool showConfirmation, bool updateCanvas = true)
        {
            _events.PublishOnUIThread(new DeleteMarkupMessage<DimensionModel>((DimensionModel)MarkupModel, showConfirmation, updateCanvas));
        }

        /// <summary>
        /// Returns true for any type, including null.
        /// </summary>
        public bool IsEqualType(Type type)
        {
            return true;
        }

        /// <summary>
        /// Exports the whole DimensionMarkups group, not just this item.
        /// </summary>
        public void Export()
        {
            _events.PublishOnUIThread(new ExportTreeItemsMessage(ExportTreeItemsMessage.GroupType.DimensionMarkups));
        }

        /// <summary>
        /// Unlike the DecimalsAsEnvironment setter, this neither checks a value nor calls
        /// UpdateViews; it only updates the model and notifies.
        /// </summary>
        public void SetDecimalsAsEnvironment()
        {
            DimensionModel.SetDecimalsAsEnvironment();
            NotifyOfPropertyChange(() => DecimalsAsEnvironment);
            NotifyOfPropertyChange(() => DecimalPlaces);
            NotifyOfNameChange();
        }

        /// <summary>
        /// Same as the DisplayUnits setter but without UpdateViews, so the model's views are not
        /// refreshed here.
        /// </summary>
        public void SetDisplayUnits(bool value)
        {
            if (DimensionModel.DisplayUnits != value)
            {
                DimensionModel.DisplayUnits = value;
                NotifyOfPropertyChange(() => DisplayUnits);
                NotifyOfNameChange();
            }
        }

        #region Constructor

        protected DimensionItemViewModel(IEventAggregator events, IWindowManager windowManager, DimensionModel dimensionModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, dimensionModel, markupGroupItemViewModel)
        {
            // This subscription is paired with the unsubscription in Dispose.
            dimensionModel.DecimalPlacesChanged += DimensionModelOnDecimalPlacesChanged;
        }

        #endregion
    }
}
