#region Using directives

using SpinFire.Graphics.Factories;

using System.Xml.Serialization;

#endregion

namespace SpinFire.Graphics.Models.Views.Serialization
{
	/// <summary>
	/// This XML type name is what stored views carry, so renaming it breaks reading existing files.
	/// </summary>
	[XmlType("Packing3DUserView")]
	public class Packing3DUserViewData : UserViewData
	{
		#region Properties

		/// <summary>
		/// Gets the type of the geometry data.
		/// </summary>
		[XmlIgnore]
		public override GeometryData.GeometryDataType GeometryDataType => GeometryData.GeometryDataType.Packing3D;

		#endregion

		#region Methods

		/// <summary>
		/// Creates the user view item model.
		/// </summary>
		/// <param name="userViewFactory">The user view factory.</param>
		/// <returns></returns>
		public override UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
		{
			// The item model is created on each call and kept in the field, and the name is
			// validated before it is returned.
			_userViewItemModel = new Packing3DViewItemModel(userViewFactory);
			// The name is passed by reference, so validation may rewrite the stored view name.
			ValidateName(ref _name);

			return _userViewItemModel;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Packing3DUserViewData"/> class.
		/// </summary>
		public Packing3DUserViewData() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="Packing3DUserViewData"/> class.
		/// </summary>
		/// <param name="viewName">The view name.</param>
		/// <param name="cameraDirection">The camera direction.</param>
		/// <param name="geometryData">The geometry data.</param>
		/// <param name="cameraKit">The camera kit.</param>
		/// <param name="created">The created.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="isStartup">if set to <c>true</c> [is startup].</param>
		public Packing3DUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection,
			Packing3DGeometryData geometryData, HPS.CameraKit cameraKit, System.DateTime created,
			string userName, bool isStartup) : base(viewName, cameraDirection, geometryData, cameraKit,
				created, userName, isStartup) { }
		#endregion
	}
}
