/*
 * Backs one setting row in a settings comparison list by wrapping a CompareSettingsPropertyInfo
 * and exposing its values, error and selection state. Instances come from the static factory,
 * which resolves a display name from application resources before calling the private constructor.
 * The constructor subscribes the row to the event aggregator, so Dispose must be called to
 * unsubscribe it. Visibility depends on the dialog's static result filter and is raised again
 * whenever a visibility update message arrives.
 */
using System;
using System.ComponentModel.Composition;
using Caliburn.Micro;
using SpinFire.Common.EventArguments;
using SpinFire.Common.Messages;
using static SpinFire.Common.Utilities.SettingsExtensions;
using System.Windows;

namespace SpinFire.Common.ViewModels
{
    [Export(typeof(CompareSettingsSectionItemViewModel))]
    public class CompareSettingsPropertyItemViewModel : CompareSettingsItemViewModel, IHandle<CompareSettingsUpdatePropertyVisibilityMessage>
    {
        public const string PropertyDisplayNameResourceKeyPostfix = "DisplayName";

        public delegate void IsCheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);

        public event IsCheckedChangedEventHandler IsCheckedChanged;

        private readonly IEventAggregator _events;
        private readonly CompareSettingsPropertyInfo _propertyInfo;

        public string PropertyName => _propertyInfo.Name;

        /// <summary>
        /// If the value's string form matches an application resource key, the resource is shown
        /// instead of the raw value; without a running Application, the raw value is returned.
        /// </summary>
        public override object Value => Application.Current?.TryFindResource(_propertyInfo.Value.ToString()) ?? _propertyInfo.Value;

        public override object OldValue => Application.Current?.TryFindResource(_propertyInfo.OldValue.ToString()) ??  _propertyInfo.OldValue;

        public override string Error => _propertyInfo.Error;

        public override Visibility Visibility
        {
            get
            {
                // With the All filter the base visibility applies; with Differences only rows that
                // are both Equal and Success are collapsed; any other filter collapses every row.
                if (CompareSettingsDialogViewModel.ResultFilter != CompareSettingsDialogViewModel.CompareSettingsResultFilter.All)
                {
                    if (CompareSettingsDialogViewModel.ResultFilter != CompareSettingsDialogViewModel.CompareSettingsResultFilter.Differences
                        || Equal && Success)
                    {
                        return Visibility.Collapsed;
                    }
                }

                return base.Visibility;
            }
        }
        public override bool IsEnabled => _propertyInfo.IsEnabled;

        public bool Equal => _propertyInfo.Equal;

        public bool IsChecked
        {
            get => _propertyInfo.IsSelected;
            set
            {
                // Writes to disabled or collapsed rows are ignored, so hidden rows keep their
                // selection; subscribers get the event before the binding is refreshed.
                if (_propertyInfo.IsEnabled && Visibility == Visibility.Visible)
                {
                    _propertyInfo.IsSelected = value;
                    IsCheckedChanged(this, new CheckedChangedEventArgs(_propertyInfo.IsSelected));
                    NotifyOfPropertyChange(() => IsChecked);
                }
            }
        }

        public bool Success => _propertyInfo.Success;

        public bool IsLoadedFromDedicatedFile => _propertyInfo.IsLoadedFromDedicatedFile;

        internal static string GetSettingDisplayName(string propName, string dataMemberName, string displayNameResourceKeyPrefix)
        {
            // The key is the prefix plus the data member name (or the property name) plus
            // "DisplayName", e.g. prefix "P" and member "X" give "PXDisplayName". Without a
            // prefix, the key is just the name. If nothing is found, a resource keyed by the
            // property name is tried, and the result may be null.
            var displayNameKey = !string.IsNullOrEmpty(displayNameResourceKeyPrefix) ? PropertyDisplayNameResourceKeyPostfix : string.Empty;

            var value = Application.Current.TryFindResource(displayNameResourceKeyPrefix + (dataMemberName ?? propName) + displayNameKey) as string;

            if (string.IsNullOrEmpty(value))
                value = Application.Current.TryFindResource(propName) as string;

            return value;
        }

        public static CompareSettingsPropertyItemViewModel CreateCompareSettingsPropertyItemViewModel(IEventAggregator events, string propertyDisplayNameResourceKeyPrefix, CompareSettingsPropertyInfo compareSettingsPropertyInfo)
        {
            // DisplayName is passed as the data member name, and the raw Name is used when no
            // resource matches.
            var displayName = GetSettingDisplayName(compareSettingsPropertyInfo.Name,
                                                                        compareSettingsPropertyInfo.DisplayName,
                                                                        propertyDisplayNameResourceKeyPrefix);
            return new CompareSettingsPropertyItemViewModel(events,
                displayName ?? compareSettingsPropertyInfo.Name,
                compareSettingsPropertyInfo);
        }

        /// <summary>
        /// Unlike the IsChecked setter, this skips the enabled and visibility checks and raises no
        /// IsCheckedChanged event.
        /// </summary>
        public void SetIsChecked(bool value)
        {
            _propertyInfo.IsSelected = value;
            NotifyOfPropertyChange(() => IsChecked);
        }

        public void Handle(CompareSettingsUpdatePropertyVisibilityMessage message)
        {
            // Bindings re-read Visibility, which picks up the current static result filter.
            NotifyOfPropertyChange(() => Visibility);
        }

        private CompareSettingsPropertyItemViewModel(IEventAggregator events, string displayName, CompareSettingsPropertyInfo compareSettingsPropertyInfo)
            : base(displayName)
        {
            _events = events;
            _events.Subscribe(this);
            _propertyInfo = compareSettingsPropertyInfo;
        }

        /// <summary>
        /// Undoes the subscription made in the constructor.
        /// </summary>
        public void Dispose()
        {
            _events.Unsubscribe(this);
        }
    }
}
