using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using SpinFire.Common.Utilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// The stamps dialog (StampsDialogView): edits a copy of the stamps list, imports and exports
    /// stamps files and restores the defaults. Ok and Apply save the list as the user's stamps;
    /// closing without Ok leaves IsCancel set.
    /// </summary>
    public class StampsDialogViewModel : Screen
    {
        private const string FileFilter = "XML (*.xml)|*.xml|Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls|CSV (*.csv)|*.csv";
        private BindableCollection<StampViewModel> _stampViewModels;

        public StampsDialogViewModel(IWindowManager windowManager, IEnumerable<StampViewModel> stamps)
        {
            this.SetDisplayName("Stamps");
            _stampViewModels = new BindableCollection<StampViewModel>(stamps ?? Enumerable.Empty<StampViewModel>());
        }

        public BindableCollection<StampViewModel> StampViewModels
        {
            get => _stampViewModels;
            private set
            {
                _stampViewModels = value;
                NotifyOfPropertyChange(() => StampViewModels);
            }
        }

        public bool IsCancel { get; private set; } = true;

        public void Import()
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            if (StampUtilities.Load(dialog.FileName, out var stamps, out var errorData))
            {
                StampViewModels = new BindableCollection<StampViewModel>(stamps);
            }
            else if (!errorData.IsEmpty)
            {
                MessageBox.Show(errorData);
            }
        }

        public void Export()
        {
            var dialog = new SaveFileDialog { Filter = FileFilter };
            var fileName = dialog.ShowDialog() == true ? dialog.FileName : null;
            if (fileName != null && !StampUtilities.Save(StampViewModels, ref fileName, out var errorData))
            {
                MessageBox.Show(errorData);
            }
        }

        public void ResetDefaults()
        {
            StampViewModels = new BindableCollection<StampViewModel>(StampUtilities.GetDefaultStamps());
        }

        public void Apply()
        {
            if (!StampUtilities.Save(StampViewModels, out var errorData))
            {
                MessageBox.Show(errorData);
            }
        }

        public void Ok()
        {
            Apply();
            IsCancel = false;
            TryClose(true);
        }

        public void CloseWindow()
        {
            IsCancel = true;
            TryClose(false);
        }
    }
}
