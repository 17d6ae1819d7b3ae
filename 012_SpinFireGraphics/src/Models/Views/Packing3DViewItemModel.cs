/*
 * Holds a user view item whose view data is the factory's current data, cast to packing view data;
 * initializing geometry creates empty packing geometry only when the item has none.
 */
using SpinFire.Graphics.Factories;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.Visualize.ExtendedHPS;

namespace SpinFire.Graphics.Models.Views
{
	public class Packing3DViewItemModel : UserViewItemModel
	{
		private readonly Packing3DUserViewData _viewData;

		public Packing3DUserViewData ViewData
		{
			get { return _viewData; }
		}

		public override void InitializeGeometry()
		{
			if (!HasGeometry)
			{
				ViewData.Geometry = new Packing3DGeometryData();
			}
		}

		public Packing3DViewItemModel(UserViewFactory userViewFactory) : base(userViewFactory)
		{
			// The cast throws InvalidCastException if the factory holds any other kind of user
			// view data.
			_viewData = (Packing3DUserViewData)userViewFactory.UserViewData;
		}
	}
}
