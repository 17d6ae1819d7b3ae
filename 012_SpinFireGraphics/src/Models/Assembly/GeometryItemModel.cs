/*
 * A generic geometry tree item that carries an id. The public constructor fixes the type to
 * Geometry. The protected constructors let subclasses pass their own type and either a Component
 * or a Key. CreateCopy rebuilds the item under the new parent's CAD model without copying
 * children.
 */
using HPS;
using SpinFire.LinearAlgebra;

namespace SpinFire.Graphics.Models.Assembly
{
    public class GeometryItemModel : AssemblyItemModel
    {
        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            return new GeometryItemModel(newParent.CADModelItemModel, this, newParent);
        }

        protected GeometryItemModel(CADModelItemModel cadModelItemModel, GeometryItemModel geometryItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, geometryItemModel, parent)
        {
        }

        /// <summary>
        /// The id parameter comes before name here but is passed last to the base constructor. The
        /// Key overload below does the same.
        /// </summary>
        protected GeometryItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, Component component, AssemblyBranchItemModel parent) : base(type, graphics3DModel, cadModelItemModel, name, component, parent, id)
        {
        }

        protected GeometryItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, Key key, AssemblyBranchItemModel parent) : base(type, graphics3DModel, cadModelItemModel, name, key, parent, id)
        {
        }

        public GeometryItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.Geometry, graphics3DModel, cadModelItemModel, name, component, parent, id)
        {
        }
    }
}
