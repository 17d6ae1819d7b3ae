using System;
using System.Runtime.Serialization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SpinFire.Graphics.Models;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.UI.Graphics.Models.Assembly
{
    /// <summary>
    /// This class retains the properties of a <see cref="SpinFire.Graphics.Models.Assembly.AssemblyItemModel"/>
    /// but comprise them in simpler types to enable them to be 
    /// <see cref="DataContractAttribute">Serialisable</see>.
    /// </summary>
    [DataContract]
    public class AssemblyItemPropertiesModel
    {
        private String _name;
        private Single _alpha;
        private Color _backColor;
        private Color _frontColor;
        private RenderMode? _renderMode;
        private Boolean _displayPoints;
        private Boolean _displayCurveAndPolyWire;
        private Boolean _displaySurfacesAndSolids;
        private AttributesModel[] _attributes;

        /// <summary>
        /// Gets or sets the name of the represented assembly item.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember]
        public String Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets or sets the opacity of the item.
        /// </summary>
        /// <value>
        /// The opacity.
        /// </value>
        [DataMember]
        public Single Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
            }
        }

        /// <summary>
        /// Gets or sets the back color of the represented assembly item.
        /// </summary>
        /// <value>
        /// The back color.
        /// </value>
        [DataMember]
        public Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                _backColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the front color of the represented assembly item.
        /// </summary>
        /// <value>
        /// The front color.
        /// </value>
        [DataMember]
        public Color FrontColor
        {
            get
            {
                return _frontColor;
            }
            set
            {
                _frontColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the render mode of the represented assembly item.
        /// </summary>
        /// <value>
        /// The render mode.
        /// </value>
        [DataMember]
        public RenderMode? RenderMode
        {
            get
            {
                return _renderMode;
            }
            set
            {
                _renderMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [display points].
        /// </summary>
        /// <value>
        /// <c>true</c> if [display points]; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public Boolean DisplayPoints
        {
            get
            {
                return _displayPoints;
            }
            set
            {
                _displayPoints = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [display curve and poly wire].
        /// </summary>
        /// <value>
        /// <c>true</c> if [display curve and poly wire]; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public Boolean DisplayCurveAndPolyWire
        {
            get
            {
                return _displayCurveAndPolyWire;
            }
            set
            {
                _displayCurveAndPolyWire = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [display surfaces and solids].
        /// </summary>
        /// <value>
        /// <c>true</c> if [display surfaces and solids]; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public Boolean DisplaySurfacesAndSolids
        {
            get
            {
                return _displaySurfacesAndSolids;
            }
            set
            {
                _displaySurfacesAndSolids = value;
            }
        }

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>
        /// The attributes.
        /// </value>
        [DataMember]
        public AttributesModel[] Attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        /// <summary>
        /// Looks up a localized label in the application resources and appends " = "; a missing key
        /// formats as an empty label, and Application.Current must be set or this throws.
        /// </summary>
        private static string StringResource(string res)
        {
            return String.Format("{0} = ", Application.Current.TryFindResource(res));
        }

        public override String ToString()
        {
            var alphaString = String.Format("{0}{1}", StringResource("Alpha"), Alpha);
            var backColorString = String.Format("{0}{1}", StringResource("Back"), BackColor);
            var frontColorString = String.Format("{0}{1}", StringResource("Front"), FrontColor);
            // A null RenderMode prints as two single quotes so the field never appears blank.
            var renderModeString = StringResource("RenderMode") + (RenderMode.HasValue ? RenderMode.Value.ToString() : "''");
            var pointsString = StringResource("Points") + DisplayPoints.ToString().ToLowerInvariant();
            var wireframeString = StringResource("Wireframe") + DisplayCurveAndPolyWire.ToString().ToLowerInvariant();
            var surfaceString = StringResource("SurfacesAndSolids") + DisplaySurfacesAndSolids.ToString().ToLowerInvariant();
            // Attributes must not be null here, or Select throws; an empty array prints as "[]".
            var attributesString = StringResource("Attributes") + "[" + String.Join(", ", Attributes.Select((a => String.Format("{0} ({1}) = '{2}'", a.Name, a.Type, a.Value)))) + "]";

            // Produces one bracketed line per item, for example "[Bolt: Alpha = 0.5, Back =
            // #FF000000, ...]", used to show item properties as readable text in history.
            return "[" + Name + ": " + alphaString + ", " + backColorString + ", " + frontColorString + ", " + renderModeString + ", " + pointsString + ", " + wireframeString + ", " + surfaceString + ", " + attributesString + "]";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyItemPropertiesModel"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="alpha">The alpha.</param>
        /// <param name="backColor">Color of the back.</param>
        /// <param name="frontColor">Color of the front.</param>
        /// <param name="renderMode">The render mode.</param>
        /// <param name="displayPoints">if set to <c>true</c> [display points].</param>
        /// <param name="displayCurveAndPolyWire">if set to <c>true</c> [display curve and poly wire].</param>
        /// <param name="displaySurfacesAndSolids">if set to <c>true</c> [display surfaces and solids].</param>
        /// <param name="attributes">The attributes.</param>
        public AssemblyItemPropertiesModel(String name,
            Single alpha,
            System.Windows.Media.Color backColor,
            System.Windows.Media.Color frontColor,
            RenderMode? renderMode,
            Boolean displayPoints,
            Boolean displayCurveAndPolyWire,
            Boolean displaySurfacesAndSolids,
            AttributesModel[] attributes)
        {
            // Stores the values as given, with no range check on alpha and no copy of the
            // attributes array, so changes to that array are seen through this object.
            Name = name;
            Alpha = alpha;
            BackColor = backColor;
            FrontColor = frontColor;
            RenderMode = renderMode;
            DisplayPoints = displayPoints;
            DisplayCurveAndPolyWire = displayCurveAndPolyWire;
            DisplaySurfacesAndSolids = displaySurfacesAndSolids;
            Attributes = attributes;
        }
    }
} 
