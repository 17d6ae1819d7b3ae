/*
 * Models one settings section as a group of property item view models, summing their equal,
 * different and failed counts and deriving a tri-state check from the items that are currently
 * visible. Child check changes arrive through HandleCheckChanged, which recomputes the state and
 * re-raises it on the section's own IsCheckedChanged event. The constructor subscribes the
 * instance to the event aggregator to receive section-visibility messages, and Dispose
 * unsubscribes it and disposes its items.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.ViewModels
{
    [Export(typeof (CompareSettingsSectionItemViewModel))]
    public class CompareSettingsSectionItemViewModel : CompareSettingsItemViewModel, IHandle<CompareSettingsUpdateSectionVisibilityMessage>
    {
        public delegate void IsCheckedChangedEventHandler(object sender, CheckedChangedEventArgs args);

        private readonly IEventAggregator eventAggregator;
        private BindableCollection<CompareSettingsPropertyItemViewModel> compareSettingsPropertyItems;
        /// <summary>
        /// Cached tri-state; refreshed only by CalculateIsChecked from the constructor,
        /// HandleCheckChanged and Handle.
        /// </summary>
        private bool? isChecked;
        private CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler isCheckedChanged;

        /// <summary>
        /// Combines or removes the handler without a lock: the loop reads the field, builds the new
        /// delegate and swaps it in with CompareExchange, retrying when another thread changed the
        /// field in between so that no subscription is lost.
        /// </summary>
        public event CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler IsCheckedChanged
        {
            add
            {
                CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler currentValue;
                CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler originalValue = isCheckedChanged;
                do
                {
                    currentValue = originalValue;
                    var newValue = (CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler) Delegate.Combine(currentValue, value);
                    originalValue = System.Threading.Interlocked.CompareExchange(ref isCheckedChanged, newValue, currentValue);
                } while (!ReferenceEquals(originalValue, currentValue));
            }
            remove
            {
                CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler currentValue;
                CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler originalValue = isCheckedChanged;
                do
                {
                    currentValue = originalValue;
                    var newValue = (CompareSettingsPropertyItemViewModel.IsCheckedChangedEventHandler) Delegate.Remove(currentValue, value);
                    originalValue = System.Threading.Interlocked.CompareExchange(ref isCheckedChanged, newValue, currentValue);
                } while (!ReferenceEquals(originalValue, currentValue));
            }
        }

        public BindableCollection<CompareSettingsPropertyItemViewModel> CompareSettingsPropertyItems
        {
            get { return compareSettingsPropertyItems; }
            private set { compareSettingsPropertyItems = value; }
        }

        /// <summary>
        /// Shows the failed count formatted for the current culture, or null when nothing failed so
        /// no error text appears.
        /// </summary>
        public override string Error
        {
            get { return FailedCount > 0 ? FailedCount.ToString(CultureInfo.CurrentCulture) : null; }
        }

        public override TextAlignment ErrorTextAlignment
        {
            get { return TextAlignment.Center; }
        }

        /// <summary>
        /// Collapsed when no item is visible, which also covers an empty section; otherwise the
        /// base visibility applies.
        /// </summary>
        public override Visibility Visibility
        {
            get
            {
                if (!CompareSettingsPropertyItems.Any(model => model.Visibility == Visibility.Visible))
                {
                    return Visibility.Collapsed;
                }

                return base.Visibility;
            }
        }

        public int TotalCount
        {
            get { return CompareSettingsPropertyItems.Count; }
        }

        public int EqualCount
        {
            get { return CompareSettingsPropertyItems.Count(model => model.Equal); }
        }

        /// <summary>
        /// Derived as the complement of EqualCount; FailedCount is counted separately from Success,
        /// so a failed item also falls into one of these two counts.
        /// </summary>
        public int DifferentCount
        {
            get { return CompareSettingsPropertyItems.Count(model => !model.Equal); }
        }

        public int FailedCount
        {
            get { return CompareSettingsPropertyItems.Count(model => !model.Success); }
        }

        /// <summary>
        /// Also true for a section with no items.
        /// </summary>
        public bool Equal
        {
            get { return DifferentCount == 0; }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            // The field is not assigned here; each item receives the value, and the cached state
            // is recomputed when the items' check events reach HandleCheckChanged.
            set
            {
                foreach (var item in CompareSettingsPropertyItems)
                {
                    item.IsChecked = value.Value;
                }

                NotifyOfPropertyChange(() => IsChecked);
            }
        }

        /// <summary>
        /// Sent after a filter change: the item set that counts as visible may differ, so the check
        /// state is recomputed before Visibility and IsChecked are re-raised.
        /// </summary>
        public void Handle(CompareSettingsUpdateSectionVisibilityMessage message)
        {
            NotifyOfPropertyChange(() => Value);
            NotifyOfPropertyChange(() => OldValue);

            isChecked = CalculateIsChecked();
            NotifyOfPropertyChange(() => Visibility);
            NotifyOfPropertyChange(() => IsChecked);
        }

        /// <summary>
        /// Called by the dialog on close; stops message delivery to this section and releases every
        /// item.
        /// </summary>
        public void Dispose()
        {
            eventAggregator.Unsubscribe(this);
            foreach (var item in CompareSettingsPropertyItems)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Considers only visible items: none gives false, full agreement gives that value, any mix
        /// gives null, e.g. visible true and false give null while hidden items are ignored.
        /// </summary>
        bool? CalculateIsChecked()
        {
            var visibleItems = CompareSettingsPropertyItems.Where(item => item.Visibility == Visibility.Visible).ToList();
            if (visibleItems.Count == 0)
            {
                return false;
            }

            var isChecked = visibleItems[0].IsChecked;
            if (visibleItems.Count > 1)
            {
                for (var i = 1; i < visibleItems.Count; i++)
                {
                    if (isChecked != visibleItems[i].IsChecked)
                    {
                        return null;
                    }
                }
            }

            return isChecked;
        }

        /// <summary>
        /// Subscribes first, then creates each item through the item factory and hooks its check
        /// event so the section hears every item toggle.
        /// </summary>
        public CompareSettingsSectionItemViewModel(IEventAggregator events, string propertyDisplayNameResourceKeyPrefix, string name, System.Collections.Generic.List<SettingsExtensions.CompareSettingsPropertyInfo> compareSettingsPropertyInfoCollection)
            : base(name)
        {
            eventAggregator = events;
            eventAggregator.Subscribe(this);

            var itemsOrSections = new System.Collections.Generic.List<CompareSettingsPropertyItemViewModel>();
            foreach (var propertyInfo in compareSettingsPropertyInfoCollection)
            {
                var itemOrSection = CompareSettingsPropertyItemViewModel.CreateCompareSettingsPropertyItemViewModel(events,
                    propertyDisplayNameResourceKeyPrefix, propertyInfo);
                itemOrSection.IsCheckedChanged += HandleCheckChanged;
                itemsOrSections.Add(itemOrSection);
            }

            // Same ordinal name order as the dialog uses for sections.
            itemsOrSections.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            CompareSettingsPropertyItems = new BindableCollection<CompareSettingsPropertyItemViewModel>(itemsOrSections);

            isChecked = CalculateIsChecked();

            // Runs after the items are assigned because both counts read them; sections with
            // differences or failures open expanded.
            IsExpanded = DifferentCount > 0 || FailedCount > 0;
        }

        /// <summary>
        /// Recomputes the cached state, then forwards it with this section as sender before
        /// notifying the view.
        /// </summary>
        void HandleCheckChanged(object sender, CheckedChangedEventArgs b)
        {
            isChecked = CalculateIsChecked();
            // Copying the field first means the null check and the call use the same delegate even
            // if a handler is removed meanwhile.
            var handler = isCheckedChanged;
            if (handler != null)
            {
                handler(this, new CheckedChangedEventArgs(isChecked));
            }
            NotifyOfPropertyChange(() => IsChecked);
        }
    }
}
