/*
 * Builds the list of options for the 2D viewer's settings page. Each option model is bound to one
 * named entry of the ImportExportModel, which the base class builds from Viewer2DSettings.Default.
 * GetOptions joins the group lists in a fixed order: graphics, labels, measurements, colors,
 * rendering, stamps. Some group members are not declared here and come from the base class, such
 * as _doubleClickZoomFitEnabled, _rulerBackgroundColor and _isLockToolEnabled.
 */
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Models;

namespace SpinFire.UI.Options.Models
{
    public class Viewer2DSettingsModel : ViewerSettingsModel
    {
        /// <summary>
        /// All fields below are readonly and assigned only in the constructor, so every group
        /// method returns these same instances on each call.
        /// </summary>
        private readonly TextFontAndColorOptionModel _labelsStyle;
        private readonly ColorOptionModel _backgroundColor;
        private readonly BoolOptionModel _ignoreACT3DAnd3DBackgroundColor;
        private readonly BoolOptionModel _useDrawingBackgroundColor;
        private readonly ColorOptionModel _gridLineColor;
        private readonly ColorOptionModel _markupLineColor;
        private readonly ColorOptionModel _markupArrowColor;
        private readonly ColorOptionModel _highlightEdgesColor;
        private readonly ColorOptionModel _highlightShapeColor;
        private readonly ColorOptionModel _selectEdgesColor;
        private readonly ColorOptionModel _selectShapeColor;
        private readonly ColorPalettesOptionModel _colorPalette;
        private readonly StampsOptionModel _selectedStamp;
        private readonly GridRulerUnitOptionModel _gridRulerUnit;
        private readonly SpinFire.Graphics.Models.Options.SizeFOptionModel _gridCellSize;

        #region Color Premade Settings
        /// <summary>
        /// Reads the palette name straight from Viewer2DSettings.Default rather than from
        /// _colorPalette. It builds a new list on every get, so callers can add or remove items
        /// without changing the palette's own collection.
        /// </summary>
        public override List<Color> UserColorsList
        {
            get
            {
                return ColorUtilities.GetSelectedColorPalette(Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_2D).Colors.ToList();
            }
        }

        #endregion



        public override List<OptionModel> GetOptions()
        {
            // The concatenation order is the order the options appear in the returned list. ToList
            // materialises the lazy Concat chain, and each group method returns a fresh list, so
            // callers may modify the result.
            return GetGraphicsOptionsGroup().Concat(GetLabelFontsAndColorsOptions()).Concat(GetMeasurementsOptions()).Concat(GetColorsOptionsGroup()).Concat(GetRenderingOptionsGroup()).Concat(GetStampsOptions()).ToList();

        }

        #region GraphicsOptionsGroup
        public List<OptionModel> GetGraphicsOptionsGroup()
        {
            return new List<OptionModel>
            {
                _doubleClickZoomFitEnabled,
            };
        }

        #endregion

        #region ColorsOptionsGroup
        /// <summary>
        /// The list order is the display order of the color options. It mixes colors declared in
        /// this class with the two ruler colors inherited from the base class.
        /// </summary>
        public List<OptionModel> GetColorsOptionsGroup()
        {
            return new List<OptionModel>
            {
                _gridLineColor,
                _markupLineColor,
                _markupArrowColor,
                _backgroundColor,
                _ignoreACT3DAnd3DBackgroundColor,
                _useDrawingBackgroundColor,
                _highlightEdgesColor,
                _highlightShapeColor,
                _selectEdgesColor,
                _selectShapeColor,
                _rulerBackgroundColor,
                _rulerTextColor,
                _colorPalette
            };
        }

        #endregion

        #region MeasurementsOptions

        /// <summary>
        /// Starts from the base class's measurement options and appends the 2D-only options after
        /// them. Overriders should keep the base call first so the shared options stay at the top.
        /// </summary>
        public override List<OptionModel> GetMeasurementsOptions()
        {
            List<OptionModel> returnList = base.GetMeasurementsOptions();

            returnList.Add(_gridRulerUnit);
            returnList.Add(_gridCellSize);
            returnList.Add(_showMeasurementInformationPanel);
            returnList.Add(_showNoteInformationPanel);
            returnList.Add(_isLockToolEnabled);

            return returnList;
        }


        #endregion

        #region Label Options
        public List<OptionModel> GetLabelFontsAndColorsOptions()
        {
            return new List<OptionModel>
            {
                _labelsStyle
            };
        }
        #endregion

        #region _imageStampOptions

        public List<OptionModel> GetStampsOptions()
        {
            return new List<OptionModel>
            {
                _selectedStamp
            };
        }

        #endregion

        public Viewer2DSettingsModel() : base(Viewer2DSettings.Default)
        {
            // Each string passed below must match the setting name in the settings store. Some
            // names differ from their field names, such as HighlightColorOption for the shape
            // highlight and ShapeBackgroundColor for the shape selection, so renaming them to
            // match the fields would break the binding.
            ImportExportModel settings = ImportExportModel;

            #region _gridLineColor
            _gridLineColor = new ColorOptionModel(settings, "GridLineColor");
            #endregion
            #region _markupLineColor
            _markupLineColor = new ColorOptionModel(settings, "MarkupLineColor");
            #endregion
            #region _markupArrowColor
            _markupArrowColor = new ColorOptionModel(settings, "MarkupArrowColor");
            #endregion
            #region _backgroundColor
            // A derived option type is used here and stored in a ColorOptionModel field, so group
            // lists treat it as an ordinary color option.
            _backgroundColor = new BackgroundColorNoGradientOptionModel(settings, "BackgroundColor");
            #endregion
            #region _ignoreACT3DAnd3DBackgroundColor
            _ignoreACT3DAnd3DBackgroundColor = new BoolOptionModel(settings, "IgnoreACT3DAnd3DBackgroundColor");
            #endregion
            #region _useDrawingBackgroundColor
            _useDrawingBackgroundColor = new BoolOptionModel(settings, "UseDrawingBackgroundColor");
            #endregion

            #region _highlightEdgesColor
            _highlightEdgesColor = new ColorOptionModel(settings, "HighlightedEdgeColor");
            #endregion
            #region _highlightShapeColor
            _highlightShapeColor = new ColorOptionModel(settings, "HighlightColorOption");
            #endregion
            #region _selectEdgesColor
            _selectEdgesColor = new ColorOptionModel(settings, "SelectedEdgeColor");
            #endregion
            #region _selectShapeColor
            _selectShapeColor = new ColorOptionModel(settings, "ShapeBackgroundColor");
            #endregion

            #region _userColors
            _colorPalette = new ColorPalettesOptionModel(settings, "SelectedColorPalette");
            #endregion

            #region _labelsStyle
            // This single option binds a combined name plus separate font, text color and
            // background color names, so all three label settings edit together.
            _labelsStyle = new TextFontAndColorOptionModel(settings, "LabelsTextFontAndColor", "LabelsTextFont",
                "LabelsTextColor", "LabelsBackgroundColor");
            #endregion

            #region _imageStampOptions

            _selectedStamp = new StampsOptionModel(settings, "SelectedStamp");

            #endregion

            #region _measurementUnit
            // Unlike the other options, this one is given no setting name.
            _gridRulerUnit = new GridRulerUnitOptionModel(settings);
            #endregion

            #region _gridCellSize
            // The type is fully qualified so the SpinFire.Graphics.Models.Options version is used
            // whatever the other imported namespaces contain. The positional arguments follow that
            // constructor's parameter order.
            _gridCellSize = new SpinFire.Graphics.Models.Options.SizeFOptionModel(settings, "GridCellSize",
                true, "G", 1, 100000, 1, true, false, true, System.Windows.TextAlignment.Right);
            #endregion


        }
    }
}
