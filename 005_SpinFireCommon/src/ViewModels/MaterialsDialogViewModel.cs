using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Microsoft.Win32;
using SpinFire.Common.Utilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    /// <summary>
    /// The materials dialog (MaterialsDialogView): edits a copy of the materials list, removes
    /// materials, imports and exports materials files and restores the defaults. Ok and Apply
    /// save the list as the user's materials; closing without Ok leaves IsCancel set.
    /// </summary>
    public class MaterialsDialogViewModel : Screen
    {
        private const string FileFilter = "XML (*.xml)|*.xml";
        private BindableCollection<MaterialViewModel> _materialViewModels;
        private MaterialViewModel _selectedMaterial;

        public MaterialsDialogViewModel(IEnumerable<MaterialViewModel> materials)
        {
            this.SetDisplayName("Materials");
            _materialViewModels = new BindableCollection<MaterialViewModel>(materials ?? Enumerable.Empty<MaterialViewModel>());
        }

        public BindableCollection<MaterialViewModel> MaterialViewModels
        {
            get => _materialViewModels;
            private set
            {
                _materialViewModels = value;
                NotifyOfPropertyChange(() => MaterialViewModels);
            }
        }

        public MaterialViewModel SelectedMaterial
        {
            get => _selectedMaterial;
            set
            {
                _selectedMaterial = value;
                NotifyOfPropertyChange(() => SelectedMaterial);
                NotifyOfPropertyChange(() => CanRemoveMaterial);
            }
        }

        public bool IsCancel { get; private set; } = true;

        /// <summary>
        /// The default material stays in every list.
        /// </summary>
        public bool CanRemoveMaterial => SelectedMaterial != null && SelectedMaterial.Key != MaterialUtilities.DefaultMaterialKey;

        public void RemoveMaterial()
        {
            if (CanRemoveMaterial)
            {
                MaterialViewModels.Remove(SelectedMaterial);
                SelectedMaterial = null;
            }
        }

        public void Import()
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var fileName = dialog.FileName;
            if (MaterialUtilities.Load(ref fileName, out var materials, out var errorData))
            {
                MaterialViewModels = new BindableCollection<MaterialViewModel>(materials);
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
            if (fileName != null && !MaterialUtilities.Save(MaterialViewModels, ref fileName, out var errorData))
            {
                MessageBox.Show(errorData);
            }
        }

        public void ResetDefaults()
        {
            MaterialViewModels = new BindableCollection<MaterialViewModel>(MaterialUtilities.GetDefaultMaterials());
        }

        public void Apply()
        {
            string fileName = null;
            if (!MaterialUtilities.Save(MaterialViewModels, ref fileName, out var errorData))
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
