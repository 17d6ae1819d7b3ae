/*
 * Holds the views the user creates; the group starts empty and items are added or removed one at a
 * time. Adding raises UserViewAdded with the new item. Deleting removes the item and then disposes
 * it, without raising any event.
 */
using System;
using SpinFire.Graphics.EventArguments;

namespace SpinFire.Graphics.Models.Views
{
    public class UserViewGroupModel : ExchangeViewGroupModel
    {
        public event EventHandler<UserViewEventArgs> UserViewAdded;

        public void AddUserViewItemModel(UserViewItemModel userViewItemModel)
        {
            GetViewItemModels().Add(userViewItemModel);

            if (UserViewAdded != null)
                UserViewAdded(this, new UserViewEventArgs(userViewItemModel));
        }

        public void DeleteUserViewItemModel(UserViewItemModel userViewItemModel)
        {
            GetViewItemModels().Remove(userViewItemModel);

            userViewItemModel.Dispose();
        }

        public UserViewGroupModel()
            : base(GroupType.UserViews, Views3DModel.UserViewsGroupName)
        {
        }
    }
}
