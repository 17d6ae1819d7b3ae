/*
 * Abstract base for the extra image options shared by the 2D and 3D variants: background, grid,
 * rulers, scale bar, and the display modes for notes and dimensions. It derives from
 * ImportExportOptionsModel directly, so it carries no save path. Its settings store is supplied by
 * the subclass and wrapped in an ApplicationSettingsWrapper. The constructor registers this model
 * with the export model and builds the six options, which the subclasses extend.
 */
using System.Collections.Generic;
using System.Configuration;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models;
using SpinFire.UI.Graphics.Models.Export;
using System.Windows;
using System.Windows.Media.Effects;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public abstract class MoreImageOptionsModel : ImportExportOptionsModel 	
    {
        #region Member variables

        #region Option models

        /// <summary>
        /// Six options that subclasses cannot replace, only add to through their own GetOptions.
        /// </summary>
        private readonly BoolOptionModel _useBackground;
        private readonly BoolOptionModel _showGrid;
        private readonly BoolOptionModel _showRulers;
        private readonly BoolOptionModel _showScaleBar;
        private readonly DisplayModeOptionModel _notesDisplayMode;
        private readonly DisplayModeOptionModel _dimensionsDisplayMode;

        #endregion

        #region Backing fields

        #endregion

        #endregion

        #region Properties

        #region Option model properties

        /// <summary>
        /// Each setter writes both Value and NewValue, keeping the committed and pending values
        /// equal when they are set from code.
        /// </summary>
        public bool UseBackground
        {
            get { return _useBackground.Value; }
            set { _useBackground.Value = value; _useBackground.NewValue = value; }
        }

        public bool ShowGrid
        {
            get { return _showGrid.Value; }
            set { _showGrid.Value = value; _showGrid.NewValue = value; }
        }

        public bool ShowRulers
        {
	        get { return _showRulers.Value; } 
            set { _showRulers.Value = value; _showRulers.NewValue = value; }
        }

        public bool ShowScaleBar
        {
            get { return _showScaleBar.Value; }
            set { _showScaleBar.Value = value; _showScaleBar.NewValue = value; }
        }

        public DisplayModeOptionModel.DisplayMode NotesDisplayMode
        {
            get { return _notesDisplayMode.Value; }
            set { _notesDisplayMode.Value = value; _notesDisplayMode.NewValue = value; }
        }

        public DisplayModeOptionModel.DisplayMode DimensionsDisplayMode
        {
            get { return _dimensionsDisplayMode.Value; }
            set { _dimensionsDisplayMode.Value = value; _dimensionsDisplayMode.NewValue = value; }
        }

        #endregion

        #endregion

        #region Public interface

        #region Methods

        /// <summary>
        /// Builds a fresh list of only these six options rather than calling a base GetOptions,
        /// then sorts it; subclasses append to this result.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            return SortOptions(new List<OptionModel>
            {
                _useBackground,
                _showGrid,
                _showRulers,
                _showScaleBar,
                _notesDisplayMode,
                _dimensionsDisplayMode
            });
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so only a subclass can create one; the settings object passed in decides
        /// where the values are stored.
        /// </summary>
        protected MoreImageOptionsModel(
             IImportExportModel imageExportModel,             
             ApplicationSettingsBase settingsOptions) : 
            base(imageExportModel.Name, new ApplicationSettingsWrapper(settingsOptions))
        {
            ImportExportModel = imageExportModel;
            // The model registers itself with the export model before the options are built, and
            // every option is constructed with that export model.
            ImportExportModel.OptionsModel = this;

            _useBackground = new BoolOptionModel(ImportExportModel, "UseBackground", true, true, 1, 0);
            _showGrid = new BoolOptionModel(ImportExportModel, "ShowGrid", true, true, 1, 1);
            _showRulers = new BoolOptionModel(ImportExportModel, "ShowRulers", true, true, 1, 2);
            _showScaleBar = new BoolOptionModel(ImportExportModel, "ShowScaleBar", true, true, 1, 3);
            _notesDisplayMode = new DisplayModeOptionModel(ImportExportModel, "NotesDisplayMode", 1, 4);
            _dimensionsDisplayMode = new DisplayModeOptionModel(ImportExportModel, "DimensionsDisplayMode", 1, 5);

            // Options in this model cannot be unlocked, matching ImageOptionsModel.
            CanOptionsBeUnlocked = false;
        }

        #endregion
    }
}
