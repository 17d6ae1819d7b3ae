/*
 * Builds a UserViewItemModel by passing a factory that holds the UserViewGroupModel, the
 * Graphics3DModel and the UserViewData back to that data object's CreateUserViewItemModel. Only
 * CreateUserViewItemModel can create the factory. The data object builds the item with the three
 * inputs available through the factory's read-only properties.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Views;
using SpinFire.Graphics.Models.Views.Serialization;

namespace SpinFire.Graphics.Factories
{
    public class UserViewFactory
    {
        #region Properties

        public UserViewGroupModel UserViewGroupModel { get; }
        public Graphics3DModel Graphics3DModel { get; }
        public UserViewData UserViewData { get; }

        #endregion

        #region Methods

        public static UserViewItemModel CreateUserViewItemModel(UserViewGroupModel userViewGroupModel, Graphics3DModel graphics3DModel, UserViewData userViewData)
        {
            return userViewData.CreateUserViewItemModel(new UserViewFactory(userViewGroupModel, graphics3DModel, userViewData));
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The first argument, named assemblyModel, is stored as UserViewGroupModel.
        /// </summary>
        private UserViewFactory(UserViewGroupModel assemblyModel, Graphics3DModel graphics3DModel, UserViewData userViewData)
        {
            this.UserViewGroupModel = assemblyModel;
            this.Graphics3DModel = graphics3DModel;
            this.UserViewData = userViewData;
        }
        #endregion
    }
}
