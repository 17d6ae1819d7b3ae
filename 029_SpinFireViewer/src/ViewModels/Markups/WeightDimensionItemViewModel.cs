using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.Viewer.Transactions;
using System;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Item view model for a weight dimension. It subscribes to the model's WeightUnitChanged in
    /// the constructor and unsubscribes in Dispose.
    /// </summary>
    public class WeightDimensionItemViewModel : DimensionItemViewModel, IHandle<WeightUnitMessage>
    {
        #region Fields

        private bool _isDisposed;
        #endregion

        #region Properties

        /// <summary>
        /// Gets <see cref="WeightDimensionModel"/>.
        /// </summary>
        private WeightDimensionModel WeightDimensionModel { get { return (WeightDimensionModel)MarkupModel; } }

        /// <summary>
        /// Gets the hide/show menu item header text.
        /// </summary>
        public override string HideShowMenuItemHeader
        {
            get
            {
                // Unlike the other headers, this joins the prefix and the Property resource with a
                // space instead of using a format string. Only an explicit false yields the show
                // prefix.
                return (IsChecked == false ? BrowserMarkupsTreeViewItemViewModel.ShowPrefix : BrowserMarkupsTreeViewItemViewModel.HidePrefix) + " " + Application.Current.TryFindResource("Property").ToString();
            }
        }

        /// <summary>
        /// Gets the <see cref="MaterialViewModel"/>s.
        /// </summary>
        public BindableCollection<MaterialViewModel> Materials { get { return WeightDimensionModel.Materials; } }

        /// <summary>
        /// Gets the <see cref="WeightUnitOptionModel.WeightUnit"/>.
        /// </summary>
        public WeightUnitOptionModel.WeightUnit WeightUnit
        {
            get { return WeightDimensionModel.WeightUnit; }
            set
            {
                if (WeightDimensionModel.WeightUnit != value)
                {
                    // The unit change is applied as a transaction and pushed to GraphicsModel
                    // instead of being written to the model directly. WeightUnit notifications are
                    // raised only by the WeightUnitChanged handler, not here.
                    ItemPropertyTransaction transaction = new ItemPropertyTransaction(WeightDimensionModel, value);
                    transaction.Apply();
                    GraphicsModel.Push(transaction);
                    WeightDimensionModel.UpdateViews();
                }
            }
        }

        /// <summary>
        /// Gets whether the <see cref="WeightDimensionModel"/> is using the environment's <see cref="WeightUnitOptionModel.WeightUnit"/>.
        /// </summary>
        public bool UnitsAsEnvironment
        {
            get { return WeightDimensionModel.UnitsAsEnvironment; }
            set
            {
                // Assigning false is ignored. Leaving the environment unit happens by choosing a
                // WeightUnit instead.
                if (value == true)
                {
                    WeightUnit = WeightDimensionModel.EnvironmentWeightUnit;
                }
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the weight unit event.
        /// </summary>
        private void WeightDimensionModel_WeightUnitChanged(object sender, EventArgs eventArgs)
        {
            // Redraws and refreshes unit, environment flag and name whenever the model reports a
            // unit change, including changes made through transactions.
            WeightDimensionModel.UpdateViews();
            NotifyOfPropertyChange(() => WeightUnit);
            NotifyOfPropertyChange(() => UnitsAsEnvironment);
            NotifyOfNameChange();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Disposes the data.
        /// </summary>
        /// <param name="disposing">Whether the object is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first one.
            if (_isDisposed)
                return;

            if (disposing)
            {
                // Removing the handler keeps the model's event from holding a reference to this
                // view model after disposal.
                WeightDimensionModel.WeightUnitChanged -= new EventHandler(WeightDimensionModel_WeightUnitChanged);
            }

            _isDisposed = true;
            base.Dispose(disposing);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the <see cref="MaterialViewModel"/>.
        /// </summary>
        /// <param name="material">Instance of <see cref="MaterialViewModel"/>.</param>
        public void SetMaterial(MaterialViewModel material)
        {
            WeightDimensionModel.MarkupMaterial = material;
            material.Select(Materials);
            WeightDimensionModel.UpdateViews();
            NotifyOfPropertyChange(() => WeightDimensionModel.MarkupMaterial);
            // A material change can affect the environment-unit flag, so it is re-read.
            NotifyOfPropertyChange(() => UnitsAsEnvironment);
            NotifyOfNameChange();
        }
        #endregion

        #region IEventHandler Implementation

        /// <summary>
        /// IHandle implementation for <see cref="WeightUnitMessage"/>.
        /// </summary>
        /// <param name="message">Instance of <see cref="WeightUnitMessage"/>.</param>
        public void Handle(WeightUnitMessage message)
        {
            // The environment unit may have changed, so whether this dimension matches it is
            // re-read.
            NotifyOfPropertyChange(() => UnitsAsEnvironment);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="WeightDimensionItemViewModel"/>.
        /// </summary>
        /// <param name="events">Instance of <see cref="IEventAggregator"/>.</param>
        /// <param name="windowManager">Instance of <see cref="IWindowManager"/>.</param>
        /// <param name="weightDimensionModel">Instance of <see cref="WeightDimensionModel"/>.</param>
        /// <param name="markupGroupItemViewModel">Instance of <see cref="MarkupGroupItemViewModel"/>.</param>
        public WeightDimensionItemViewModel(IEventAggregator events, IWindowManager windowManager, WeightDimensionModel weightDimensionModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, weightDimensionModel, markupGroupItemViewModel)
        {
            // Must stay paired with the removal in Dispose.
            weightDimensionModel.WeightUnitChanged += new EventHandler(WeightDimensionModel_WeightUnitChanged);
        }
        #endregion
    }
}
