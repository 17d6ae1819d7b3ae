using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
namespace SpinFire.Graphics.Models.Assembly
{
	/// <summary>
	/// Container for ConversionPreviewModels coming from Datakit.
	/// </summary>
	public class RepresentationItemModel : AssemblyBranchItemModel
	{
		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <param name="newParent">New parent.</param>
		/// <returns>A new object that is a copy of this instance.</returns>
		protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
		{
			// Children must be copied after the container exists, because CreateChildrenCopy adds
			// them under the result.
			var result = new RepresentationItemModel(newParent.CADModelItemModel, this, newParent);
			result.CreateChildrenCopy(this);
			return result;
		}

		/// <summary>
		/// Create representation item.
		/// </summary>
		/// <param name="graphics3DModel">Graphics3DModel.</param>
		/// <param name="cadModelItemModel">CADModelItemModel.</param>
		/// <param name="name">Name.</param>
		/// <param name="component">Component.</param>
		/// <param name="parent">Parent.</param>
		public RepresentationItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, HPS.Component component, AssemblyBranchItemModel parent) :
			base(AssemblyItemType.RepresentationItem, graphics3DModel, cadModelItemModel, name, component, parent)
		{
		}

		/// <summary>
		/// Creates a copy from representation.
		/// </summary>
		/// <param name="cadModelItemModel">CAD model item model.</param>
		/// <param name="representationItemModel">RepresentationItemModel.</param>
		/// <param name="parent">Parent.</param>
		protected RepresentationItemModel(CADModelItemModel cadModelItemModel, RepresentationItemModel representationItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, representationItemModel, parent)
		{
		}
	}
}
