using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class SceneItemModel
    {
        /// <summary>The CAD models directly in the scene, in their order.</summary>
        public List<CADModelItemModel> CADModelItemModels => Children.OfType<CADModelItemModel>().ToList();

        /// <summary>The point the camera turns about: the centre of the scene's bounds in the selected view.</summary>
        public HPS.Point CenterOfRotation { get; private set; }

        /// <summary>Takes the centre of the scene's present bounds as the centre of rotation; redraws when asked.</summary>
        public void UpdateCenterOfRotation(bool updateViews)
        {
            HPS.Point[] bounds = null;
            var view = Graphics3DModel.SelectedGraphics3DView;
            if (view == null || !GetBounds(ref bounds, view) || bounds == null || bounds.Length < 2)
            {
                return;
            }
            CenterOfRotation = new HPS.Point((bounds[0].x + bounds[1].x) / 2, (bounds[0].y + bounds[1].y) / 2, (bounds[0].z + bounds[1].z) / 2);
            if (updateViews)
            {
                Graphics3DModel.UpdateCanvas();
            }
        }

        /// <summary>True when a CAD model of the scene has lost its segment (its model was unloaded).</summary>
        public bool AreAnyModelSegmentKeysMissing() =>
            CADModelItemModels.Any(cadModelItemModel => cadModelItemModel.SegmentKey == null || cadModelItemModel.SegmentKey.Type() == HPS.Type.None);
    }
}
