/*
 * Presents the 3D viewer's settings as option models that a settings screen can list and validate.
 * The constructor builds one option per setting key, each bound to the shared import/export model
 * inherited from the base class. The rest of the class arranges those same instances into named
 * groups. Some groups also pull in options inherited from the base class or supplied by the export
 * model. GetOptions chains every group into one flat list. After construction, two change handlers
 * keep the near and far reflection-attenuation bounds linked to each other's current values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Packing3D;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options.Export;
using SpinFire.UI.Graphics.Models.Options.Visualization;
using SpinFire.UI.Graphics.ViewModels;
using ColorUtilities = SpinFire.Common.Utilities.ColorUtilities;

namespace SpinFire.UI.Options.Models
{
    /// <summary>
    /// Settings model for the 3D viewer, built on the shared viewer settings base. It owns the
    /// 3D-only option instances and overrides the base groupings to add them.
    /// </summary>
    public class Viewer3DSettingsModel : ViewerSettingsModel
    {
        #region Fields

        /// <summary>
        /// Every option field is assigned exactly once in the constructor and never replaced. The
        /// group getters only reference these same instances, so an option appearing in a group is
        /// the object the constructor created.
        /// </summary>
        private readonly BoolOptionModel autoZoomFitEnabled;
        private readonly BoolOptionModel verticesVisible;
        private readonly BoolOptionModel legacyPointSelectionEnabled;
        private readonly BoolOptionModel isAutoSpin3DEnabled;
        private readonly BoolOptionModel isGradientBackgroundEnabled;
        /// <summary>
        /// Declared as a plain color option, but the constructor stores a
        /// BackgroundColorOptionModel that also receives the gradient-background toggle.
        /// </summary>
        private readonly ColorOptionModel backgroundColorOption;
        private readonly BoolOptionModel ignoreAct3DAnd3DBackgroundColorAndGradient;
        private readonly ColorOptionModel highlightColorOption;
        private readonly ColorOptionModel highlightedEdgeColorOption;
        private readonly ColorOptionModel selectedEdgeColorOption;
        private readonly ColorOptionModel edgeColorOption;
        private readonly ColorOptionModel gridLineColorOption;
        private readonly ColorOptionModel markupLineColorOption;
        private readonly ColorOptionModel markupArrowColorOption;
        private readonly ColorOptionModel selectablePointColorOption;
        private readonly ColorOptionModel profileEdgeColorOption;
        private readonly ColorOptionModel profileFaceColorOption;
        /// <summary>
        /// Bound to the "SelectedColorPalette" key, which is the same setting UserColorsList reads
        /// to pick its palette.
        /// </summary>
        private readonly ColorPalettesOptionModel userColorsListOption;
        private readonly BoolOptionModel trueColorModeOption;
        private readonly BoolOptionModel bloomEnabled;
        private readonly EnumOptionModel<float> bloomStrength;
        private readonly EnumOptionModel<uint> bloomBlur;
        private readonly BloomShapeOptionModel bloomShape;
        private readonly BoolOptionModel simpleShadowEnabled;
        private readonly EnumOptionModel<uint> simpleShadowResolution;
        private readonly EnumOptionModel<uint> simpleShadowBlurring;
        private readonly BoolOptionModel simpleShadowIgnoreTransparency;
        private readonly BoolOptionModel shadowMapEnabled;
        private readonly EnumOptionModel<uint> shadowMapSamples;
        private readonly EnumOptionModel<uint> shadowMapResolution;
        private readonly BoolOptionModel shadowMapViewDependence;
        private readonly BoolOptionModel shadowMapJitter;
        private readonly EnumOptionModel<float> ambientOcclusionStrength;
        private readonly AmbientOcclusionQualityOptionModel aoQuality;
        private readonly BoolOptionModel simpleReflectionEnabled;
        private readonly DoubleOptionModel simpleReflectionOpacity;
        private readonly EnumOptionModel<uint> simpleReflectionBlurring;
        private readonly BoolOptionModel simpleReflectionFading;
        private readonly DoubleOptionModel simpleReflectionAttenuationNearDistance;
        private readonly DoubleOptionModel simpleReflectionAttenuationFarDistance;
        private readonly BoolOptionModel cullingEnabled;
        private readonly BoolOptionModel intersectionEdgesAndFacesToggleOption;
        private readonly EnumOptionModel<uint> cullingLevel;
        private readonly BoolOptionModel depthPeelingEnabled;
        private readonly EnumOptionModel<uint> depthPeelingLayers;
        private readonly BoolOptionModel isAnimationEnabled;
        private readonly EnumRadioButtonsOptionModel<int> animationSpeed;
        private readonly BoolOptionModel displayCursorCoordinatesIn2D;
        private readonly CameraProjectionOptionModel cameraProjectionModel;
        private readonly AngleProjectionOptionModel angleProjectionModel;
        private readonly BoolOptionModel displayAxisTriad;
        private readonly WidgetLocationOptionModel axisTriadLocation;
        private readonly BoolOptionModel displayNavigationCube;
        private readonly WidgetLocationOptionModel navigationCubeLocation;
        private readonly BoolOptionModel verifyVolume;
        private readonly WeightUnitOptionModel weightUnit;
        private readonly MaterialsOptionModel materialsOption;
        private readonly Packing3DContainersOptionModel packing3DContainersOption;
        private readonly StandardViewsOptionModel standardViewsModel;
        private readonly TextFontAndColorOptionModel textFontAndColorOptionModel;
        private readonly EnumOptionModel<uint> msaaLevel;
        private readonly RenderModeOptionModel renderModeOptionModel;
        private readonly EnumOptionModel<int> pointSize;
        private readonly PointGlyphOptionModel pointGlyph;
        private readonly EnumOptionModel<int> polylineThickness;
        private readonly Selection3DModeOptionModel selectable3DModeOption;
        private readonly ColorOptionModel pointColorOption;
        /// <summary>
        /// Unlike the other fields, this is not built from the import/export model. The constructor
        /// takes it from a freshly created export model, and it supplies the whole export group.
        /// </summary>
        private readonly PellenixOptionsModel pellenixOptionsModel;
        private readonly GridRulerUnitOptionModel gridRulerUnitOption;
        /// <summary>
        /// String option whose setting key is DisplayTreeAttributeName. It is the only option that
        /// IsOptionValid actually checks.
        /// </summary>
        private readonly StringOptionModel displayTreeAttribute;
        /// <summary>
        /// Used both as the setting key for displayTreeAttribute and as the name IsOptionValid
        /// compares against, so the two always match.
        /// </summary>
        private const string DisplayTreeAttributeName = "DisplayTreeAttributeName";
        /// <summary>
        /// Upper limit on the tree attribute's string length. IsOptionValid also inserts it into
        /// the error message.
        /// </summary>
        private const int STRING_MAX_LENGTH = 256;
        private readonly BoolOptionModel _toggleRibbon;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Each read looks up the palette named by the current SelectedColorPalette setting among
        /// the 3D palettes. It returns its colors as a new list, so changes to the returned list do
        /// not touch the palette.
        /// </summary>
        public override List<Color> UserColorsList => ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_3D)
            .Colors.ToList();

        #endregion Properties

        #region Methods

        #region Option getters

        /// <summary>
        /// The export group is not fixed here. Its contents are whatever the export model's options
        /// object returns.
        /// </summary>
        public List<OptionModel> GetExportOptionsGroup()
        {
            return pellenixOptionsModel.GetExportOptions();
        }

        /// <summary>
        /// Gets the graphics options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetGraphicsOptionsGroup()
        {
            // Builds a new list on every call. The double-click zoom-fit option is inherited and
            // sits between the 3D-specific graphics options.
            return new List<OptionModel>()
            {
                autoZoomFitEnabled,
                _doubleClickZoomFitEnabled,
                verticesVisible,
                isAutoSpin3DEnabled,
                isGradientBackgroundEnabled,
                pointSize,
                pointGlyph,
                polylineThickness,
                selectable3DModeOption
            };
        }

        /// <summary>
        /// Gets the colors options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetColorsOptionsGroup()
        {
            // The two ruler color options are inherited from the base class. Every other entry is
            // created in this class's constructor.
            return new List<OptionModel>()
            {
                backgroundColorOption,
                ignoreAct3DAnd3DBackgroundColorAndGradient,
                trueColorModeOption,
                highlightColorOption,
                highlightedEdgeColorOption,
                selectedEdgeColorOption,
                edgeColorOption,
                gridLineColorOption,
                markupLineColorOption,
                markupArrowColorOption,
                selectablePointColorOption,
                profileEdgeColorOption,
                profileFaceColorOption,
                pointColorOption,
                _rulerBackgroundColor,
                _rulerTextColor,
                userColorsListOption
            };
        }

        /// <summary>
        /// Gets the bloom effects options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetBloomEffectsOptionsGroup()
        {
            return new List<OptionModel>()
            {
                bloomEnabled,
                bloomStrength,
                bloomBlur,
                bloomShape,
            };
        }

        /// <summary>
        /// Gets the simple-shadow effects options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetSimpleShadowEffectsOptionsGroup()
        {
            return new List<OptionModel>()
            {
                simpleShadowEnabled,
                simpleShadowResolution,
                simpleShadowBlurring,
                simpleShadowIgnoreTransparency,
            };
        }

        /// <summary>
        /// Gets the advanced shadow effects options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetShadowMapEffectsOptionsGroup()
        {
            return new List<OptionModel>()
            {
                shadowMapEnabled,
                shadowMapSamples,
                shadowMapResolution,
                shadowMapViewDependence,
                shadowMapJitter,
            };
        }

        /// <summary>
        /// Gets the ambient occlusion effects options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetAmbientOcclusionEffectsOptionsGroup()
        {
            return new List<OptionModel>()
            {
                ambientOcclusionStrength,
                aoQuality,
            };
        }

        /// <summary>
        /// Gets the simple reflection effects options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetSimpleReflectionEffectsOptionsGroup()
        {
            return new List<OptionModel>()
            {
                simpleReflectionEnabled,
                simpleReflectionOpacity,
                simpleReflectionBlurring,
                simpleReflectionFading,
                simpleReflectionAttenuationNearDistance,
                simpleReflectionAttenuationFarDistance,
            };
        }

        /// <summary>
        /// Gets the rendering options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public override List<OptionModel> GetRenderingOptionsGroup()
        {
            // The inherited graphics preset option goes first, ahead of the base rendering options
            // and the 3D-specific ones.
            var renderingOptions = new List<OptionModel>()
            {
                _graphicsSettingsPreset,
            };

            // The base class's rendering options are placed between the preset and the 3D-specific
            // entries, so the base list's order is kept inside this one.
            renderingOptions.AddRange(base.GetRenderingOptionsGroup());

            // The 3D-specific rendering options go last. Backface culling is inherited but placed
            // between the culling and depth-peeling options.
            renderingOptions.AddRange(
                new List<OptionModel>
                {
                    msaaLevel,
                    renderModeOptionModel,
                    cullingEnabled,
                    cullingLevel,
                    _backfaceCulling,
                    depthPeelingEnabled,
                    depthPeelingLayers,
                    intersectionEdgesAndFacesToggleOption,
                });

            return renderingOptions;
        }

        /// <summary>
        /// Gets the animations options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetAnimationsOptions()
        {
            return new List<OptionModel>
            {
                isAnimationEnabled,
                animationSpeed,
            };
        }

        /// <summary>
        /// Gets the cameras and viewports options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetViewsAndViewportsOptions()
        {
            return new List<OptionModel>
            {
                cameraProjectionModel,
                angleProjectionModel,
                standardViewsModel,
            };
        }

        /// <summary>
        /// Gets the orientation options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetOrientationOptions()
        {
            return new List<OptionModel>
            {
                displayAxisTriad,
                axisTriadLocation,
                displayNavigationCube,
                navigationCubeLocation,
            };
        }

        /// <summary>
		/// Gets the measurements options of the 3D viewer settings model.
		/// </summary>
		/// <returns></returns>
        public override List<OptionModel> GetMeasurementsOptions()
        {
            // Starts from the list the base class returns and appends to it, so base measurement
            // options come first. Several appended entries (both information panels and the lock
            // tool) are inherited fields.
            var measurementOptions = base.GetMeasurementsOptions();
            measurementOptions.Add(weightUnit);
            measurementOptions.Add(materialsOption);
            measurementOptions.Add(verifyVolume);
            measurementOptions.Add(gridRulerUnitOption);
            measurementOptions.Add(_showMeasurementInformationPanel);
            measurementOptions.Add(_showNoteInformationPanel);
            measurementOptions.Add(_isLockToolEnabled);
            measurementOptions.Add(legacyPointSelectionEnabled);
            return measurementOptions;
        }

        /// <summary>
        /// Gets the label fonts and colors options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public List<OptionModel> GetLabelFontsAndColorsOptions()
        {
            return new List<OptionModel>
            {
                textFontAndColorOptionModel,
            };
        }

        /// <summary>
        /// A single-entry group holding the 3D packing container option, bound to
        /// "Selected3DPackingContainer".
        /// </summary>
        public List<OptionModel> Get3DPackingOptions()
        {
            return new List<OptionModel>
            {
                packing3DContainersOption,
            };
        }

        /// <summary>
        /// A single-entry group holding the tree display attribute, the one option validated in
        /// IsOptionValid.
        /// </summary>
        public List<OptionModel> GetTreeManagementOptions()
        {
            return new List<OptionModel>
            {
                displayTreeAttribute,
            };
        }

        /// <summary>
        /// Returns the base toolbar options unchanged. GetOptions still calls it so that these
        /// options appear in the full list.
        /// </summary>
        public override List<OptionModel> GetShortcutToolBarOptions()
        {
            return base.GetShortcutToolBarOptions();
        }

        /// <summary>
        /// Checks only the option named by DisplayTreeAttributeName. Any other name reports valid
        /// with errorData left at default.
        /// </summary>
        public override bool IsOptionValid(string optionModelName, out ErrorData errorData)
        {
            // An out parameter must be assigned on every path, so the valid result carries a
            // default ErrorData.
            errorData = default;

            if (optionModelName == DisplayTreeAttributeName)
            {
                // A null or non-string NewValue makes the lifted comparison false, so it counts as
                // valid. For example, a 300-character value gives 300 > 256 and fails, while
                // exactly 256 characters passes.
                if ((displayTreeAttribute.NewValue as string)?.Length > STRING_MAX_LENGTH)
                {
                    // Looks up the "StringLengthValidation" application resource and formats it
                    // with the limit as its only argument. The second ErrorData argument is an
                    // empty string.
                    errorData = new ErrorData(string.Format(Application.Current.TryFindResource("StringLengthValidation").ToString(), STRING_MAX_LENGTH), "");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets all the options of the 3D viewer settings model.
        /// </summary>
        /// <returns></returns>
        public override List<OptionModel> GetOptions()
        {
            // Concatenates the groups in a fixed order and materializes them with ToList. Each
            // group getter, including the base-calling overrides, runs once per call, so the
            // result reflects the current instances and fresh group lists.
            return GetGraphicsOptionsGroup()
                .Concat(GetColorsOptionsGroup())
                .Concat(GetBloomEffectsOptionsGroup())
                .Concat(GetSimpleShadowEffectsOptionsGroup())
                .Concat(GetShadowMapEffectsOptionsGroup())
                .Concat(GetAmbientOcclusionEffectsOptionsGroup())
                .Concat(GetSimpleReflectionEffectsOptionsGroup())
                .Concat(GetRenderingOptionsGroup())
                .Concat(GetAnimationsOptions())
                .Concat(GetViewsAndViewportsOptions())
                .Concat(GetOrientationOptions())
                .Concat(GetMeasurementsOptions())
                .Concat(GetLabelFontsAndColorsOptions())
                .Concat(GetExportOptionsGroup())
                .Concat(GetShortcutToolBarOptions())
                .Concat(this.GetTreeManagementOptions())
                .ToList();
        }

        #endregion Option getters

        /// <summary>
        /// The base receives the default 3D viewer settings store. The inherited ImportExportModel
        /// and Settings used below come from the base class.
        /// </summary>
        public Viewer3DSettingsModel() : base(Viewer3DSettings.Default)
        {
            // Reads the inherited import/export model once, so every option created below is bound
            // to the same instance.
            var importExportModel = ImportExportModel;

            autoZoomFitEnabled = new BoolOptionModel(importExportModel, "AutoZoomFitEnabled");
            verticesVisible = new BoolOptionModel(importExportModel, "VerticesVisible");
            legacyPointSelectionEnabled = new BoolOptionModel(importExportModel, "LegacyPointSelectionEnabled");
            isAutoSpin3DEnabled = new BoolOptionModel(importExportModel, "AutoSpin3DEnabled");
            isGradientBackgroundEnabled = new BoolOptionModel(importExportModel, "GradientBackgroundEnabled");
            // Each numeric option passes its setting key plus constructor arguments that the
            // EnumOptionModel overload interprets. The same pattern repeats for the other
            // EnumOptionModel fields.
            pointSize = new EnumOptionModel<int>(importExportModel, "PointSize", 5, 16, 1);
            pointGlyph = new PointGlyphOptionModel(importExportModel);
            selectable3DModeOption = new Selection3DModeOptionModel(importExportModel);
            polylineThickness = new EnumOptionModel<int>(importExportModel, "PolylineThickness", 1, 20, 1);
            // Receives the gradient-background toggle, which is why isGradientBackgroundEnabled
            // must be created first. Moving this line above that assignment would pass null.
            backgroundColorOption = new BackgroundColorOptionModel(importExportModel, "BackgroundColor", isGradientBackgroundEnabled);
            ignoreAct3DAnd3DBackgroundColorAndGradient = new BoolOptionModel(importExportModel, "IgnoreACT3DAnd3DBackgroundColorAndGradient");
            highlightColorOption = new ColorOptionModel(importExportModel, "HighlightColorOption");
            highlightedEdgeColorOption = new ColorOptionModel(importExportModel, "HighlightedEdgeColor");
            selectedEdgeColorOption = new ColorOptionModel(importExportModel, "SelectedEdgeColor");
            edgeColorOption = new ColorOptionModel(importExportModel, "EdgeColor");
            gridLineColorOption = new ColorOptionModel(importExportModel, "GridLineColor");
            markupLineColorOption = new ColorOptionModel(importExportModel, "MarkupLineColor");
            markupArrowColorOption = new ColorOptionModel(importExportModel, "MarkupArrowColor");
            selectablePointColorOption = new ColorOptionModel(importExportModel, "SelectablePointColor");
            profileEdgeColorOption = new ColorOptionModel(importExportModel, "ProfileEdgeColor");
            profileFaceColorOption = new ColorOptionModel(importExportModel, "ProfileFaceColor");
            pointColorOption = new ColorOptionModel(importExportModel, "PointColor");
            userColorsListOption = new ColorPalettesOptionModel(importExportModel, "SelectedColorPalette");
            trueColorModeOption = new BoolOptionModel(importExportModel, "TrueColorMode");
            bloomEnabled = new BoolOptionModel(importExportModel, "BloomEnabled");
            bloomStrength = new EnumOptionModel<float>(importExportModel, "BloomStrength", 0, 11, 1);
            bloomBlur = new EnumOptionModel<uint>(importExportModel, "BloomBlur", 1, 8, 1);
            bloomShape = new BloomShapeOptionModel(importExportModel);
            simpleShadowEnabled = new BoolOptionModel(importExportModel, "SimpleShadowEnabled");
            // This overload takes six arguments, like the shadow-map resolution and anti-aliasing
            // options. The simpler ones take five.
            simpleShadowResolution = new EnumOptionModel<uint>(importExportModel, "SimpleShadowResolution", 32, 6, 32, 2);
            simpleShadowBlurring = new EnumOptionModel<uint>(importExportModel, "SimpleShadowBlurring", 1, 31, 1);
            simpleShadowIgnoreTransparency = new BoolOptionModel(importExportModel, "SimpleShadowIgnoreTransparency");
            shadowMapEnabled = new BoolOptionModel(importExportModel, "ShadowMapEnabled");
            // Uses the overload that takes an explicit list of allowed values rather than numeric
            // range arguments.
            shadowMapSamples = new EnumOptionModel<uint>(importExportModel, "ShadowMapSamples", new List<uint> { 1, 4, 9, 16, });
            shadowMapResolution = new EnumOptionModel<uint>(importExportModel, "ShadowMapResolution", 512, 3, 512, 2);
            shadowMapViewDependence = new BoolOptionModel(importExportModel, "ShadowMapViewDependence");
            shadowMapJitter = new BoolOptionModel(importExportModel, "ShadowMapJitter");
            // Another six-argument overload, here with float as the value type.
            ambientOcclusionStrength = new EnumOptionModel<float>(importExportModel, "AmbientOcclusionStrength", 1, 32, 1, 1);
            aoQuality = new AmbientOcclusionQualityOptionModel(importExportModel);
            simpleReflectionEnabled = new BoolOptionModel(importExportModel, "SimpleReflectionEnabled");
            // The "F2" argument is a standard .NET numeric format string, meaning fixed-point with
            // two decimals. The attenuation distances below use "F1" for one decimal.
            simpleReflectionOpacity = new DoubleOptionModel(importExportModel, "SimpleReflectionOpacity", true, "F2", 0d, 1d, 0.05, true, false, true, TextAlignment.Right);
            simpleReflectionBlurring = new EnumOptionModel<uint>(importExportModel, "SimpleReflectionBlurring", 1, 31, 1);
            simpleReflectionFading = new BoolOptionModel(importExportModel, "SimpleReflectionFading");
            simpleReflectionAttenuationNearDistance = new DoubleOptionModel(importExportModel, "SimpleReflectionAttenuationNearDistance", true, "F1", 0d, 100d, 5d, true, false, true, TextAlignment.Right);
            simpleReflectionAttenuationFarDistance = new DoubleOptionModel(importExportModel, "SimpleReflectionAttenuationFarDistance", true, "F1", 0d, 100d, 5d, true, false, true, TextAlignment.Right);
            msaaLevel = new EnumOptionModel<uint>(importExportModel, "AntiAliasingLevel", 2, 3, 2, 2);
            renderModeOptionModel = new RenderModeOptionModel(importExportModel);
            cullingEnabled = new BoolOptionModel(importExportModel, "CullingEnabled");
            intersectionEdgesAndFacesToggleOption = new BoolOptionModel(importExportModel, "ProfileEdgesAndFacesOnSectionCutEnabled");
            cullingLevel = new EnumOptionModel<uint>(importExportModel, "CullingLevel", 1, 20, 1);
            depthPeelingEnabled = new BoolOptionModel(importExportModel, "DepthPeelingEnabled");
            depthPeelingLayers = new EnumOptionModel<uint>(importExportModel, "DepthPeelingLayers", 1, 15, 1);
            isAnimationEnabled = new BoolOptionModel(importExportModel, "AnimationEnabled");
            // The radio-button variant also takes two further string arguments after the numeric
            // ones.
            animationSpeed = new EnumRadioButtonsOptionModel<int>(importExportModel, "AnimationSpeed", 1, 6, 1, "Slower", "FasterAnimations");
            displayCursorCoordinatesIn2D = new BoolOptionModel(importExportModel, "DisplayCursorCoordinatesIn2D");
            cameraProjectionModel = new CameraProjectionOptionModel(importExportModel);
            angleProjectionModel = new AngleProjectionOptionModel(importExportModel);
            displayAxisTriad = new BoolOptionModel(importExportModel, "DisplayAxisTriad");
            axisTriadLocation = new WidgetLocationOptionModel(importExportModel, "AxisTriadLocation");
            displayNavigationCube = new BoolOptionModel(importExportModel, "DisplayNavigationCube");
            navigationCubeLocation = new WidgetLocationOptionModel(importExportModel, "NavigationCubeLocation");
            verifyVolume = new BoolOptionModel(importExportModel, "VerifyVolume");
            weightUnit = new WeightUnitOptionModel(importExportModel);
            // nameof turns the settings property names into strings at compile time. Renaming
            // those properties therefore updates the keys passed here instead of leaving stale
            // strings.
            textFontAndColorOptionModel = new TextFontAndColorOptionModel(importExportModel, "LabelsTextFontAndColor", nameof(Viewer3DSettings.Default.LabelsTextFont), nameof(Viewer3DSettings.Default.LabelsTextColor), nameof(Viewer3DSettings.Default.LabelsBackgroundColor));
            materialsOption = new MaterialsOptionModel(importExportModel, "SelectedMaterial");
            standardViewsModel = new StandardViewsOptionModel(importExportModel);

            // Builds an export model from the settings store's application settings base and keeps
            // only its options object. The export model itself is not stored.
            pellenixOptionsModel = new PellenixExportModel(string.Empty, this.Settings.GetApplicationSettingsBase(), false).PellenixOptionsModel;
            gridRulerUnitOption = new GridRulerUnitOptionModel(importExportModel);
            // Uses the shared constant as its key, so validation in IsOptionValid finds it by the
            // same name.
            displayTreeAttribute = new StringOptionModel(importExportModel, DisplayTreeAttributeName);
            packing3DContainersOption = new Packing3DContainersOptionModel(importExportModel, "Selected3DPackingContainer");
            _toggleRibbon = new BoolOptionModel(importExportModel, "ToggleRibbon");

            // Subscribed only after both distance options exist, because the handler reads and
            // writes both. Either one changing rechecks both bounds.
            simpleReflectionAttenuationNearDistance.NewValueChangedEvent += OnChange_compareValueOfMinAndMax;
            simpleReflectionAttenuationFarDistance.NewValueChangedEvent += OnChange_compareValueOfMinAndMax;
        }

        /// <summary>
        /// Ignores the sender and always recomputes both bounds. The far option's minimum becomes
        /// the near option's current value, and the near option's maximum becomes the far one's.
        /// For example, near 20 and far 60 give a far minimum of 20 and a near maximum of 60.
        /// </summary>
        private void OnChange_compareValueOfMinAndMax(object sender, ValueChangedEventArgs e)
        {
            // Moving the near distance raises or lowers the lowest value the far distance may
            // take. The far option's view model is then notified, if one has been created.
            simpleReflectionAttenuationFarDistance.Minimum = simpleReflectionAttenuationNearDistance.NewValue;
            ((DoubleOptionViewModel)simpleReflectionAttenuationFarDistance.OptionViewModel)?.NotifyOfValueChanged();
            // Symmetric step: the far distance caps the near distance. The near view model is then
            // notified. The cast of a null OptionViewModel yields null, so the notification is
            // skipped before any view exists.
            simpleReflectionAttenuationNearDistance.Maximum = simpleReflectionAttenuationFarDistance.NewValue;
            ((DoubleOptionViewModel)simpleReflectionAttenuationNearDistance.OptionViewModel)?.NotifyOfValueChanged();
        }

        #endregion Methods
    }
}
