using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
namespace SpinFire.Graphics.Models.Assembly
{
	/// <summary>
	/// PolylineItemModel.
	/// </summary>
	public class PolylineItemModel : PolyItemModel
	{
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <param name="newParent">New parent.</param>
		/// <returns>A new object that is a copy of this instance.</returns>
		protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
		{
			// The copy uses the new parent's CAD model, so it can belong to a different model than
			// the source.
			return new PolylineItemModel(newParent.CADModelItemModel, this, newParent);
		}

		/// <summary>
		/// Create polyline.
		/// </summary>
		/// <param name="graphics3DModel">Graphics3DModel.</param>
		/// <param name="cadModelItemModel">CADModelItemModel.</param>
		/// <param name="id">ID.</param>
		/// <param name="name">Name.</param>
		/// <param name="component">Component.</param>
		/// <param name="parent">Parent.</param>
		public PolylineItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, HPS.Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.Polyline, graphics3DModel, cadModelItemModel, id, name, component, parent)
		{
		}

		/// <summary>
		/// Creates a copy from polyline.
		/// </summary>
		/// <param name="cadModelItemModel">CAD model item model.</param>
		/// <param name="polylineItemModel">PolylineItemModel.</param>
		/// <param name="parent">Parent.</param>
		protected PolylineItemModel(CADModelItemModel cadModelItemModel, PolylineItemModel polylineItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, polylineItemModel, parent)
		{
		}
	}
}
