using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.License;
using ZetaLongPaths;
using CADModel = HPS.Exchange.CADModel;
using ImportOptionsKit = HPS.Exchange.ImportOptionsKit;

namespace SpinFire.Graphics.Managers
{
    /// <summary>
    /// Finds the import model that reads a file (by its extension pattern) and turns Exchange model
    /// files that are already in memory (compare results, pointers handed in) into CAD models.
    /// </summary>
    public static partial class ImportManager
    {
        private static List<ImportModel> _importModels;

        /// <summary>One instance of each import model of this library that can be made without options.</summary>
        private static List<ImportModel> ImportModels => _importModels ??= typeof(ImportModel).Assembly.GetTypes()
            .Where(type => !type.IsAbstract && typeof(ImportModel).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            .Select(type => (ImportModel)Activator.CreateInstance(type)).ToList();

        /// <summary>The import models that can load only the assembly tree of their files.</summary>
        public static IEnumerable<ILoadOnlyAssemblyTree> GetRevisionAssemblyTrees() => ImportModels.OfType<ILoadOnlyAssemblyTree>();

        /// <summary>The import model whose extension pattern matches the file name; false with a message when none does.</summary>
        public static bool TryGetImportModel(string filePath, out ImportModel importModel, out string errorMessage) =>
            FindImportModel(filePath, ImportModels, out importModel, out errorMessage);

        /// <summary>
        /// The import model of the list that reads the file, when the licence allows its format;
        /// false with a message when no model reads the file or its format is not licensed. The
        /// program's own formats (SpinFirePro, Pellenix) open without a licence; any other format
        /// is licensed by its prefix and name, as the importers' settings page shows it.
        /// </summary>
        public static bool GetLicensedModel(string filePath, IEnumerable<ImportModel> importModels, out ImportModel importModel, out string errorMessage)
        {
            if (!FindImportModel(filePath, importModels, out importModel, out errorMessage))
            {
                return false;
            }
            if (!(importModel is SpinFireProImportModel || importModel is PellenixImportModel || LicenseManager.IsLicensed(importModel.Prefix + importModel.Name)))
            {
                errorMessage = $"{ZlpPathHelper.GetFileNameFromFilePath(filePath)}: {importModel.DisplayName} is not licensed.";
                importModel = null;
                return false;
            }
            return true;
        }

        private static bool FindImportModel(string filePath, IEnumerable<ImportModel> importModels, out ImportModel importModel, out string errorMessage)
        {
            string fileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
            importModel = importModels.FirstOrDefault(model => !string.IsNullOrEmpty(model.ExtensionRegexPattern)
                && Regex.IsMatch(fileName, model.ExtensionRegexPattern, RegexOptions.IgnoreCase));
            errorMessage = importModel == null ? $"{fileName}: no importer reads this file type." : null;
            return importModel != null;
        }

        /// <summary>
        /// Makes the CAD model of an Exchange model file already in memory (the model entity);
        /// false with a message when the entity is unknown, false without one when cancelled.
        /// </summary>
        public static bool ImportCADModel(IEventAggregator events, string filePath, ImportOptionsKit importOptionsKit,
            ProgressNotifierModel progressNotifierModel, out CADModel cadModel, out string errorMessage, IntPtr model,
            CancellationToken cancellationToken)
        {
            cadModel = null;
            errorMessage = null;
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            var component = HPS.Exchange.Entity.Get(model);
            if (component == null || component.GetComponentType() != HPS.Component.ComponentType.ExchangeModelFile)
            {
                errorMessage = $"{filePath ?? "Exchange"}: the model is not an Exchange model file.";
                return false;
            }
            cadModel = new CADModel(component);
            progressNotifierModel?.StepCompleted();
            return true;
        }

        /// <summary>Makes the CAD model of the model file the Exchange entities were gathered in (e.g. a model compare result).</summary>
        public static bool CreateModelFromExchangeEntities(IEventAggregator events, string filePath, ImportOptionsKit importOptionsKit,
            ProgressNotifierModel progressNotifierModel, out CADModel cadModel, out string errorMessage, IntPtr modelFile,
            CancellationToken cancellationToken) =>
            ImportCADModel(events, filePath, importOptionsKit, progressNotifierModel, out cadModel, out errorMessage, modelFile, cancellationToken);
    }
}
