using Caliburn.Micro;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// The tool bar above the views browser: a new user view from what the view shows now.
    /// </summary>
    public class Browser3DViewsToolBarPanelViewModel : PropertyChangedBase
    {
        private readonly Browser3DViewsViewModel _browser3DViewsViewModel;

        public void NewUserView()
        {
            _browser3DViewsViewModel.UserViewGroupViewModel.NewUserView();
        }

        public Browser3DViewsToolBarPanelViewModel(Browser3DViewsViewModel browser3DViewsViewModel)
        {
            _browser3DViewsViewModel = browser3DViewsViewModel;
        }
    }
}
