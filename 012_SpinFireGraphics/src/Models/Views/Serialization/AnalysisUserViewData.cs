using HPS;
using SpinFire.Graphics.Models.Analysis;
using System;
using System.Windows.Media;
using System.Xml.Serialization;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// AnalysisUserViewData serializes the additional ColorBar information when an
    /// Analysis part is written to a User View.
    /// </summary>
    [XmlType("AnalysisUserView")]
    public class AnalysisUserViewData : UserViewData
    {
        private ColorBarAnalysisData m_colorBar;

        /// <summary> The analysis color bar</summary>
        [XmlElement(Type = typeof(ColorBarAnalysisData), ElementName = "ColorBar")]
        public ColorBarAnalysisData ColorBar
        {
            get { return m_colorBar; }
            set { m_colorBar = value; }
        }

        /// <summary>
        ///  Deserialization constructor
        /// </summary>
        public AnalysisUserViewData()
            { }

        /// <summary>
        /// Copy constructor from another analysis user view.
        /// </summary>
        /// <param name="analysisUserViewData">The AnalysisUserView to create a copy of.</param>
        public AnalysisUserViewData(AnalysisUserViewData analysisUserViewData)
            : base(analysisUserViewData.Name, analysisUserViewData.CameraDirection, analysisUserViewData.Geometry, analysisUserViewData.Camera?.ToCameraKit(), analysisUserViewData.Created, analysisUserViewData.UserName, analysisUserViewData.IsStartup)
        {
            ColorBar = analysisUserViewData.ColorBar;
        }

        /// <summary>
        /// Create a new AnalysisUserViewData from the HPS version of the Analysis Settings.
        /// </summary>
        /// <param name="viewName">The name of the view.</param>
        /// <param name="cameraDirection">The camera direction used when the user view was created.</param>
        /// <param name="geometryData">The geometry data to serialize.</param>
        /// <param name="cameraKit">The camera settings which need to be serialized.</param>
        /// <param name="created">The time when this view was created.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="isStartup">Whether this should be loaded at startup.</param>
        public AnalysisUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection,
            GeometryData geometryData, CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, geometryData, cameraKit, created, userName, isStartup)
        {
            // ColorBar stays null when the geometry is not AnalysisGeometryData. It takes the
            // color bar already held by the analysis model's user view data rather than building a
            // new one.
            ColorBar = (geometryData as AnalysisGeometryData)?.IAnalysisGraphicsModel.AnalysisUserViewData.ColorBar;
        }
    }
}
