/*
 * Holds the parts-list export settings. Each setting is an OptionModel created in the constructor
 * with this model as owner and exposed as a typed property that reads and writes the option's
 * Value. Besides the options, the constructor sets the data folder name, the XML start element,
 * the display name and the settings wrapper. A property is only as reliable as the type of its
 * stored Value, because the getters cast that Value without conversion.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using System.Drawing.Printing;
using SpinFire.IO.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Getters for value types unbox Value directly. A null Value throws NullReferenceException,
    /// and a Value of another type throws InvalidCastException. PrintPageOrientation alone uses as
    /// and yields null instead.
    /// </summary>
    public class PartsListExportModel : ExportDataTableBaseModel
    {
        #region Option Models

        private readonly OptionModel _optionModelIncludeHiddenParts;
        private readonly OptionModel _optionModelIsAscendSort;
        private readonly OptionModel _optionModelNameOffsetPerLevel;
        private readonly OptionModel _optionModelIsAssemblyOpened;
        private readonly OptionModel _optionModelFlatten;
        private readonly OptionModel _optionModelSortColumnName;
        private readonly OptionModel _optionModelPrintTemplatePath;
        private readonly OptionModel _optionModelUseDefaultPrintTemplate;
        private readonly OptionModel _optionModelWindowLocation;
        private readonly OptionModel _optionModelWindowSize;
        private readonly OptionModel _optionModelPrintPreviewLocation;
        private OptionModel _optionModelPrintPageOrientation;
        public int NameOffsetPerLevel
        {
            // Unboxing to int requires a boxed int exactly. A stored long or double throws
            // InvalidCastException rather than being converted.
            get { return (int)_optionModelNameOffsetPerLevel.Value; }
            set { _optionModelNameOffsetPerLevel.Value = value; }
        }

        public bool IncludeHiddenParts
        {
            get { return (bool)_optionModelIncludeHiddenParts.Value; }
            set { _optionModelIncludeHiddenParts.Value = value; }
        }

        /// <summary>
        /// Specifies if an assembly is opened.
        /// </summary>
        public bool IsAssemblyOpened
        {
            get { return (bool)_optionModelIsAssemblyOpened.Value; }
            set { _optionModelIsAssemblyOpened.Value = value; }
        }

        /// <summary>
        /// Specifies if the parts list has been flattened.
        /// </summary>
        public bool Flatten
        {
            get { return (bool)_optionModelFlatten.Value; }
            set { _optionModelFlatten.Value = value; }
        }

        /// <summary>
        /// Specifies if the parts list should sort ascending or descending.
        /// </summary>
        public bool IsAscendSort
        {
            get { return (bool)_optionModelIsAscendSort.Value; }
            set { _optionModelIsAscendSort.Value = value; }
        }

        /// <summary>
        /// Specifies the column name of parts list to sort by.
        /// </summary>
        public string SortColumn
        {
            // The backing option is named SortColumnName, so the option name differs from this
            // property's name.
            get { return (string)_optionModelSortColumnName.Value; }
            set { _optionModelSortColumnName.Value = value; }
        }

        /// <summary>
        /// Specifies the path of the template to use at Print/Preview.
        /// </summary>
        public string TemplatePath
        {
            // The backing option is named PrintTemplatePath, not TemplatePath. The same split
            // holds for UseDefaultTemplate and UseDefaultPrintTemplate.
            get { return (string)_optionModelPrintTemplatePath.Value; }
            set { _optionModelPrintTemplatePath.Value = value; }
        }

        /// <summary>
        /// Specifies if the default template should be used at Print/Preview.
        /// </summary>
        public bool UseDefaultTemplate
        {
            get { return (bool)_optionModelUseDefaultPrintTemplate.Value; }
            set { _optionModelUseDefaultPrintTemplate.Value = value; }
        }

        /// <summary>
        /// Specifies the location of the print preview window.
        /// </summary>
        public System.Drawing.Point PrintPreviewLocation
        {
            // Unboxed as System.Drawing.Point, not a WPF Point, so the stored Value must be that
            // exact struct type.
            get { return (System.Drawing.Point)_optionModelPrintPreviewLocation.Value; }
            set { _optionModelPrintPreviewLocation.Value = value; }
        }

        /// <summary>
        /// Specify the type of page orientation.
        /// </summary>
        public string PrintPageOrientation
        {
            // as string returns null for a missing or non-string Value instead of throwing, unlike
            // the other getters.
            get { return _optionModelPrintPageOrientation.Value as string; }
            set { _optionModelPrintPageOrientation.Value = value; }
        }

        /// <summary>
        /// Specifies the location of the window for the Parts List window.
        /// </summary>
        public System.Drawing.Point WindowLocation
        {
            get { return (System.Drawing.Point)_optionModelWindowLocation.Value; }
            set { _optionModelWindowLocation.Value = value; }
        }

        /// <summary>
        /// Specifies the size of the window for the Parts List window.
        /// </summary>
        public System.Drawing.Size WindowSize
        {
            get { return (System.Drawing.Size)_optionModelWindowSize.Value; }
            set { _optionModelWindowSize.Value = value; }
        }

        #endregion

        public PartsListExportModel() : base()
        {
            DataFolderName = "PartsList";
            XmlStartElement = "BillOfMaterial";
            // Needs a running WPF Application with the PartsListDisplayName resource. Otherwise
            // Application.Current or the lookup result is null and this line throws.
            DisplayName = Application.Current.TryFindResource("PartsListDisplayName").ToString();
            // The settings wrapper is assigned before any OptionModel is constructed with this as
            // owner.
            Settings = new ApplicationSettingsWrapper(ExportPartsListSettings.Default);

            _optionModelFlatten = new OptionModel(this, nameof(Flatten), true, null);
            _optionModelIsAssemblyOpened = new OptionModel(this, nameof(IsAssemblyOpened), true);
            _optionModelIncludeHiddenParts = new OptionModel(this, nameof(IncludeHiddenParts), true);
            _optionModelIsAscendSort = new OptionModel(this, nameof(IsAscendSort), true);
            // Options named with nameof keep matching their properties if those are renamed. The
            // three named by string literals here do not.
            _optionModelSortColumnName = new OptionModel(this, "SortColumnName", true);
            _optionModelNameOffsetPerLevel = new OptionModel(this, nameof(NameOffsetPerLevel), true);
            _optionModelWindowLocation = new OptionModel(this, nameof(WindowLocation), true);
            _optionModelWindowSize = new OptionModel(this, nameof(WindowSize), true);
            _optionModelPrintTemplatePath = new OptionModel(this, "PrintTemplatePath", true);
            _optionModelUseDefaultPrintTemplate = new OptionModel(this, "UseDefaultPrintTemplate", true);
            _optionModelPrintPreviewLocation = new OptionModel(this, nameof(PrintPreviewLocation), true);
            _optionModelPrintPageOrientation = new OptionModel(this, nameof(PrintPageOrientation), true);
        }
    }
}
