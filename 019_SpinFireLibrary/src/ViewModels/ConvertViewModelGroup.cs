/*
 * Holds a named set of ConvertViewModel screens for batch conversion and shows the first member's
 * import options as the group's own, so the group has one import panel. Selecting a member passes
 * that choice to the BatchConvertGroupViewModel given to the constructor. Members are added and
 * removed through an observable collection, so bound views see each change.
 */
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ZetaLongPaths;
using SpinFire.Graphics.Models.Export;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.Library.ViewModels
{
    public class ConvertViewModelGroup : ValidatingScreen<ConvertViewModelGroup>
    {
        private readonly BatchConvertGroupViewModel _batchConvertGroupViewModel;
        private ConvertViewModel _selectedConvertViewModel;
        private string _name;

        private readonly ObservableCollection<ConvertViewModel> _convertModels;

        #region Properties
        public string Name
        {
            get { return this._name; }
            set
            {
                this._name = value;
            }
        }

        public string ImportPanelTitle => this.Name;
        /// <summary>
        /// The group name is followed by the localized ImportOptions resource text; for example,
        /// group G gives "G " plus that text.
        /// </summary>
        public string ImportOptionsTitle => string.Format("{0} {1}", this.Name, Application.Current.TryFindResource("ImportOptions"));
        /// <summary>
        /// Both properties read only the first member, so every member is shown with that member's
        /// import options; an empty group has none, and ImportOptions is null.
        /// </summary>
        public bool HasImportOptions => this.ConvertViewModels.FirstOrDefault() != null && this.ConvertViewModels.FirstOrDefault()?.ImportOptions.Count > 0;
        public List<OptionViewModel> ImportOptions => this.ConvertViewModels.FirstOrDefault()?.ImportOptions;

        public ObservableCollection<ConvertViewModel> ConvertViewModels => this._convertModels;
        public ConvertViewModel SelectedConvertViewModel
        {
            get { return this._selectedConvertViewModel; }
            set
            {
                // A null selection is stored and announced but is not passed to the parent view
                // model.
                this._selectedConvertViewModel = value;
                if (this._selectedConvertViewModel != null)
                    this._batchConvertGroupViewModel.ChangeSelectedConvertViewModel(this, this._selectedConvertViewModel);

                this.NotifyOfPropertyChange(() => this.SelectedConvertViewModel);
            }
        }
        #endregion

        #region Methods
        public void Add(ConvertViewModel convertViewModel)
        {
            this.ConvertViewModels.Add(convertViewModel);
        }

        public void RemoveImportModel(ConvertViewModel convertViewModel)
        {
            this.ConvertViewModels.Remove(convertViewModel);
        }
        #endregion

        #region CTOR
        public ConvertViewModelGroup(BatchConvertGroupViewModel batchConvertViewModel, string groupName)
        {
            this._batchConvertGroupViewModel = batchConvertViewModel;
            this.Name = groupName;

            this._convertModels = new ObservableCollection<ConvertViewModel>();
        }
        #endregion
    }
}
