using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
namespace SpinFire.Graphics.Models.Assembly
{
	/// <summary>
	/// PointsetItemModel.
	/// </summary>
	public class PointsetItemModel : PolyItemModel
	{
		/// <summary>
		/// Apply style.
		/// </summary>
		private void ApplyStyle()
		{
			// The portfolio defines the point-set style; the segment takes it by name.
			SegmentKey.GetStyleControl().SetNamed(StyleManager.Style.Pointset.ToName());
			// Vertex visibility is unset so that the applied style decides whether points show.
			SegmentKey.GetVisibilityControl().UnsetVertices();
		}

		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <param name="newParent">New parent.</param>
		/// <returns>A new object that is a copy of this instance.</returns>
		protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
		{
			return new PointsetItemModel(newParent.CADModelItemModel, this, newParent);
		}

		/// <summary>
		/// This method notifies the model that its component has been installed.
		/// </summary>
		protected override void OnComponentReloaded()
		{
			// The style is applied again after a reload, because the reloaded segment does not
			// keep the earlier settings.
			ApplyStyle();
			base.OnComponentReloaded();
		}

		/// <summary>
		/// Create pointset.
		/// </summary>
		/// <param name="graphics3DModel">Graphics3DModel.</param>
		/// <param name="cadModelItemModel">CADModelItemModel.</param>
		/// <param name="id">ID.</param>
		/// <param name="name">Name.</param>
		/// <param name="component">Component.</param>
		/// <param name="parent">Parent.</param>
		public PointsetItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string id, string name, HPS.Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.Pointset, graphics3DModel, cadModelItemModel, id, name, component, parent)
		{
			// The copy constructor does not call ApplyStyle, so a copy depends on the styling
			// already on the segment it shares.
			ApplyStyle();
		}

		/// <summary>
		/// Creates a copy from pointset.
		/// </summary>
		/// <param name="cadModelItemModel">CAD model item model.</param>
		/// <param name="pointsetItemModel">PointsetItemModel.</param>
		/// <param name="parent">Parent.</param>
		protected PointsetItemModel(CADModelItemModel cadModelItemModel, PointsetItemModel pointsetItemModel, AssemblyBranchItemModel parent) : base(cadModelItemModel, pointsetItemModel, parent)
		{
		}
	}
}
