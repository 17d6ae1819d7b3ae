/*
 * 2D view that enables or cancels handle transforms on shapes and updates them on resize.
 */
namespace SpinFire.Graphics.Interfaces
{
	public interface IInteractive2DView : IInteractiveView
	{
		void EnableTransformByHandles(IShapeModel shapeModel);

		void CancelTransformByHandles(IShapeModel shapeModel, bool cancelHighlighted = false);

		void TransformByHandlesOnViewSizeChanged();
	}
}
