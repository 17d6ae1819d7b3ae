/*
 * Gathers the settings for a PDF 3D export as a set of option models, each created over the same
 * export model, and exposes their values as typed properties. GetOptions refreshes the user colour
 * list and then hands the full list to the options panel. UpdateDependencies re-derives which
 * options are enabled whenever one of four driver options changes. The constructor must run first:
 * it links the export model and this object both ways, builds every option, records which options
 * each driver affects, and sets the initial enabled states with the same rules UpdateDependencies
 * applies later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Export;

using static SpinFire.Common.Utilities.ColorUtilities;
using static SpinFire.UI.Graphics.Models.Options.Export.PDF3DPermissionsOptionModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class PDF3DOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Hides the base Extension with the PDF suffix; the constructor appends it to the given
        /// save path to form the default output file name.
        /// </summary>
        public new const string Extension = ".pdf";

        /// <summary>
        /// One option model per setting; the properties below read and write each one's Value,
        /// while the enabling rules read NewValue.
        /// </summary>
        private readonly ColorOptionModel _backgroundColorOptionModel;
        private readonly StringOptionModel _titleOptionModel;
        private readonly StringOptionModel _authorOptionModel;
        private readonly StringOptionModel _subjectOptionModel;
        private readonly StringOptionModel _userOptionModel;
        private readonly StringOptionModel _ownerOptionModel;
        private readonly BoolOptionModel _interactivityOptionModel;
        private readonly BoolOptionModel _PMIHighlightSurfacesOptionModel;
        private readonly BoolOptionModel _PMIMetadataOptionModel;
        private readonly BoolOptionModel _modelTreeVisibilityOptionModel;
        private readonly PDF3DPageFormatOptionModel _pageFormatOptionModel;
        private readonly PDF3DOrientationOptionModel _orientationOptionModel;
        private readonly PDF3DLightingOptionModel _lightingOptionModel;
        private readonly PDF3DRenderingOptionModel _renderingOptionModel;
        private readonly PDF3DAnnotationFormatOptionModel _annotationFormatOptionModel;
        private readonly BoolOptionModel _attributeRemovalOptionModel;
        private readonly PRCBRepCompressionOptionModel _BRepCompressionOptionModel;
        private readonly BoolOptionModel _BRepRemovalOptionModel;
        private readonly BoolOptionModel _tessellationCompressionOptionModel;
        private readonly BoolOptionModel _toolbarVisibilityOptionModel;
        private readonly BoolOptionModel _transparentBackgroundOptionModel;
        private readonly IntegerOptionModel _compressionOptionModel;
        private readonly U3DVersionOptionModel _u3DVersionOptionModel;
        private readonly PDF3DPermissionsOptionModel _permissionsOptionModel;

		public Color BackgroundColor
		{
            get => _backgroundColorOptionModel.Value;
			set => _backgroundColorOptionModel.Value = value;
		}
		public string Title
		{
            get => _titleOptionModel.Value;
			set => _titleOptionModel.Value = value;
		}
		public string Author
		{
            get => _authorOptionModel.Value;
			set => _authorOptionModel.Value = value;
		}
		public string Subject
		{
            get => _subjectOptionModel.Value;
			set => _subjectOptionModel.Value = value;
		}
		public string User
		{
            get => _userOptionModel.Value;
			set => _userOptionModel.Value = value;
		}
		public string Owner
		{
            get => _ownerOptionModel.Value;
			set => _ownerOptionModel.Value = value;
		}
		public bool Interactivity
		{
            get => _interactivityOptionModel.Value;
			set => _interactivityOptionModel.Value = value;
		}
		public bool PMIHighlightSurfaces
		{
            get => _PMIHighlightSurfacesOptionModel.Value;
			set => _PMIHighlightSurfacesOptionModel.Value = value;
		}
		public bool PMIMetadata
		{
            get => _PMIMetadataOptionModel.Value;
			set => _PMIMetadataOptionModel.Value = value;
		}
		public bool ModelTreeVisibility
		{
            get => _modelTreeVisibilityOptionModel.Value;
			set => _modelTreeVisibilityOptionModel.Value = value;
		}
		public PDF3DPageFormat PageFormat
		{
            get => _pageFormatOptionModel.Value;
			set => _pageFormatOptionModel.Value = value;
		}
		public PDF3DPageOrientation Orientation
		{
            get => _orientationOptionModel.Value;
			set => _orientationOptionModel.Value = value;
		}
		public PDF3DLightingMode Lighting
		{
            get => _lightingOptionModel.Value;
			set => _lightingOptionModel.Value = value;
		}
		public PDF3DRenderingMode Rendering
		{
            get => _renderingOptionModel.Value;
			set => _renderingOptionModel.Value = value;
		}
		public PDF3DAnnotationFormatOptionModel.AnnotationFormat AnnotationFormat
		{
            get => _annotationFormatOptionModel.Value;
			set => _annotationFormatOptionModel.Value = value;
		}
		public bool PRCAttributeRemoval
		{
            get => _attributeRemovalOptionModel.Value;
			set => _attributeRemovalOptionModel.Value = value;
		}
		public PRCBRepCompression PRCBRepCompression
		{
            get => _BRepCompressionOptionModel.Value;
			set => _BRepCompressionOptionModel.Value = value;
		}
		public bool PRCBRepRemoval
		{
            get => _BRepRemovalOptionModel.Value;
			set => _BRepRemovalOptionModel.Value = value;
		}
		public bool PRCTessellationCompression
		{
            get => _tessellationCompressionOptionModel.Value;
			set => _tessellationCompressionOptionModel.Value = value;
		}
		public bool ToolbarVisibility
		{
            get => _toolbarVisibilityOptionModel.Value;
			set => _toolbarVisibilityOptionModel.Value = value;
		}
		public bool TransparentBackground
		{
            get => _transparentBackgroundOptionModel.Value;
			set => _transparentBackgroundOptionModel.Value = value;
		}
        public int Compression
        {
            get => _compressionOptionModel.Value;
            set => _compressionOptionModel.Value = value;
        }
        public U3DVersion Version
        {
            get => _u3DVersionOptionModel.Value;
            set => _u3DVersionOptionModel.Value = value;
        }
		/// <summary>
		/// Read-only: the getter calls GetCurrentValues on the permissions checkbox list on every
		/// read, and there is no setter to replace the set.
		/// </summary>
		public HashSet<PermissionsType> Permissions => _permissionsOptionModel.GetCurrentValues();

        public override List<OptionModel> GetOptions()
        {
            // Rebuilds the inherited UserColorsList on every call from the 3D colour palette
            // currently selected in Viewer3DSettings, before any option is returned, so a palette
            // change made since the last call is picked up.
            UserColorsList = GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette, ColorPaletteType.Colors_3D).Colors.ToList();

            // Starts from the list the base class returns and appends the 24 PDF 3D options; the
            // returned order is whatever SortOptions produces, not necessarily this Add order.
            var options = base.GetOptions();

            options.Add(_backgroundColorOptionModel);
            options.Add(_titleOptionModel);
            options.Add(_authorOptionModel);
            options.Add(_subjectOptionModel);
            options.Add(_userOptionModel);
            options.Add(_ownerOptionModel);
            options.Add(_interactivityOptionModel);
            options.Add(_PMIHighlightSurfacesOptionModel);
            options.Add(_PMIMetadataOptionModel);
            options.Add(_modelTreeVisibilityOptionModel);
            options.Add(_pageFormatOptionModel);
            options.Add(_orientationOptionModel);
            options.Add(_lightingOptionModel);
            options.Add(_renderingOptionModel);
            options.Add(_annotationFormatOptionModel);
            options.Add(_BRepCompressionOptionModel);
            options.Add(_attributeRemovalOptionModel);
            options.Add(_BRepRemovalOptionModel);
            options.Add(_tessellationCompressionOptionModel);
            options.Add(_toolbarVisibilityOptionModel);
            options.Add(_transparentBackgroundOptionModel);
            options.Add(_compressionOptionModel);
            options.Add(_u3DVersionOptionModel);
            options.Add(_permissionsOptionModel);

            return SortOptions(options);
        }

        /// <summary>
        /// Called with the option whose value changed; the base runs first, then at most one branch
        /// below matches, since each compares against a different option. Each branch reapplies one
        /// of the rules the constructor sets up, reading NewValue so the enabled states follow the
        /// pending choice.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            if (changedOptionModel == _transparentBackgroundOptionModel)
            {
                // The background colour is editable only while TransparentBackground is unchecked.
                _backgroundColorOptionModel.IsEnabled = !_transparentBackgroundOptionModel.NewValue;
            }

            if (changedOptionModel == _BRepRemovalOptionModel)
            {
                // BRep compression stays enabled only if BRep removal is unchecked and removal
                // itself is enabled; for example, removal checked gives false, and removal
                // unchecked but disabled by a U3D format also gives false.
                _BRepCompressionOptionModel.IsEnabled = !_BRepRemovalOptionModel.NewValue && _BRepRemovalOptionModel.IsEnabled;
            }

            if (changedOptionModel == _annotationFormatOptionModel)
            {
                // With no annotation format (None), the compression level and U3D version are
                // disabled; with U3D, BRep removal and tessellation compression are disabled; any
                // other format enables all four.
                _compressionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.None;
                _u3DVersionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.None;
                _BRepRemovalOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.U3D;
                // Must follow the line above, because it reads the BRep removal enabled state just
                // set; switching to U3D therefore also disables BRep compression even when removal
                // is unchecked.
                _BRepCompressionOptionModel.IsEnabled = !_BRepRemovalOptionModel.NewValue && _BRepRemovalOptionModel.IsEnabled;
                _tessellationCompressionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.U3D;
            }

            if (changedOptionModel == _ownerOptionModel)
            {
                // Permissions can be edited only while an owner string is entered; an empty owner
                // disables the whole checkbox list.
                _permissionsOptionModel.IsEnabled = !string.IsNullOrEmpty(_ownerOptionModel.NewValue.ToString());
            }
        }
        
        /// <summary>
        /// saveFilePath seeds the default output path; the export model's Name and a wrapper over
        /// ExportPDF3DSettings.Default go to the base class.
        /// </summary>
        public PDF3DOptionsModel(string saveFilePath, PDF3DExportModel pdf3DExportModel)
            : base(pdf3DExportModel.Name, new ApplicationSettingsWrapper(ExportPDF3DSettings.Default))
        {
            // Both links are set before any option is built, because every option model below is
            // created over ImportExportModel; the export model also receives this object as its
            // OptionsModel.
            ImportExportModel = pdf3DExportModel;
            ImportExportModel.OptionsModel = this;

            _backgroundColorOptionModel = new ColorOptionModel(this.ImportExportModel, "BackgroundColor", true);
            // _onlyVisibleOptionModel and _saveFilePathOptionModel are inherited fields, filled
            // here like the format's own options.
            _onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, OnlyVisibleOptionName, true);
            _titleOptionModel = new StringOptionModel(this.ImportExportModel, "Title", true);
            _authorOptionModel = new StringOptionModel(this.ImportExportModel, "Author", true);
            _subjectOptionModel = new StringOptionModel(this.ImportExportModel, "Subject", true);
            _userOptionModel = new StringOptionModel(this.ImportExportModel, "User", true);
            _ownerOptionModel = new StringOptionModel(this.ImportExportModel, "Owner", true);
            _interactivityOptionModel = new BoolOptionModel(this.ImportExportModel, "Interactivity", true);
            _PMIHighlightSurfacesOptionModel = new BoolOptionModel(this.ImportExportModel, "PMIHighlightSurfaces", true);
            _PMIMetadataOptionModel = new BoolOptionModel(this.ImportExportModel, "PMIMetadata", true);
            _modelTreeVisibilityOptionModel = new BoolOptionModel(this.ImportExportModel, "ModelTreeVisibility", true);
            // These take pdf3DExportModel directly; it is the same object assigned to
            // ImportExportModel above, passed with its concrete type.
            _pageFormatOptionModel = new PDF3DPageFormatOptionModel(pdf3DExportModel);
            _orientationOptionModel = new PDF3DOrientationOptionModel(pdf3DExportModel);
            _lightingOptionModel = new PDF3DLightingOptionModel(pdf3DExportModel);
            _renderingOptionModel = new PDF3DRenderingOptionModel(pdf3DExportModel);
            _annotationFormatOptionModel = new PDF3DAnnotationFormatOptionModel(pdf3DExportModel);
            _attributeRemovalOptionModel = new BoolOptionModel(this.ImportExportModel, "AttributeRemoval", true);
            _BRepCompressionOptionModel = new PRCBRepCompressionOptionModel(this.ImportExportModel);
            _BRepRemovalOptionModel = new BoolOptionModel(this.ImportExportModel, "BRepRemoval", true);
            _tessellationCompressionOptionModel = new BoolOptionModel(this.ImportExportModel, "TessellationCompression", true);
            _toolbarVisibilityOptionModel = new BoolOptionModel(this.ImportExportModel, "ToolbarVisibility", true);
            _transparentBackgroundOptionModel = new BoolOptionModel(this.ImportExportModel, "TransparentBackground", true);
            // Compression is an integer option shown with the N0 format (whole numbers, no
            // decimals) and right-aligned text; 0, 100 and 1 are passed as its numeric arguments.
            _compressionOptionModel = new IntegerOptionModel(this.ImportExportModel, "Compression", true, "N0", 0, 100, 1, true, false, true, TextAlignment.Right, true);
            _u3DVersionOptionModel = new U3DVersionOptionModel(pdf3DExportModel);
            // The default save path is saveFilePath with .pdf appended by AppendFileExtension,
            // offered with the PDF 3D file filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(this.ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.PDF3DFilter, 0, false, IOUtilities.AppendFileExtension(saveFilePath, PDF3DOptionsModel.Extension), 0, 0, true);

            _permissionsOptionModel = new PDF3DPermissionsOptionModel(this.ImportExportModel);

            // Each Dependencies list names the options a driver changes, matching the branches of
            // UpdateDependencies; the annotation format lists BRep compression too, because its
            // rule reads BRep removal's enabled state.
            _transparentBackgroundOptionModel.Dependencies = new List<OptionModel>() { _backgroundColorOptionModel };
            _BRepRemovalOptionModel.Dependencies = new List<OptionModel>() { _BRepCompressionOptionModel };
            _annotationFormatOptionModel.Dependencies = new List<OptionModel>() { _compressionOptionModel, _u3DVersionOptionModel, _BRepRemovalOptionModel, _tessellationCompressionOptionModel, _BRepCompressionOptionModel };
            _ownerOptionModel.Dependencies = new List<OptionModel>() { _permissionsOptionModel };

            // Initial enabled states come from the stored values at construction, using the same
            // rules as UpdateDependencies; the BRep removal state is set before BRep compression,
            // which reads it.
            _backgroundColorOptionModel.IsEnabled = !_transparentBackgroundOptionModel.NewValue;
            _BRepRemovalOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.U3D;
            _BRepCompressionOptionModel.IsEnabled = !_BRepRemovalOptionModel.NewValue && _BRepRemovalOptionModel.IsEnabled;
            _compressionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.None;
            _u3DVersionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.None;
            _tessellationCompressionOptionModel.IsEnabled = _annotationFormatOptionModel.NewValue != PDF3DAnnotationFormatOptionModel.AnnotationFormat.U3D;
            // A null or empty stored owner string starts the permissions list disabled.
            _permissionsOptionModel.IsEnabled = !string.IsNullOrEmpty(_ownerOptionModel.Value);
        }
    }
}
