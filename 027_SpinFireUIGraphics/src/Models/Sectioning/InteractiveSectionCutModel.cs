/*
 * Carries section cut results to callers and forwards section cut picking requests to the 3D
 * canvas. SectionCutEdgesModel and ProjectionAreaModel are data contracts that hold edge points
 * with their texts, and a projected area with its direction and label. InteractiveSectionCutModel
 * holds the canvas and the section cut model taken from the canvas's graphics model. Each pick
 * request passes itself as the event handler, so the pick operator's activate, deactivate and pick
 * callbacks come back here. Those callbacks update that shared section cut model.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Picking;
using System.Runtime.Serialization;

namespace SpinFire.UI.Graphics.Models.Sectioning
{
	/// <summary>
	/// Section cut edge points, their texts and an error message
	/// </summary>
	[DataContract]
	public class SectionCutEdgesModel
	{
		[DataMember]
		public Point3D[][][] Points { get; set; }

		[DataMember]
		public string[][] PointsText { get; set; }

		[DataMember]
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Internal, so only this assembly builds instances; the array references are stored as
		/// given, without copying or checking.
		/// </summary>
		internal SectionCutEdgesModel(Point3D[][][] points, string[][] pointsText, string errorMessage) {
			this.ErrorMessage = errorMessage;
			this.PointsText = pointsText;
			this.Points = points;
		}
    }

	/// <summary>
	/// Projection Area
	/// </summary>
	[DataContract]
	public class ProjectionAreaModel
	{
		[DataMember]
		public double Size { get; set; }

		[DataMember]
		public Vector3D Direction { get; set; }

		[DataMember]
		public string Text { get; set; }

		/// <summary>
		/// The string form of a model is its display text, which is null if the model was built
		/// with null text.
		/// </summary>
		public override string ToString() {
			return this.Text;
		}

		internal ProjectionAreaModel(double size, Vector3D direction, string text) {
			this.Direction = direction;
			this.Size = size;
			this.Text = text;
		}
	}

	/// <summary>
	/// Contains three-point section cut functions requiring interative picking and interaction with the 3D view.
	/// </summary>
	public class InteractiveSectionCutModel : IInteractiveSectionCutModel, IPickOperatorEventHandler
	{
		public void EnableDraggingSectionPlane() {
			this.m_Interactive3DCanvas.EnableDraggingSectionPlane();
		}

		public void CancelDraggingSectionPlane() {
			this.m_Interactive3DCanvas.CancelDraggingSectionPlane();
		}

		public IInteractiveSectionPlaneGraphicsModel CreateSectionPlaneGraphicsModel(bool hideMeasurementPopupOnMouseMove) {
			return new InteractiveSectionPlaneGraphicsModel(this.m_Interactive3DCanvas, hideMeasurementPopupOnMouseMove);
		}

		/// <inheritdoc/>
		public void Pick3Vertices() {
			// Passing this instance as handler lets the canvas's pick operator report back through
			// OnActivate, OnDeactivate and OnPick.
			this.m_Interactive3DCanvas.Pick3Vertices(this, this.m_SectionCutModel);
		}

		/// <inheritdoc/>
		public void Pick2Vertices() {
			this.m_Interactive3DCanvas.Pick2Vertices(this, this.m_SectionCutModel);
		}

		/// <inheritdoc/>
		public void PickScreenPoints() {
			this.m_Interactive3DCanvas.PickScreenPoints(2, 2, "SectionCut", this, this.m_SectionCutModel);
		}

		/// <inheritdoc/>
		public void PickScreenOffsetPoints() {
			this.m_Interactive3DCanvas.PickScreenPoints(3, c_CustomSectionStandardCount, "OffsetSection", this, this.m_SectionCutModel);
		}

		/// <inheritdoc/>
		public void PickVertex() {
			this.m_Interactive3DCanvas.PickVertex(this, this.m_SectionCutModel);
		}

		/// <inheritdoc/>
		public void ProjectionArea() {
			this.m_Interactive3DCanvas.ProjectionArea();
		}

		/// <inheritdoc />
		public void OnActivate(PickOperator3DBase pickOperator) {
			// Marks a pick as outstanding so a deactivation that arrives before completion can
			// cancel it.
			this.m_SectionCutModel.PickOperatorPending = true;
		}

		/// <inheritdoc />
		public void OnDeactivate(PickOperator3DBase pickOperator) {
			// OnCancelPickOperator runs only while the flag is set. The flag is cleared afterwards
			// in every case, so a repeated deactivation does not cancel twice.
			if (this.m_SectionCutModel.PickOperatorPending) {
				this.m_SectionCutModel.OnCancelPickOperator();
			}

			this.m_SectionCutModel.PickOperatorPending = false;
		}

		/// <inheritdoc />
		public void OnPick() {
			// The section cut is enabled and updated first so the following canvas refresh draws
			// the new cut.
			this.m_SectionCutModel.EnableWithUpdate();
			this.m_Interactive3DCanvas.Graphics3DModel.RefreshUpdateCanvas();
		}

		public InteractiveSectionCutModel(Interactive3DCanvas interactive3DCanvas) {
			this.m_Interactive3DCanvas = interactive3DCanvas;
			// Reading Graphics3DModel.SectionCutModel here means the canvas must already have its
			// graphics model.
			this.m_SectionCutModel = this.m_Interactive3DCanvas.Graphics3DModel.SectionCutModel;
		}

		private const uint c_SectionCutPointCount = 3;

		/// <summary>
		/// Passed as the second count argument for offset section picks, where plain section cuts
		/// pass 2.
		/// </summary>
		private const uint c_CustomSectionStandardCount = 10;

		private readonly Interactive3DCanvas m_Interactive3DCanvas;

		private readonly SectionCutModel m_SectionCutModel;
	}
}
