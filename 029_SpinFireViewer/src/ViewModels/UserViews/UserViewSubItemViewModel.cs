/*
 * Base class for child nodes shown under a user view in the views browser; it keeps a reference to
 * the owning UserViewItemViewModel. It reports that it may join a multi-selection and returns true
 * for every type passed to IsEqualType. It also provides an empty Name and a no-op
 * ProcessDuplicateSelection for subclasses to override.
 */
using System;
using Caliburn.Micro;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics;

namespace SpinFire.Viewer.ViewModels.UserViews;

public class UserViewSubItemViewModel : Browser3DViewsTreeViewItemViewModel, ITreeItemEqualType
{
    private readonly UserViewItemViewModel userViewItemViewModel;
    public UserViewItemViewModel UserViewItemViewModel => userViewItemViewModel;

    public virtual string Name => string.Empty;

    public bool CanBeInMultiselect => true;

    public bool IsEqualType(Type type)
    {
        return true;
    }

    public virtual void ProcessDuplicateSelection(Graphics3DModel graphics3DModel)
    {
    }

    public UserViewSubItemViewModel(IEventAggregator events, UserViewItemViewModel userViewItemViewModel) : base(events)
    {
        this.userViewItemViewModel = userViewItemViewModel;
    }
}
