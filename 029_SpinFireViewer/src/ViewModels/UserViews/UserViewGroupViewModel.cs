/*
 * Keeps the user view items listed under the user view group in step with the group model and with
 * messages on the event aggregator. The constructor wraps each existing view model in an item view
 * model and selects the startup one, then subscribes to the model's UserViewAdded event so later
 * views are appended. Creating a view goes through a naming dialog and a published request
 * message. Deletions, markup creation and startup changes arrive as handled messages, and
 * MakeViewStartup clears the startup flag on every item except the chosen one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Managers;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;
using SpinFire.Viewer.Messages;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using Message = SpinFire.Graphics.Messages;
using GMessage = SpinFire.Viewer.Messages;

namespace SpinFire.Viewer.ViewModels.UserViews
{
    public class UserViewGroupViewModel : ViewGroupViewModel,
        IHandle<Message.MarkupCreatedMessage>,
        IHandle<GMessage.DeleteUserViewRequestMessage>,
        IHandle<GMessage.StartupViewItemMessage>
    {
        /// <summary>
        /// Single backing list, exposed both as ViewItemViewModels and as the tree's Children;
        /// being bindable, adds and removes update the UI.
        /// </summary>
        private readonly BindableCollection<UserViewItemViewModel> _userViewItemViewModels;


        public override IEnumerable<ViewItemViewModel> ViewItemViewModels => _userViewItemViewModels;
        public override IList Children => _userViewItemViewModels;

        /// <summary>
        /// Handler for the group model's UserViewAdded event: wraps the new model in an item view
        /// model and refreshes HasViews.
        /// </summary>
        private void OnUserViewAdded(object sender, UserViewEventArgs e)
        {
            _userViewItemViewModels.Add(new UserViewItemViewModel(_windowManager, Events, e.UserViewModel, this));
            NotifyOfPropertyChange(() => HasViews);
        }

        /// <summary>
        /// Appends the first free counter in parentheses, starting at 1, so the result never equals
        /// the bare base. Example: with "View (1)" and "View (2)" present, base "View" yields "View
        /// (3)". The comparison is exact and case-sensitive.
        /// </summary>
        public string UniqueUserViewName(string nameBase)
        {
            int number = 0;
            string newUserViewName;
            do
            {
                number++;
                newUserViewName = $"{nameBase} ({number})";
            } while (_userViewItemViewModels.Any(a => a.NameForEdit.Equals(newUserViewName)));
            return newUserViewName;
        }

        public bool NewUserView(string baseUserViewName = null)
        {
            return NewUserView(null, baseUserViewName);
        }

        /// <summary>
        /// Returns true when the naming dialog is confirmed and false when it is cancelled.
        /// isRaiseChangedEvent is passed through to the selection of the new item. An empty or null
        /// base falls back to the localized "UserView" text.
        /// </summary>
        public bool NewUserView(System.Action prepareUserView, string baseUserViewName = null, bool isRaiseChangedEvent = true)
        {
            string newName = UniqueUserViewName(string.IsNullOrEmpty(baseUserViewName)
                ? Application.Current.TryFindResource("UserView").ToString()
                : baseUserViewName);

            NewUserViewViewModel saveUserViewViewModel =
                new NewUserViewViewModel(newName, this) { DisplayName = Application.Current.TryFindResource("UserView").ToString(), IsRenameView = false };
            if (_windowManager.ShowDialog(saveUserViewViewModel).GetValueOrDefault())
            {
                // Runs only after confirmation and before the request is published, so whatever it
                // prepares is in place when the view is created.
                prepareUserView?.Invoke();

                var newUserViewRequestMessage = new GMessage.NewUserViewRequestMessage(new GMessage.NewUserViewRequestMessage.NewUserViewData(saveUserViewViewModel.ViewName.Trim(), saveUserViewViewModel.MakeThisTheStartupView));
                Events.PublishOnUIThread(newUserViewRequestMessage);
                // The new item is found by the model held in the request message after publishing;
                // if no item matches, the selection and camera steps are skipped but the method
                // still returns true.
                UserViewItemViewModel userViewItemViewModel = _userViewItemViewModels.FirstOrDefault(a => a.ViewItemModel.Equals(newUserViewRequestMessage.ViewItemModel));
                if (userViewItemViewModel != null)
                {
                    // Commits the current transaction state and clears the 3D selection before
                    // selecting the new item and capturing its camera.
                    Browser3DViewsViewModel.SelectedTransactionViewModel?.SetTransactionState();
                    Browser3DViewsViewModel.SelectionModel.ClearSelection();
                    Browser3DViewsViewModel.SetIsSelected(userViewItemViewModel, false, isRaiseChangedEvent);
                    userViewItemViewModel.CameraSubItemViewModel?.UpdateCamera();
                    // IsStartup reads the model's ViewData, so the dialog's startup choice,
                    // carried in the request, takes effect here and clears the flag on every other
                    // item.
                    if (userViewItemViewModel.IsStartup)
                    {
                        MakeViewStartup(userViewItemViewModel);
                    }
                }

                // Telemetry is sent only for a null base (custom view) or for the
                // exploded-assembly name; any other base name, including an empty string, sends
                // nothing.
                if (baseUserViewName == null)
                {
                    TelemetryManager.TrackEvent(TelemetryManager.CreateUserView,
                        Browser3DViewsViewModel.Graphics3DModel.TelemetryId,
                        new Dictionary<string, string>()
                        {
                            { TelemetryManager.Type, TelemetryManager.Custom }
                        });
                }
                else if (baseUserViewName == Application.Current.TryFindResource("ExplodedAssembly").ToString())
                {
                    TelemetryManager.TrackEvent(TelemetryManager.CreateUserView,
                        Browser3DViewsViewModel.Graphics3DModel.TelemetryId,
                        new Dictionary<string, string>()
                        {
                            { TelemetryManager.Type, TelemetryManager.ExplodedAssembly }
                        });
                }


                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only after a Yes answer. For each item it removes the markups, publishes a delete
        /// message and disposes it; the list is cleared after the loop, because removing items
        /// during the foreach would throw.
        /// </summary>
        public void DeleteAllUserViews()
        {
            if (MessageBox.Show(Application.Current.TryFindResource("DeleteUserViewsConfirm").ToString(),
                    Application.Current.TryFindResource("DeleteUserViews").ToString(),
                    MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                foreach (UserViewItemViewModel userViewItemViewModel in ViewItemViewModels)
                {
                    userViewItemViewModel.RemoveAllMarkups();
                    Events.PublishOnUIThread(new GMessage.DeleteUserViewMessage(userViewItemViewModel));
                    userViewItemViewModel.Dispose();
                }
                _userViewItemViewModels.Clear();
                NotifyOfPropertyChange(() => HasViews);
                Browser3DViewsViewModel.SelectDefaultItem();
            }
        }

        /// <summary>
        /// The chosen item is flagged first, then every other item, compared by reference, is
        /// cleared, leaving exactly one startup view among the listed items.
        /// </summary>
        public void MakeViewStartup(UserViewItemViewModel userViewItemViewModel)
        {
            userViewItemViewModel.IsStartup = true;

            foreach (UserViewItemViewModel u in ViewItemViewModels)
            {
                if (u != userViewItemViewModel)
                {
                    u.IsStartup = false;
                }
            }
        }

        /// <summary>
        /// On redo, the markup is re-added to each item whose model appears in the markup's
        /// UserViews. If the message also names a single view model, the first item holding that
        /// model gets the markup added, or removed when undoing, and the search stops there.
        /// </summary>
        public void Handle(Message.MarkupCreatedMessage message)
        {
            if (message.IsRedoing)
            {
                foreach (UserViewItemViewModel userViewItemViewModel in ViewItemViewModels.OfType<UserViewItemViewModel>())
                {
                    if(message.MarkupModel.UserViews.Contains(userViewItemViewModel.UserViewItemModel))
                    {
                        userViewItemViewModel.AddMarkupSubItem(message.MarkupModel);
                    }
                }
            }

            UserViewItemModel userViewItemModel = message.UserViewItemModel;

            if (userViewItemModel == null) return;

            foreach (UserViewItemViewModel userViewItemViewModel in ViewItemViewModels.OfType<UserViewItemViewModel>())
            {
                if (userViewItemViewModel.UserViewItemModel == userViewItemModel)
                {
                    if (!message.IsUndoing)
                    {
                        userViewItemViewModel.AddMarkupSubItem(message.MarkupModel);
                    }
                    else
                    {
                        userViewItemViewModel.RemoveMarkupSubItem(message.MarkupModel);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// SkipConfirmation bypasses the Yes/No dialog, whose text has the view's name formatted
        /// into it. The item leaves the list before its markups are removed, the delete message is
        /// published and it is disposed. Afterwards the browser selects its default item.
        /// </summary>
        public void Handle(GMessage.DeleteUserViewRequestMessage message)
        {
            bool ok = true;
            if (!message.SkipConfirmation)
            {
                ok = MessageBox.Show(
                   string.Format(Application.Current.TryFindResource("DeleteUserViewConfirm").ToString(), message.UserViewItemViewModel.Name),
                   Application.Current.TryFindResource("DeleteUserView").ToString(),
                   MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
            }

            if (ok)
            {
                _userViewItemViewModels.Remove(message.UserViewItemViewModel);
                message.UserViewItemViewModel.RemoveAllMarkups();
                Events.PublishOnUIThread(new GMessage.DeleteUserViewMessage(message.UserViewItemViewModel));
                message.UserViewItemViewModel.Dispose();
                NotifyOfPropertyChange(() => HasViews);
                Browser3DViewsViewModel.SelectDefaultItem();
            }
        }

        public void Handle(GMessage.StartupViewItemMessage message)
        {
            MakeViewStartup(message.UserViewItemViewModel);
        }

        /// <summary>
        /// Items whose model is the startup view are selected as they are built. The UserViewAdded
        /// subscription is made after the initial loop.
        /// </summary>
        public UserViewGroupViewModel(IWindowManager windowManager, IEventAggregator events, UserViewGroupModel userViewGroupModel, Browser3DViewsViewModel browser3DViewsViewModel) : base(windowManager, events, userViewGroupModel, browser3DViewsViewModel)
        {
            _userViewItemViewModels = new BindableCollection<UserViewItemViewModel>();

            foreach (ViewItemModel viewItemModel in userViewGroupModel.GetViewItemModels())
            {
                UserViewItemViewModel userViewItemViewModel = new UserViewItemViewModel(windowManager, events, viewItemModel, this);
                if (userViewItemViewModel.IsStartup)
                {
                    Browser3DViewsViewModel.SetIsSelected(userViewItemViewModel, true);
                }

                _userViewItemViewModels.Add(userViewItemViewModel);
            }

            userViewGroupModel.UserViewAdded += OnUserViewAdded;
        }

    }
}
