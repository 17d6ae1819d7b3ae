/*
 * Maps each node of the 3D assembly browser tree to a data template using the assembly item type
 * of the node's model. Most item types map one to one to a template property that the view sets.
 * Feature branches and features look one step deeper, at the feature type of the concrete model,
 * to choose among feature-specific templates. Items that aren't assembly item view models, and
 * item types without a case, use the assembly branch template. Features whose type is missing or
 * has no case use the generic feature template.
 */
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Features;
using SpinFire.Viewer.ViewModels.Assembly;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Viewer.Selectors;

public class Browser3DAssemblyDataTemplateSelector : DataTemplateSelector
{
   #region DataTemplates

   /// <summary>
   /// Each property holds the template for one item or feature type. If a property is left unset,
   /// SelectTemplate returns null for that case.
   /// </summary>
   public DataTemplate SceneItemDataTemplate { get; set; }

   public DataTemplate AssemblyBranchItemDataTemplate { get; set; }

   public DataTemplate PartItemDataTemplate { get; set; }

   public DataTemplate SetItemDataTemplate { get; set; }

   /// <summary>
   /// BRep and PolyBRep variants of the same shape kind are separate enum cases, and each has its
   /// own template.
   /// </summary>
   public DataTemplate BRepOpenShellItemDataTemplate { get; set; }

   public DataTemplate PolyBRepOpenShellItemDataTemplate { get; set; }

   public DataTemplate BRepSolidItemDataTemplate { get; set; }

   public DataTemplate PolyBRepSolidItemDataTemplate { get; set; }

   public DataTemplate PlaneAssemblyItemDataTemplate { get; set; }

   public DataTemplate PolylineItemDataTemplate { get; set; }

   public DataTemplate PointsetItemDataTemplate { get; set; }

   public DataTemplate BRepSurfaceItemDataTemplate { get; set; }

   public DataTemplate TessellatedSurfaceItemDataTemplate { get; set; }

   public DataTemplate PolywireItemDataTemplate { get; set; }

   /// <summary>
   /// This template and the ones after it are reached only through the FeatureTree, FeatureBranch
   /// and Feature cases.
   /// </summary>
   public DataTemplate FeatureTreeItemDataTemplate { get; set; }

   /// <summary>
   /// Used for feature branches whose feature type is CutOut or CutOutNext.
   /// </summary>
   public DataTemplate FeatureBranchCutOutItemDataTemplate { get; set; }

   /// <summary>
   /// Used for every other feature branch, including branches whose model has no feature type.
   /// </summary>
   public DataTemplate FeatureBranchGroupItemDataTemplate { get; set; }

   /// <summary>
   /// Fallback for features with no model type, or with a type that has no template of its own
   /// below.
   /// </summary>
   public DataTemplate FeatureItemDataTemplate { get; set; }

   public DataTemplate ChamferFeatureItemDataTemplate { get; set; }

   public DataTemplate FilletFeatureItemDataTemplate { get; set; }

   public DataTemplate HoleFeatureItemDataTemplate { get; set; }

   public DataTemplate ExtrudeFeatureItemDataTemplate { get; set; }

   public DataTemplate MirrorFeatureItemDataTemplate { get; set; }

   public DataTemplate RevolveFeatureItemDataTemplate { get; set; }

   public DataTemplate SweepFeatureItemDataTemplate { get; set; }

   public DataTemplate PlaneFeatureItemDataTemplate { get; set; }

   public DataTemplate CoordinateSystemFeatureItemDataTemplate { get; set; }

   #endregion

   public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Anything that isn't an assembly item view model gets the branch template rather than
        // null.
        if (item is not AssemblyItemViewModel assemblyItemViewModel)
        {
            return AssemblyBranchItemDataTemplate;
        }

        // AssemblyItemModel is read without a null check, so every assembly item view model
        // reaching here must carry a model.
        switch (assemblyItemViewModel.AssemblyItemModel.Type)
        {
            case AssemblyItemModel.AssemblyItemType.Scene:
                return SceneItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Part:
                return PartItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Set:
                return SetItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.BRepOpenShell:
                return BRepOpenShellItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.PolyBRepOpenShell:
                return PolyBRepOpenShellItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.BRepSolid:
                return BRepSolidItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.PolyBRepSolid:
                return PolyBRepSolidItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.BRepSurface:
                return BRepSurfaceItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.TessellatedSurface:
                return TessellatedSurfaceItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.PlaneItem:
                return PlaneAssemblyItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Polyline:
                return PolylineItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Pointset:
                return PointsetItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Polywire:
                return PolywireItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.FeatureTree:
                return FeatureTreeItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.FeatureBranch:
                // The as-cast gives null when a model is tagged FeatureBranch but isn't a
                // FeatureBranchModel. The ?. operator then yields a null feature type, which leads
                // to the group template, just as a branch with no type does.
                var fbType = (assemblyItemViewModel.AssemblyItemModel as FeatureBranchModel)?.FeatureType;

                if (fbType != null)
                {
                    // Only the two cut-out kinds are singled out here. For example, a branch whose
                    // type is Chamfer leaves this switch and returns the group template.
                    switch (fbType.Value)
                    {
                        case FeatureModel.FeatureType.CutOut:
                        case FeatureModel.FeatureType.CutOutNext:
                            return FeatureBranchCutOutItemDataTemplate;
                    }
                }
                return FeatureBranchGroupItemDataTemplate;
            case AssemblyItemModel.AssemblyItemType.Feature:
                // Single features use the same pattern: a failed cast or a missing
                // FeatureModelType gives the generic feature template.
                var fType = (assemblyItemViewModel.AssemblyItemModel as FeatureModel)?.FeatureModelType;

                if (fType != null)
                {
                    // Example: a Fillet feature returns the fillet template. A CutOut feature,
                    // which has a template only at branch level, takes the default case and gets
                    // the generic feature template.
                    switch (fType.Value)
                    {
                        case FeatureModel.FeatureType.Chamfer:
                            return ChamferFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Extrusion:
                            return ExtrudeFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Fillet:
                            return FilletFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Hole:
                            return HoleFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Mirror:
                            return MirrorFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Revolution:
                            return RevolveFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Sweep:
                            return SweepFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.Plane:
                            return PlaneFeatureItemDataTemplate;
                        case FeatureModel.FeatureType.CoordinateSystem:
                            return CoordinateSystemFeatureItemDataTemplate;
                        default:
                            return FeatureItemDataTemplate;
                    }
                }
                else
                {
                    return FeatureItemDataTemplate;
                }
            // Any assembly item type not listed above, such as an unlisted enum value, is shown
            // with the branch template.
            default:
            return AssemblyBranchItemDataTemplate;
        }

    }
}
