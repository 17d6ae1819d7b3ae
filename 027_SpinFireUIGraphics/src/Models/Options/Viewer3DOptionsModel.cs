/*
 * Collects the 3D viewer's display, measurement-panel and Pellenix export settings as option
 * objects for one options page. The constructor first creates a private ImportExportModel bound to
 * this instance, then builds every option against it; the properties only expose those objects.
 * GetOptions assembles them into a fresh list in a fixed order on every call, with no caching or
 * sorting. Apart from BackfaceCulling, every option field is readonly and so fixed after
 * construction.
 */
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Export;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;
using ColorUtilities = SpinFire.Common.Utilities.ColorUtilities;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Options model behind the 3D viewer page of the options dialog; every option it builds is
    /// created with isStored false and seeded from Viewer3DSettings, ExportPellenixSettings or the
    /// passed Visualization3DOptions.
    /// </summary>
    public class Viewer3DOptionsModel : SpinFire.Graphics.Models.OptionsModel
    {
        #region Properties

        /// <summary>
        /// Evaluated on each access: it looks up the palette named by the current
        /// SelectedColorPalette setting and copies its colors into a new list. A change to the
        /// setting therefore shows up on the next read, and callers can modify the returned list
        /// without altering the palette's own collection.
        /// </summary>
        public override List<System.Windows.Media.Color> UserColorsList =>
            ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette).Colors.ToList();

        /// <summary>
        /// Both postfix overrides return string.Empty rather than a per-model suffix.
        /// </summary>
        public override string DisplayNamePostfix => string.Empty;

        public override string DescriptionPostfix => string.Empty;

        /// <summary>
        /// Apart from _backfaceCulling, each option field is assigned once in the constructor and
        /// exposed unchanged through a get-only property.
        /// </summary>
        private readonly ColorOptionModel _highlightColor;

        public ColorOptionModel HighlightColor => _highlightColor;

        private readonly ColorOptionModel _highlightedEdgeColor;

        public ColorOptionModel HighlightedEdgeColor => _highlightedEdgeColor;

        private readonly ColorOptionModel _selectedEdgeColor;

        public ColorOptionModel SelectedEdgeColor => _selectedEdgeColor;

        private readonly ColorOptionModel _edgeColor;

        public ColorOptionModel EdgeColor => _edgeColor;

        private readonly TextFontAndColorOptionModel _labelsTextFontAndColor;

        public TextFontAndColorOptionModel LabelsTextFontAndColor => _labelsTextFontAndColor;

        private readonly ColorOptionModel _gridLineColor;

        public ColorOptionModel GridLineColor => _gridLineColor;

        private readonly ColorOptionModel _markupLineColor;

        public ColorOptionModel MarkupLineColor => _markupLineColor;

        private readonly ColorOptionModel _markupArrowColor;

        public ColorOptionModel MarkupArrowColor => _markupArrowColor;

        private readonly ColorOptionModel _selectablePointColor;

        public ColorOptionModel SelectablePointColor => _selectablePointColor;

        private readonly SpinFire.Graphics.Models.Options.EnumOptionModel<int> _decimalPlaces;

        public SpinFire.Graphics.Models.Options.EnumOptionModel<int> DecimalPlaces => _decimalPlaces;

        private readonly WidgetLocationOptionModel _navigationCubeLocation;

        public WidgetLocationOptionModel NavigationCubeLocation => _navigationCubeLocation;

        private readonly WidgetLocationOptionModel _axisTriadLocation;

        public WidgetLocationOptionModel AxisTriadLocation => _axisTriadLocation;
        
        private readonly WidgetLocationOptionModel _scaleBarLocation;

        public WidgetLocationOptionModel ScaleBarLocation => _scaleBarLocation;

        /// <summary>
        /// Typed as PRCBRepCompressionOptionModel; its constructor call is the only one here that
        /// passes no option name string.
        /// </summary>
        private readonly SpinFire.Graphics.Models.Options.PRCBRepCompressionOptionModel _compressBrep;

        public SpinFire.Graphics.Models.Options.PRCBRepCompressionOptionModel CompressBRep => _compressBrep;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _includeBRep;

        public SpinFire.Graphics.Models.Options.BoolOptionModel IncludeBRep => _includeBRep;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _compressTessellation;

        public SpinFire.Graphics.Models.Options.BoolOptionModel CompressTessellation => _compressTessellation;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _savePreview3D;

        public SpinFire.Graphics.Models.Options.BoolOptionModel SavePreview3D => _savePreview3D;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _cullingEnabled;

        public SpinFire.Graphics.Models.Options.BoolOptionModel CullingEnabled => _cullingEnabled;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _trueColorMode;

        public SpinFire.Graphics.Models.Options.BoolOptionModel TrueColorMode => _trueColorMode;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _profileEdgesAndFacesOnSectionCutEnabled;

        public SpinFire.Graphics.Models.Options.BoolOptionModel ProfileEdgesAndFacesOnSectionCutEnabled => 
            _profileEdgesAndFacesOnSectionCutEnabled;

        /// <summary>
        /// CullingLevel and DepthPeelingLayers use EnumOptionModel&lt;uint&gt;, while DecimalPlaces
        /// uses int; each reads its default from a Viewer3DSettings property.
        /// </summary>
        private readonly SpinFire.Graphics.Models.Options.EnumOptionModel<uint> _cullingLevel;

        public SpinFire.Graphics.Models.Options.EnumOptionModel<uint> CullingLevel => _cullingLevel;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _depthPeelingLayersEnabled;

        public SpinFire.Graphics.Models.Options.BoolOptionModel DepthPeelingLayersEnabled => _depthPeelingLayersEnabled;

        private readonly SpinFire.Graphics.Models.Options.EnumOptionModel<uint> _depthPeelingLayers;

        public SpinFire.Graphics.Models.Options.EnumOptionModel<uint> DepthPeelingLayers => _depthPeelingLayers;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _antiAliasing;

        public SpinFire.Graphics.Models.Options.BoolOptionModel AntiAliasing => _antiAliasing;

        private readonly SpinFire.Graphics.Models.Options.GridRulerUnitOptionModel _gridRulerUnit;

        public SpinFire.Graphics.Models.Options.GridRulerUnitOptionModel GridRulerUnit => _gridRulerUnit;

        private readonly ColorOptionModel _rulerBackgroundColor;

        public ColorOptionModel RulerBackgroundColor => _rulerBackgroundColor;

        private readonly ColorOptionModel _rulerTextColor;

        public ColorOptionModel RulerTextColor => _rulerTextColor;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _autoZoomFitEnabled;

        public SpinFire.Graphics.Models.Options.BoolOptionModel AutoZoomFitEnabled => _autoZoomFitEnabled;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _showMeasurementInformationPanel;

        public SpinFire.Graphics.Models.Options.BoolOptionModel ShowMeasurementInformationPanel => 
            _showMeasurementInformationPanel;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _showNoteInformationPanel;

        public SpinFire.Graphics.Models.Options.BoolOptionModel ShowNoteInformationPanel => _showNoteInformationPanel;

        private readonly SpinFire.Graphics.Models.Options.BoolOptionModel _isLockToolEnabled;

        public SpinFire.Graphics.Models.Options.BoolOptionModel IsLockToolEnabled => _isLockToolEnabled;

        /// <summary>
        /// The only option field that is not readonly, because BackfaceCulling has a setter; the
        /// constructor still assigns it.
        /// </summary>
        private SpinFire.Graphics.Models.Options.BoolOptionModel _backfaceCulling;

        /// <summary>
        /// Property BackfaceCulling link with model. 
        /// </summary>
        public SpinFire.Graphics.Models.Options.BoolOptionModel BackfaceCulling
        {
            get => _backfaceCulling;
            // Replacing the option object here affects later GetOptions calls, which read this
            // property each time; lists already returned keep the old object.
            set => _backfaceCulling = value;
        }

        /// <summary>
        /// Created in the constructor from this instance and passed as the first argument to every
        /// option built there.
        /// </summary>
        private readonly SpinFire.Graphics.Models.ImportExportModel _importExportModel;

        public SpinFire.Graphics.Models.ImportExportModel ImportExportModel => _importExportModel;

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new list on every call, holding the same option objects in this fixed order,
        /// which differs from the field declaration order. Unlike the import options models, this
        /// method neither caches the list in OptionModels nor passes it through SortOptions, so
        /// reordering entries here changes the order callers receive.
        /// </summary>
        public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
        {
            return new List<SpinFire.Graphics.Models.Options.OptionModel>
            {
                TrueColorMode,
                HighlightColor,
                HighlightedEdgeColor,
                SelectedEdgeColor,
                EdgeColor,
                GridLineColor,
                MarkupLineColor,
                MarkupArrowColor,
                SelectablePointColor,
                DecimalPlaces,
                AxisTriadLocation,
                NavigationCubeLocation,
                ScaleBarLocation,
                LabelsTextFontAndColor,
                CompressBRep,
                IncludeBRep,
                CompressTessellation,
                SavePreview3D,
                CullingEnabled,
                CullingLevel,
                DepthPeelingLayersEnabled,
                DepthPeelingLayers,
                GridRulerUnit,
                RulerBackgroundColor,
                RulerTextColor,
                AutoZoomFitEnabled,
                ShowMeasurementInformationPanel,
                ShowNoteInformationPanel,
                IsLockToolEnabled,
                AntiAliasing,
                BackfaceCulling,
                ProfileEdgesAndFacesOnSectionCutEnabled
            };
        }
        #endregion

        #region Constructors
        /// <summary>
        /// visualization3DOptions supplies only the three widget-location defaults; a null argument
        /// makes the constructor throw NullReferenceException when AxisTriadLocation is read. Every
        /// other default is read from the Viewer3DSettings and ExportPellenixSettings singletons as
        /// the constructor runs.
        /// </summary>
        public Viewer3DOptionsModel(Visualization3DOptions visualization3DOptions)
        {
            // Must run first: each option constructor below receives ImportExportModel, which
            // would still be null before this line. It is handed this while every option field is
            // still unassigned.
            _importExportModel = new SpinFire.Graphics.Models.ImportExportModel(this);

            Name = "Viewer3D";

            // Option name strings do not always match the property names. HighlightColor uses
            // HighlightColorOption, DepthPeelingLayersEnabled uses DepthPeelingEnabled,
            // CompressTessellation uses TessellationCompression and LabelsTextFontAndColor uses
            // LabelFontsAndColors, so search by the string when tracing an option.
            _highlightColor =
                new ColorOptionModel(ImportExportModel, "HighlightColorOption", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.HighlightColorOption);

            _highlightedEdgeColor =
                new ColorOptionModel(ImportExportModel, "HighlightedEdgeColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.HighlightedEdgeColor);

            _selectedEdgeColor =
                new ColorOptionModel(ImportExportModel, "SelectedEdgeColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.SelectedEdgeColor);

            _edgeColor =
                new ColorOptionModel(ImportExportModel, "EdgeColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.EdgeColor);

            _gridLineColor =
                new ColorOptionModel(ImportExportModel, "GridLineColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.GridLineColor);

            _markupLineColor =
                new ColorOptionModel(ImportExportModel, "MarkupLineColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.MarkupLineColor);

            _markupArrowColor =
                new ColorOptionModel(ImportExportModel, "MarkupArrowColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.MarkupArrowColor);

            _selectablePointColor =
                new ColorOptionModel(ImportExportModel, "SelectablePointColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.SelectablePointColor);

            _decimalPlaces = new SpinFire.Graphics.Models.Options.EnumOptionModel<int>(ImportExportModel,
                "DecimalPlaces",
                10, 11,
                -1,
                isStored: false,
                defaultNotStoredOptionValue: Viewer3DSettings.Default.DecimalPlaces);

            // The three widget-location options share WidgetLocationOptionModel and differ only in
            // option name and in which visualization3DOptions property seeds them.
            _axisTriadLocation =
                new WidgetLocationOptionModel(ImportExportModel, "AxisTriadLocation", isStored: false,
                    defaultNotStoredOptionValue: visualization3DOptions.AxisTriadLocation);

            _navigationCubeLocation =
                new WidgetLocationOptionModel(ImportExportModel, "NavigationCubeLocation", isStored: false,
                    defaultNotStoredOptionValue: visualization3DOptions.NavigationCubeLocation);

            _scaleBarLocation =
                new WidgetLocationOptionModel(ImportExportModel, 
                    "ScaleBarLocation",
                    isStored: false,
                    defaultNotStoredOptionValue: visualization3DOptions.ScaleBarLocation);

            // One option covers three settings: it gets the option name plus three names for its
            // text font, text color and background color parts. Its default is a TextFontAndColor
            // built from the LabelsTextFont setting, run through FontUtilities.CreateFontData,
            // together with the two color settings.
            _labelsTextFontAndColor = new TextFontAndColorOptionModel(ImportExportModel, "LabelFontsAndColors",
                "LabelsTextFont", "LabelsTextColor", "LabelsBackgroundColor", isStored: false,
                defaultNotStoredOptionValue: new TextFontAndColor(
                    new SpinFire.Common.Models.FontModel(
                        FontUtilities.CreateFontData(Viewer3DSettings.Default.LabelsTextFont)),
                    Viewer3DSettings.Default.LabelsTextColor, Viewer3DSettings.Default.LabelsBackgroundColor));

            // Enum.Parse turns the GridRulerUnit setting string into a LengthUnit. The match is
            // case-sensitive and also accepts a numeric string. A string that is neither a member
            // name nor a number throws ArgumentException, and a null string throws
            // ArgumentNullException; either aborts the whole constructor.
            _gridRulerUnit =
                new SpinFire.Graphics.Models.Options.GridRulerUnitOptionModel(ImportExportModel, "GridRulerUnit", 
                    isStored: false,
                    defaultNotStoredOptionValue:
                    (LengthUnit)Enum.Parse(typeof(LengthUnit), 
                        Viewer3DSettings.Default.GridRulerUnit));

            _rulerBackgroundColor =
                new ColorOptionModel(ImportExportModel, "RulerBackgroundColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.RulerBackgroundColor);

            _rulerTextColor =
                new ColorOptionModel(ImportExportModel, "RulerTextColor", isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.RulerTextColor);

            // Here the default is passed positionally as the fourth argument rather than by name;
            // it is read from ExportPellenixSettings.IncludeBRep.
            _includeBRep = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "IncludeBRep", isStored: false,
                ExportPellenixSettings.Default.IncludeBRep);

            // The BRepCompression setting string is parsed into PRCBRepCompression under the same
            // Enum.Parse rules as GridRulerUnit, so an unknown name throws ArgumentException here.
            _compressBrep = new SpinFire.Graphics.Models.Options.PRCBRepCompressionOptionModel(ImportExportModel, isStored: false,
                defaultNotStoredOptionValue: (PRCBRepCompression)Enum.Parse(typeof(PRCBRepCompression),
                    ExportPellenixSettings.Default.BRepCompression));

            // This option and SavePreview3D take their defaults from ExportPellenixSettings, like
            // IncludeBRep and CompressBRep, not from Viewer3DSettings.
            _compressTessellation = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "TessellationCompression",
                isStored: false, defaultNotStoredOptionValue: ExportPellenixSettings.Default.TessellationCompression);

            _savePreview3D = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "SavePreview3D",
                isStored: false, defaultNotStoredOptionValue: ExportPellenixSettings.Default.SavePreview3D);
            
            _trueColorMode = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "TrueColorMode", isStored: false,
                defaultNotStoredOptionValue: Viewer3DSettings.Default.TrueColorMode);

            _cullingEnabled = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "CullingEnabled", isStored: false,
                defaultNotStoredOptionValue: Viewer3DSettings.Default.CullingEnabled);

            _profileEdgesAndFacesOnSectionCutEnabled = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                "ProfileEdgesAndFacesOnSectionCutEnabled", isStored: false,
                defaultNotStoredOptionValue:Viewer3DSettings.Default.ProfileEdgesAndFacesOnSectionCutEnabled);

            _cullingLevel = new SpinFire.Graphics.Models.Options.EnumOptionModel<uint>(ImportExportModel,
                "CullingLevel", 1, 20, 1, isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.CullingLevel);

            // Built like the readonly options, but stored in the one settable field, so the
            // BackfaceCulling property holds this object until a caller replaces it.
            _backfaceCulling = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "BackfaceCulling",
                isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.BackfaceCulling);

            // The enable switch and its layer count are separate options; GetOptions lists them
            // next to each other, as it does CullingEnabled and CullingLevel.
            _depthPeelingLayersEnabled = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                "DepthPeelingEnabled", isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.DepthPeelingEnabled);

            // The extra parentheses around ImportExportModel have no effect; the argument is the
            // same shared model.
            _depthPeelingLayers =
                new SpinFire.Graphics.Models.Options.EnumOptionModel<uint>((ImportExportModel),
                    "DepthPeelingLayers", 1, 15, 1, isStored: false,
                    defaultNotStoredOptionValue: Viewer3DSettings.Default.DepthPeelingLayers);

            // This and the remaining options are plain booleans, each seeded from the
            // Viewer3DSettings property of the same name.
            _antiAliasing = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "AntiAliasing",
                isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.AntiAliasing);

            _autoZoomFitEnabled = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel, "AutoZoomFitEnabled",
                isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.AutoZoomFitEnabled);

            _showMeasurementInformationPanel = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                "ShowMeasurementInformationPanel", isStored: false,
                defaultNotStoredOptionValue: Viewer3DSettings.Default.ShowMeasurementInformationPanel);

            _showNoteInformationPanel = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                "ShowNoteInformationPanel", isStored: false,
                defaultNotStoredOptionValue: Viewer3DSettings.Default.ShowNoteInformationPanel);

            _isLockToolEnabled = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                "IsLockToolEnabled", isStored: false, defaultNotStoredOptionValue: Viewer3DSettings.Default.IsLockToolEnabled);
        }

        #endregion
    }
}
