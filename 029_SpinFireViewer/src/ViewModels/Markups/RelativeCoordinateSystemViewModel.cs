/*
 * Entry in the relative-to list of coordinate systems; it wraps a model and gives its display
 * name, using the localized name for the global system.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class RelativeCoordinateSystemViewModel : PropertyChangedBase
	{
		public CoordinateSystemModel CoordinateSystemModel { get; private set; }

		public string Name
		{
			get
			{
				// The global system shows its localized display name instead of its stored Name.
				if (CoordinateSystemModel.Type == MarkupModel.MarkupType.GlobalCoordinates)
				{
					return ((GlobalCoordinatesModel) CoordinateSystemModel).GetDisplayName();
				}

				return CoordinateSystemModel.Name;
			}
		}

		public RelativeCoordinateSystemViewModel(CoordinateSystemModel coordinateSystemModel)
		{
			CoordinateSystemModel = coordinateSystemModel;
		}
	}
}
