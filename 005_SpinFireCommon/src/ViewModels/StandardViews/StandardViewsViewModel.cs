using System.Linq;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels.StandardViews.Layouts;
using SpinFire.IO.Models.StandardViews;
using SpinFire.IO.Utilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using CameraDirection = SpinFire.IO.Utilities.StandardViewsUtilities.CameraDirection;

namespace SpinFire.Common.ViewModels.StandardViews
{
    /// <summary>
    /// The standard views dialog (StandardViewsView): edits a copy of the standard views, adds
    /// and removes custom views, imports, exports and restores the defaults and opens the layouts
    /// dialog. Ok keeps the edits (IsCancel false); closing otherwise cancels them. The names of
    /// the views that face the six orthogonal directions label the view cube of every item.
    /// </summary>
    public class StandardViewsViewModel : Screen
    {
        private const string FileFilter = "XML (*.xml)|*.xml";
        private readonly IWindowManager _windowManager;
        private BindableCollection<StandardViewItemViewModel> _standardViews;
        private StandardViewItemViewModel _selectedStandardView;

        public StandardViewsViewModel(IWindowManager windowManager, StandardViewsModel standardViewsModel)
        {
            _windowManager = windowManager;
            this.SetDisplayName("StandardViews");
            Load(standardViewsModel?.Clone() ?? StandardViewsUtilities.GetDefaultStandardViews());
        }

        public StandardViewsModel StandardViewsModel { get; private set; }

        public BindableCollection<StandardViewItemViewModel> StandardViews
        {
            get => _standardViews;
            private set
            {
                _standardViews = value;
                NotifyOfPropertyChange(() => StandardViews);
            }
        }

        public StandardViewItemViewModel SelectedStandardView
        {
            get => _selectedStandardView;
            set
            {
                _selectedStandardView = value;
                _selectedStandardView?.Select(StandardViews);
                NotifyOfPropertyChange(() => SelectedStandardView);
                NotifyOfPropertyChange(() => CanRemoveStandardView);
            }
        }

        /// <summary>
        /// The file last imported or exported; null while the views come from the caller.
        /// </summary>
        public string PathToStandardViewsFile { get; private set; }

        public bool IsCancel { get; private set; } = true;

        public string FrontName { get; set; }

        public string BackName { get; set; }

        public string TopName { get; set; }

        public string BottomName { get; set; }

        public string RightName { get; set; }

        public string LeftName { get; set; }

        public bool HasPendingChanges => StandardViews.Any(a => a.HasPendingChanges);

        public bool HasValidationError => StandardViews.Any(a => a.HasValidationError);

        public bool CanOk => !HasValidationError;

        public bool CanApply => !HasValidationError && HasPendingChanges;

        public bool CanRemoveStandardView => SelectedStandardView != null && !SelectedStandardView.IsReadOnly && !SelectedStandardView.IsUsedByLayout;

        private void Load(StandardViewsModel standardViewsModel)
        {
            StandardViewsModel = standardViewsModel;
            string NameOf(CameraDirection direction) => standardViewsModel.StandardViewItemModels.FirstOrDefault(a => a.CameraDirection == direction)?.Name;
            FrontName = NameOf(CameraDirection.Front);
            BackName = NameOf(CameraDirection.Back);
            TopName = NameOf(CameraDirection.Top);
            BottomName = NameOf(CameraDirection.Bottom);
            RightName = NameOf(CameraDirection.Right);
            LeftName = NameOf(CameraDirection.Left);
            StandardViews = new BindableCollection<StandardViewItemViewModel>(standardViewsModel.StandardViewItemModels.Select(a => new StandardViewItemViewModel(a, this)));
            SelectedStandardView = StandardViews.FirstOrDefault();
        }

        public void OnStandardViewModelValidationChanged(StandardViewItemViewModel standardViewItemViewModel)
        {
            NotifyOfPropertyChange(() => HasValidationError);
            NotifyOfPropertyChange(() => CanOk);
            NotifyOfPropertyChange(() => CanApply);
        }

        public void OnStandardViewModelChanged(StandardViewItemViewModel standardViewItemViewModel)
        {
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => CanApply);
        }

        public void AddStandardView()
        {
            var baseName = Application.Current?.TryFindResource("View")?.ToString() ?? "View";
            var number = 1;
            while (StandardViewsModel.TryGetViewByName(baseName + " " + number) != null)
            {
                number++;
            }

            var model = new StandardViewItemModel { Name = baseName + " " + number, CameraDirection = CameraDirection.Custom, CameraModel = new CameraModel() };
            StandardViewsModel.StandardViewItemModels.Add(model);
            var viewModel = new StandardViewItemViewModel(model, this);
            StandardViews.Add(viewModel);
            SelectedStandardView = viewModel;
        }

        public void RemoveStandardView()
        {
            if (!CanRemoveStandardView)
            {
                return;
            }

            StandardViewsModel.StandardViewItemModels.Remove(SelectedStandardView.StandardViewItemModel);
            StandardViews.Remove(SelectedStandardView);
            SelectedStandardView = StandardViews.FirstOrDefault();
        }

        public void Import()
        {
            var dialog = new OpenFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var fileName = dialog.FileName;
            if (StandardViewsUtilities.Load(ref fileName, out var standardViewsModel, out var errorData))
            {
                PathToStandardViewsFile = fileName;
                Load(standardViewsModel);
            }
            else
            {
                MessageBox.Show(errorData);
            }
        }

        public void Export()
        {
            var dialog = new SaveFileDialog { Filter = FileFilter };
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            Apply();
            var fileName = dialog.FileName;
            if (StandardViewsUtilities.Save(StandardViewsModel, "Version", ApplicationProperties.StringVersion, ref fileName, out var errorData))
            {
                PathToStandardViewsFile = fileName;
            }
            else
            {
                MessageBox.Show(errorData);
            }
        }

        public void ResetDefaults()
        {
            Load(StandardViewsUtilities.GetDefaultStandardViews());
        }

        /// <summary>
        /// Commits every view's edits to the views model.
        /// </summary>
        public void Apply()
        {
            StandardViews.Apply(a => a.SaveChanges());
            StandardViewsModel.UpdateIsUsedByLayout();
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => CanApply);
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

        public void Layouts()
        {
            _windowManager.ShowDialog(new LayoutsViewModel(this));
        }
    }
}
