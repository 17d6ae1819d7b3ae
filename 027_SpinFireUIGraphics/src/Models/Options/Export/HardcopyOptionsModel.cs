/*
 * Holds the settings for a hardcopy export with a default ".pdf" save path: page width and height,
 * an aspect-ratio lock, resolution, size and unit types, and a WYSIWYG switch. The constructor
 * measures the current drawing. A 2D graphics model gives its model size in the chosen units, and
 * any other model gives its window size. That measurement seeds the width and height models, and
 * their ratio is recorded. UpdateDependencies keeps width and height within MaxDimension and, when
 * the ratio is locked, rescales one side from the other. Two small enum option models for the size
 * and unit types follow the class.
 */
using System.Collections.Generic;
using System.Windows;

using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Controls.Utilities;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.Drawing;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Export;
using HardcopyExportModel = SpinFire.UI.Graphics.Models.Export.HardcopyExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{

    /// <summary>
    /// Class representing HardcopyOptionsModel.
    /// </summary>
    public class HardcopyOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// MaxDimension constant.
        /// </summary>
        const double MaxDimension = 500;

        /// <summary>
        /// Used only in the constructor to measure the drawing. Its concrete type chooses between
        /// the 2D model-size path and the window-size path.
        /// </summary>
        readonly GraphicsModel _graphicsModel;
        readonly BoolOptionModel _wysiwygOptionModel;
        readonly BoolOptionModel _keepAspectRatioOptionModel;
        readonly DoubleOptionModel _widthOptionModel;
        readonly DoubleOptionModel _heightOptionModel;
        readonly DoubleOptionModel _resolutionOptionModel;
        readonly HardcopySizeTypeOptionModel _sizeTypeOptionModel;
        readonly HardcopyUnitTypeOptionModel _unitTypeOptionModel;
        /// <summary>
        /// Width divided by height of the starting size, fixed at construction. Both locked-ratio
        /// branches of UpdateDependencies scale from it, so later edits never change the locked
        /// proportion; for example, 400 by 300 gives 1.3333.
        /// </summary>
        readonly double _imageRatio;

        /// <summary>
        /// Width property.
        /// </summary>
        public double Width
        {
            get { return _widthOptionModel.Value; }
            set { _widthOptionModel.Value = value; }
        }

        /// <summary>
        /// Height property.
        /// </summary>
        public double Height
        {
            get { return _heightOptionModel.Value; }
            set { _heightOptionModel.Value = value; }
        }

        /// <summary>
        /// KeepAspectRatio property.
        /// </summary>
        public bool KeepAspectRatio
        {
            get { return _keepAspectRatioOptionModel.Value; }
            set { _keepAspectRatioOptionModel.Value = value; }
        }

        /// <summary>
        /// SizeType property.
        /// </summary>
        public HardcopySize SizeType
        {
            get { return _sizeTypeOptionModel.Value; }
            set { _sizeTypeOptionModel.Value = value; }
        }

        /// <summary>
        /// Units property.
        /// </summary>
        public HardcopyUnits Units
        {
            get { return _unitTypeOptionModel.Value; }
            set { _unitTypeOptionModel.Value = value; }
        }

        /// <summary>
        /// Resolution property.
        /// </summary>
        public double Resolution
        {
            get { return _resolutionOptionModel.Value; }
            set { _resolutionOptionModel.Value = value; }
        }

        /// <summary>
        /// WYSIWYG property.
        /// </summary>
        public bool WYSIWYG
        {
            get { return _wysiwygOptionModel.Value; }
            set { _wysiwygOptionModel.Value = value; }
        }

        /// <summary>
        /// WysiwygOptionModel property.
        /// </summary>
        public BoolOptionModel WysiwygOptionModel
        {
            // Exposes the WYSIWYG option model object itself, not just its boolean value.
            get { return _wysiwygOptionModel; }
        }

        /// <summary>
        /// Get all options.
        /// </summary>
        /// <returns>Options list.</returns>
        public override List<OptionModel> GetOptions()
        {
            // Appends the seven hardcopy option models to the base class list, then returns the
            // result sorted by SortOptions.
            List<OptionModel> options = base.GetOptions();
            options.Add(_wysiwygOptionModel);
            options.Add(_widthOptionModel);
            options.Add(_heightOptionModel);
            options.Add(_keepAspectRatioOptionModel);
            options.Add(_resolutionOptionModel);
            options.Add(_sizeTypeOptionModel);
            options.Add(_unitTypeOptionModel);

            return ImportExportOptionsModel.SortOptions(options);
        }

        /// <summary>
        /// Update states of options models.
        /// </summary>
        /// <param name="changedOptionModel">Changed option model.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            // Height was edited. With the ratio locked, width becomes ratio times height; if that
            // width passes MaxDimension, width is pinned at 500 and height is recomputed from it.
            // With a ratio of 1.3333, a height of 450 gives a width of 600, so width becomes 500
            // and height becomes 375.
            if (changedOptionModel == _heightOptionModel)
            {
                if (_keepAspectRatioOptionModel.NewValue)
                {
                    _widthOptionModel.NewValue = _imageRatio * _heightOptionModel.NewValue;
                    if (_widthOptionModel.NewValue > MaxDimension)
                    {
                        _widthOptionModel.NewValue = MaxDimension;
                        _heightOptionModel.NewValue = _widthOptionModel.NewValue / _imageRatio;
                    }
                }

                // This final cap applies to height whether or not the ratio is locked; for
                // example, an unlocked height of 600 becomes 500.
                if (_heightOptionModel.NewValue > MaxDimension)
                {
                    _heightOptionModel.NewValue = MaxDimension;
                }
            }
            // Width was edited: this mirrors the height branch, with height following as width
            // divided by the ratio. With a ratio of 1.3333, a width of 450 gives a height of
            // 337.5, which is within the cap, so both values stand.
            if (changedOptionModel == _widthOptionModel)
            {
                if (_keepAspectRatioOptionModel.NewValue)
                {
                    _heightOptionModel.NewValue = _widthOptionModel.NewValue / _imageRatio;
                    if (_heightOptionModel.NewValue > MaxDimension)
                    {
                        _heightOptionModel.NewValue = MaxDimension;
                        _widthOptionModel.NewValue = _imageRatio * _heightOptionModel.NewValue;
                    }
                }

                if (_widthOptionModel.NewValue > MaxDimension)
                {
                    _widthOptionModel.NewValue = MaxDimension;
                }
            }
        }

        /// <summary>
        /// HardcopyOptionsModel constructor.
        /// </summary>
        /// <param name="saveFilePath">File path to export to.</param>
        /// <param name="hardcopyExportModel">Hardcopy export model.</param>
        /// <param name="graphicsModel">Graphics model.</param>
        public HardcopyOptionsModel(string saveFilePath, HardcopyExportModel hardcopyExportModel,
            GraphicsModel graphicsModel)
            : base(hardcopyExportModel.Name, new ApplicationSettingsWrapper(ExportHardcopySettings.Default))
        {
            // Attach options model to the export model.
            ImportExportModel = hardcopyExportModel;
            // This is set before any option model is built, because each one is constructed with
            // ImportExportModel.
            ImportExportModel.OptionsModel = this;

            // Save reference to graphics model.
            _graphicsModel = graphicsModel;

            // Create option models.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.HardcopyFilter,
                0, false, IOUtilities.AppendFileExtension(saveFilePath, ".pdf"), 0, 1, true);
            _keepAspectRatioOptionModel = new BoolOptionModel(ImportExportModel, "KeepAspectRatio", false, true, 1, 2);
            _wysiwygOptionModel = new BoolOptionModel(ImportExportModel, "WYSIWYG", true, null, 0, 4);

            // Resolution is a double from 10 to 300 in steps of 1, shown with two decimals ("F2").
            _resolutionOptionModel = new DoubleOptionModel(ImportExportModel, "Resolution", true, "F2", 10, 300, 1, true, false, true, System.Windows.TextAlignment.Right);
            // The size and unit type models take the typed hardcopyExportModel and sit in group 0
            // at orders 2 and 3.
            _sizeTypeOptionModel = new HardcopySizeTypeOptionModel(hardcopyExportModel, 0, 2);
            _unitTypeOptionModel = new HardcopyUnitTypeOptionModel(hardcopyExportModel, 0, 3);

            // Get size of the image that should be exported.
            float width, height;
            // A 2D graphics model reports its drawing size in default units, which are converted
            // into the user's chosen units. Any other graphics model supplies its window size
            // instead.
            if (_graphicsModel is Graphics2DModel)
            {
                // Convert length from default units to other depending on user choice.
                ((Graphics2DView)_graphicsModel.SelectedGraphicsView).GetModelSize(out width, out height);
                LengthUnit lengthUnit;
                // Units reads the unit option model created just above, so that model must exist
                // before this line. Any unit other than Inches is treated as millimetres.
                lengthUnit = Units == HardcopyUnits.Inches ? LengthUnit.Inches : LengthUnit.Millimeters;
                width = (float)_graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(width, lengthUnit);
                height = (float)_graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(height, lengthUnit);
            }
            else
            {
                _graphicsModel.ViewControl.WindowKey.GetWindowInfoControl().ShowWindowSize(out width, out height);
            }

            // Create rest of option models.
            _widthOptionModel = new DoubleOptionModel(ImportExportModel, "Width", true, "F2", 5, MaxDimension, 1, true, false, true,
                TextAlignment.Right, false, width, 1, 0);
            // Both size models share the range from 5 to MaxDimension with two decimals, and each
            // is given the measured width or height.
            _heightOptionModel = new DoubleOptionModel(ImportExportModel, "Height", true, "F2", 5, MaxDimension, 1, true, false, true,
                TextAlignment.Right, false, height, 1, 1);

            // Create and set dependencies.
            _widthOptionModel.Dependencies = new List<OptionModel>() { _widthOptionModel, _heightOptionModel };
            // Each size model lists itself and the other as dependencies, since an edit to either
            // one can rewrite both in UpdateDependencies.
            _heightOptionModel.Dependencies = new List<OptionModel>() { _heightOptionModel, _widthOptionModel };
            // This must come after both size models are built, because Width and Height read their
            // committed values.
            _imageRatio = Width / Height;

            // This interface doesn't need anymore enable/disable feature, thus opening the options dialog
            // by clicking 'Options...' button, the option models will be not locked.
            // Just enable/disable feature can be used only internally.
            CanOptionsBeUnlocked = false;
        }
    }

    /// <summary>
    /// Class representing HardcopySizeTypeOptionModel.
    /// </summary>
    public class HardcopySizeTypeOptionModel : EnumOptionModel<HardcopySize>
    {
        /// <summary>
        /// Enum option stored under the name "SizeType", defaulting to HardcopySize.Custom; the two
        /// trailing parameters give its group and its order within that group.
        /// </summary>
        public HardcopySizeTypeOptionModel(ExportModel exportModel, int groupNumber = 0, int orderNumberInsideGroup = 0)
            : base(exportModel, "SizeType", false, HardcopySize.Custom, groupNumber, orderNumberInsideGroup)
        { }
    }

    /// <summary>
    /// Class representing HardcopyUnitTypeOptionModel.
    /// </summary>
    public class HardcopyUnitTypeOptionModel : EnumOptionModel<HardcopyUnits>
    {
        /// <summary>
        /// Same pattern for units, stored under the name "HardcopyUnits" and defaulting to
        /// HardcopyUnits.Inches.
        /// </summary>
        public HardcopyUnitTypeOptionModel(ExportModel exportModel, int groupNumber = 0, int orderNumberInsideGroup = 0)
            : base(exportModel, "HardcopyUnits", false, HardcopyUnits.Inches, groupNumber, orderNumberInsideGroup)
        { }
    }
}
