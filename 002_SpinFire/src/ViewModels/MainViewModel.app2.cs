using SpinFire.Common.Properties;

namespace SpinFire.ViewModels
{
    public partial class MainViewModel
    {
        /// <summary>
        /// The scene tree and its icons live in each viewer process, which loads them itself; the
        /// main window has none to load.
        /// </summary>
        private void LoadSceneTreeItemDefaultIcons()
        {
        }

        /// <summary>
        /// The home page's recent files panel opens as the user last left it.
        /// </summary>
        private void SetRecentOpenInitialValue()
        {
            HomeViewModel.IsRecentFilesExpanded = Settings.Default.ShowRecentFiles;
        }
    }
}
