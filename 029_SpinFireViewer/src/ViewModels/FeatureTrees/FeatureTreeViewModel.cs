/*
 * Tree-view node that stands for the feature collection under an assembly branch: it labels itself
 * from the "Features" resource, reports the feature content type, and refuses drag, drop,
 * selection and transformation, leaving all other behaviour to the base branch view model, which
 * receives every constructor argument unchanged.
 */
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
    public class FeatureTreeViewModel : AssemblyBranchItemViewModel
    {
        #region Properties

        protected override string TypeText => Application.Current.TryFindResource("Features").ToString();

        public override bool CanBeDropped => false;

        public override bool CanBeDragged => false;

        /// <summary>
        /// Unlike FeatureBranchViewModel, which allows selection, this node can never be selected.
        /// </summary>
        public override bool CanBeSelected => false;

        public override int TypeId => (int)FileTypeData.eContentType.Feature;

        public override bool CanBeTransformed => false;

        #endregion Properties;

        public FeatureTreeViewModel(ICustomMainWindowManager windowManager, IEventAggregator events,
            Graphics3DModel graphics3DModel,
            AssemblyItemModel assemblyItemModel, AssemblyBranchItemViewModel parent,
            Browser3DAssemblyViewModel browser3DAssemblyViewModel)
            : base(windowManager, events, graphics3DModel, assemblyItemModel, parent, browser3DAssemblyViewModel)
        {
        }
    }
}
