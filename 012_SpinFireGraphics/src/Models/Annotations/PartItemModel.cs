using System.Collections.Generic;
using HPS;
using SpinFire.Graphics.Models.Assembly;
using AssemblyItemModel = SpinFire.Graphics.Models.Assembly.AssemblyItemModel;

namespace SpinFire.Graphics.Models.Annotations
{
    /// <summary>
    /// A part or product occurrence in the annotation scene, holding the PMIs placed on it. Its
    /// defined views go to the scene's planes.
    /// </summary>
    public class PartItemModel : AnnotationBranchItemModel
    {
        public PartItemModel(RootItemModel rootItemModel, SceneItemModel sceneItemModel)
            : base(sceneItemModel, rootItemModel)
        {
            foreach (var annotationItem in GetOwnAnnotationItems(rootItemModel))
            {
                if (annotationItem is Assembly.PMIItemModel pmiItemModel)
                    Children.Add(new PMIItemModel(this, pmiItemModel));
                else if (annotationItem is Assembly.ViewItemModel viewItemModel && viewItemModel.AnnotationPMIItemModel == null)
                    sceneItemModel.PlanesItemModel.AddPlane(viewItemModel);
            }
        }

        /// <summary>
        /// The PMIs and views under the item, leaving out nested parts and occurrences (they get
        /// their own entries).
        /// </summary>
        private static IEnumerable<AssemblyItemModel> GetOwnAnnotationItems(AssemblyItemModel root)
        {
            var stack = new Stack<AssemblyItemModel>(root.AssemblyBranchItemModel.Children);
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                if (item.Type == AssemblyItemModel.AssemblyItemType.PMI || item.Type == AssemblyItemModel.AssemblyItemType.View)
                    yield return item;
                if (item.AssemblyBranchItemModel == null || item.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence ||
                    item.Type == AssemblyItemModel.AssemblyItemType.Part)
                    continue;
                foreach (var child in item.AssemblyBranchItemModel.Children)
                    stack.Push(child);
            }
        }
    }

    /// <summary>
    /// The PMI of an assembly item in the annotation scene.
    /// </summary>
    public partial class PMIItemModel : AnnotationItemModel
    {
        public PMIItemModel(AnnotationBranchItemModel parent, Assembly.PMIItemModel pmiItemModel)
            : base(parent, pmiItemModel)
        {
            pmiItemModel.AnnotationPMIItemModel = this;
        }

        public override AnnotationItemModel FindAnnotationByComponent(Component component)
        {
            return IsSameComponent(this, component) ? this : null;
        }

        public override void UpdateHighlightStyle()
        {
            AssemblyItemModel?.SetHighlightForAnnotationStyle(IsHighlighted);
        }

        /// <summary>
        /// The reloaded PMI is drawn highlighted again when it was.
        /// </summary>
        public void OnComponentReloaded(bool updateHighlightStyle)
        {
            if (updateHighlightStyle)
                UpdateHighlightStyle();
        }

        /// <summary>
        /// Takes the PMI from its part (and the part's view model) and releases it.
        /// </summary>
        public void Remove()
        {
            Parent?.AnnotationItemViewModel?.RemoveChildItem(this);
            Parent?.Children.Remove(this);
            Dispose();
        }

        internal static bool IsSameComponent(AnnotationItemModel annotationItemModel, Component component)
        {
            return component != null && annotationItemModel.Component != null &&
                   AssemblyItemModel.GetExchangeEntity(annotationItemModel.Component) == AssemblyItemModel.GetExchangeEntity(component);
        }
    }

    /// <summary>
    /// The planes node of the annotation scene: one plane per defined view.
    /// </summary>
    public class PlanesItemModel : AnnotationBranchItemModel
    {
        public override string Name => System.Windows.Application.Current.TryFindResource("Planes")?.ToString();

        public PlanesItemModel(SceneItemModel sceneItemModel) : base(sceneItemModel)
        {
        }

        public PlaneItemModel AddPlane(Assembly.ViewItemModel viewItemModel)
        {
            var planeItemModel = new PlaneItemModel(this, viewItemModel);
            Children.Add(planeItemModel);
            AnnotationItemViewModel?.AddChildItem(planeItemModel);
            return planeItemModel;
        }
    }

    /// <summary>
    /// A defined view (plane) of a model with the PMIs it shows.
    /// </summary>
    public class PlaneItemModel : AnnotationBranchItemModel
    {
        public List<AnnotationItemModel> PMIItemModels { get; } = new List<AnnotationItemModel>();

        public PlaneItemModel(PlanesItemModel planesItemModel, Assembly.ViewItemModel viewItemModel)
            : base(planesItemModel, viewItemModel)
        {
            viewItemModel.AnnotationPMIItemModel = this;
        }

        public override AnnotationItemModel FindAnnotationByComponent(Component component)
        {
            return PMIItemModel.IsSameComponent(this, component) ? this : base.FindAnnotationByComponent(component);
        }

        public override void UpdateHighlightStyle()
        {
            AssemblyItemModel?.SetHighlightForAnnotationStyle(IsHighlighted);
        }

        /// <summary>
        /// Takes the plane from the planes node and releases it; its view keeps no plane.
        /// </summary>
        public void Remove()
        {
            Parent?.AnnotationItemViewModel?.RemoveChildItem(this);
            Parent?.Children.Remove(this);
            if (AssemblyItemModel is Assembly.ViewItemModel viewItemModel)
                viewItemModel.AnnotationPMIItemModel = null;
            Dispose();
        }
    }
}
