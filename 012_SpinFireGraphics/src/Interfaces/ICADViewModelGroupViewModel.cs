/*
 * Receives creation and removal of part groups and default view removal, and can delete itself.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Graphics.Interfaces
{
	public interface ICADViewModelGroupViewModel
	{
		void OnCADViewPartGroupCreated(CADViewPartGroupModel cadViewPartGroupModel);

		void OnCADViewPartGroupRemoved(CADViewPartGroupModel cadViewPartGroupModel);

		void OnDefaultCADViewRemoved();

		void Delete();
	}
}
