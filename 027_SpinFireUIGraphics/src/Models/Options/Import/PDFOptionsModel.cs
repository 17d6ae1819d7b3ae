/*
 * Adds PDF-specific settings to the B-rep and PMI import options of its base class: a
 * document-types choice plus annotation, black-and-white and line-thickness switches.
 * InitializeOptions builds these four options once, guarded by AreOptionsInitialized, then runs
 * the base setup. GetOptions appends them to the base list, sorts it and caches the result in
 * OptionModels. Each property reads or writes its option's Value, so initialization must come
 * first.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class PDFOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        #region Public Properties

        /// <summary>
        /// DocumentTypes-typed value held by a DocumentTypesOptionModel.
        /// </summary>
        public DocumentTypes DocumentTypes
        {
            get { return DocumentTypesOption.Value; }
            set { DocumentTypesOption.Value = value; }
        }

        public bool ImportAnnotations
        {
            get { return ImportAnnotationsOption.Value; }
            set { ImportAnnotationsOption.Value = value; }
        }

        public bool BlackAndWhite
        {
            get { return BlackAndWhiteOption.Value; }
            set { BlackAndWhiteOption.Value = value; }
        }
        public bool LineThickness
        {
            get { return LineThicknessOption.Value; }
            set { LineThicknessOption.Value = value; }
        }
        #endregion

        #region Private Options

        private DocumentTypesOptionModel DocumentTypesOption;
        private BoolOptionModel ImportAnnotationsOption;
        private BoolOptionModel BlackAndWhiteOption;
        private BoolOptionModel LineThicknessOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// The first call builds and caches the sorted list; later calls return the same
        /// OptionModels.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(DocumentTypesOption);
                options.Add(ImportAnnotationsOption);
                options.Add(BlackAndWhiteOption);
                options.Add(LineThicknessOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // Document types sits in GeneralGroupName; the three boolean options after it are
                // all tagged DrawingsGroupName.
                DocumentTypesOption = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName, GeneralGroupName);
                // Annotations uses a literal option name, while black-and-white and line thickness
                // use inherited name constants.
                ImportAnnotationsOption = new BoolOptionModel(ImportExportModel, "Annotations", true, groupName: DrawingsGroupName);
                BlackAndWhiteOption = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, groupName: DrawingsGroupName);
                LineThicknessOption = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, groupName: DrawingsGroupName);

                base.InitializeOptions();
            }
        }

        #endregion

        /// <summary>
        /// Registers under the format name "PDF".
        /// </summary>
        public PDFOptionsModel(PDFImportModel pdfImportModel, ISettingsWrapper settings)
            : base(pdfImportModel, "PDF", settings)
        {
        }
    }
}
