using SpinFire.Graphics.Models.Analysis;
using System;
using System.Windows.Media;
using System.Xml.Serialization;
using SpinFire.IO.Data.Utilities;

namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// This class encapsulates the current state of a ColorBarAnalysisModel. This includes Window properties, Colors, Marker properties etc.
    /// </summary>
    [XmlType("ColorBar")]
    public class ColorBarAnalysisData
    {
        #region Fields

        #region Colors

        private Color m_upperMarkerColor;
        private Color m_lowerMarkerColor;
        private Color m_middleMarkerColor;
        private Color m_lowerMiddleMarkerColor;
        private Color m_upperMiddleMarkerColor;
        private Color m_lowerOutOfRangeMarkerColor;
        private Color m_upperOutOfRangeMarkerColor;

        #endregion

        #region Booleans

        /// <summary>
        /// Whether a gradient should be used.
        /// </summary>
        private bool m_isGradient;

        /// <summary>
        /// Whether the color for values lower than the lower marker. False when curvature r1 type is selected.
        /// </summary>
        private bool m_isLowerColorVisible;

        /// <summary>
        /// Whether the gradient option should be enabled. This is irrespective of the checkbox which is toggled to true or false.
        /// </summary>
        private bool m_isGradientOptionEnabled;

        #endregion


        #region Double

        private float m_lowerMarker;
        private float m_middleMarker;
        private float m_lowerMiddleMarker;
        private float m_upperMarker;
        private float m_upperMiddleMarker;

        //Window
        private double? m_windowTop;
        private double? m_windowLeft;

        #endregion

        #endregion

        #region Color as XmlAttribute getters and setters
        
        /// <summary>
        /// WPF Color is not written directly; the string properties below are what appear in the
        /// XML.
        /// </summary>
        [XmlIgnore]
        public Color UpperMarkerColor
        {
            get { return m_upperMarkerColor; }
            set { m_upperMarkerColor = value; }
        }

        [XmlIgnore]
        public Color LowerMarkerColor
        {
            get { return m_lowerMarkerColor; }
            set { m_lowerMarkerColor = value; }
        }

        [XmlIgnore]
        public Color MiddleMarkerColor
        {
            get { return m_middleMarkerColor; }
            set { m_middleMarkerColor = value; }
        }

        [XmlIgnore]
        public Color LowerMiddleMarkerColor
        {
            get { return m_lowerMiddleMarkerColor; }
            set { m_lowerMiddleMarkerColor = value; }
        }

        [XmlIgnore]
        public Color UpperMiddleMarkerColor
        {
            get { return m_upperMiddleMarkerColor; }
            set { m_upperMiddleMarkerColor = value; }
        }

        [XmlIgnore]
        public Color LowerOutOfRangeMarkerColor
        {
            get { return m_lowerOutOfRangeMarkerColor; }
            set { m_lowerOutOfRangeMarkerColor = value; }
        }

        [XmlIgnore]
        public Color UpperOutOfRangeMarkerColor
        {
            get { return m_upperOutOfRangeMarkerColor; }
            set { m_upperOutOfRangeMarkerColor = value; }
        }
        #endregion


        #region Booleans as XmlAttributes

        /// <summary>
        /// Whether a gradient should be used.
        /// </summary>
        [XmlAttribute(AttributeName = "IsGradient")]
        public bool IsGradient
        {
            get { return m_isGradient; }
            set { m_isGradient = value; }
        }

        /// <summary>
        /// Whether the color for values lower than the lower marker. False when curvature r1 type is selected.
        /// </summary>
        [XmlAttribute(AttributeName = "IsLowerColorVisible")]
        public bool IsLowerColorVisible
        {
            get { return m_isLowerColorVisible; }
            set { m_isLowerColorVisible = value; }
        }

        /// <summary>
        /// Whether the gradient option should be enabled. This is irrespective of the checkbox which is toggled to true or false.
        /// </summary>
        [XmlAttribute(AttributeName = "IsGradientOptionEnabled")]
        public bool IsGradientOptionEnabled
        {
            get { return m_isGradientOptionEnabled; }
            set { m_isGradientOptionEnabled = value; }
        }

        #endregion

        #region Double as getters and setters

        [XmlAttribute(AttributeName = "LowerMarker")]
        public float LowerMarker
        {
            get { return m_lowerMarker; }
            set { m_lowerMarker = value; }
        }

        [XmlAttribute(AttributeName = "MiddleMarker")]
        public float MiddleMarker
        {
            get { return m_middleMarker; }
            set { m_middleMarker = value; }
        }

        [XmlAttribute(AttributeName = "LowerMiddleMarker")]
        public float LowerMiddleMarker
        {
            get { return m_lowerMiddleMarker; }
            set { m_lowerMiddleMarker = value; }
        }

        [XmlAttribute(AttributeName = "UpperMarker")]
        public float UpperMarker
        {
            get { return m_upperMarker; }
            set { m_upperMarker = value; }
        }

        [XmlAttribute(AttributeName = "UpperMiddleMarker")]
        public float UpperMiddleMarker
        {
            get { return m_upperMiddleMarker; }
            set { m_upperMiddleMarker = value; }
        }

        //Window

        [XmlElement(ElementName = "WindowTop")]
        public double? WindowTop
        {
            get { return m_windowTop; }
            set { m_windowTop = value; }
        }

        [XmlElement(ElementName = "WindowLeft")]
        public double? WindowLeft
        {
            get { return m_windowLeft; }
            set { m_windowLeft = value; }
        }
        #endregion

        #region Color as Xml Attribute as strings (for serialization)

        /// <summary>
        /// Creates a string version (UpperMarkerColorAsString) of the Color object (UpperMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "UpperMarkerColor")]
        public string UpperMarkerColorAsString
        {
            // These pairs are the only XML form of the colors. Renaming an AttributeName breaks
            // user views saved earlier.
            get { return SerializationUtilities.SerializeToString(UpperMarkerColor); }
            set { UpperMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (LowerMarkerColorAsString) of the Color object (LowerMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "LowerMarkerColor")]
        public string LowerMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(LowerMarkerColor); }
            set { LowerMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (MiddleMarkerColorAsString) of the Color object (MiddleMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "MiddleMarkerColor")]
        public string MiddleMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(MiddleMarkerColor); }
            set { MiddleMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (LowerMiddleMarkerColorAsString) of the Color object (LowerMiddleMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "LowerMiddleMarkerColor")]
        public string LowerMiddleMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(LowerMiddleMarkerColor); }
            set { LowerMiddleMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (UpperMiddleMarkerColorAsString) of the Color object (UpperMiddleMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "UpperMiddleMarkerColor")]
        public string UpperMiddleMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(UpperMiddleMarkerColor); }
            set { UpperMiddleMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (LowerOutOfRangeMarkerColorAsString) of the Color object (LowerOutOfRangeMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "LowerOutOfRangeMarkerColor")]
        public string LowerOutOfRangeMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(LowerOutOfRangeMarkerColor); }
            set { LowerOutOfRangeMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        /// <summary>
        /// Creates a string version (UpperOutOfRangeMarkerColorAsString) of the Color object (UpperOutOfRangeMarkerColor) to be serialized.
        /// </summary>
        [XmlAttribute(AttributeName = "UpperOutOfRangeMarkerColor")]
        public string UpperOutOfRangeMarkerColorAsString
        {
            get { return SerializationUtilities.SerializeToString(UpperOutOfRangeMarkerColor); }
            set { UpperOutOfRangeMarkerColor = SerializationUtilities.DeserializeToColor(value); }
        }

        #endregion

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public ColorBarAnalysisData() //Serialization
        {}

        /// <summary>
        /// Creates the data from the current state of a color bar analysis model.
        /// </summary>
        /// <param name="colorBarAnalysisModel"></param>
        public ColorBarAnalysisData(ColorBarAnalysisModel colorBarAnalysisModel)
        {
            IsGradient = colorBarAnalysisModel.IsGradient;

            if (colorBarAnalysisModel is CurvatureAnalysisModel curvatureAnalysisModel)
            {
                // The lower color is hidden only for the R1 curvature type. For non-curvature
                // models it stays false.
                IsLowerColorVisible = !(curvatureAnalysisModel.SelectedCurvatureType == SpinFire.Geometry.Algorithms.Curvature.CurvatureType.Gaussian);
            }

            if (colorBarAnalysisModel is DraftAngleAnalysisModel draftAngleAnalysisModel)
            {
                // The gradient option is disabled only for parting-line visualization. For models
                // that are not draft-angle models it stays false.
                IsGradientOptionEnabled = 
                    draftAngleAnalysisModel.SelectedDraftAngleType != 
                    DraftAngleAnalysisModel.DraftAngleType.PartingLineVisualization;
            }

            // Markers are stored as float. The region name says Double, but only the window
            // position uses double.
            LowerMarker = colorBarAnalysisModel.LowerMarker;
            MiddleMarker = colorBarAnalysisModel.MiddleMarker;
            LowerMiddleMarker = colorBarAnalysisModel.LowerMiddleMarker;
            UpperMarker = colorBarAnalysisModel.UpperMarker;
            UpperMiddleMarker = colorBarAnalysisModel.UpperMiddleMarker;

            UpperMarkerColor = colorBarAnalysisModel.UpperMarkerColor;
            LowerMarkerColor = colorBarAnalysisModel.LowerMarkerColor;
            MiddleMarkerColor = colorBarAnalysisModel.MiddleMarkerColor;
            LowerMiddleMarkerColor = colorBarAnalysisModel.LowerMiddleMarkerColor;
            UpperMiddleMarkerColor = colorBarAnalysisModel.UpperMiddleMarkerColor;
            LowerOutOfRangeMarkerColor = colorBarAnalysisModel.LowerOutOfRangeMarkerColor;
            UpperOutOfRangeMarkerColor = colorBarAnalysisModel.UpperOutOfRangeMarkerColor;
        }
    }
}
