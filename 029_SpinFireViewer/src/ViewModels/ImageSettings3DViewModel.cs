/*
 * Lets the preview image dialog control the 3D-only overlays (coordinate systems, annotations,
 * axis triad, view labels and navigation cube) on top of the shared image settings of the base
 * view model. Each overlay property keeps the 3D option model and the displayed settings equal,
 * then calls ApplySettings and raises a change notification. Before an image is produced,
 * SetImagePropertyValues caches the browser's markup and annotation check states and pushes the
 * chosen settings onto the browser and the 3D graphics model. RestoreImagePropertyValues then puts
 * back the cached states and the values that GetImagePropertyValues read into the original
 * settings. DocumentViewModel must be assigned before those three methods run, since they use the
 * browser it provides.
 */
#region Using Statements

using System;
using System.Linq;
using System.Configuration;
using System.Windows.Media.Media3D;
using SpinFire.Common.Caches;
using SpinFire.Graphics;
using SpinFire.LinearAlgebra;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options.Export;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Viewer.ViewModels.Markups;
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.Viewer.Utilities;

#endregion

namespace SpinFire.Viewer.ViewModels
{
   /// <summary>
   /// This view model is used in the <see cref="PreviewImageViewModel"/> to set properties of the Web3D image.
   /// </summary>
   public class ImageSettings3DViewModel : ImageSettingsViewModel
   {
      /// <summary>
      /// Null when the graphics model given to the constructor is not a Graphics3DModel; each use
      /// checks for null, so only the browser state is changed in that case.
      /// </summary>
      private readonly Graphics3DModel _graphics3DModel;

      /// <summary>
      /// Assigned only by the DocumentViewModel setter and read without a null check by
      /// GetImagePropertyValues, SetImagePropertyValues and RestoreImagePropertyValues.
      /// </summary>
      private Document3DBrowserViewModel _document3DBrowserViewModel;

      public override DocumentViewModel DocumentViewModel
      {
         get => base.DocumentViewModel;
         // Assigning the same document again does nothing; a new document must have a
         // Document3DBrowserViewModel as its browser, or the cast throws before the base property
         // is changed.
         set
         {
            if(ReferenceEquals(_documentViewModel, value))
               return;

            _document3DBrowserViewModel = (Document3DBrowserViewModel)value.DocumentBrowserViewModel;

            base.DocumentViewModel = value;
         }
      }

      public DisplayModeOptionModel.DisplayMode CoordinateSystemsDisplayMode
      {
         get => _displayedImageSettings.CoordinateSystemsDisplayMode;
         // The setter writes the MoreImage3DOptionsModel created in the constructor as well as the
         // displayed settings, and only then applies and notifies; the four properties below
         // follow the same order.
         set
         {
            if(_displayedImageSettings.CoordinateSystemsDisplayMode == value)
               return;

            ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).CoordinateSystemsDisplayMode = value;
            _displayedImageSettings.CoordinateSystemsDisplayMode = value;
            ApplySettings();
            NotifyOfPropertyChange(() => CoordinateSystemsDisplayMode);
         }
      }

      public DisplayModeOptionModel.DisplayMode AnnotationsDisplayMode
      {
         get => _displayedImageSettings.AnnotationsDisplayMode;
         set
         {
            if(_displayedImageSettings.AnnotationsDisplayMode == value)
               return;

            ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).AnnotationsDisplayMode = value;
            _displayedImageSettings.AnnotationsDisplayMode = value;
            ApplySettings();
            NotifyOfPropertyChange(() => AnnotationsDisplayMode);
         }
      }

      public bool ShowAxisTriad
      {
         get => _displayedImageSettings.ShowAxisTriad;
         set
         {
            if(_displayedImageSettings.ShowAxisTriad == value)
               return;

            ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowAxisTriad = value;
            _displayedImageSettings.ShowAxisTriad = value;
            ApplySettings();
            NotifyOfPropertyChange(() => ShowAxisTriad);
         }
      }

      public bool ShowViewLabels
      {
         get => _displayedImageSettings.ShowViewLabels;
         set
         {
            if(_displayedImageSettings.ShowViewLabels == value)
               return;

            ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowViewLabels = value;
            _displayedImageSettings.ShowViewLabels = value;
            ApplySettings();
            NotifyOfPropertyChange(() => ShowViewLabels);
         }
      }

      public bool ShowNavigationCube
      {
         get => _displayedImageSettings.ShowNavigationCube;
         set
         {
            if(_displayedImageSettings.ShowNavigationCube == value)
               return;

            ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowNavigationCube = value;
            _displayedImageSettings.ShowNavigationCube = value;
            ApplySettings();
            NotifyOfPropertyChange(() => ShowNavigationCube);
         }
      }

      /// <summary>
      /// Tri-state for the "check all" box: true only when every base flag is on, both base display
      /// modes are All and all five 3D settings are on or All; false only when all are off or None;
      /// any mix, such as Annotations set to Partial, gives null.
      /// </summary>
      public override bool? CheckAllImageProperties
      {
         get
         {
            var markupGroupsAreChecked = UseBackground && ShowScaleBar && ShowGrid && ShowRulers &&
                                         NotesDisplayMode == DisplayModeOptionModel.DisplayMode.All &&
                                         DimensionsDisplayMode == DisplayModeOptionModel.DisplayMode.All;

            var markupItemsAreChecked = ShowAxisTriad && ShowNavigationCube && ShowViewLabels &&
                                        CoordinateSystemsDisplayMode == DisplayModeOptionModel.DisplayMode.All &&
                                        AnnotationsDisplayMode == DisplayModeOptionModel.DisplayMode.All;

            var allMarkupsAreChecked = markupGroupsAreChecked && markupItemsAreChecked;

            var markupGroupsAreUnchecked = !UseBackground &&
                                           NotesDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                                           DimensionsDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                                           !ShowScaleBar && !ShowGrid && !ShowRulers;

            var markupItemsAreUnchecked = !ShowAxisTriad && !ShowNavigationCube && !ShowViewLabels &&
                                          CoordinateSystemsDisplayMode == DisplayModeOptionModel.DisplayMode.None &&
                                          AnnotationsDisplayMode == DisplayModeOptionModel.DisplayMode.None;

            var allMarkupsAreUnchecked = markupGroupsAreUnchecked && markupItemsAreUnchecked;

            if(allMarkupsAreChecked)
               return true;

            if(allMarkupsAreUnchecked)
               return false;

            return null;
         }
         // The incoming value is ignored: from null or false everything is switched on, from true
         // everything is switched off, so a null state (GetValueOrDefault gives false) resolves to
         // all on.
         set => SetAllImageProperties(!CheckAllImageProperties.GetValueOrDefault());
      }

      public override bool IsFooterEnabled => true;

      /// <summary>
      /// Each assignment goes through its property setter, so each setting that actually changes
      /// triggers its own ApplySettings and notification.
      /// </summary>
      protected override void SetAllImageProperties(bool value)
      {
         base.SetAllImageProperties(value);

         var displayMode = value ? DisplayModeOptionModel.DisplayMode.All : DisplayModeOptionModel.DisplayMode.None;
         CoordinateSystemsDisplayMode = displayMode;
         AnnotationsDisplayMode = displayMode;
         ShowAxisTriad = value;
         ShowNavigationCube = value;
         ShowViewLabels = value;
      }

      /// <summary>
      /// Raised for the 3D properties before the base ones so bindings refresh after the values
      /// were reset elsewhere.
      /// </summary>
      public override void NotifyOfResetImageProperties()
      {
         NotifyOfPropertyChange(() => CoordinateSystemsDisplayMode);
         NotifyOfPropertyChange(() => AnnotationsDisplayMode);
         NotifyOfPropertyChange(() => ShowAxisTriad);
         NotifyOfPropertyChange(() => ShowNavigationCube);
         NotifyOfPropertyChange(() => ShowViewLabels);

         base.NotifyOfResetImageProperties();
      }

      /// <summary>
      /// Captures the browser's current check states as the original settings before the base reads
      /// its own values.
      /// </summary>
      protected override void GetImagePropertyValues()
      {
         _originalImageSettings.NotesDisplayMode =
            GetDisplaySelectionFromChecked(_document3DBrowserViewModel.Browser3DMarkupsViewModel.NotesGroupItemViewModel.IsChecked);
         _originalImageSettings.DimensionsDisplayMode =
            GetDisplaySelectionFromChecked(_document3DBrowserViewModel.Browser3DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked);
         _originalImageSettings.CoordinateSystemsDisplayMode =
            GetDisplaySelectionFromChecked(_document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel.IsChecked);
         // The browser has no view-label state to read, so the original is always taken as shown.
         _originalImageSettings.ShowViewLabels = true; //default this value to true.

         // Axis triad, navigation cube and gradient keep their earlier original values when there
         // is no 3D model.
         if(_graphics3DModel != null) //this allows the 3D print preview to show as default when the model is 3D.
         {
            _originalImageSettings.ShowAxisTriad = _graphics3DModel.DisplayAxisTriad;
            _originalImageSettings.ShowNavigationCube = _graphics3DModel.DisplayNavigationCube;
            _originalImageSettings.GradientEnabled = _graphics3DModel.GradientEnabled;
         }

         base.GetImagePropertyValues();
      }

      protected override void SetOptionModelPropertyValuesFromImageSettings()
      {
         base.SetOptionModelPropertyValuesFromImageSettings();

         CoordinateSystemsDisplayMode = _appliedImageSettings.CoordinateSystemsDisplayMode;
         AnnotationsDisplayMode = _appliedImageSettings.AnnotationsDisplayMode;
         ShowAxisTriad = _appliedImageSettings.ShowAxisTriad;
         ShowViewLabels = _appliedImageSettings.ShowViewLabels;
         ShowNavigationCube = _appliedImageSettings.ShowNavigationCube;
      }

      protected override void SetImageSettingsFromOptionModelPropertyValues(ImageSettings imageSettings)
      {
         base.SetImageSettingsFromOptionModelPropertyValues(imageSettings);

         imageSettings.CoordinateSystemsDisplayMode = ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).CoordinateSystemsDisplayMode;
         imageSettings.AnnotationsDisplayMode = ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).AnnotationsDisplayMode;
         imageSettings.ShowAxisTriad = ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowAxisTriad;
         imageSettings.ShowViewLabels = ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowViewLabels;
         imageSettings.ShowNavigationCube = ((MoreImage3DOptionsModel)_imageSettingsOptionsModel).ShowNavigationCube;
      }

      /// <summary>
      /// Check states are cached before any IsCheckedForPrintPreview or IsEnabled change, so
      /// RestoreImagePropertyValues can return the browser to how the user left it.
      /// </summary>
      public override void SetImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems,
                                                  BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
      {
         cachedMarkupItems.CacheValues(_document3DBrowserViewModel.Browser3DMarkupsViewModel.MarkupGroupItemViewModels,
                                       x => x.IsChecked);
         cachedAnnotationItems.CacheValues(_document3DBrowserViewModel.Browser3DAnnotationsViewModel.Children,
                                           x => x.IsChecked);

         _document3DBrowserViewModel.Browser3DMarkupsViewModel.NotesGroupItemViewModel.IsCheckedForPrintPreview =
            GetCheckedFromDisplaySelection(NotesDisplayMode);
         _document3DBrowserViewModel.Browser3DMarkupsViewModel.DimensionsGroupItemViewModel.IsCheckedForPrintPreview =
            GetCheckedFromDisplaySelection(DimensionsDisplayMode);
         _document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel.IsCheckedForPrintPreview =
            GetCheckedFromDisplaySelection(CoordinateSystemsDisplayMode);

         // Partial leaves the annotations browser's IsEnabled as it was.
         if(AnnotationsDisplayMode == DisplayModeOptionModel.DisplayMode.All)
         {
            _document3DBrowserViewModel.Browser3DAnnotationsViewModel.IsEnabled = true;
         }
         else if(AnnotationsDisplayMode == DisplayModeOptionModel.DisplayMode.None)
         {
            _document3DBrowserViewModel.Browser3DAnnotationsViewModel.IsEnabled = false;
         }

         if(_graphics3DModel != null) //this allows the 3D print preview to show even when the model is not 3D.
         {
            _graphics3DModel.DisplayAxisTriad = ShowAxisTriad;
            _graphics3DModel.DisplayNavigationCube = ShowNavigationCube;

            // The gradient is only switched off, never on; with a background it stays as the model
            // has it.
            if(!UseBackground && _graphics3DModel.GradientEnabled)
               _graphics3DModel.ToggleGradient();

            // Labels are hidden only here; RestoreImagePropertyValues shows them again under the
            // same !ShowViewLabels test, so that setting must not change between the two calls.
            if(!ShowViewLabels)
               Array.ForEach(_graphics3DModel.Graphics3DViews, item => item.ShowViewTypeLabel = false);

            // && binds tighter than ||, so the frame is hidden either when several views are shown
            // without a background, or when one view is shown while the layout is not Single; e.g.
            // one view of a four-view layout gives true.
            _hideSelectedViewFrame =
               _showingMultipleViews && !UseBackground || !_showingMultipleViews && _graphics3DModel.SelectedLayoutType != SpinFire.IO.Data.Layouts.LayoutType.Single;

            if(_hideSelectedViewFrame)
               _graphics3DModel.SelectedGraphics3DView.Deselect();

            // Redraws once after all 3D model changes so the preview shows them together.
            _graphics3DModel.RefreshUpdateCanvas();
         }

         // The base applies its shared settings after the 3D-specific ones.
         base.SetImagePropertyValues(cachedMarkupItems, cachedAnnotationItems);
      }

      public override void RestoreImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems,
                                                      BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
      {
         // Annotations go through their model's IsChecked and are restored even without a 3D
         // model, since SetImagePropertyValues changes them in any case; this re-enables the
         // annotations browser as it was.
         cachedAnnotationItems.RestoreValues((x, value) => x.AnnotationItemModel.IsChecked = value);

         // Triad and cube are restored from the original settings, not from the caches, because
         // GetImagePropertyValues read them from the model.
         if(_graphics3DModel != null) //this allows the 3D print preview to show even when the model is not 3D.
         {
            _graphics3DModel.DisplayAxisTriad = _originalImageSettings.ShowAxisTriad;
            _graphics3DModel.DisplayNavigationCube = _originalImageSettings.ShowNavigationCube;

            // Markup items are restored through IsChecked.
            cachedMarkupItems.RestoreValues((x, value) => x.IsChecked = value);

            // Redraws after the markup check states are restored so restored markups appear.
            _graphics3DModel.UpdateCanvas();

            // Toggles only when the current state differs from the original, undoing the
            // switch-off made in SetImagePropertyValues under the same !UseBackground condition.
            if(!UseBackground && _graphics3DModel.GradientEnabled != _originalImageSettings.GradientEnabled)
               _graphics3DModel.ToggleGradient();

            if(!ShowViewLabels)
               Array.ForEach(_graphics3DModel.Graphics3DViews, item => item.ShowViewTypeLabel = true);

            // Relies on the value computed in SetImagePropertyValues to reselect only the view
            // that was deselected there.
            if(_hideSelectedViewFrame)
               _graphics3DModel.SelectedGraphics3DView.Select();
         }

         base.RestoreImagePropertyValues(cachedMarkupItems, cachedAnnotationItems);
      }

      /// <summary>
      /// Annotations and view labels are left as they are; only the triad, cube and coordinate
      /// systems are turned off, each through its setter.
      /// </summary>
      public override void DisableSettings()
      {
         base.DisableSettings();

         ShowAxisTriad = false;
         ShowNavigationCube = false;
         CoordinateSystemsDisplayMode = DisplayModeOptionModel.DisplayMode.None;
      }

      public ImageSettings3DViewModel(GraphicsView graphicsView,
                                      GraphicsModel graphicsModel,
                                      bool showMultipleViews,
                                      ApplicationSettingsBase settingsOptions,
                                      IOptionPanelViewModel optionPanelViewModel)
         : base(graphicsView, graphicsModel, showMultipleViews, settingsOptions, optionPanelViewModel)
      {
         _graphics3DModel = graphicsModel as Graphics3DModel; //just in case it is needed for the 3D print preview.

         // Created before the call below because every 3D property setter casts
         // _imageSettingsOptionsModel to MoreImage3DOptionsModel.
         _imageSettingsOptionsModel = new MoreImage3DOptionsModel(this, settingsOptions);

         // Copies the applied settings into the properties; setters skip any value already equal
         // to the displayed settings.
         SetOptionModelPropertyValuesFromImageSettings();
      }
   }
}
