/*
 * Adds display modes for coordinate systems and annotations, together with axis-triad, view-label
 * and navigation-cube flags, to the shared extra image options for the 3D variant. The constructor
 * creates the five options after the base's six, and GetOptions appends them to the base list
 * before sorting. Every setter writes both Value and NewValue.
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
    public class MoreImage3DOptionsModel : MoreImageOptionsModel
    {
        #region Member variables

        #region Option models

        private readonly DisplayModeOptionModel _coordinateSystemsDisplayMode;
        private readonly DisplayModeOptionModel _annotationsDisplayMode;

        private readonly BoolOptionModel _showAxisTriad;
        private readonly BoolOptionModel _showViewLabels;
        private readonly BoolOptionModel _showNavigationCube;

        #endregion

        #region Backing fields

        #endregion

        #endregion

        #region Properties

        #region Option model properties

        /// <summary>
        /// Setting it from code updates both the committed and the pending value, so any
        /// option-list code that reads NewValue sees the change at once.
        /// </summary>
        public DisplayModeOptionModel.DisplayMode CoordinateSystemsDisplayMode
        {
            get { return _coordinateSystemsDisplayMode.Value; }
            set { _coordinateSystemsDisplayMode.Value = value; _coordinateSystemsDisplayMode.NewValue = value; }
        }

        public DisplayModeOptionModel.DisplayMode AnnotationsDisplayMode
        {
            get { return _annotationsDisplayMode.Value; }
            set { _annotationsDisplayMode.Value = value; _annotationsDisplayMode.NewValue = value; }
        }

        public bool ShowAxisTriad
        {
	        get { return _showAxisTriad.Value; } 
            set { _showAxisTriad.Value = value; _showAxisTriad.NewValue = value; }
        }

        public bool ShowViewLabels
        {
	        get { return _showViewLabels.Value; } 
            set { _showViewLabels.Value = value; _showViewLabels.NewValue = value; }
        }

        public bool ShowNavigationCube
        {
            get { return _showNavigationCube.Value; }
            set { _showNavigationCube.Value = value; _showNavigationCube.NewValue = value; }
        }

        #endregion

        #endregion

        #region Public interface

        #region Methods

        /// <summary>
        /// Appends the five 3D options to the already sorted base list and sorts the combined list
        /// again.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> optionsList = base.GetOptions();
            optionsList.Add(_coordinateSystemsDisplayMode);
            optionsList.Add(_annotationsDisplayMode);
            optionsList.Add(_showAxisTriad);
            optionsList.Add(_showViewLabels);
            optionsList.Add(_showNavigationCube);

            return SortOptions(optionsList);
        }

        #endregion

        #endregion

        #region Constructors

        public MoreImage3DOptionsModel(IImportExportModel imageExportModel, ApplicationSettingsBase settingsOptions) : 
            base(imageExportModel, settingsOptions)
        {
            // The trailing arguments continue after the base's 1,0 to 1,5, running from 6 to 10
            // here.
            _coordinateSystemsDisplayMode = new DisplayModeOptionModel(ImportExportModel, "CoordinateSystemsDisplayMode", 1, 6);
            _annotationsDisplayMode = new DisplayModeOptionModel(ImportExportModel, "AnnotationsDisplayMode", 1, 7);
            // The three flags are created with the same argument pattern as the base's boolean
            // options.
            _showAxisTriad = new BoolOptionModel(ImportExportModel, "ShowAxisTriad", true, true, 1, 8);
            _showViewLabels = new BoolOptionModel(ImportExportModel, "ShowViewLabels", true, true, 1, 9);
            _showNavigationCube = new BoolOptionModel(ImportExportModel, "ShowNavigationCube", true, true, 1, 10);
        }

        #endregion
    }
}
