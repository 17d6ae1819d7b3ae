/*
 * Mirrors an assembly tree as an annotation tree rooted at a scene node. A planes node is created
 * first, and one part node is added for each product occurrence or part that yields at least one
 * annotation. Every change to the model's children is repeated on the attached annotation view
 * model when one exists. Lookups route an HPS component to the part nodes or to the planes node by
 * its component type. Removal works either on one PMI or view item, pruning its part node once it
 * is empty, or on every part and plane tied to one CAD sub-assembly root.
 */
using SpinFire.Graphics.Models.Assembly;
using System.Linq;
using System.Windows;
using AssemblyItemModel = SpinFire.Graphics.Models.Assembly.AssemblyItemModel;


namespace SpinFire.Graphics.Models.Annotations
{
    public class SceneItemModel : AnnotationBranchItemModel
    {
        private readonly PlanesItemModel _planesItemModel;

        /// <summary>
        /// Read from the application resources on each access rather than stored.
        /// </summary>
        public override string Name => Application.Current.TryFindResource("Scene").ToString();

        public PlanesItemModel PlanesItemModel => _planesItemModel;

        /// <summary>
        /// Walks depth first, so an item's part node is added before the part nodes of its
        /// descendants. A null branch ends the recursion, which also covers leaves.
        /// </summary>
        public void ExtractChildrenFromComponent(AssemblyBranchItemModel assemblyBranchItemModel)
        {
            if (assemblyBranchItemModel == null) return;

            foreach (var descendant in assemblyBranchItemModel.Children
                .Where(a => a.Type is AssemblyItemModel.AssemblyItemType.ProductOccurrence or AssemblyItemModel.AssemblyItemType.Part)
                .ToList())
            {
                AddChildIfContainsValidPMIAndView((RootItemModel)(object)descendant);
                ExtractChildrenFromComponent(descendant.AssemblyBranchItemModel);
            }
        }

        /// <summary>
        /// The part node is always built, but it is discarded when it has no annotation children.
        /// The model is updated even without a view model. With one, the planes node's check state
        /// is refreshed before the scene's.
        /// </summary>
        private void AddChildIfContainsValidPMIAndView(RootItemModel child)
        {
            var partModel = new PartItemModel(child, this);

            if (partModel.Children.Count == 0) return;

            Children.Add(partModel);

            if (AnnotationItemViewModel == null) return;

            AnnotationItemViewModel.AddChildItem(partModel);
            _planesItemModel.AnnotationItemViewModel.UpdateIsChecked();
            AnnotationItemViewModel.UpdateIsChecked();
        }

        /// <summary>
        /// A null component, or one whose type is None, yields null. PMI components are matched
        /// through the mask test and searched across part nodes, returning the first hit. View
        /// components use an exact type comparison and are looked up only in the planes node.
        /// </summary>
        public AnnotationItemModel GetAnnotationByComponent(HPS.Component component)
        {
            if (component == null || component.Type() == HPS.Type.None)
                return null;

            if (component.HasComponentType(HPS.Component.ComponentType.ExchangePMIMask))
            {
                return Children
                    .OfType<PartItemModel>()
                    .Select(a => a.FindAnnotationByComponent(component))
                    .FirstOrDefault(a => a != null);
            }

            if (component.GetComponentType() == HPS.Component.ComponentType.ExchangeView)
            {
                return PlanesItemModel.FindAnnotationByComponent(component);
            }

            return null;
        }

        /// <summary>
        /// Only PMI and View items carry a linked annotation, so other types return before the
        /// casts below.
        /// </summary>
        public void RemoveAnnotation(AssemblyItemModel itemToRemove)
        {
            if (itemToRemove.Type != AssemblyItemModel.AssemblyItemType.PMI
             && itemToRemove.Type != AssemblyItemModel.AssemblyItemType.View) return;

            AnnotationItemModel annotationItemToRemove = null;

            switch (itemToRemove.Type)
            {
                case AssemblyItemModel.AssemblyItemType.PMI:
                    annotationItemToRemove = ((Assembly.PMIItemModel)itemToRemove).AnnotationPMIItemModel;
                    break;
                case AssemblyItemModel.AssemblyItemType.View:
                    annotationItemToRemove = ((ViewItemModel)itemToRemove).AnnotationPMIItemModel;
                    break;
            }

            if (annotationItemToRemove == null) return;

            var parentAnnotationItemModel = annotationItemToRemove.Parent;

            parentAnnotationItemModel.AnnotationItemViewModel?.RemoveChildItem(annotationItemToRemove);
            parentAnnotationItemModel.Children.Remove(annotationItemToRemove);

            // The parent is removed as well only if it is now empty, is a direct child of this
            // scene, and is not the planes node. This means the planes node stays even when empty,
            // and deeper ancestors are never pruned.
            if (parentAnnotationItemModel.Children.Count > 0 || !Children.Contains(parentAnnotationItemModel)
                || parentAnnotationItemModel == _planesItemModel) return;

            AnnotationItemViewModel?.RemoveChildItem(parentAnnotationItemModel);
            Children.Remove(parentAnnotationItemModel);
        }

        /// <summary>
        /// Both filters compare each item's CADModelItemModel with the given root. The lists are
        /// built before the loops so that Children can be modified while iterating. Part nodes go
        /// first, then plane nodes inside the planes node, which itself stays.
        /// </summary>
        public void RemoveCADSubAssemblyRootModelAnnotations(CADSubAssemblyRootItemModel assemblyItemModel)
        {
            var partItemsToBeRemoved = Children
                .OfType<PartItemModel>()
                .Where(a => a.AssemblyItemModel.CADModelItemModel.Equals(assemblyItemModel))
                .ToList();

            foreach (var partItemModel in partItemsToBeRemoved)
            {
                AnnotationItemViewModel?.RemoveChildItem(partItemModel);
                Children.Remove(partItemModel);
            }

            var planesItemsToBeRemoved = PlanesItemModel.Children
                .OfType<PlaneItemModel>()
                .ToList();

            foreach (var planeItemModel in planesItemsToBeRemoved)
            {
                if (!planeItemModel.AssemblyItemModel.CADModelItemModel.Equals(assemblyItemModel)) continue;

                PlanesItemModel.AnnotationItemViewModel?.RemoveChildItem(planeItemModel);
                PlanesItemModel.Children.Remove(planeItemModel);
            }
        }

        /// <summary>
        /// Has no parent. The planes node is added at construction, so it is the first child.
        /// </summary>
        public SceneItemModel() : base(null, null)
        {
            _planesItemModel = new PlanesItemModel(this);
            Children.Add(PlanesItemModel);
        }
    }
}
