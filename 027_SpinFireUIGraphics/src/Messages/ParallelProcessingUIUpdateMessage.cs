using System;
using Caliburn.Micro;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes that the <see cref="ParallelProcessingViewModel"/> has been updated to reflect changes in <see cref="RenderingOptions"/>.
    /// </summary>
    /// <seealso cref="ParallelProcessingUIUpdateMessage"/>
    public class ParallelProcessingUIUpdateMessage
    {
        /// <summary>
        /// None means no option changed; the other two values tell the receiver which
        /// parallel-import setting NewValue applies to.
        /// </summary>
        public enum ChangedOption
        {
            None,
            ParallelImportEnableOption,
            ParallelImportAutoCPUsOption
        }

        /// <summary>
        /// The event aggregator
        /// </summary>
        public static IEventAggregator Events;

        private readonly ChangedOption _changed;
        private readonly Boolean _newValue;

        /// <summary>
        /// Gets the option changed.
        /// </summary>
        /// <value>
        /// The <see cref="Changed"/> option.
        /// </value>
        public ChangedOption Changed
        {
            get
            {
                return _changed;
            }
        }

        /// <summary>
        /// Gets the new value of the option.
        /// </summary>
        /// <value>
        /// The new value of the option.
        /// </value>
        public Boolean NewValue
        {
            get
            {
                return _newValue;
            }
        }

        /// <summary>
        /// NewValue defaults to false, so a message for None needs only the option argument.
        /// </summary>
        public ParallelProcessingUIUpdateMessage(ChangedOption changed, Boolean newValue = false)
        {
            _changed = changed;
            _newValue = newValue;
        }

    }
}
