using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Options;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Options
{
    /// <summary>
    /// Provides an aggregate boolean option model for managing multiple boolean options at once.
    /// </summary>
    /// <remarks>Use this class to group and control multiple boolean option models as a single entity. The
    /// aggregate value is determined by the states of all included options. If all options are true, the aggregate
    /// value is true; if all are false, it is false; if there are mixed states, the aggregate value is null. This
    /// allows for flexible management of grouped boolean settings, such as in UI controls where a single toggle
    /// represents several related options. The class implements IDisposable to properly unsubscribe from events when it
    /// is no longer needed.</remarks>
    public class AggregateBoolOptionModel : BoolOptionModel, IDisposable
    {
        //the source options
        readonly List<BoolOptionModel> sourceOptions = new List<BoolOptionModel>();
        internal List<BoolOptionModel> Options
        {
            get { return sourceOptions; }
        }


        private bool isDisposed = false;

        /// <summary>
        /// Create a new instance of the aggregate option model based on a given option.
        /// </summary>
        /// <param name="optionModel">The option this aggregate model is based on.</param>
        public AggregateBoolOptionModel(BoolOptionModel optionModel)
            : base(optionModel.ImportExportModel, optionModel.OptionName, optionModel.IsStored, optionModel.DefaultNotStoredOptionValue,
            optionModel.GroupNumber, optionModel.OrderNumberInsideGroup, optionModel.HasGroupName ? optionModel.GroupNameInvariant : null,
            optionModel.HasPresetGroupName ? optionModel.PresetGroupNameInvariant : null)
        {
            sourceOptions.Add(optionModel);
            IsAggregateSetting = true;
            optionModel.NewValueChangedEvent += OnSourceOptionNewValueChanged;
            // The initial state comes from the single option given to the constructor.
            UpdateAggregateValue();

        }

        /// <summary>
        /// Provides access to the current aggregate value, which is yielded from the values of the source options
        /// </summary>
        public bool? AggregateValue
        {
            get { return aggregateValue; }
            set 
            {
                // An unchanged value returns early, so neither the source options nor this model's
                // NewValue are written.
                if (aggregateValue == value)
                    return;

                // Raised while the loop below writes to the source options, NewValueChangedEvent
                // is ignored, so the aggregate is not recomputed from a half-updated set and
                // flipped back to null mid-loop.
                isPorpagatingAggregateValueChange = true;
                aggregateValue = value;

                // A null (mixed) value leaves the source options untouched; only this model's own
                // NewValue becomes null.
                if (aggregateValue != null)
                {
                    foreach (BoolOptionModel option in sourceOptions)
                    {
                        option.NewValue = aggregateValue.Value;
                        option.UpdateValue();
                    }
                }
                isPorpagatingAggregateValueChange = false;
                UpdateThisValue();



            }
        }

        /// <summary>
        /// Returns true if actual value is not the same as new value in any option of this aggregate option.
        /// </summary>
        public bool HasPendingChanges
        {
            // Always false while the aggregate is mixed (null), even if some source options differ
            // between NewValue and Value.
            get { return aggregateValue != null && sourceOptions != null ? sourceOptions.Any(option => !Equals(option.NewValue, option.Value)) : false; }
        }

        private void UpdateThisValue()
        {
            ((OptionModel)this).NewValue = aggregateValue;
        }

        private bool isPorpagatingAggregateValueChange = false;

        private void OnSourceOptionNewValueChanged(object sender, ValueChangedEventArgs args)
        {
            if (isPorpagatingAggregateValueChange == false)
                UpdateAggregateValue();
        }

        /// <summary>
        /// Updates the aggregate value
        /// </summary>
        internal void UpdateAggregateValue()
        {
            // After Dispose clears the list, the aggregate falls back to null.
            if (sourceOptions == null || !sourceOptions.Any())
            {
                AggregateValue = null;
                return;
            }

            // Built from the pending NewValue, so a NewValue change is reflected at once.
            // For example, {true, true} gives one distinct value, so the aggregate is true;
            // {true, false} gives two, so it is null.
            List<bool> uniqueValues = sourceOptions.Select(a => a.NewValue).Distinct().ToList();
            if (uniqueValues.Count == 1)
            {
                AggregateValue = uniqueValues.First();
            }
            else
            {
                AggregateValue = null;
            }
        }

        bool? aggregateValue = null;

        /// <summary>
        /// Unsubscribes from the source options and clears them
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(isDisposed)
                return;

            if (disposing)
            {
                if (sourceOptions != null && sourceOptions.Count > 0)
                {
                    foreach(var option in sourceOptions)
                    {
                        if(option != null)
                        {
                            option.NewValueChangedEvent -= OnSourceOptionNewValueChanged;
                        }
                    }
                    sourceOptions.Clear();
                }

            }
            isDisposed = true;
        }

        public void AddSourceOption(BoolOptionModel sourceOption)
        {
            // Duplicates are not rejected: a repeated option counts once among the distinct
            // values, but it is written once per entry and its handler is subscribed once per
            // entry.
            sourceOptions.Add(sourceOption);
            sourceOption.NewValueChangedEvent += OnSourceOptionNewValueChanged;
            UpdateAggregateValue();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
