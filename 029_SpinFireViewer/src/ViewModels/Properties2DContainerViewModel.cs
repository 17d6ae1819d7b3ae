/*
 * Exposes the 2D viewer's settings as typed properties, grouped by localized category and
 * display-name attributes. Each property getter searches the Options collection inherited from the
 * base class for the entry whose OptionModel equals the matching member of the
 * Viewer2DOptionsModel. It casts that entry to the expected option view-model type and caches it
 * in a private field, so the search runs only until a lookup succeeds. The constructor only stores
 * the options model and canvas and does no lookups, so Options must hold the matching entries
 * before any property is read. ApplySettings then hands the options model itself to the canvas.
 */
using System;
using System.Linq;

using Caliburn.Micro;

using SpinFire.Common.Attributes;

using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Every property below follows one pattern: it maps a member of viewer2DOptions onto the entry
    /// in Options that wraps it, found by equality on OptionModel.
    /// </summary>
    [LocalizedDisplayNameAttribute("Viewer2DSettings")]
    public class Properties2DContainerViewModel : PropertiesContainerViewModel
    {
        #region members

        /// <summary>
        /// Canvas that receives viewer2DOptions in ApplySettings; readonly and assigned only in the
        /// constructor.
        /// </summary>
        readonly Interactive2DCanvas I2DC;
        /// <summary>
        /// Supplies the keys each property getter matches against, and is the object passed to the
        /// canvas when settings are applied.
        /// </summary>
        readonly Viewer2DOptionsModel viewer2DOptions;

        /// <summary>
        /// Lazy caches for the property getters; each stays null until its property is first read
        /// and a matching option is found.
        /// </summary>
        ColorOptionViewModel highlightedEdgeColorViewModel;
        TextFontAndColorOptionViewModel labelsTextFontAndColorViewModel;
        ColorOptionViewModel gridLineColor;
        ColorOptionViewModel markupLineColorViewModel;
        ColorOptionViewModel highlightColorViewModel;
        ColorOptionViewModel markupArrowViewModel;
        ColorOptionViewModel selectedEdgeColorViewModel;
        ColorOptionViewModel shapeBackgroundColorViewModel;
        ColorOptionViewModel rulerBackgroundColorViewModel;
        ColorOptionViewModel rulerTextColorViewModel;

        /// <summary>
        /// The last three fields hold the base OptionViewModel type, because their getters return
        /// the matched entry without a cast.
        /// </summary>
        EnumOptionViewModel scaleBarLocationViewModel;
        EnumOptionViewModel gridRulerViewModel;
        SizeFOptionViewModel cellSizeViewModel;
        OptionViewModel measurementInformationPanelViewModel;
        OptionViewModel noteInformationPanelViewModel;
        OptionViewModel lockToolEnabledViewModel;

        #endregion
        #region properties

        /// <summary>
        /// The category key places this property with the other color options; the display-name key
        /// labels it.
        /// </summary>
        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("HighlightColorOption")]
        public ColorOptionViewModel HighlightColorViewModel
        {
            get
            {
                if (highlightColorViewModel == null)
                {
                    // First throws InvalidOperationException when no entry's OptionModel equals
                    // HighlightColor, and the cast throws InvalidCastException if the match is not
                    // a ColorOptionViewModel; in both cases the field stays null, so the next read
                    // searches again.
                    highlightColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.HighlightColor));
                }
                return highlightColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("HighlightedEdgeColor")]
        public ColorOptionViewModel HighlightedEdgeColorViewModel
        {
            get
            {
                if (highlightedEdgeColorViewModel == null)
                {
                    // Same lookup keyed on HighlightedEdgeColor; only the first matching entry is
                    // returned if several are equal.
                    highlightedEdgeColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.HighlightedEdgeColor));
                }
                return highlightedEdgeColorViewModel;
            }
            set
            {

            }
        }

        /// <summary>
        /// The only property in the LabelFontsAndColors category.
        /// </summary>
        [LocalizedCategoryAttribute("LabelFontsAndColors")]
        [LocalizedDisplayNameAttribute("LabelsTextFont")]
        public TextFontAndColorOptionViewModel LabelsTextFontAndColorViewModel
        {
            get
            {
                if (labelsTextFontAndColorViewModel == null)
                {
                    // Casts to TextFontAndColorOptionViewModel, so the entry wrapping
                    // LabelsTextFontAndColor must be of that type or the getter throws.
                    labelsTextFontAndColorViewModel = (TextFontAndColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.LabelsTextFontAndColor));
                }
                return labelsTextFontAndColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("MarkupLineColor")]
        public ColorOptionViewModel MarkupLineColorViewModel
        {
            get
            {
                if (markupLineColorViewModel == null)
                {
                    // Keyed on MarkupLineColor; the cached result is returned on every later read
                    // without searching Options again.
                    markupLineColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.MarkupLineColor));
                }
                return markupLineColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("GridLineColor")]
        public ColorOptionViewModel GridLineColor
        {
            get
            {
                if (gridLineColor == null)
                {
                    // The property name matches its backing field here rather than ending in
                    // ViewModel, but the lookup works the same way, keyed on GridLineColor.
                    gridLineColor = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.GridLineColor));
                }
                return gridLineColor;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("MarkupArrowColor")]
        public ColorOptionViewModel MarkupArrowViewModel
        {
            get
            {
                if (markupArrowViewModel == null)
                {
                    // Keyed on MarkupArrowColor, while the display-name key reads MarkupArrowColor
                    // and the property is MarkupArrowViewModel.
                    markupArrowViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.MarkupArrowColor));
                }
                return markupArrowViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("SelectedEdgeColor")]
        public ColorOptionViewModel SelectedEdgeColorViewModel
        {
            get
            {
                if (selectedEdgeColorViewModel == null)
                {
                    // Keyed on SelectedEdgeColor.
                    selectedEdgeColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.SelectedEdgeColor));
                }
                return selectedEdgeColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("ShapeBackgroundColor")]
        public ColorOptionViewModel ShapeBackgroundColorViewModel
        {
            get
            {
                if (shapeBackgroundColorViewModel == null)
                {
                    // Keyed on ShapeBackgroundColor.
                    shapeBackgroundColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.ShapeBackgroundColor));
                }
                return shapeBackgroundColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("RulerBackgroundColor")]
        public ColorOptionViewModel RulerBackgroundColorViewModel
        {
            get
            {
                if (rulerBackgroundColorViewModel == null)
                {
                    // Keyed on RulerBackgroundColor.
                    rulerBackgroundColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.RulerBackgroundColor));
                }
                return rulerBackgroundColorViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Colors")]
        [LocalizedDisplayNameAttribute("RulerTextColor")]
        public ColorOptionViewModel RulerTextColorViewModel
        {
            get
            {
                if (rulerTextColorViewModel == null)
                {
                    // Keyed on RulerTextColor; the last of the ColorOptionViewModel lookups.
                    rulerTextColorViewModel = (ColorOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.RulerTextColor));
                }
                return rulerTextColorViewModel;
            }
            set
            {

            }
        }

        /// <summary>
        /// Properties from here on sit in the Measurements category.
        /// </summary>
        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("ScaleBarLocation")]
        public EnumOptionViewModel ScaleBarLocation
        {
            get
            {
                if (scaleBarLocationViewModel == null)
                {
                    // Casts to EnumOptionViewModel, so the entry wrapping ScaleBarLocation must be
                    // that type.
                    scaleBarLocationViewModel = (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.ScaleBarLocation));
                }
                return scaleBarLocationViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("GridRulerUnit")]
        public EnumOptionViewModel GridRulerUnit
        {
            get
            {
                if (gridRulerViewModel == null)
                {
                    // Also an EnumOptionViewModel lookup, keyed on GridRulerUnit and cached in
                    // gridRulerViewModel.
                    gridRulerViewModel = (EnumOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.GridRulerUnit));
                }
                return gridRulerViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("GridCellSize")]
        public SizeFOptionViewModel GridCellSize
        {
            get
            {
                if (cellSizeViewModel == null)
                {
                    // Casts to SizeFOptionViewModel for the GridCellSize option.
                    cellSizeViewModel = (SizeFOptionViewModel)Options.First(a => a.OptionModel.Equals(viewer2DOptions.GridCellSize));
                }
                return cellSizeViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("ShowMeasurementInformationPanel")]
        public OptionViewModel ShowMeasurementInformationPanel
        {
            get
            {
                if (measurementInformationPanelViewModel == null)
                {
                    // No cast: the matched entry is returned as the base OptionViewModel, so this
                    // getter can throw only when no entry matches.
                    measurementInformationPanelViewModel = Options.First(a => a.OptionModel.Equals(viewer2DOptions.ShowMeasurementInformationPanel));
                }
                return measurementInformationPanelViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("ShowNoteInformationPanel")]
        public OptionViewModel ShowNoteInformationPanel
        {
            get
            {
                if (noteInformationPanelViewModel == null)
                {
                    // Same uncast lookup, keyed on ShowNoteInformationPanel.
                    noteInformationPanelViewModel = Options.First(a => a.OptionModel.Equals(viewer2DOptions.ShowNoteInformationPanel));
                }
                return noteInformationPanelViewModel;
            }
            set
            {

            }
        }

        [LocalizedCategoryAttribute("Measurements")]
        [LocalizedDisplayNameAttribute("IsLockToolEnabled")]
        public OptionViewModel IsLockToolEnabled
        {
            get
            {
                if (lockToolEnabledViewModel == null)
                {
                    // Same uncast lookup, keyed on IsLockToolEnabled.
                    lockToolEnabledViewModel = Options.First(a => a.OptionModel.Equals(viewer2DOptions.IsLockToolEnabled));
                }
                return lockToolEnabledViewModel;
            }
            set
            {

            }
        }
        #endregion
        #region methods

        /// <summary>
        /// The canvas receives the whole viewer2DOptions object; none of the cached option view
        /// models is read here.
        /// </summary>
        public override void ApplySettings()
        {
            I2DC.ApplySettings(viewer2DOptions);
        }
        #endregion
        #region constructors

        /// <summary>
        /// The base class receives the ImportExportModel of the same options model that this class
        /// keeps, so both work from one Viewer2DOptionsModel instance.
        /// </summary>
        public Properties2DContainerViewModel(IEventAggregator events,
                                              IWindowManager windowManager,
                                              Viewer2DOptionsModel viewer2DOptionsModel,
                                              Interactive2DCanvas interactive2DCanvas,
                                              IOptionPanelViewModel optionPanelViewModel)
            : base(events, windowManager, viewer2DOptionsModel.ImportExportModel, optionPanelViewModel)
        {
            // Both readonly fields are assigned only here, after the base constructor has run.
            this.viewer2DOptions = viewer2DOptionsModel;
            I2DC = interactive2DCanvas;
        }
        #endregion
    }
}
