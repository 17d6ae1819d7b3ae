/*
 * Told when a CAD view model group model is created.
 */
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Graphics.Interfaces
{
	public interface ICADViewGroupViewModel
	{
		void OnCADViewModelGroupCreated(CADViewModelGroupModel cadViewModelGroupModel);
	}
}
