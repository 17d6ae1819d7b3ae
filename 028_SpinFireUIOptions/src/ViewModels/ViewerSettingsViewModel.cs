/*
 * Generic base for viewer settings tabs. It holds a typed viewer model and an export options
 * model, and the protected setters notify bindings when derived classes assign them. Changing the
 * search text immediately filters the option list. Mouse-wheel motion over the panel is turned
 * into horizontal scrolling, and UpdateUI pushes changes through an ApplicationSettingsWrapper and
 * then re-reads the options.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Models.Options.Export;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options.Models;
using Xceed.Wpf.Toolkit;

namespace SpinFire.UI.Options.ViewModels
{
    public abstract class ViewerSettingsViewModel<T> : TabSettingsViewModel where T : TabSettingsModel
    {
        private T _viewerSettings;
        private PellenixOptionsModel _pellenixExportSettings;
        private string _searchText;

        public T ViewerSettingsModel
        {
            get { return _viewerSettings; }
            protected set
            {
                _viewerSettings = value;
                NotifyOfPropertyChange(() => ViewerSettingsModel);
            }
        }

        public PellenixOptionsModel PellenixExportSettingsModel
        {
            get { return _pellenixExportSettings; }
            protected set
            {
                _pellenixExportSettings = value;
                NotifyOfPropertyChange(() => PellenixExportSettingsModel);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value; 
                NotifyOfPropertyChange(() => SearchText);
                // Filtering runs on every change of the text, with no separate trigger.
                ShowSearchResult();
            }
        }

        /// <summary>
        /// Checks only the viewer model; the 3D subclass overrides this to include the export
        /// model.
        /// </summary>
        public override bool SettingsDifferFromDefaults => ViewerSettingsModel.CheckSettingsDifferFromDefaults();

        public void ShowSearchResult()
        {
            // _searchText must not be null here, or Trim throws. Text that is only whitespace
            // counts as empty and shows every option again.
            if (!string.IsNullOrEmpty(_searchText.Trim()))
            {
                foreach (var optionViewModel in OptionViewModels)
                {
                    // Group headers are hidden while a filter is active.
                    optionViewModel.HideGroupHeader = true;
                    // The match is a case-insensitive substring test on trimmed text.
                    // Font-and-color options match on their group display name, and all other
                    // options match on their own display name; for example, "shad" shows an option
                    // named "Shadow Color".
                    optionViewModel.IsVisible = optionViewModel is TextFontAndColorOptionViewModel ? optionViewModel.GroupDisplayName.ToLower().Contains(_searchText.Trim().ToLower()) : optionViewModel.DisplayName.ToLower().Contains(_searchText.Trim().ToLower());
                }
            }
            else
            {
                foreach (var optionViewModel in OptionViewModels)
                {
                    optionViewModel.HideGroupHeader = false;
                    optionViewModel.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// The wheel is left alone while a ComboBox or DropDownButton is open, so it scrolls that
        /// control's list instead.
        /// </summary>
        public void PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Source is ComboBox comboBox)
            {
                if (comboBox.IsDropDownOpen)
                {
                    return;
                }
            }

            if (e.Source is DropDownButton dropDownButton)
            {
                if (dropDownButton.IsOpen)
                {
                    return;
                }
            }

            // Finds the nearest ScrollViewer above the sender. Without one, the event is not
            // handled.
            var scrollViewer = Xceed.Wpf.Toolkit.Core.Utilities.VisualTreeHelperEx.FindAncestorByType<ScrollViewer>((DependencyObject)sender);

            if (scrollViewer == null)
            {
                return;
            }

            // A positive delta (wheel moved away from the user) scrolls one line left; zero or
            // negative scrolls one line right.
            if (e.Delta > 0)
            {
                scrollViewer.LineLeft();
            }
            else
            {
                scrollViewer.LineRight();
            }

            // Marking the event handled keeps the wheel from also scrolling vertically.
            e.Handled = true;
        }

        public void UpdateUI()
        {
            // Does nothing unless the model's settings are an ApplicationSettingsWrapper.
            // Otherwise the wrapper updates first, then the options are re-read.
            if (!(ViewerSettingsModel.Settings is ApplicationSettingsWrapper settings))
            {
                return;
            }

            settings.UpdateUI();
            RefreshSettings();
        }

        protected ViewerSettingsViewModel(IWindowManager windowManager, IEventAggregator events) : base(windowManager, events)
        {

        }
    }
}
