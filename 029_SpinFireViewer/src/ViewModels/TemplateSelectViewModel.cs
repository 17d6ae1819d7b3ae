/*
 * Backs a dialog that picks a print template, either the default one or a custom file path, along
 * with a page orientation. The constructor takes the starting values and snapshots orientation and
 * the default-template flag, and IsCancel compares the current values against that snapshot. Each
 * setter raises change notifications for the computed properties that depend on it, so bindings on
 * NoValidationErrors and IsCancel refresh. Path and default-flag changes also raise
 * TemplateOptionsChanged.
 */
using SpinFire.Common.Utilities;
using Xceed.Wpf.Toolkit.Core.Utilities;
using MahApps.Metro.Controls;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using ZetaLongPaths;
using SpinFire.Controls.FileFolderPicker;
using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels
{
    public class TemplateSelectViewModel : PropertyChangedBase
    {
        string _customPath;
        bool _isDefaultTemplate;
        PageOrientation _orientation;
        PageOrientation _initialOrientation;
        bool _initialIsDefaultTemplate;
        public event EventHandler TemplateOptionsChanged;

        public bool NoValidationErrors
        {
            get
            {
                string extension = ZlpPathHelper.GetExtension(TemplatePath);
                // Passes if the default template is chosen, or if the custom path names an
                // existing file whose extension matches ".ACTTP" ignoring case. For example, an
                // existing "a.acttp" passes, while a missing file or "a.txt" fails.
                return UseDefaultTemplate || (ZlpIOHelper.FileExists(TemplatePath) && !string.IsNullOrWhiteSpace(extension) && extension.Equals(".ACTTP", StringComparison.OrdinalIgnoreCase));
            }
        }

        public PageOrientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
                NotifyOfPropertyChange(() => Orientation);
                // IsCancel reads Orientation, so it must be re-notified here. Orientation changes
                // do not raise TemplateOptionsChanged.
                NotifyOfPropertyChange(() => IsCancel);
            }
        }

        public TemplateSelectViewModel(string templatePath, bool isDefaultTemplate, string printPageOrientation)
        {
            _isDefaultTemplate = isDefaultTemplate;
            _customPath = templatePath;
            // Parsing ignores case. If the text is null or unrecognised, _orientation is left at
            // the enum's default value.
            Enum.TryParse<PageOrientation>(printPageOrientation, true, out _orientation);
            // Must run after the fields are set so the snapshot holds the constructor's inputs.
            SaveInitialValues();
        }
        
        public string TemplatePath
        {
            get
            {
                return _customPath;
            }
            set
            {
                // Assigning the same path raises nothing. By contrast, UseDefaultTemplate notifies
                // and fires the event on every assignment.
                if (_customPath != value)
                {
                    _customPath = value;
                    NotifyOfPropertyChange(() => TemplatePath);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                    TemplateOptionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool UseDefaultTemplate
        {
            get
            {
                return _isDefaultTemplate;
            }
            set
            {
                _isDefaultTemplate = value;
                NotifyOfPropertyChange(() => UseDefaultTemplate);
                NotifyOfPropertyChange(() => NoValidationErrors);
                NotifyOfPropertyChange(() => IsCancel);
                TemplateOptionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsCancel
        {
            get
            {
                // True once the orientation or the default flag differs from the snapshot. Custom
                // path changes do not count.
                return _initialOrientation != Orientation || _initialIsDefaultTemplate != UseDefaultTemplate;
            }
        }

        private void SaveInitialValues()
        {
            _initialOrientation = Orientation;
            _initialIsDefaultTemplate = UseDefaultTemplate;
        }

        public void CustomTemplateBrowse()
        {
            string path = FileFolderPicker.OpenFile(null, null, FileFiltersUtilities.TemplateFilter);           
            // A null or empty result keeps the current path unchanged.
            if (!string.IsNullOrEmpty(path))
            {
                TemplatePath = path;
            }
        }

        public static void Cancel(Button sender)
        {
            // Walks up from the button to its hosting window. If none is found, nothing is closed.
            var view = VisualTreeHelperEx.FindAncestorByType<MetroWindow>(sender);
            if (view != null)
            {
                view.DialogResult = false;
                view.Close();
            }
        }
    }
}
