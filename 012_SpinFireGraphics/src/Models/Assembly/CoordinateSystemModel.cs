/*
 * A coordinate system tree item. The public constructor sets the type to CoordinateSystem, flushes
 * its segment if one exists, and excludes the item from tree-utility processing. CreateCopy
 * rebuilds the item under the new parent's CAD model without copying children.
 */
using HPS;

namespace SpinFire.Graphics.Models.Assembly
{
    public class CoordinateSystemModel : AssemblyItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            return new CoordinateSystemModel(newParent.CADModelItemModel, this, newParent);
        }

        protected CoordinateSystemModel(CADModelItemModel cadModelItemModel, CoordinateSystemModel coordinateSystemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, coordinateSystemModel, parent)
        {
        }

        public CoordinateSystemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.CoordinateSystem, graphics3DModel, cadModelItemModel, name, component, parent)
        {
            // The null-conditional call skips Flush when the base constructor left no segment.
            SegmentKey?.Flush();
            ExcludeFromTreeUtilitiesProcessing = true;
        }
    }
}
