/*
 * Creates and owns the three view groups. The standard and user groups pass these name constants
 * to their base constructor, where each becomes the group's resource-key name. Constructing this
 * model loads the standard views immediately.
 */
namespace SpinFire.Graphics.Models.Views
{
    public class Views3DModel
    {
        public StandardViewGroupModel StandardViewGroupModel { get; private set; }
        public UserViewGroupModel UserViewGroupModel { get; private set; }
        public CADViewGroupModel CADViewGroupModel { get; private set; }

        public const string StandardViewsGroupName = "StandardViews";
        public const string UserViewsGroupName = "UserViews";
        public const string CADViewsGroupName = "CADViews";

        public Views3DModel()
        {
            StandardViewGroupModel = new StandardViewGroupModel();
            UserViewGroupModel = new UserViewGroupModel();
            CADViewGroupModel = new CADViewGroupModel();
        }
    }
}
