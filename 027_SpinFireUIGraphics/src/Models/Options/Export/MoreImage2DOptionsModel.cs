/*
 * Adds display modes for stamps and shapes to the shared extra image options of
 * MoreImageOptionsModel, for the 2D variant. The constructor builds the two options after the base
 * has built its six, and GetOptions merges them into the base list.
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
    public class MoreImage2DOptionsModel : MoreImageOptionsModel
    {
        #region Member variables

        #region Option models

        private readonly DisplayModeOptionModel _stampsDisplayMode;
        private readonly DisplayModeOptionModel _shapesDisplayMode;

        #endregion

        #region Backing fields

        #endregion

        #endregion

        #region Properties

        #region Option model properties

        /// <summary>
        /// The setter writes both Value and NewValue, so a value set from code is also the pending
        /// value.
        /// </summary>
        public DisplayModeOptionModel.DisplayMode StampsDisplayMode
        {
            get { return _stampsDisplayMode.Value; }
            set { _stampsDisplayMode.Value = value; _stampsDisplayMode.NewValue = value; }
        }

        public DisplayModeOptionModel.DisplayMode ShapesDisplayMode
        {
            get { return _shapesDisplayMode.Value; }
            set { _shapesDisplayMode.Value = value; _shapesDisplayMode.NewValue = value; }
        }

        #endregion

        #endregion

        #region Public interface

        #region Methods

        /// <summary>
        /// The base already returns a sorted list; the two extra options are appended and the whole
        /// list is sorted again.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> optionsList = base.GetOptions();
            optionsList.Add(_stampsDisplayMode);
            optionsList.Add(_shapesDisplayMode);

            return SortOptions(optionsList);
        }

        #endregion

        #endregion

        #region Constructors

        public MoreImage2DOptionsModel(
             IImportExportModel imageExportModel,             
             ApplicationSettingsBase settingsOptions) : 
            base(imageExportModel, settingsOptions)
        {
            // The trailing arguments continue the sequence 1,0 to 1,5 used by the base options;
            // the 3D variant reuses 6 and 7 for its own display modes.
            _stampsDisplayMode = new DisplayModeOptionModel(ImportExportModel, "StampsDisplayMode", 1, 6);
            _shapesDisplayMode = new DisplayModeOptionModel(ImportExportModel, "ShapesDisplayMode", 1, 7);
        }

        #endregion
    }
}
