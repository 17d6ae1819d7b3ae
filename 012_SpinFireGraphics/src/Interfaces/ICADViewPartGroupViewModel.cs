/*
 * Holds a secondary highlight flag and is told when views are created.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Graphics.Interfaces
{
	public interface ICADViewPartGroupViewModel
	{
		bool IsSecondarilyHighlighted { get; set; }

		void OnCADViewCreated(CADViewItemModel viewItemModel);
	}
}
