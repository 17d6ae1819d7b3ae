/*
 * Describes how .pdf files are imported. Instead of only building a kit, this model lists the
 * configurations a file offers. A 3D model found by the Exchange reader gives one 3D
 * configuration, and every page graphic read by the 2D PDF tool gives one 2D configuration. Which
 * of the two searches run depends on the DocumentTypes choice, and the result is false whenever
 * nothing was found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.IO.Options.Visualization;
using HPS;
using static SpinFire.IO.Options.Import.PDFOptions;
using SpinFire.IO.Data;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public class PDFImportModel : ExchangeImportWithBRepAndPMIModel, IImportDocumentTypes
    {
        private readonly PDFOptions options;

        /// <summary>The 2D documents read for the file's pages.</summary>
        private readonly List<SpinFire.IO.Graphics.Document> importLibrary2d = new List<SpinFire.IO.Graphics.Document>();

        /// <summary>Whether the PDF holds a 3D model, asked of the Exchange reader; false with the reader's message when it cannot read the file.</summary>
        private bool IsThreeD(string filePath, out string errorMessage) => ManagerBase.GetImportConfigurations(this, filePath, out _, out errorMessage);
        public PDFOptions Options => options;


        /// <summary>
        /// Converts by member name between the options enum and the shared enum, so both must share
        /// member names or Enum.Parse throws.
        /// </summary>
        public DocumentTypes DocumentTypes
        {
            get
            {
                return (DocumentTypes)Enum.Parse(typeof(DocumentTypes), Options.DocumentTypes.ToString());
            }
            set
            {
                Options.DocumentTypes = (DocumentTypes)Enum.Parse(typeof(DocumentTypes), value.ToString());
            }
        }

        /// <summary>
        /// The 3D check runs unless only 2D is wanted, and the 2D read runs unless only 3D is
        /// wanted. A message from the 3D check stays in errorMessage unless the 2D step replaces
        /// it.
        /// </summary>
        public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Options are initialized before DocumentTypes is read below.
            InitializeOptions();

            PDFImportModel model = this;

            importConfigurationsModel = new ImportConfigurationsModel();

            if (model.DocumentTypes != DocumentTypes.Only2D)
            {
                if (IsThreeD(filePath, out errorMessage))
                {
                    // Named after the file without its extension, so "C:\docs\pump.pdf" gives
                    // "pump".
                    importConfigurationsModel.Configurations.Add(new ImportConfigurationModel(importConfigurationsModel, DocumentType.Document3D, null, ZlpPathHelper.GetFileNameWithoutExtension(filePath)));
                }
            }

            bool retVal = true;

            if (model.DocumentTypes != DocumentTypes.Only3D)
            {
                try
                {
                    // Emptied before each 2D read so that nothing from an earlier file is kept.
                    importLibrary2d.Clear();

                    retVal = IO.Tools.PDF.GetConfigurations(filePath, Options.Annotations, out SpinFire.IO.Graphics.Document document2d, out ErrorData errorData);
                    if (retVal)
                    {
                        // Words are added to the database only when the document has at least one
                        // graphic.
                        if (document2d.DataKitDocument2D.Graphics.Count > 0)
                        {
                            ImportModelHelper.AddWordsToDatabase(document2d.Path);
                        }

                        // One configuration per graphic index, so a three-page result gives
                        // indexes 0, 1 and 2, all sharing the same 2D data kit.
                        for (int i = 0; i < document2d.DataKitDocument2D.Graphics.Count; i++)
                        {
                            importConfigurationsModel.Configurations.Add(new PDFConfigurationModel(importConfigurationsModel, DocumentType.Document2D, null, i, document2d.DataKitDocument2D));
                        }
                    }
                    else
                    {
                        // A failed read keeps any 3D configuration already added and only reports
                        // the tool's message.
                        errorMessage = errorData.Message;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the 2D read is turned into the combined message of the
                    // exception chain, and the result becomes false.
                    errorMessage = ex.GetAllMessages();
                    retVal = false;
                }
            }

            // An empty list is always a failure. Otherwise a 2D failure still returns false: a
            // found 3D model plus a throwing 2D read gives one configuration and false.
            if (importConfigurationsModel.Configurations.Count == 0)
            {
                return false;
            }
            else
            {
                return retVal;
            }
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }
        public override ImportModel Copy()
        {
            return Copy(new PDFImportModel());
        }

        public PDFImportModel(PDFOptions pdfOptions) : base("PDF", pdfOptions, new ImportExportOptionsModel("PDF", GetSettings<PDFOptions>(pdfOptions)))
        {
            DisplayName = PDFName;
            ContentTypes = new List<ZlpContentType>() { ZlpContentType.PDF };
            Extensions = ".pdf";
            ExtensionRegexPattern = @"\.(pdf)$";
            
            this.options = pdfOptions;
        }

        public PDFImportModel() : this(new PDFOptions())
        {
        }
    }
}
