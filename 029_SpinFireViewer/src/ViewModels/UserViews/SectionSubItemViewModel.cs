/*
 * Lets a user-view item carry a removable section entry, initialising the item's section on
 * construction and publishing update requests for it.
 */
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Viewer.Messages;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public class SectionSubItemViewModel : UserViewSubItemViewModel
    {
        public override string Name => Application.Current.TryFindResource("Section").ToString();

        public void RemoveSection()
        {
            UserViewItemViewModel.UserViewItemModel.DeleteSection();
            // Remove uses the parent's stored reference, so that reference must be cleared only
            // afterwards.
            UserViewItemViewModel.UserViewSubItemViewModels.Remove(UserViewItemViewModel.SectionSubItemViewModel);
            UserViewItemViewModel.SectionSubItemViewModel = null;
            // Raised last so bindings read HasSection after the entry is gone.
            UserViewItemViewModel.NotifyOfPropertyChange(() => UserViewItemViewModel.HasSection);
        }

        public void UpdateSection()
        {
            // Publishes the item's model rather than this view model.
            Events.PublishOnUIThread(new UpdateUserViewItemSectionMessage(UserViewItemViewModel.UserViewItemModel));
        }

        public SectionSubItemViewModel(IEventAggregator events, UserViewItemViewModel userViewItemViewModel) 
            : base(events, userViewItemViewModel)
        {
            UserViewItemViewModel.UserViewItemModel.InitializeSection();
        }
    }
}
