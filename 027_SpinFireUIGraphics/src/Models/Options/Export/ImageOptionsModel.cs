/*
 * Holds the image-export options (width, height, aspect lock, vector output, resolution, WYSIWYG
 * and a preset size type) and keeps them consistent while the user edits them. The constructor
 * reads the view's aspect ratio and, for a Graphics3DModel, size-conversion factors from the
 * graphics model. It then creates the options with ranges for the starting mode and wires up their
 * dependency lists. UpdateDependencies receives the option that changed and adjusts the pending
 * NewValues: it reapplies the size limits, the aspect lock, the preset/custom choice and the mode
 * switch. Switching between raster and vector output converts width and height through the two
 * conversion methods, and changes the file filter and extension to match.
 */
using SpinFire.Common;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Core;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class ImageOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Upper bound on width and height while vector output is off; UpdateDependencies restores
        /// it as each option's Maximum, and the constructor uses it for the raster-mode range.
        /// </summary>
        private const int MaxImageSize = 8000;
        /// <summary>
        /// Upper bound on width and height while vector output is on, used both as each option's
        /// Maximum and as the top of the two-decimal numeric scale.
        /// </summary>
        private const double MaxVectorSize = 500;
        /// <summary>
        /// Hides the base Extension; applied to the save path whenever vector output is off.
        /// </summary>
        public new const string Extension = ".jpeg";
        /// <summary>
        /// Hides the base VectorizedExtension; applied to the save path whenever vector output is
        /// on.
        /// </summary>
        public new const string VectorizedExtension = ".emf";

        /// <summary>
        /// View control width divided by the window width that ShowWindowSize reports; it is
        /// assigned in the constructor only for a Graphics3DModel, and the non-Document2D branches
        /// of the conversion methods divide or multiply by it.
        /// </summary>
        private readonly double _xFactor;
        private readonly double _yFactor;
        private readonly GraphicsModel _graphicsModel;
        private readonly DoubleOptionModel _width;
        private readonly DoubleOptionModel _height;
        private readonly BoolOptionModel _keepAspect;
        private readonly BoolOptionModel _vectorized;
        private readonly DoubleOptionModel _resolution;
        private readonly ImageSizeTypeOptionModel _imageSizeType;
        private readonly BoolOptionModel _wysiwygOptionModel;
        /// <summary>
        /// View control width over height at construction, for example 1200 by 800 gives 1.5; it
        /// stays fixed, so the aspect lock follows the view's shape rather than the current option
        /// values.
        /// </summary>
        private readonly double _aspectRatio;
        /// <summary>
        /// Records whether width and height currently hold vector-mode values; a mode switch
        /// converts them only when this differs from the new mode, so a repeated notification does
        /// not convert twice.
        /// </summary>
        private bool _lastVectorizedValue;
        #region Properties

        /// <summary>
        /// Reads and writes the committed Value of the width option, whereas UpdateDependencies
        /// works on the pending NewValue.
        /// </summary>
        public double Width
        {
            get { return _width.Value; }
            set { _width.Value = value; }
        }

        public double Height
        {
            get { return _height.Value; }
            set { _height.Value = value; }
        }

        public bool WYSIWYG
        {
            get { return _wysiwygOptionModel.Value; }
            set { _wysiwygOptionModel.Value = value; }
        }

        public bool KeepAspectRatio
        {
            get { return _keepAspect.Value; }
            set { _keepAspect.Value = value; }
        }

        /// <summary>
        /// Gives the committed mode; UpdateDependencies bases its decisions on the pending NewValue
        /// of the same option.
        /// </summary>
        public bool Vectorized
        {
            get { return _vectorized.Value; }
            set { _vectorized.Value = value; }
        }

        public double Resolution
        {
            get { return _resolution.Value; }
            set { _resolution.Value = value; }
        }

        #endregion

        /// <summary>
        /// Copies the pending width and height into the size-type option, truncated to int (533.7
        /// becomes 533), so the preset model always sees the dimensions being edited.
        /// </summary>
        private void UpdateImageSizeType()
        {
            _imageSizeType.Height = (int)_height.NewValue;
            _imageSizeType.Width = (int)_width.NewValue;
        }

        #region Methods

        /// <summary>
        /// Appends the seven image options to whatever the base returns and passes the combined
        /// list to SortOptions, which decides the final order.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> optionModels = base.GetOptions();
            optionModels.Add(_width);
            optionModels.Add(_height);
            optionModels.Add(_keepAspect);
            optionModels.Add(_vectorized);
            optionModels.Add(_imageSizeType);
            optionModels.Add(_resolution);
            optionModels.Add(_wysiwygOptionModel);
            return ImportExportOptionsModel.SortOptions(optionModels);
        }

        /// <summary>
        /// For a Document2D, converts from the graphics model's default length unit into inches.
        /// Otherwise it divides by the 3D factors, so 1200 with _xFactor 100 gives 12. Used when
        /// switching into vector mode and to size the 2D model in the constructor.
        /// </summary>
        public void GetVectorizedSizesFromDefault(double currentWidth, double currentHeight, out double convertedWidth, out double convertedHeight)
        {
            if (_graphicsModel.Type is DocumentType.Document2D)
            {
                LengthUnit gteUnitsType = LengthUnit.Inches;
                convertedWidth = _graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(currentWidth, gteUnitsType);
                convertedHeight = _graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(currentHeight, gteUnitsType);
            }
            else
            {
                convertedWidth = currentWidth / _xFactor;
                convertedHeight = currentHeight / _yFactor;
            }
        }

        /// <summary>
        /// Inverse of GetVectorizedSizesFromDefault: for a Document2D it converts inches back to
        /// the default unit, otherwise it multiplies by the factors (12 × 100 = 1200). Used when
        /// leaving vector mode.
        /// </summary>
        public void GetDefaultSizesFromVectorized(double currentWidth, double currentHeight, out double convertedWidth, out double convertedHeight)
        {
            if (_graphicsModel.Type is DocumentType.Document2D)
            {
                LengthUnit gteUnitsType = LengthUnit.Inches;
                convertedWidth = _graphicsModel.ConvertLengthFromSpecifiedToDefaultUnit(currentWidth, gteUnitsType);
                convertedHeight = _graphicsModel.ConvertLengthFromSpecifiedToDefaultUnit(currentHeight, gteUnitsType);
            }
            else
            {
                convertedWidth = currentWidth * _xFactor;
                convertedHeight = currentHeight * _yFactor;
            }
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Runs the base handling first, then works through the pending values in a fixed order:
        /// size limits, aspect lock, preset choice, manual size edit, then the mode switch. The
        /// limits come first so that the aspect clamp uses the cap of the mode now pending.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            // This has to do with a limitation of the GTES
            // If in Vectorized (i.e. GTES) mode, we limit the resolution to 500x500 instead of 8000x8000
            // We actually allow users to export the image at 8000x8000 if they wish
            if (_vectorized.NewValue)
            {
                _width.Maximum = MaxVectorSize;
                _height.Maximum = MaxVectorSize;
            }
            else
            {
                _width.Maximum = MaxImageSize;
                _height.Maximum = MaxImageSize;
            }

            // With the aspect locked, the partner dimension follows the edited one. If the partner
            // would pass its maximum, it is pinned at the maximum and the edited dimension is
            // recomputed and truncated to a whole number.
            if (_keepAspect.Value)
            {
                if (changedOptionModel == _height)
                {
                    // With ratio 1.5 and the raster cap of 8000, a height of 6000 gives a width of
                    // 9000. That is over the cap, so the width becomes 8000 and the height becomes
                    // (int)(8000 / 1.5) = 5333.
                    _width.NewValue = _aspectRatio * _height.NewValue;

                    if (_width.NewValue > _width.Maximum)
                    {
                        _width.NewValue = _width.Maximum;
                        _height.NewValue = (int)(_width.NewValue / _aspectRatio);
                    }
                }

                if (changedOptionModel == _width)
                {
                    // With ratio 0.5 and the vector cap of 500, a width of 300 gives a height of
                    // 600. That is over the cap, so the height becomes 500 and the width becomes
                    // (int)(0.5 × 500) = 250.
                    _height.NewValue = _width.NewValue / _aspectRatio;

                    if (_height.NewValue > _height.Maximum)
                    {
                        _height.NewValue = _height.Maximum;
                        _width.NewValue = (int)(_aspectRatio * _height.NewValue);
                    }

                }

                UpdateImageSizeType();
            }

            // When the preset selection changes, width and height are taken from the size-type
            // option, and they become editable only when Custom is selected.
            if (changedOptionModel == _imageSizeType)
            {
                // Since there's a manual change in the view, update image dimensions size type
                UpdateImageSizeType();

                _width.NewValue = _imageSizeType.Width;
                _height.NewValue = _imageSizeType.Height;

                _width.IsEnabled = _imageSizeType.NewValue == ImageSizeTypeOptionModel.SizeType.Custom;
                _height.IsEnabled = _imageSizeType.NewValue == ImageSizeTypeOptionModel.SizeType.Custom;
            }

            // Any direct size edit switches the size type to Custom, so a preset never stands for
            // dimensions the user has changed; the sync afterwards pushes the possibly
            // aspect-adjusted values into it.
            if (changedOptionModel == _height || changedOptionModel == _width)
            {
                if (_imageSizeType.NewValue != ImageSizeTypeOptionModel.SizeType.Custom)
                {
                    _imageSizeType.NewValue = ImageSizeTypeOptionModel.SizeType.Custom;
                }

                UpdateImageSizeType();
            }

            // Toggling vector output makes resolution and WYSIWYG editable only in vector mode,
            // and the size-type preset editable only in raster mode.
            if (changedOptionModel == _vectorized)
            {
                _resolution.IsEnabled = _vectorized.NewValue;
                _wysiwygOptionModel.IsEnabled = _vectorized.NewValue;
                _imageSizeType.IsEnabled = !_vectorized.NewValue;

                if (_vectorized.NewValue)
                {
                    // In vector mode width and height are always editable, whatever preset is
                    // selected, and they take two decimals from 5 up to MaxVectorSize.
                    _height.IsEnabled = true;
                    _width.IsEnabled = true;
                    _height.UpdateNumericScale("F2", 5, ImageOptionsModel.MaxVectorSize, 1);
                    _width.UpdateNumericScale("F2", 5, ImageOptionsModel.MaxVectorSize, 1);

                    // Converts the current pixel values once per switch into vector mode, then
                    // marks them as vector values.
                    if (!_lastVectorizedValue)
                    {
                        double convertedWidth, convertedHeight;

                        GetVectorizedSizesFromDefault(Width, Height, out convertedWidth, out convertedHeight);
                        _width.NewValue = convertedWidth;
                        _height.NewValue = convertedHeight;

                        _lastVectorizedValue = true;
                    }

                    // The filter and the extension follow the mode, so a path ending in ".jpeg" is
                    // changed to end in ".emf".
                    _saveFilePathOptionModel.UpdateFilter(FileFiltersUtilities.VectorizedImageExportFilter, 0);

                    _saveFilePathOptionModel.NewValue =
                        Path.ChangeExtension((string)_saveFilePathOptionModel.NewValue, ImageOptionsModel.VectorizedExtension);
                }
                else
                {
                    // In raster mode width and height are editable only under Custom, and they
                    // take whole numbers from 1 to 8000, the same as MaxImageSize.
                    _height.IsEnabled = _imageSizeType.NewValue == ImageSizeTypeOptionModel.SizeType.Custom;
                    _width.IsEnabled = _imageSizeType.NewValue == ImageSizeTypeOptionModel.SizeType.Custom;
                    _height.UpdateNumericScale("F0", 1, 8000, 1);
                    _width.UpdateNumericScale("F0", 1, 8000, 1);

                    // Converts vector values back into the default unit once per switch out of
                    // vector mode.
                    if (_lastVectorizedValue)
                    {
                        double convertedWidth, convertedHeight;

                        GetDefaultSizesFromVectorized(Width, Height, out convertedWidth, out convertedHeight);
                        _width.NewValue = convertedWidth;
                        _height.NewValue = convertedHeight;

                        _lastVectorizedValue = false;
                    }

                    // Syncs after the conversion so the size-type option holds the converted
                    // raster dimensions.
                    UpdateImageSizeType();

                    _saveFilePathOptionModel.UpdateFilter(FileFiltersUtilities.ImageExportFilter, 4);

                    _saveFilePathOptionModel.NewValue =
                        Path.ChangeExtension((string)_saveFilePathOptionModel.NewValue, ImageOptionsModel.Extension);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// _vectorized is created first because the save path's filter and extension and the
        /// starting width and height ranges depend on it. ImportExportModel must be assigned before
        /// any option is built, since every option is constructed with it.
        /// </summary>
        public ImageOptionsModel(
             string saveFilePath,
             IImportExportModel imageExportModel, GraphicsModel graphicsModel)
            : base(imageExportModel.Name, new ApplicationSettingsWrapper(Common.Properties.ExportImageSettings.Default))
        {
            _graphicsModel = graphicsModel;
            ImportExportModel = imageExportModel;
            ImportExportModel.OptionsModel = this;
            _vectorized = new BoolOptionModel(ImportExportModel, "Vectorized", true, null, 2, 0);

            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, ExportOptionsModel.SaveFilePathOptionName, _vectorized.Value == true ? FileFiltersUtilities.VectorizedImageExportFilter : FileFiltersUtilities.ImageExportFilter, 4, false,
                                                                   IOUtilities.AppendFileExtension(saveFilePath, _vectorized.Value == true ? ImageOptionsModel.VectorizedExtension : ImageOptionsModel.Extension), 0, 4, true);

            // The cast gives floating-point division even if the view control sizes are integers.
            _aspectRatio = (double) graphicsModel.ViewControl.Width/graphicsModel.ViewControl.Height;

            float windowWidth, windowHeight;

            // For 3D, the factors relate the view's pixel size to the reported window size. For
            // 2D, the model size is instead passed through GetVectorizedSizesFromDefault to seed
            // the vector-mode width and height.
            if (_graphicsModel is Graphics3DModel)
            {
                _graphicsModel.ViewControl.WindowKey.GetWindowInfoControl().ShowWindowSize(out windowWidth, out windowHeight);
                _xFactor = graphicsModel.ViewControl.Width/windowWidth;
                _yFactor = graphicsModel.ViewControl.Height/windowHeight;
            }
            else
            {
                ((Graphics2DView) _graphicsModel.SelectedGraphicsView).GetModelSize(out windowWidth, out windowHeight);

                double convertedWidth, convertedHeight;
                GetVectorizedSizesFromDefault(windowWidth, windowHeight, out convertedWidth, out convertedHeight);
                windowWidth = (float)convertedWidth;
                windowHeight = (float)convertedHeight;
            }

            // The starting ranges follow the pending vector flag: vector mode is seeded from the
            // window or model size with the two-decimal scale, raster mode from the view control's
            // pixel size with whole numbers.
            if (_vectorized.NewValue)
            {
                _width = new DoubleOptionModel(ImportExportModel, "Width", true, "F2", 5, MaxVectorSize, 1, true, false, true, TextAlignment.Right, false, windowWidth, 1, 1);
                _height = new DoubleOptionModel(ImportExportModel, "Height", true, "F2", 5, MaxVectorSize, 1, true, false, true, TextAlignment.Right, false, windowHeight, 1, 2);
            }
            else
            {
                _width = new DoubleOptionModel(ImportExportModel, "Width", true, "F0", 1, MaxImageSize, 1, true, false, true, TextAlignment.Right, false, _graphicsModel.ViewControl.Width, 1, 1);
                _height = new DoubleOptionModel(ImportExportModel, "Height", true, "F0", 1, MaxImageSize, 1, true, false, true, TextAlignment.Right, false, _graphicsModel.ViewControl.Height, 1, 2);
            }

            _keepAspect = new BoolOptionModel(ImportExportModel, "KeepAspectRatio", false, true, 0, 3);
            _imageSizeType = new ImageSizeTypeOptionModel(imageExportModel, 0, 0);
            _resolution = new DoubleOptionModel(ImportExportModel, "Resolution", true, "F2", 10, 300, 1, true, false, true, TextAlignment.Right, true, null, 2, 1);
            // Width and height are aggregate settings that list each other and the size type as
            // dependencies, and the size type lists both of them back, matching the branches in
            // UpdateDependencies.
            _width.IsAggregateSetting = true;
            _width.Dependencies = new List<OptionModel>
            {
                _height, _imageSizeType
            };

            _height.IsAggregateSetting = true;
            _height.Dependencies = new List<OptionModel>
            {
                _width, _imageSizeType
            };

            _imageSizeType.Dependencies = new List<OptionModel>
            {
                _height,
                _width
            };

            _wysiwygOptionModel = new BoolOptionModel(imageExportModel, "WYSIWYG", true, null, 2, 4);
            // The vector flag lists every option that its branch in UpdateDependencies changes.
            _vectorized.Dependencies = new List<OptionModel>
            {
                _resolution,
                _saveFilePathOptionModel,
                _width,
                _height,
                _wysiwygOptionModel,
                _imageSizeType
            };

            // The initial enabled states match what UpdateDependencies sets when vector output is
            // toggled, so the dialog starts consistent without a change event.
            _resolution.IsEnabled = _vectorized.NewValue;
            _wysiwygOptionModel.IsEnabled = _vectorized.NewValue;
            _imageSizeType.IsEnabled = !_vectorized.NewValue;
            CanOptionsBeUnlocked = false;
            // Starts the conversion tracking from the committed vector flag.
            _lastVectorizedValue = _vectorized.Value;
        }

        #endregion
    }
}
