/*
 * Represents one markup listed under a user view in the views browser, and keeps it in step with
 * its MarkupModel. The constructor registers the instance with the MarkupModel, which then calls
 * back through the explicit IMarkupViewModel methods for name, image, deletion and view-membership
 * changes. Selection highlights the markup, the IsChecked checkbox drives its visibility, and
 * OtherUserViews lists the user views that do not yet contain it so it can be added to or moved
 * between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.UserViews;

public class UserViewMarkupViewModel : UserViewSubItemViewModel, IMarkupViewModel, IHandle<UpdateUserViewsMessage>
{
    #region Public Properties

    private readonly MarkupModel markupModel;
    public MarkupModel MarkupModel => markupModel;

    private readonly UserViewMarkupModel userViewMarkupModel;

    public IEnumerable<UserViewItemModel> UserViews => MarkupModel.UserViews;

    /// <summary>
    /// Walks up to the document and back down to its user view group, casts every view item to
    /// UserViewItemViewModel, and keeps only the views whose model is not already in the markup's
    /// UserViews.
    /// </summary>
    public IEnumerable<UserViewItemViewModel> OtherUserViews =>
        UserViewItemViewModel.ViewGroupViewModel.Browser3DViewsViewModel.Document3DBrowserViewModel.Document3DViewModel.Document3DBrowserViewModel.Browser3DViewsViewModel.UserViewGroupViewModel.ViewItemViewModels.ToList()
            .ConvertAll(a => (UserViewItemViewModel)a).Where(a => !MarkupModel.UserViews.Contains(a.ViewItemModel));

    public override bool IsSelected
    {
        get => base.IsSelected;
        set
        {
            if (base.IsSelected != value)
            {
                base.IsSelected = value;
                // Highlighting follows selection, and ViewsNeedUpdate is set so the browser
                // refreshes the views after either change.
                if (value) MarkupModel.Highlight();
                else
                {
                    MarkupModel.Unhighlight();
                }

                BrowserCommonViewModel.ViewsNeedUpdate = true;
            }
        }
    }

    public bool? IsChecked
    {
        get => MarkupModel.Visible;
        set
        {
            if (MarkupModel.Visible != value)
            {
                // A null (indeterminate) value counts as checked, so only an explicit false hides
                // the markup; the views are redrawn afterwards.
                MarkupModel.Visible = !(value == false);
                NotifyOfPropertyChange(() => IsChecked);
                MarkupModel.UpdateViews();
            }
        }
    }

    /// <summary>
    /// True when at least one user view still lacks this markup.
    /// </summary>
    public bool IsNotAddedToAllViews => OtherUserViews != null && OtherUserViews.Any();

    public override string Name
    {
        get
        {
            string? name = MarkupModel.Name;
            // A markup without a name takes the "Markup" resource text, and that text is stored
            // back into the model, so later reads return the stored name.
            return name ?? (MarkupModel.Name = System.Windows.Application.Current.TryFindResource("Markup").ToString());
        }
    }

    public int ImageIndex => MarkupModel.ImageIndex;

    public UserViewMarkupModel UserViewMarkupModel => userViewMarkupModel;

    public GraphicsModel? GraphicsModel => MarkupModel.MarkupGroupModel.GraphicsModel;

    public bool IsConnectedTo3DModel => GraphicsModel?.Type == DocumentType.Document3D;

    #endregion Public Properties

    #region Private methods

    protected static void DeleteMarkup()
    {
    }

    protected void OnImageIndexChanged()
    {
        NotifyOfPropertyChange(() => ImageIndex);
    }

    protected void OnNameChanged()
    {
        NotifyOfPropertyChange(() => Name);
    }

    protected void OnMarkupDeleted()
    {
        RemoveMarkup();
    }

    protected void OnOtherUserViewsChanged()
    {
        NotifyOfPropertyChange(() => OtherUserViews);
        NotifyOfPropertyChange(() => IsNotAddedToAllViews);
    }

    protected void OnRemovedFromView(UserViewItemModel userViewItemModel)
    {
        // Reacts only when the removed view is the one this item belongs to. It drops this entry
        // from the view's markups sub-item, if that sub-item exists, and removes the markup from
        // the view model's markups.
        if (!UserViewItemViewModel.UserViewItemModel.Equals(userViewItemModel)) return;
        UserViewItemViewModel.MarkupsSubItemViewModel?.RemoveMarkup(this);
        UserViewItemViewModel.UserViewItemModel.RemoveMarkupFromView(UserViewMarkupModel.MarkupModel);
    }

    #endregion Private methods

    #region Public methods

    /// <summary>
    /// Tells the markup model that it left this item's view, tells it that its other-views list
    /// changed, and then has the owning view refresh its markups.
    /// </summary>
    public void RemoveMarkup()
    {
        MarkupModel.NotifyOfRemoveFromView(UserViewMarkupModel.UserViewItemModel);
        MarkupModel.NotifyOfOtherUserViewsChanged();
        UserViewItemViewModel.UserViewItemModel.UpdateMarkups();
    }

    /// <summary>
    /// Adds the markup to the target view before removing it from the current one; a null target
    /// does nothing.
    /// </summary>
    public void MoveMarkup(UserViewItemViewModel view)
    {
        if (view != null)
        {
            AddMarkup(view);
            RemoveMarkup();
        }
    }

    public void AddMarkup(UserViewItemViewModel view)
    {
        view.AddMarkup(MarkupModel);
        OnOtherUserViewsChanged();
    }

    void IMarkupViewModel.OnImageIndexChanged()
    {
        OnImageIndexChanged();
    }

    public void OnLastModifiedChanged()
    {
    }

    void IMarkupViewModel.OnOtherUserViewsChanged()
    {
        OnOtherUserViewsChanged();
    }

    void IMarkupViewModel.OnNameChanged()
    {
        OnNameChanged();
    }

    void IMarkupViewModel.OnMarkupDeleted()
    {
        OnMarkupDeleted();
    }

    void IMarkupViewModel.OnRemovedFromView(UserViewItemModel a)
    {
        OnRemovedFromView(a);
    }

    void IMarkupViewModel.DeleteMarkup()
    {
        DeleteMarkup();
    }

    #endregion Public methods

    /// <summary>
    /// Only re-reads the two view lists; no state is changed.
    /// </summary>
    public void Handle(UpdateUserViewsMessage message)
    {
        NotifyOfPropertyChange(() => UserViews);
        NotifyOfPropertyChange(() => OtherUserViews);
    }

    public UserViewMarkupViewModel(IEventAggregator events, UserViewMarkupModel userViewMarkupModel, UserViewItemViewModel userViewItemViewModel) : base(events, userViewItemViewModel)
    {
        this.userViewMarkupModel = userViewMarkupModel;
        markupModel = userViewMarkupModel.MarkupModel;
        // Registration lets the MarkupModel call this instance back through IMarkupViewModel.
        MarkupModel.AddViewModel(this);
    }
}
