/*
 * Layout element that can be positioned, tests a point against itself, and exposes its layout.
 */
using HPS;
using SpinFire.Graphics.Layouts;
using Layout = SpinFire.Graphics.Layouts.Layout;

namespace SpinFire.Graphics.Interfaces
{
	public interface IMovableLayoutElement
	{
		void SetPosition(Point position);

		bool CheckPoint(Point point);

		Layout GraphicsLayout { get; }
	}
}
