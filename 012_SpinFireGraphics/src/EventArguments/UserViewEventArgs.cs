/*
 * Carries one ViewItemModel as event data, exposed through the UserViewModel property and fixed at
 * construction.
 */
using SpinFire.Graphics.Models.Views;
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class UserViewEventArgs : EventArgs
    {
        public ViewItemModel UserViewModel { get; }

        public UserViewEventArgs(ViewItemModel userViewModel)
        {
            UserViewModel = userViewModel;
        }
    }
}
