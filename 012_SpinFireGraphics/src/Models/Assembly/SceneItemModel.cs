using System.Windows.Media;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
namespace SpinFire.Graphics.Models.Assembly
{
	/// <summary>
	/// Container for ConversionPreviewModels coming from HPSE.
	/// </summary>
	public partial class SceneItemModel : AssemblyBranchItemModel
	{
		/// <summary>
		/// Gets or sets section profile color.
		/// </summary>
		public override Color? SectionProfileColor
		{
			set
			{
				// Setting the color only passes the value to the children; the scene keeps no
				// color of its own.
				foreach (var child in Children)
				{
					child.SectionProfileColor = value;
				}
			}
		}

		/// <summary>
		/// Gets net modelling matrix.
		/// </summary>
		/// <remarks>Free function, no state change.</remarks>
		public override HPS.MatrixKit NetModellingMatrix
		{
			get
			{
				// Returns a fresh matrix kit on each get, so the scene adds no modelling transform
				// to its children.
				return new HPS.MatrixKit();
			}
		}

		/// <summary>
		/// Gets whether this instance may be copied or not. If the current instance is a Scene, once overridden and returning false, cannot be copied.
		/// </summary>
		public override bool CanBeCopied
		{
			get
			{
				// A scene is never copied.
				return false;
			}
		}

		/// <summary>
		/// Get material mapping.
		/// </summary>
		/// <param name="materialMappingKit">MaterialMappingKit.</param>
		/// <returns>True if has material mapping, false otherwise.</returns>
		protected internal override bool GetMaterialMapping(out HPS.MaterialMappingKit materialMappingKit)
		{
			// The material mapping is taken from the first child only; a scene with no children
			// throws here.
			return Children[0].GetMaterialMapping(out materialMappingKit);
		}

		/// <summary>
		/// Set render mode.
		/// </summary>
		/// <param name="renderMode">Mode.</param>
		public override void SetRenderMode(RenderMode renderMode)
		{
			foreach (var child in Children)
			{
				child.SetRenderMode(renderMode);
			}
		}

		/// <summary>
		/// Set whether is visible or not.
		/// </summary>
		/// <param name="value">Whether is visible or not.</param>
		/// <param name="viewIndex">View index.</param>
		/// <param name="applyState">Whether apply state or not.</param>
		/// <param name="updateStyle">Whether update style.</param>
		/// <param name="applyStyle">Whether reapply the style.</param>
		/// <param name="startupGeometryData">Geometry data required at startup. No need to update it in that case.</param>
		/// <param name="suppressVisibilityChangedEvent">Whether to chose to not raise the event, for example on initialization.</param>
		public override void SetIsVisible(bool value, int viewIndex, bool applyState = true, bool updateStyle = true, bool applyStyle = true, GeometryData startupGeometryData = null, bool suppressVisibilityChangedEvent = false)
		{
			foreach (var child in Children)
			{
				// Each child is told to suppress its event, so that only one visibility change is
				// raised, for the scene, whatever the caller passed.
				child.SetIsVisible(value, viewIndex, applyState, updateStyle, applyStyle, startupGeometryData, true);
			}
			if (AssemblyItemViewModel.IsSelected)
			{
				// The highlight follows the new visibility only while the scene is selected in the
				// tree.
				SetHighlightStyle(value);
			}
			Graphics3DModel.OnVisibilityChanged(this);
		}

		/// <summary>
		/// Set display mode.
		/// </summary>
		/// <param name="value">Whether set surfaces and solids display mode or not.</param>
		/// <param name="viewIndex">View index.</param>
		/// <param name="applyState">Whether apply state or not.</param>
		/// <param name="applyStyle">Whether reapply the style.</param>
		public override void SetDisplaySurfacesAndSolids(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
		{
			foreach (var child in Children)
			{
				child.SetDisplaySurfacesAndSolids(value, viewIndex, applyState, applyStyle);
			}
		}

		/// <summary>
		/// Set display mode.
		/// </summary>
		/// <param name="value">Whether set curves and polywires display mode or not.</param>
		/// <param name="viewIndex">View index.</param>
		/// <param name="applyState">Whether apply state or not.</param>
		/// <param name="applyStyle">Whether reapply the style.</param>
		public override void SetDisplayCurveAndPolyWire(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
		{
			foreach (var child in Children)
			{
				child.SetDisplayCurveAndPolyWire(value, viewIndex, applyState, applyStyle);
			}
		}

		/// <summary>
		/// Set display mode.
		/// </summary>
		/// <param name="value">Whether set points display mode or not.</param>
		/// <param name="viewIndex">View index.</param>
		/// <param name="applyState">Whether apply state or not.</param>
		/// <param name="applyStyle">Whether reapply the style.</param>
		public override void SetDisplayPoints(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
		{
			foreach (var child in Children)
			{
				child.SetDisplayPoints(value, viewIndex, applyState, applyStyle);
			}
		}

		/// <summary>
		/// Set transparency mode of the faces.
		/// </summary>
		/// <param name="value">Transparency enabled.</param>
		/// <param name="viewIndex">View index.</param>
		/// <param name="applyState">Whether apply state or not.</param>
		/// <param name="applyStyle">Whether reapply the style.</param>
		public override void SetWhetherCutMaterialIsHidden(bool value, int viewIndex, bool applyState = true, bool applyStyle = true)
		{
			foreach (var child in Children)
			{
				child.SetWhetherCutMaterialIsHidden(value, viewIndex, applyState, applyStyle);
			}
		}

		/// <summary>
		/// Create scene.
		/// </summary>
		/// <param name="graphics3DModel">Graphics3DModel.</param>
		public SceneItemModel(Graphics3DModel graphics3DModel) : base(AssemblyItemType.Scene, graphics3DModel, null, "Scene", null, (HPS.Key)null, null)
		{
		}
	}
}
