/*
 * Backs a dialog that lists settings sections with their comparison results and lets the user pick
 * entries to export, import or reset. Each constructor turns the given property infos into section
 * view models, and each section holds property items whose counts and check states this class sums
 * or aggregates. The result filter is static, so one value is shared by every instance. Changing
 * the filter broadcasts two messages through the event aggregator so that items and sections
 * refresh their visibility. Closing the dialog disposes every section.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using static SpinFire.Common.Utilities.SettingsExtensions;

namespace SpinFire.Common.ViewModels
{
    [Export(typeof (CompareSettingsDialogViewModel))]
    public class CompareSettingsDialogViewModel : ValidatingScreen<CompareSettingsDialogViewModel>
    {
        /// <summary>
        /// Every section this dialog creates receives the same aggregator; here it is used only to
        /// publish the visibility messages when the filter changes.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        private BindableCollection<CompareSettingsSectionItemViewModel> compareSettingsSections;
        /// <summary>
        /// Only the first constructor assigns this; the other two leave it false.
        /// </summary>
        private bool showCheckBoxes;
        public enum CompareSettingsResultFilter
        {
            Differences,
            All
        };
        /// <summary>
        /// Selects both the display name and the apply-button caption; both switches treat any
        /// value other than Export or Import as Reset.
        /// </summary>
        public enum CompareSettingsMode
        {
            Export,
            Import,
            Reset
        }
        private CompareSettingsMode compareSettingsMode;
        /// <summary>
        /// Static, so the filter chosen in one dialog is seen by all instances, but every
        /// constructor resets it to Differences.
        /// </summary>
        public static CompareSettingsResultFilter ResultFilter { get; private set; }

        public bool NoValidationErrors
        {
            get { return !HasErrorsByGroup(); }
        }

        public bool IsExportOrImportSettingsDialog
        {
            get
            {
                return this.IsExportSettingsDialog ||
                       this.IsImportSettingsDialog;
            }
        }

        public bool IsExportSettingsDialog
        {
            get
            {
                return this.Mode == CompareSettingsMode.Export;
            }
        }

        public bool IsImportSettingsDialog
        {
            get
            {
                return this.Mode == CompareSettingsMode.Import;
            }
        }

        /// <summary>
        /// Looks up the caption resource named after the mode, with the Reset key used as the
        /// fallback case.
        /// </summary>
        public string ApplyName
        {
            get
            {
                switch (Mode)
                {
                    case CompareSettingsMode.Export:
                        return Application.Current.TryFindResource("Export").ToString();
                    case CompareSettingsMode.Import:
                        return Application.Current.TryFindResource("Import").ToString();
                    default:
                        return Application.Current.TryFindResource("Reset").ToString();
                }
            }
        }

        public bool ShowCheckBoxes
        {
            get { return showCheckBoxes; }
            private set { showCheckBoxes = value; }
        }

        public BindableCollection<CompareSettingsSectionItemViewModel> CompareSettingsSections
        {
            get { return compareSettingsSections; }
            private set { compareSettingsSections = value; }
        }

        /// <summary>
        /// Builds "label total label equal label" from three resources and two sums, e.g. sections
        /// holding 5 and 3 items with 6 equal give "&lt;CompareSettingsResult&gt; 8
        /// &lt;CompareSettingsTotal&gt; 6 &lt;CompareSettingsEqual&gt;".
        /// </summary>
        public string Result
        {
            get
            {
                return string.Format("{0} {1} {2} {3} {4}", Application.Current.TryFindResource("CompareSettingsResult"), CompareSettingsSections.Sum(model => model.TotalCount),
                    Application.Current.TryFindResource("CompareSettingsTotal"), CompareSettingsSections.Sum(model => model.EqualCount),
                    Application.Current.TryFindResource("CompareSettingsEqual"));
            }
        }

        public int DifferentCount
        {
            get { return CompareSettingsSections.Sum(model => model.DifferentCount); }
        }

        public int FailedCount
        {
            get { return CompareSettingsSections.Sum(model => model.FailedCount); }
        }

        /// <summary>
        /// A section counts as selected when its tri-state check is true (null reads as false) or
        /// any child item is checked; in Reset mode there must also be at least one difference,
        /// while Export and Import only need a selection.
        /// </summary>
        public bool HasPendingChanges
        {
            get
            {
                var selectedSections = CompareSettingsSections.Any(a => a.IsChecked.GetValueOrDefault() || a.Children.Cast<CompareSettingsPropertyItemViewModel>().Any(item => item.IsChecked));
                if (!IsExportOrImportSettingsDialog)
                {
                    return DifferentCount > 0 &&
                           selectedSections;
                }

                return selectedSections;
            }
        }

        public bool HasFailed
        {
            get { return FailedCount > 0; }
        }

        public CompareSettingsResultFilter Filter
        {
            get { return ResultFilter; }
            // Only a real change does anything: the property-visibility message is published
            // before the section-visibility message because sections derive their Visibility and
            // check state from their items' Visibility, and SelectAll is re-raised because section
            // checks may change with it.
            set
            {
                if (value != ResultFilter)
                {
                    ResultFilter = value;
                    NotifyOfPropertyChange(() => Filter);

                    eventAggregator.PublishOnUIThread(new CompareSettingsUpdatePropertyVisibilityMessage());
                    eventAggregator.PublishOnUIThread(new CompareSettingsUpdateSectionVisibilityMessage());
                    NotifyOfPropertyChange(() => SelectAll);
                }
            }
        }

        /// <summary>
        /// Tri-state over sections: returns the common IsChecked when all sections agree, null when
        /// any differ, and null when there are no sections, e.g. true, true, false gives null.
        /// </summary>
        public bool? SelectAll
        {
            get
            {
                var isChecked = CompareSettingsSections.Count > 0 ? CompareSettingsSections[0].IsChecked : default(bool?);
                if (CompareSettingsSections.Count > 1)
                {
                    for (var i = 1; i < CompareSettingsSections.Count; i++)
                    {
                        if (isChecked != CompareSettingsSections[i].IsChecked)
                        {
                            return null;
                        }
                    }
                }

                return isChecked;
            }
            // Pushes the value down to each section, which in turn pushes it to its items.
            set
            {
                foreach (var section in CompareSettingsSections)
                {
                    section.IsChecked = value;
                }
            }
        }

        public CompareSettingsMode Mode
        {
            get { return compareSettingsMode; }
            // Updates the display name through a key chosen per mode, so assigning Mode also
            // retitles the dialog.
            set
            {
                compareSettingsMode = value;
                switch (compareSettingsMode)
                {
                    case CompareSettingsMode.Export:
                        this.SetDisplayName("ExportSettings");
                        break;
                    case CompareSettingsMode.Import:
                        this.SetDisplayName("ImportSettings");
                        break;
                    default:
                        this.SetDisplayName("ResetSettings");
                        break;
                }
            }
        }

        public void Ok()
        {
            TryClose(true);
        }

        /// <summary>
        /// Sections are disposed only on a real close, which unsubscribes them and their items from
        /// the aggregator; a plain deactivation keeps them alive.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            if (close)
            {
                foreach (var section in CompareSettingsSections)
                {
                    section.Dispose();
                }
            }

            base.OnDeactivate(close);
        }

        /// <summary>
        /// Builds one section per settings object, naming it from the settings' display-name
        /// helpers, and subscribes to each section's check event so SelectAll and HasPendingChanges
        /// stay current.
        /// </summary>
        public CompareSettingsDialogViewModel(IEventAggregator events, Dictionary<ApplicationSettingsBase, List<CompareSettingsPropertyInfo>> compareSettingsInfoByApplicationSetting, bool showCheckBoxes = false, CompareSettingsMode mode = CompareSettingsMode.Reset)
        {
            eventAggregator = events;
            Mode = mode;
            ShowCheckBoxes = showCheckBoxes;
            // Set after Mode so every new dialog starts filtered to Differences regardless of
            // earlier dialogs.
            ResultFilter = CompareSettingsResultFilter.Differences;

            var sections = new List<CompareSettingsSectionItemViewModel>();
            foreach (var kvp in compareSettingsInfoByApplicationSetting)
            {
                var section = new CompareSettingsSectionItemViewModel(events, SettingsExtensions.GetSettingsSectionDisplayNamePrefix(kvp.Key), SettingsExtensions.TryGetSettingsSectionDisplayName(kvp.Key), kvp.Value);
                section.IsCheckedChanged += HandleCheckChanged;
                sections.Add(section);
            }

            // Ordinal comparison is case-sensitive and culture-independent, so "B" sorts before
            // "a".
            sections.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            CompareSettingsSections = new BindableCollection<CompareSettingsSectionItemViewModel>(sections);
        }

        /// <summary>
        /// Builds sections from names mapped to property infos, sharing one resource key prefix;
        /// these sections are sorted but not hooked to HandleCheckChanged.
        /// </summary>
        public CompareSettingsDialogViewModel(IEventAggregator events, string propertyDisplayNameResourceKeyPrefix, Dictionary<string, List<CompareSettingsPropertyInfo>> compareSettingsSectionsByName, CompareSettingsMode mode = CompareSettingsMode.Reset)
        {
            eventAggregator = events;
            Mode = mode;
            ResultFilter = CompareSettingsResultFilter.Differences;

            var sections = new List<CompareSettingsSectionItemViewModel>();
            foreach (var kvp in compareSettingsSectionsByName)
            {
                sections.Add(new CompareSettingsSectionItemViewModel(events, propertyDisplayNameResourceKeyPrefix, kvp.Key, kvp.Value));
            }

            sections.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            CompareSettingsSections = new BindableCollection<CompareSettingsSectionItemViewModel>(sections);
        }

        /// <summary>
        /// Wraps a single named section, so no sorting is needed.
        /// </summary>
        public CompareSettingsDialogViewModel(IEventAggregator events, string propertyDisplayNameResourceKeyPrefix, string compareSettingsSectionName, List<CompareSettingsPropertyInfo> compareSettingsPropertyInfoCollection, CompareSettingsMode mode = CompareSettingsMode.Reset)
        {
            eventAggregator = events;
            Mode = mode;
            ResultFilter = CompareSettingsResultFilter.Differences;

            var sections = new BindableCollection<CompareSettingsSectionItemViewModel>();
            sections.Add(new CompareSettingsSectionItemViewModel(events, propertyDisplayNameResourceKeyPrefix, compareSettingsSectionName, compareSettingsPropertyInfoCollection));
            CompareSettingsSections = sections;
        }

        /// <summary>
        /// Raised by a section after it recomputes its check state; re-notifies the two properties
        /// derived from section checks.
        /// </summary>
        private void HandleCheckChanged(object s, CheckedChangedEventArgs b)
        {
            NotifyOfPropertyChange(() => SelectAll);
            NotifyOfPropertyChange(() => HasPendingChanges);
        }
    }
}
