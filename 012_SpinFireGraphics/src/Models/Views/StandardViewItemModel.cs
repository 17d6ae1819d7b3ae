/*
 * Wraps one loaded standard view definition for the graphics layer. It copies the definition's
 * layout key and projection and flags whether its direction is the custom one. The display name
 * comes from application resources when the view data asks for translation.
 */
using System.Windows;
using SpinFire.Graphics.Models.Views.Serialization;
using HPS;

namespace SpinFire.Graphics.Models.Views
{
    public class StandardViewItemModel: ViewItemModel
    {
        public string LayoutKey { get; private set; }
        public bool IsCustomView { get; private set; }
        public Graphics3DView.CameraDirection Direction => ViewData.CameraDirection;

        public override bool HasSection
        {
            get { return ViewData.SectionData != null; }
        }
        public override string DisplayName
        {
            get
            {
                // With translation off, or with no running application to look resources up in,
                // the stored name is shown unchanged.
                if (!ViewData.TranslateName || Application.Current == null)
                {
                    return ViewData.Name;
                }

                // For a view named Front the resource key looked up is "StandardViewsFront".
                return Application.Current.TryFindResource($"StandardViews{ViewData.Name}").ToString();
            }
        }

        public StandardViewItemModel(IO.Models.StandardViews.StandardViewItemModel standardViewItemModel)
            : base(new Serialization.ViewData(standardViewItemModel))
        {
            LayoutKey = standardViewItemModel.Key;
            CameraProjection = standardViewItemModel.CameraModel.Projection;
            IsCustomView = standardViewItemModel.CameraDirection == IO.Utilities.StandardViewsUtilities.CameraDirection.Custom;
        }
    }
}
