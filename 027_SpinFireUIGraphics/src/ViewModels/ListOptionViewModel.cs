using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Caliburn.Micro;

using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    /// <summary>
    /// Class that defines a view model for the <see cref="OptionModel" />.
    /// </summary>
    public class ListOptionViewModel<TItem, TDisplayItem> : OptionViewModel, IListOptionViewModel
    {
        #region Properties Used in View
        /// <summary>
        /// Gets a <see cref="OptionType"/> representing the view model type.
        /// </summary>
        public override OptionType OptionViewModelType
        {
            get { return OptionType.List; }
        }
        /// <summary>
        /// Gets or sets the IList of values displayed in the view
        /// </summary>
        public IList<TDisplayItem> ListValues { get; protected set; }
        /// <summary>
        /// Gets or sets the selected value in the IList<T> ListValues
        /// </summary>
        public virtual object SelectedValue
        {
            // The selected value and the option value are one store, so the selection always
            // mirrors the value.
            get { return this.Value; }
            set
            {
                // An equal value is ignored, so notifications are not raised again when the view
                // writes back the same selection.
                if (!Object.Equals(this.Value, value))
                {
                    Value = value;
                    this.NotifyOfPropertyChange(() => this.SelectedValue);
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the value of this <see cref="OptionViewModel" />.
        /// </summary>
        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                // Setting the value from any path also refreshes the selection binding, keeping
                // the list control in step with code-side changes.
                this.NotifyOfPropertyChange(() => this.SelectedValue);
            }
        }

        protected virtual void InitializeListValues(IList<TItem> listValues)
        {
            // Each item is cast to the display type, so an item that is not a TDisplayItem throws
            // InvalidCastException here; the result is a new list.
            this.ListValues = listValues.Cast<TDisplayItem>().ToList();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListOptionViewModel" /> class.
        /// </summary>
        /// <param name="optionModel">The <see cref="OptionModel" /> option model.</param>
        /// <param name="events">The <see cref="IEventAggregator" />.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        public virtual ListOptionViewModel<TItem, TDisplayItem> CreateOptionViewModel(OptionModel optionModel, IList<TItem> listValues, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
        {
            // The instance this is called on only serves as a factory; the new view model gets its
            // own list and does not share state with it.
            ListOptionViewModel<TItem, TDisplayItem> newOptionViewModel = new ListOptionViewModel<TItem, TDisplayItem>(optionModel, events, optionPanelViewModel);

            newOptionViewModel.InitializeListValues(listValues);

            return newOptionViewModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListOptionViewModel" /> class.
        /// </summary>
        /// <param name="optionModel">The <see cref="OptionModel" /> option model.</param>
        /// <param name="events">The <see cref="IEventAggregator" />.</param>
        /// <param name="optionPanelViewModel">The parent option panel view model.</param>
        protected ListOptionViewModel(OptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        {   
        }
    }
}
