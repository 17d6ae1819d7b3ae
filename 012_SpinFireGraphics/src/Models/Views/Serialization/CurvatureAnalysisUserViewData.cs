using SpinFire.Graphics.Factories;

using System.Xml.Serialization;

// ReSharper disable once CheckNamespace

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// This XML type name is what stored views carry, so renaming it breaks reading existing files.
    /// </summary>
    [XmlType("CurvatureAnalysisUserView")]
    public class CurvatureAnalysisUserViewData : AnalysisUserViewData
    {
        #region Properties

        /// <summary>
        /// Gets the type of the geometry data.
        /// </summary>
        /// <value>The type of the geometry data.</value>
        [XmlIgnore]
        public override GeometryData.GeometryDataType GeometryDataType => GeometryData.GeometryDataType.CurvatureAnalysis;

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
            _userViewItemModel = new CurvatureAnalysisViewItemModel(userViewFactory);
            // The name is passed by reference, so validation may rewrite the stored view name.
            ValidateName(ref _name);

            return _userViewItemModel;
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CurvatureAnalysisUserViewData"/> class.
        /// </summary>
        public CurvatureAnalysisUserViewData() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CurvatureAnalysisUserViewData"/> class.
        /// </summary>
        /// <param name="viewName">The view name.</param>
        /// <param name="cameraDirection">The camera direction.</param>
        /// <param name="geometryData">The geometry data.</param>
        /// <param name="cameraKit">The camera kit.</param>
        /// <param name="created">The created.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="isStartup">if set to <c>true</c> [is startup].</param>
        public CurvatureAnalysisUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection,
            GeometryData geometryData, HPS.CameraKit cameraKit, System.DateTime created,
            string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup) { }
        #endregion
    }
}
