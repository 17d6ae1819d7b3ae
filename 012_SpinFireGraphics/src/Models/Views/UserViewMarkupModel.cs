using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Options;
using SpinFire.LinearAlgebra;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views
{
    /// <summary>
    /// Pairs one markup with the user view that holds it. GetUserViewMarkups creates a fresh pair
    /// for each non-axis-length markup.
    /// </summary>
    public class UserViewMarkupModel
    {
        public MarkupModel MarkupModel { get; private set; }

        public UserViewItemModel UserViewItemModel { get; private set; }

        // <summary>
        // Sets the mooldymarkup and the sets the user view items model
        // </summary>
        // <param name="userViewItemModel">The view item model that was created by the user</param>
        // <param name="markupModel">The markup model that gets added to the user view</param>
        public UserViewMarkupModel(UserViewItemModel userViewItemModel, MarkupModel markupModel)
        {
            MarkupModel = markupModel;
            UserViewItemModel = userViewItemModel;
        }
    }
}
