/*
 * Groups the markups of one user view under a single "Markups" node in the views browser. Each
 * entry is a UserViewMarkupViewModel built from the view's markup models, and HasMarkups is raised
 * again after every change. When the last entry is removed, the node takes itself out of its
 * parent view and clears the parent's MarkupsSubItemViewModel reference.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.ViewModels.UserViews;

public class UserViewMarkupsViewModel : UserViewSubItemViewModel
{
    private readonly BindableCollection<UserViewMarkupViewModel> userViewMarkupViewModels;

    public BindableCollection<UserViewMarkupViewModel> UserViewMarkupViewModels => userViewMarkupViewModels;

    public override string Name => System.Windows.Application.Current.TryFindResource("Markups").ToString();

    public bool HasMarkups => UserViewMarkupViewModels.Count > 0;

    public void AddMarkup(MarkupModel markupModel, UserViewItemViewModel userViewItemViewModel)
    {
        // Duplicates are skipped by comparing MarkupModel references, so a markup appears at most
        // once under a view.
        if (UserViewMarkupViewModels.Any(a => a.MarkupModel == markupModel)) return;
        UserViewMarkupModel userViewMarkupModel = new UserViewMarkupModel(userViewItemViewModel.UserViewItemModel, markupModel);
        UserViewMarkupViewModels.Add(new UserViewMarkupViewModel(Events, userViewMarkupModel, userViewItemViewModel));
        NotifyOfPropertyChange(() => HasMarkups);
    }

    public void RemoveMarkup(UserViewMarkupViewModel userViewMarkupViewModel)
    {
        // The markup and its child markups are removed from the view's model before the entry
        // leaves the collection.
        UserViewItemViewModel.UserViewItemModel.RemoveChildMarkupsFromView(userViewMarkupViewModel.MarkupModel);
        UserViewMarkupViewModels.Remove(userViewMarkupViewModel);

        // An empty group detaches itself from the parent view, and the parent's
        // MarkupsSubItemViewModel becomes null.
        if (UserViewMarkupViewModels.Count == 0)
        {
            UserViewItemViewModel.UserViewSubItemViewModels.Remove(this);
            UserViewItemViewModel.MarkupsSubItemViewModel = null;
        }
        NotifyOfPropertyChange(() => HasMarkups);
    }

    public void RemoveMarkup(MarkupModel markupModel)
    {
        // Stops at the first match. RemoveMarkup changes the collection, and continuing the
        // foreach afterwards would throw.
        foreach (UserViewMarkupViewModel userViewMarkupViewModel in UserViewMarkupViewModels)
        {
            if (userViewMarkupViewModel.MarkupModel == markupModel)
            {
                RemoveMarkup(userViewMarkupViewModel);
                return;
            }
        }
    }

    public void RemoveAllMarkups()
    {
        UserViewItemViewModel.RemoveAllMarkups();
    }

    /// <summary>
    /// Empties only this collection; the view's model and the parent's sub-item list are left
    /// unchanged.
    /// </summary>
    public void Clear()
    {
        UserViewMarkupViewModels.Clear();
        NotifyOfPropertyChange(() => HasMarkups);
    }

    public UserViewMarkupsViewModel(IEventAggregator events, UserViewItemViewModel userViewItemViewModel) : base(events, userViewItemViewModel)
    {
        userViewMarkupViewModels = new BindableCollection<UserViewMarkupViewModel>();
        foreach (UserViewMarkupModel userViewMarkupModel in userViewItemViewModel.UserViewItemModel.GetUserViewMarkups())
        {
            UserViewMarkupViewModels.Add(new UserViewMarkupViewModel(events, userViewMarkupModel, userViewItemViewModel));
        }
        NotifyOfPropertyChange(() => HasMarkups);
    }
}
