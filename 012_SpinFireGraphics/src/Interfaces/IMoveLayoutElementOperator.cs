/*
 * Takes HPS mouse down, move and up events, each returning a bool.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface IMoveLayoutElementOperator
	{
		bool OnMouseDown(MouseEvent mouseEvent);

		bool OnMouseMove(MouseEvent mouseEvent);

		bool OnMouseUp(MouseEvent mouseEvent);
	}
}
