/*
 * Describes a saved model-compare view for XML under the type name ModelCompareUserView, reporting
 * ModelCompare as its geometry kind and producing a ModelCompareViewItemModel on request. It
 * derives directly from UserViewData, and its full constructor accepts only
 * ModelCompareGeometryData.
 */
using System;
using System.Xml.Serialization;

using SpinFire.Graphics.Factories;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary><seealso cref="ModelCompareViewItemModel"/></summary>
    [XmlType("ModelCompareUserView")]
    public class ModelCompareUserViewData : UserViewData
    {
        #region Data Members
        // Data Members

        [XmlIgnore]
        public override GeometryData.GeometryDataType GeometryDataType
        {
            get
            {
                return GeometryData.GeometryDataType.ModelCompare;
            }
        }

        #endregion // Data Members


        #region Create
        // Create
        public override UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
        {
            // This is set before ValidateName so that a blank name becomes "ModelCompareView", the
            // item model's type name with "ItemModel" removed.
            _userViewItemModel = new ModelCompareViewItemModel(userViewFactory);
            ValidateName(ref _name); // Default name is dependent on user view item model type, so update name after assigning view item model
            return _userViewItemModel;
        }

        #endregion // Create


        #region Consructors

        public ModelCompareUserViewData()
        { }

        /// <summary>
        /// UserViewData stores the geometry, creation time, user name and startup flag, and passes
        /// the name, direction and camera on to ViewData.
        /// </summary>
        public ModelCompareUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, ModelCompareGeometryData geometryData, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup)
        { }
        #endregion // Constructors
    }
}
