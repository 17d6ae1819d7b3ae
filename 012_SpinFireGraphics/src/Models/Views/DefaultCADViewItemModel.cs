/*
 * Default CAD view of an assembly item, whose display text is looked up in the application
 * resources under the DefaultCADView key.
 */
using System.Windows;
using SpinFire.Graphics.Models.Assembly;
using HPS;

namespace SpinFire.Graphics.Models.Views
{
    public class DefaultCADViewItemModel : CADViewItemModel
    {
        public const string DefaultCADViewName = "DefaultCADView";

        public override ViewType Type
        {
            get { return ViewType.DefaultCAD; }
        }

        public override string DisplayName
        {
            get { return Application.Current.TryFindResource(DefaultCADViewName).ToString(); }
        }

        /// <summary>
        /// A null capture name falls back to DefaultCADView, which is also passed for the two
        /// arguments after it.
        /// </summary>
        public DefaultCADViewItemModel(string captureName, CADSubAssemblyRootItemModel cadAssemblyItemModel, CameraKit cameraKit)
            : base(captureName ?? DefaultCADViewName, DefaultCADViewName, DefaultCADViewName, cadAssemblyItemModel, cameraKit)
        {
        }
    }
}
