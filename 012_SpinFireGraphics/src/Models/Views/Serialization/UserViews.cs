/*
 * Root for the XML serializer's list of saved views, plus the id of the view shown at start-up.
 * Each element name maps to one view-data type, so the serializer writes each derived view under
 * its own name. On reading, it uses that name to pick the type to create.
 */
using SpinFire.Graphics.Models.Views;
using System.Xml.Serialization;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    [XmlRoot("UserViews")]
    public class UserViews
    {
        private UserViewData[] _userViewsList;
        [XmlElement(ElementName = "UserView", Type = typeof(UserViewData))]
        [XmlElement(ElementName = "CurvatureAnalysisUserView", Type = typeof(CurvatureAnalysisUserViewData))]
        [XmlElement(ElementName = "DraftAngleAnalysisUserView", Type = typeof(DraftAngleAnalysisUserViewData))]
        [XmlElement(ElementName = "ModelCompareUserView", Type = typeof(ModelCompareUserViewData))]
        [XmlElement(ElementName = "Packing3DUserView", Type = typeof(Packing3DUserViewData))]
        [XmlElement(ElementName = "SectionProfilesUserView", Type = typeof(SectionProfilesUserViewData))]
        [XmlElement(ElementName = "WallThicknessAnalysisUserView", Type = typeof(WallThicknessAnalysisUserViewData))]
        public UserViewData[] UserViewsList
        {
            get { return _userViewsList; }
            set { _userViewsList = value; }
        }

        private string _startUpViewId;
        /// <summary>
        /// Stored as an attribute on the root element rather than as a child element.
        /// </summary>
        [XmlAttribute(AttributeName = "StartUpViewId")]
        public string StartUpViewId
        {
            get { return _startUpViewId; }
            set { _startUpViewId = value; }
        }
    }
}
