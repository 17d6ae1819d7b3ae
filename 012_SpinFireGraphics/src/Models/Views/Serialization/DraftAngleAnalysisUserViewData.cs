/*
 * Describes a saved draft-angle analysis view for XML under the type name
 * DraftAngleAnalysisUserView. It reports DraftAngleAnalysis as its geometry kind and builds a
 * DraftAngleAnalysisViewItemModel when an item model is requested.
 */
using System;
using System.Xml.Serialization;

using SpinFire.Graphics.Factories;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary><seealso cref="DraftAngleAnalysisViewItemModel"/></summary>
    [XmlType("DraftAngleAnalysisUserView")]
    public class DraftAngleAnalysisUserViewData : AnalysisUserViewData
    {
        
        #region Data Members
        // Data Members

        [XmlIgnore]
        public override GeometryData.GeometryDataType GeometryDataType
        {
            get
            {
                return GeometryData.GeometryDataType.DraftAngleAnalysis;
            }
        }

        #endregion // Data Members


        #region Create
        // Create

        public override UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
        {
            // This is assigned before ValidateName so that a blank name takes this kind's default.
            // That default is the type name DraftAngleAnalysisViewItemModel with "ItemModel"
            // removed, giving "DraftAngleAnalysisView".
            _userViewItemModel = new DraftAngleAnalysisViewItemModel(userViewFactory);
            ValidateName(ref _name); // Default name is dependent on user view item model type, so update name after assigning view item model
            return _userViewItemModel;
        }

        #endregion // Create


        #region Consructors
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create this type when views
        /// are read back.
        /// </summary>
        public DraftAngleAnalysisUserViewData()
        { }

        public DraftAngleAnalysisUserViewData(String viewName, Graphics3DView.CameraDirection cameraDirection, GeometryData geometryData, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup)
        { }
        #endregion // Constructors
    }
}
