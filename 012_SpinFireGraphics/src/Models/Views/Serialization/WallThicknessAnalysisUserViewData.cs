/*
 * Describes a saved wall-thickness analysis view for XML under the type name
 * WallThicknessAnalysisUserView. It reports WallThicknessAnalysis as its geometry kind and builds
 * a WallThicknessAnalysisViewItemModel on request.
 */
using System;
using System.Xml.Serialization;

using SpinFire.Graphics.Factories;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary><seealso cref="WallThicknessAnalysisViewItemModel"/></summary>
    [XmlType("WallThicknessAnalysisUserView")]
    public class WallThicknessAnalysisUserViewData : AnalysisUserViewData
    {
        #region Data Members
        // Data Members

        [XmlIgnore]
        public override GeometryData.GeometryDataType GeometryDataType
        {
            get
            {
                return GeometryData.GeometryDataType.WallThicknessAnalysis;
            }
        }

        #endregion // Data Members

        #region Create
        // Create

        public override UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
        {
            // This is set before ValidateName so that a blank name becomes
            // "WallThicknessAnalysisView", the item model's type name with "ItemModel" removed.
            _userViewItemModel = new WallThicknessAnalysisViewItemModel(userViewFactory);
            ValidateName(ref _name); // Default name is dependent on user view item model type, so update name after assigning view item model
            return _userViewItemModel;
        }

        #endregion // Create

        #region Consructors
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create this type when views
        /// are read back.
        /// </summary>
        public WallThicknessAnalysisUserViewData()
        { }

        public WallThicknessAnalysisUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, GeometryData geometryData, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup)
        { }
        #endregion // Constructors
    }
}
