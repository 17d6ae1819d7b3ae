/*
 * Holds the viewer tab's option models and hands them out in groups. Each model is built in the
 * constructor on the one ImportExportModel supplied by the TabSettingsModel base. The constructor
 * is protected, so only a derived class can create this model; it passes the settings store to the
 * base first, and the options are created after the base constructor has run. The three virtual
 * getters build fresh lists on each call. The protected fields that no getter returns stay
 * reachable to subclasses for their own groupings.
 */
using System.Collections.Generic;
using System.Configuration;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Options.Visualization;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.UI.Options.Models
{
    public class ViewerSettingsModel : TabSettingsModel
    {
        #region Variables
        /// <summary>
        /// All option fields are readonly and assigned once in the constructor, so every getter
        /// returns the same instances on each call.
        /// </summary>
        private readonly ShortcutToolBarOptionModel _shortcutToolBarOptionModel;
        private readonly EnumOptionModel<int> _decimalPlaces;
        private readonly LengthUnitOptionModel _measurementUnitOptionModel;
        private readonly AngularUnitOptionModel _angularUnitOptionModel;

        private readonly GraphicsDriverOptionModel _graphicsDriverOptionModel;
        private readonly BoolOptionModel _frameRateEnabled;
        private readonly EnumOptionModel<int> _frameRate;
        private readonly BoolOptionModel _antiAliasing;
        /// <summary>
        /// Declared with the PerformanceModeOptionModel type but assigned a
        /// GraphicsSettingsPresetOptionModel, so code using this field sees only the declared
        /// type's members.
        /// </summary>
        protected readonly PerformanceModeOptionModel _graphicsSettingsPreset;
        protected readonly BoolOptionModel _backfaceCulling;
        /// <summary>
        /// The double click zoom fit enabled
        /// </summary>
        protected readonly BoolOptionModel _doubleClickZoomFitEnabled;
        /// <summary>
        /// The ruler background color
        /// </summary>
        protected readonly ColorOptionModel _rulerBackgroundColor;
        /// <summary>
        /// The ruler text color
        /// </summary>
        protected readonly ColorOptionModel _rulerTextColor;
        protected readonly BoolOptionModel _showMeasurementInformationPanel;
        protected readonly BoolOptionModel _showNoteInformationPanel;
        protected readonly BoolOptionModel _isLockToolEnabled;

        private readonly BoolOptionModel _displayRulers;
        private readonly BoolOptionModel _displayGrid;
        private readonly BoolOptionModel _displayScaleBar;
        private readonly WidgetLocationOptionModel _scaleBarLocationModel;
        #endregion

        #region Getters for option models

        /// <summary>
        /// Returns grid, ruler and scale bar visibility, the scale bar position, decimal places and
        /// the length and angle units, in that order. Because each call builds a new list, callers
        /// can add or remove entries without touching the fields.
        /// </summary>
        public virtual List<OptionModel> GetMeasurementsOptions()
        {
            return new List<OptionModel>
                {
                    _displayGrid,
                    _displayRulers,
                    _displayScaleBar,
                    _scaleBarLocationModel,
                    _decimalPlaces, 
                    _measurementUnitOptionModel,
                    _angularUnitOptionModel
                };
        }
        /// <summary>
        /// Returns the single shortcut toolbar option in its own list, built fresh on every call.
        /// </summary>
        public virtual List<OptionModel> GetShortcutToolBarOptions()
        {
            return new List<OptionModel>
                {
                    _shortcutToolBarOptionModel
                };
        }
        /// <summary>
        /// Returns the driver, frame rate switch, frame rate value and anti-aliasing, in that
        /// order; a derived class may override it to add its own rendering options.
        /// </summary>
        public virtual List<OptionModel> GetRenderingOptionsGroup()
        {
            return new List<OptionModel>
            {
                _graphicsDriverOptionModel, _frameRateEnabled, _frameRate, _antiAliasing
            };
        }

        #endregion

        #region Ctor

        protected ViewerSettingsModel(ApplicationSettingsBase applicationSettingsBase)
            : base(applicationSettingsBase)
        {
            // Read once after the base constructor has run, so every option below shares the same
            // ImportExportModel instance.
            var model = ImportExportModel;
            _doubleClickZoomFitEnabled = new BoolOptionModel(model, "DoubleClickZoomFitEnabled", true);
            _decimalPlaces = new EnumOptionModel<int>(model, "DecimalPlaces", 10, 11, -1);
            _measurementUnitOptionModel = new LengthUnitOptionModel(model);
            _angularUnitOptionModel = new AngularUnitOptionModel(model);
            _displayRulers = new BoolOptionModel(model, "DisplayRulers", true);
            _displayGrid = new BoolOptionModel(model, "DisplayGrid", true);
            _displayScaleBar = new BoolOptionModel(model, "DisplayScaleBar", true);
            _scaleBarLocationModel = new WidgetLocationOptionModel(model, "ScaleBarLocation", true, WidgetLocation.BottomRight);
            _rulerBackgroundColor = new ColorOptionModel(model, "RulerBackgroundColor", true);
            _rulerTextColor = new ColorOptionModel(model, "RulerTextColor", true);
            _showMeasurementInformationPanel = new BoolOptionModel(model, "ShowMeasurementInformationPanel", true);
            _showNoteInformationPanel = new BoolOptionModel(model, "ShowNoteInformationPanel", true);
            _isLockToolEnabled = new BoolOptionModel(model, "IsLockToolEnabled", true);

            _graphicsDriverOptionModel = new GraphicsDriverOptionModel(model);
            _frameRateEnabled = new BoolOptionModel(model, "FrameRateEnabled", true);
            _frameRate = new EnumOptionModel<int>(model, "FrameRate", 15, 16, 1);
            _antiAliasing = new BoolOptionModel(model, "AntiAliasing", true);

            _shortcutToolBarOptionModel = new ShortcutToolBarOptionModel(model);

            _graphicsSettingsPreset = new GraphicsSettingsPresetOptionModel(model);
            _backfaceCulling = new BoolOptionModel(model, "BackfaceCulling", true);
        }

        #endregion
    }
}
