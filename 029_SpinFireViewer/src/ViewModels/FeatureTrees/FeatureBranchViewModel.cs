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
    ///   Represents the branch model in the tree view
    /// </summary>
    public class FeatureBranchViewModel : AssemblyBranchItemViewModel
    {
        #region Properties

        /// <summary>
        /// The label is looked up in application resources; if the "FeatureGroup" key is missing,
        /// TryFindResource returns null and ToString throws.
        /// </summary>
        protected override string TypeText => Application.Current.TryFindResource("FeatureGroup").ToString();

        /// <summary>
        /// Feature group branches cannot be dragged, dropped or transformed in the browser, but
        /// they can be selected.
        /// </summary>
        public override bool CanBeDropped => false;

        public override bool CanBeDragged => false;

        public override bool CanBeSelected => true;

        /// <summary>
        /// It uses the same content type id as single features and the feature tree root.
        /// </summary>
        public override int TypeId => (int)SpinFire.Common.Interfaces.FileTypeData.eContentType.Feature;

        public override bool CanBeTransformed => false;

        #endregion Properties;

        /// <summary>
        ///   Initializes a new instance of the <see cref="FeatureBranchViewModel" /> class.
        /// </summary>
        /// <param name="windowManager">window manager</param>
        /// <param name="events">event aggregator</param>
        /// <param name="graphics3DModel">assembly model</param>
        /// <param name="assemblyItemModel">assembly model</param>
        /// <param name="parent">The current parent assembly model.</param>
        /// <param name="browser3DAssemblyViewModel">The 3D assembly browser view model</param>
        public FeatureBranchViewModel(ICustomMainWindowManager windowManager, IEventAggregator events,
            Graphics3DModel graphics3DModel,
            AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
