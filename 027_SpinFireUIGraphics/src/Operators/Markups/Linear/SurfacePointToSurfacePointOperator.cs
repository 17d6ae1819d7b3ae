/*
 * Measures the distance between two points picked on surfaces in a 3D canvas. The constructor
 * builds two surface-point selection models with identical arguments, and GetSelectedItems exposes
 * them to the base distance operator in pick order. CreateMarkup passes both models, with the
 * current distance type, to a public static factory. That factory returns a markup only when both
 * models exist and each holds a selection point, converting the two HPS points to Point3D first.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System.Windows;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	/// <summary>
	/// Distance operator whose two picks are both surface points. The first model's point is passed
	/// to the markup model as point1, the second as point2.
	/// </summary>
	public class SurfacePointToSurfacePointOperator :
		DistanceOperator<Interactive3DCanvas, Interactive3DView>
	{
		#region Fields

		private readonly SelectedPointOnSurfaceModel m_selectedSurfacePointModel;
		/// <summary>
		/// Second pick. It is built with the same arguments as the first, so the two models differ
		/// only in their order in GetSelectedItems.
		/// </summary>
		private readonly SelectedPointOnSurfaceModel m_selectedSurfacePointModel2;

		#endregion Fields

		#region Methods
		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				m_selectedSurfacePointModel,
				m_selectedSurfacePointModel2
			};
		}

		protected override MarkupModel CreateMarkup(in Point3D initialPoint)
		{
			return CreateSurfacePointToSurfacePointModel(InteractiveCanvas.Graphics3DModel, initialPoint,
				m_selectedSurfacePointModel, m_selectedSurfacePointModel2, DistanceType);
		}

		public static SurfacePointToSurfacePointModel CreateSurfacePointToSurfacePointModel(
			Graphics3DModel graphics3DModel, in Point3D initialPoint,
			SelectedPointOnSurfaceModel selectedSurfacePointModel, SelectedPointOnSurfaceModel selectedSurfacePointModel2,
			DistanceType distanceType)
		{
			// The nested checks turn away null models as well as models without a point, and any
			// miss falls through to the null return. For example, with the first point picked and
			// the second not yet picked, the result is null.
			if (selectedSurfacePointModel != null)
			{
				if (selectedSurfacePointModel.SelectionPoint.HasValue)
				{
					if (selectedSurfacePointModel2 != null)
					{
						if (selectedSurfacePointModel2.SelectionPoint.HasValue)
						{
							HPS.Point firstPoint = selectedSurfacePointModel.SelectionPoint.Value;
							HPS.Point secondPoint = selectedSurfacePointModel2.SelectionPoint.Value;

							Point3D point1 = firstPoint.ToPoint3D();
							Point3D point2 = secondPoint.ToPoint3D();

							return SurfacePointToSurfacePointModel.Create(graphics3DModel, point1, point2, initialPoint, distanceType);
						}
					}
				}
			}

			return null;
		}
		#endregion Methods

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SurfacePointToSurfacePointOperator"/> class.
		/// </summary>
		/// <param name="events">The event aggregator.</param>
		/// <param name="interactive3DCanvas">The interactive canvas.</param>
		public SurfacePointToSurfacePointOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
			: base(events, interactive3DCanvas)
		{
			this.MeasurementDisplayNameResourceKey = "SurfacePointToSurfacePoint";

			m_selectedSurfacePointModel = new SelectedPointOnSurfaceModel(
				interactive3DCanvas, this.HighlightingSegmentKey, false);

			m_selectedSurfacePointModel2 = new SelectedPointOnSurfaceModel(
				interactive3DCanvas, this.HighlightingSegmentKey, false);
		}
		#endregion Constructors
	}
}
