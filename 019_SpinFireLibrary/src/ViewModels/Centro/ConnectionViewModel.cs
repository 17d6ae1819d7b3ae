/*
 * Dialog view model for adding or updating a Centro connection. The parameterless constructor sets
 * up a new connection: Id -1, a default catalog path and a private event aggregator shared with
 * the Favorites and Projects tree view models. It then loads the remembered catalog view. The
 * update constructor chains to it, copies id, folder, path and key from the chosen item, and
 * switches to that item's view, which reloads the tree. NoValidationErrors combines group
 * validation with a selection in either tree, and it is re-raised after every reload and on each
 * SelectedCentroMessage.
 */
using System;
using System.Windows;
using System.Linq.Expressions;
using Caliburn.Micro;
using IO = System.IO;
using ZetaLongPaths;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.Utilities;
using SpinFire.Library.Models;
using SpinFire.Library.Messages;
using CatalogType = SpinFire.Centro.Models.Search.SearchType;

namespace SpinFire.Library.ViewModels.Centro
{
    public class ConnectionViewModel : ValidatingScreen<ConnectionViewModel>, IHandle<SelectedCentroMessage>
    {
        #region Fields

        /// <summary>
        /// Created by this view model and passed to both tree view models; this instance subscribes
        /// to it to receive SelectedCentroMessage.
        /// </summary>
        private readonly EventAggregator _events;
        private readonly SavingPropertiesViewModel _centroConnection;
        private FavoritesViewModel _favoritesViewModel;
        private ProjectsViewModel _projectsViewModel;
        private string _catalogPath;
        private string _displayName;
        private readonly SavingComboBoxPropertyViewModel<CatalogViewType> _catalogViewType;
        private readonly int _id;
        /// <summary>
        /// Assigned only in the update constructor, so Key is null during the reload the
        /// parameterless constructor performs.
        /// </summary>
        private readonly string _key;
        private string _connectionFolder;

        #endregion Fields

        #region Static fields

        public const string LibraryCentroFolder = "Centro";

        #endregion Static fields

        #region Properties

        public string DisplayName
        {
            get => _displayName;
            set => _displayName = value;
        }
        public SavingComboBoxPropertyViewModel<CatalogViewType> CatalogViewType => _catalogViewType;
        /// <summary>
        /// Example: CatalogPath "C:\Data\Centro" with ConnectionFolder "Conn1" gives
        /// "C:\Data\Centro\Conn1"; with a null folder it is CatalogPath alone. Only the CatalogPath
        /// setter announces a change to Path.
        /// </summary>
        public string Path => ((ConnectionFolder == null) ? CatalogPath : ZlpPathHelper.Combine(CatalogPath, ConnectionFolder));

        #region Files

        public string CatalogPath
        {
            get => _catalogPath;
            set
            {
                _catalogPath = value;
                NotifyOfPropertyChange(() => CatalogPath);
                NotifyOfPropertyChange(() => Path);
            }
        }

        #endregion Files

        public ProjectsViewModel ProjectsViewModel
        {
            get => _projectsViewModel;
            set
            {
                _projectsViewModel = value;
                NotifyOfPropertyChange(() => ProjectsViewModel);
            }
        }
        public FavoritesViewModel FavoritesViewModel
        {
            get => _favoritesViewModel;
            set
            {
                _favoritesViewModel = value;
                NotifyOfPropertyChange(() => FavoritesViewModel);
            }
        }

        public CatalogViewType SelectedCatalogViewType
        {
            get => _catalogViewType.Value;
            // The value is stored first, then the tree for that view is reloaded, then bindings
            // are told about the new selection.
            set
            {
                _catalogViewType.Value = value;
                ReloadCatalog(_catalogViewType.Value);
                NotifyOfPropertyChange(() => SelectedCatalogViewType);
            }
        }

        /// <summary>
        /// True only when no validation group has errors and an item is selected in the projects or
        /// favorites tree.
        /// </summary>
        public bool NoValidationErrors => !HasErrorsByGroup() && (ProjectsViewModel.SelectedItem != null || FavoritesViewModel.SelectedItem != null);

        public int Id => _id;

        public string Key => _key;

        public string ConnectionFolder
        {
            get => _connectionFolder;
            set => _connectionFolder = value;
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// The message content is not read; it only makes bindings recompute NoValidationErrors.
        /// </summary>
        public void Handle(SelectedCentroMessage message)
        {
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        #endregion Events

        #region Methods

        public void Browse()
        {
            // Opens the picker at the current catalog path; a null result means nothing was chosen
            // and the path is kept.
            var result = FileFolderPicker.OpenFolder(false, _catalogPath);

            if (result != null)
            {
                // Only the first returned entry is used, expanded to its long path name.
                CatalogPath = IOUtilities.GetLongPathName(result[0]);
            }
        }

        /// <summary>
        /// Closing with true gives the dialog a positive result.
        /// </summary>
        public void Ok()
        {
            TryClose(true);
        }

        /// <summary>
        /// The view being left has its selection cleared, so a stale pick there cannot satisfy
        /// NoValidationErrors. The load calls are started without being awaited, so the
        /// notification at the end can fire before the tree is filled. Values other than Projects
        /// and Favorites load nothing.
        /// </summary>
        public void ReloadCatalog(CatalogViewType catalogViewType)
        {
            switch (catalogViewType)
            {
                case Models.CatalogViewType.Projects:
                    if (FavoritesViewModel.SelectedItem != null)
                    {
                        FavoritesViewModel.SelectedItem = null;
                    }
                    ProjectsViewModel.SetProjectsAsync(Key);
                    break;
                case Models.CatalogViewType.Favorites:
                    if (ProjectsViewModel.SelectedItem != null)
                    {
                        ProjectsViewModel.SelectedItem = null;
                    }
                    FavoritesViewModel.SetFavoritesAsync(Key);
                    break;
            }
            NotifyOfPropertyChange(() => NoValidationErrors);
        }

        #endregion Methods

        #region Constructors

        public ConnectionViewModel()
        {
            // TryFindResource returns null for an unknown key, so this resource must exist or
            // ToString throws.
            DisplayName = Application.Current.TryFindResource("AddCentroConnection").ToString();
            // -1 marks a new connection; only the update constructor replaces it with an existing
            // Id.
            _id = -1;
            // The default catalog path is the local application data folder plus the Centro
            // subfolder.
            CatalogPath = ZlpPathHelper.Combine(ApplicationProperties.LocalApplicationDataPath, LibraryCentroFolder);

            _centroConnection = new SavingPropertiesViewModel();
            // Projects is passed as the default view when no saved choice is used.
            _catalogViewType = new SavingComboBoxPropertyViewModel<CatalogViewType>(_centroConnection, Models.CatalogViewType.Projects, "CatalogView");

            _events = new EventAggregator();
            // Subscribing before the tree view models are created means messages they send during
            // the initial load already reach Handle.
            _events.Subscribe(this);

            FavoritesViewModel = new FavoritesViewModel(_events);
            ProjectsViewModel = new ProjectsViewModel(_events);

            // The remembered view's tree is loaded from the Centro client right away.
            ReloadCatalog(_catalogViewType.Value);
        }

        /// <summary>
        /// The parameterless constructor runs first, including its reload with a null Key. A null
        /// selectedItem then leaves a new connection with Id -1 under the update title.
        /// </summary>
        public ConnectionViewModel(CentroConnectionItemViewModel selectedItem)
            : this()
        {
            DisplayName = Application.Current.TryFindResource("UpdateConnection").ToString();

            if (selectedItem == null) return;

            _id = selectedItem.Id;
            ConnectionFolder = selectedItem.ConnectionFolder;
            CatalogPath = selectedItem.CatalogPath;
            // If the stored Key is just the connection type's name ("Project" or "Favorite"), the
            // item's Name becomes the key. Example: Key "Favorite" with Name "Parts" gives
            // "Parts"; any other Key is kept as is.
            _key = (selectedItem.Key.Equals(ConnectionType.Project.ToString())
                || selectedItem.Key.Equals(ConnectionType.Favorite.ToString()))
                ? selectedItem.Name
                : selectedItem.Key;
            // Setting the property, not the field, triggers a second reload now that Key is set.
            SelectedCatalogViewType = (selectedItem.ConnectionType == ConnectionType.Favorite) ? Models.CatalogViewType.Favorites : Models.CatalogViewType.Projects;
        }

        #endregion Constructors
    }
}
