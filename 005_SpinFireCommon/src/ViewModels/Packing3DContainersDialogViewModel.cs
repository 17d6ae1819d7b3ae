using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// The packing containers dialog (Packing3DContainersDialogView): edits a copy of the
    /// containers list, imports and exports containers files and restores the defaults. Ok and
    /// Apply save the list as the user's containers; closing without them leaves it unsaved.
    /// </summary>
    public class Packing3DContainersDialogViewModel : Screen
    {
        private const string FileFilter = "XML (*.xml)|*.xml|Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls|Text (*.txt)|*.txt";
        private BindableCollection<Packing3DContainerViewModel> _packing3DContainerViewModels;

        public Packing3DContainersDialogViewModel(IEnumerable<Packing3DContainerViewModel> containers)
        {
            DisplayName = Application.Current?.TryFindResource("Packing3DContainers")?.ToString();
            _packing3DContainerViewModels = new BindableCollection<Packing3DContainerViewModel>(containers ?? Enumerable.Empty<Packing3DContainerViewModel>());
        }

        public BindableCollection<Packing3DContainerViewModel> Packing3DContainerViewModels
        {
            get => _packing3DContainerViewModels;
            private set
            {
                _packing3DContainerViewModels = value;
                NotifyOfPropertyChange(() => Packing3DContainerViewModels);
            }
        }

        /// <summary>
        /// True once the dialog was closed without Ok.
        /// </summary>
        public bool IsCancel { get; private set; } = true;

        internal void NotifyContainersChanged()
        {
            NotifyOfPropertyChange(() => Packing3DContainerViewModels);
        }

        public void Import()
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var fileName = dialog.FileName;
            if (Packing3DContainerUtilities.Load(ref fileName, out var containers, out var errorData, this))
            {
                Packing3DContainerViewModels = new BindableCollection<Packing3DContainerViewModel>(containers);
            }
            else
            {
                ShowError(errorData.Message);
            }
        }

        public void Export()
        {
            var dialog = new SaveFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() == true && !Packing3DContainerUtilities.Save(dialog.FileName, Packing3DContainerViewModels, out var errorData))
            {
                ShowError(errorData.Message);
            }
        }

        public void ResetDefaults()
        {
            Packing3DContainerViewModels = Packing3DContainerUtilities.GetDefaultPacking3DContainers(this);
        }

        public void Apply()
        {
            string fileName = null;
            if (!Packing3DContainerUtilities.Save(ref fileName, Packing3DContainerViewModels, out var errorData))
            {
                ShowError(errorData.Message);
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

        private static void ShowError(string message)
        {
            MessageBox.Show(message ?? string.Empty, Application.Current?.TryFindResource("Error")?.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
