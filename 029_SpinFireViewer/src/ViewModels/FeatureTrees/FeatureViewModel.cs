using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Viewer.Managers;
using SpinFire.Viewer.ViewModels.Assembly;
using System.Windows;

namespace SpinFire.Viewer.ViewModels.FeatureTrees
{
    /// <summary>
    ///   Represents the part model in the tree view
    /// </summary>
    public class FeatureViewModel : AssemblyItemViewModel
    {
        #region Properties

        /// <summary>
        /// If the "Feature" resource key is missing, ToString is called on null and throws.
        /// </summary>
        protected override string TypeText => Application.Current.TryFindResource("Feature").ToString();

        public override bool CanBeDropped => false;

        public override bool CanBeDragged => false;

        public override bool CanBeSelected => true;

        public override int TypeId => (int)FileTypeData.eContentType.Feature;

        public override bool CanBeTransformed => false;

        #endregion Properties;

        /// <summary>
        ///   Initializes a new instance of the <see cref="FeatureViewModel" /> class.
        /// </summary>
        /// <param name="windowManager">window manager</param>
        /// <param name="events">event aggregator</param>
        /// <param name="graphics3DModel">assembly model</param>
        /// <param name="assemblyItemModel">assembly model</param>
        /// <param name="parent">The current parent assembly model.</param>
        /// <param name="browser3DAssemblyViewModel">The 3D assembly browser view model</param>
        public FeatureViewModel(ICustomMainWindowManager windowManager, IEventAggregator events, Graphics3DModel graphics3DModel,
            AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
