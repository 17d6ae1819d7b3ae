/*
 * Adds stamp and shape markup display modes to the general image settings for 2D documents. Each
 * mode is kept in the displayed settings and in the MoreImage2DOptionsModel at once, and every
 * real change reapplies the settings and raises a change notification. The 2D markup browser,
 * reached through the document view model, supplies the starting checked state of the note,
 * dimension, stamp and shape groups. It also receives matching print-preview flags, with the
 * groups' own checked values cached first and restored afterwards.
 */
using System.Configuration;
using SpinFire.Common.Caches;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options.Export;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels
{
    public class ImageSettings2DViewModel : ImageSettingsViewModel
    {
        /// <summary>
        /// Taken from the document view model's browser; every markup-group read and write in this
        /// class goes through it.
        /// </summary>
        private Document2DBrowserViewModel _document2DBrowserViewModel;

        public override DocumentViewModel DocumentViewModel
        {
            get { return base.DocumentViewModel; }
            set
            {
                if(this._documentViewModel==value)
                    return;
                // The cast requires the browser to be a Document2DBrowserViewModel, and the field
                // is set before the base setter runs. A null value only passes the guard when no
                // document is set yet; otherwise reading its browser throws.
                _document2DBrowserViewModel = (Document2DBrowserViewModel)value.DocumentBrowserViewModel;
                base.DocumentViewModel = value;
            }
        }

        public DisplayModeOptionModel.DisplayMode StampsDisplayMode
        {
            get { return _displayedImageSettings.StampsDisplayMode; }
            set
            {
                // Skipping equal values avoids a redundant ApplySettings and notification, which
                // matters because SetAllImageProperties and
                // SetOptionModelPropertyValuesFromImageSettings assign both modes unconditionally.
                if (_displayedImageSettings.StampsDisplayMode == value)
                    return;
                ((MoreImage2DOptionsModel)_imageSettingsOptionsModel).StampsDisplayMode = value;
                // The options model and the displayed settings are written together so the stored
                // options and the shown image stay in step.
                _displayedImageSettings.StampsDisplayMode = value;
                ApplySettings();
                NotifyOfPropertyChange(() => StampsDisplayMode);
            }
        }
        
        public DisplayModeOptionModel.DisplayMode ShapesDisplayMode
        {
            get { return _displayedImageSettings.ShapesDisplayMode; }
            set
            {
                if (_displayedImageSettings.ShapesDisplayMode == value)
                    return;
                ((MoreImage2DOptionsModel)_imageSettingsOptionsModel).ShapesDisplayMode = value;
                _displayedImageSettings.ShapesDisplayMode = value;
                ApplySettings();
                NotifyOfPropertyChange(() => ShapesDisplayMode);
            }
        }

        public override bool? CheckAllImageProperties
        {
            get
            {
                // Tri-state result: true only if every toggle is on and all four display modes are
                // All, false only if every toggle is off and all four are None. Any mix, such as
                // only ShowGrid off, gives null.
                var allTrue = UseBackground &&
                              ShowScaleBar &&
                              ShowGrid &&
                              ShowRulers &&
                              NotesDisplayMode == DisplayModeOptionModel.DisplayMode.All &&
                              DimensionsDisplayMode == DisplayModeOptionModel.DisplayMode.All;
                var allBodyMarkups = ShapesDisplayMode == DisplayModeOptionModel.DisplayMode.All &&
                                     StampsDisplayMode == DisplayModeOptionModel.DisplayMode.All;
                if(allTrue && allBodyMarkups)
                    return true;

                var allFalse = !UseBackground &&
                               NotesDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                               DimensionsDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                               !ShowScaleBar &&
                               !ShowGrid &&
                               !ShowRulers;
                bool allHiddenMarkups = ShapesDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                                        StampsDisplayMode == DisplayModeOptionModel.DisplayMode.None;
                if(allFalse && allHiddenMarkups)
                    return false;

                return null;
            }
            // The incoming value is ignored and the current state is flipped instead: true becomes
            // false, and false or null becomes true, so a mixed state is turned fully on.
            set { SetAllImageProperties(!CheckAllImageProperties ?? true);}
        }

        public override bool IsFooterEnabled { get { return false; } }

        protected override void SetAllImageProperties(bool value)
        {
            base.SetAllImageProperties(value);
            // Stamps and shapes follow the same All or None choice as the base properties.
            DisplayModeOptionModel.DisplayMode mode = value ? DisplayModeOptionModel.DisplayMode.All : DisplayModeOptionModel.DisplayMode.None;
            ShapesDisplayMode = mode;
            StampsDisplayMode = mode;
        }

        public override void NotifyOfResetImageProperties()
        {
            // These two are raised here because the base notification covers only its own
            // properties.
            NotifyOfPropertyChange(()=>StampsDisplayMode);
            NotifyOfPropertyChange(()=>ShapesDisplayMode);
            base.NotifyOfResetImageProperties();
        }

        protected override void GetImagePropertyValues()
        {
            // Each group's checked state is converted to a display mode and stored as the original
            // settings before the base reads its own values.
            _originalImageSettings.NotesDisplayMode = GetDisplaySelectionFromChecked(_document2DBrowserViewModel.Browser2DMarkupsViewModel.NotesGroupItemViewModel.IsChecked);
            _originalImageSettings.DimensionsDisplayMode = GetDisplaySelectionFromChecked(_document2DBrowserViewModel.Browser2DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked);
            _originalImageSettings.StampsDisplayMode = GetDisplaySelectionFromChecked(_document2DBrowserViewModel.Browser2DMarkupsViewModel.StampsGroupItemViewModel.IsChecked);
            _originalImageSettings.ShapesDisplayMode = GetDisplaySelectionFromChecked(_document2DBrowserViewModel.Browser2DMarkupsViewModel.ShapesGroupItemViewModel.IsChecked);
            base.GetImagePropertyValues();
        }

        protected override void SetOptionModelPropertyValuesFromImageSettings()
        {
            base.SetOptionModelPropertyValuesFromImageSettings();
            // Assigning through the properties, not the fields, means any value that differs also
            // updates the options model and reapplies the settings.
            StampsDisplayMode = _appliedImageSettings.StampsDisplayMode;
            ShapesDisplayMode = _appliedImageSettings.ShapesDisplayMode;
        }

        protected override void SetImageSettingsFromOptionModelPropertyValues(ImageSettings imageSettings)
        {
            base.SetImageSettingsFromOptionModelPropertyValues(imageSettings);
            // Reads from the options model, so the 2D options model created in the constructor
            // must be in place.
            imageSettings.StampsDisplayMode = ((MoreImage2DOptionsModel)_imageSettingsOptionsModel).StampsDisplayMode;
            imageSettings.ShapesDisplayMode = ((MoreImage2DOptionsModel)_imageSettingsOptionsModel).ShapesDisplayMode;
        }

        public override void SetImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems, BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
        {
            // Each markup group's current IsChecked is cached before the print-preview flags are
            // set, so RestoreImagePropertyValues can put the browser back as it was.
            cachedMarkupItems.CacheValues(_document2DBrowserViewModel.Browser2DMarkupsViewModel.MarkupGroupItemViewModels,
                                          a => a.IsChecked);
            // Each group's print-preview flag is derived from the display mode currently chosen in
            // these settings, leaving IsChecked untouched.
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.NotesGroupItemViewModel.IsCheckedForPrintPreview = GetCheckedFromDisplaySelection(NotesDisplayMode);
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.DimensionsGroupItemViewModel.IsCheckedForPrintPreview = GetCheckedFromDisplaySelection(DimensionsDisplayMode);
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.StampsGroupItemViewModel.IsCheckedForPrintPreview = GetCheckedFromDisplaySelection(StampsDisplayMode);
            _document2DBrowserViewModel.Browser2DMarkupsViewModel.ShapesGroupItemViewModel.IsCheckedForPrintPreview = GetCheckedFromDisplaySelection(ShapesDisplayMode);
            base.SetImagePropertyValues(cachedMarkupItems, cachedAnnotationItems);
        }
        
        public override void RestoreImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems, BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
        {
            // Writes each cached checked value back onto its markup group before the base restores
            // the rest.
            cachedMarkupItems.RestoreValues(
                (a, b) =>
                    {
                        a.IsChecked = b;
                    });
            base.RestoreImagePropertyValues(cachedMarkupItems, cachedAnnotationItems);
        }

        public ImageSettings2DViewModel(GraphicsView graphicsView, GraphicsModel graphicsModel, bool showMultipleViews, ApplicationSettingsBase settingsOptions,
                                        IOptionPanelViewModel optionPanelViewModel)
            : base(graphicsView, graphicsModel, showMultipleViews, settingsOptions, optionPanelViewModel)
        {
            // The options model must exist before the next call, because the stamp and shape
            // setters cast and write into it.
            _imageSettingsOptionsModel = new MoreImage2DOptionsModel(this,settingsOptions);
            SetOptionModelPropertyValuesFromImageSettings();
        }
    }
}
