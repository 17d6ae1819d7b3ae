/*
 * Describes a saved section-profiles view for XML under the type name SectionProfilesUserView. It
 * reports SectionProfiles as its geometry kind and builds a SectionProfilesViewItemModel on
 * request.
 */
using System;
using System.Xml.Serialization;

using SpinFire.Graphics.Factories;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary><seealso cref="SectionProfilesViewItemModel"/></summary>
    [XmlType("SectionProfilesUserView")]
    public class SectionProfilesUserViewData : UserViewData
    {
        #region Data Members
        // Data Members

        [XmlIgnore]
        public override GeometryData.GeometryDataType GeometryDataType => GeometryData.GeometryDataType.SectionProfiles;
        #endregion // Data Members


        #region Create
        // Create
        public override UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
        {
            // This is set before ValidateName so that a blank name becomes "SectionProfilesView",
            // the item model's type name with "ItemModel" removed.
            _userViewItemModel = new SectionProfilesViewItemModel(userViewFactory);
            ValidateName(ref _name); // Default name is dependent on user view item model type, so update name after assigning view item model
            return _userViewItemModel;
        }

        #endregion // Create


        #region Consructors
        // Constructors
        public SectionProfilesUserViewData()
        { }

        /// <summary>
        /// UserViewData stores the geometry, creation time, user name and startup flag, and passes
        /// the name, direction and camera on to ViewData.
        /// </summary>
        public SectionProfilesUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, GeometryData geometryData, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup)
        { }
        #endregion // Constructors
    }
}
