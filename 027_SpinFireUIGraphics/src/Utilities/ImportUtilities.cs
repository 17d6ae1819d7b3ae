/*
 * Keeps the importer catalogue for the UI and answers questions about it. Two lazily built, cached
 * lists share the same model instances. The displayed list holds the format importers, sorted
 * case-insensitively by display name. The full list copies the displayed one, adds EMF and image
 * importers with option models attached, and re-sorts ordinally. Licence lookup uses the full
 * list, while settings refresh searches only the displayed one.
 */
namespace SpinFire.UI.Graphics.Utilities
{
    using SpinFire.Graphics.Interfaces;
    using SpinFire.Graphics.Managers;
    using SpinFire.Graphics.Models.Import;
    using SpinFire.Graphics.Models.Options;
    using SpinFire.UI.Graphics.Models.Options.Import;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Text.RegularExpressions;
    using ZetaLongPaths;
    using UIImportModels = SpinFire.UI.Graphics.Models.Import;

    public static class ImportUtilities
    {
        /// <summary>
        /// Cache for GetDisplayedImportModels; it stays null until the first call.
        /// </summary>
        private static List<ImportModel> _visibleImportModels;
        
        /// <summary>
        /// Cache for GetImportModels; it holds the same instances as the displayed list plus the
        /// two extra importers.
        /// </summary>
        private static List<ImportModel> _importModels;

        /// <summary>
        /// Attaches a new options model built from the importer's own name and settings, then
        /// returns the same instance so it can be added inline.
        /// </summary>
        private static ImportModel CreateImportOptionsModel(ImportModel importModel)
        {
            importModel.OptionsModel = new ImportOptionsModel(importModel, importModel.Name, importModel.Settings);
            return importModel;
        }

        public static List<ImportModel> GetImportModels()
        {
            if (_importModels == null)
            {
                // ConvertAll with an identity lambda makes a new list of the same references, so
                // the additions below do not change the displayed list.
                _importModels = GetDisplayedImportModels().ConvertAll(m => m);
                _importModels.Add(CreateImportOptionsModel(new EMFImportModel()));
                _importModels.Add(CreateImportOptionsModel(new ImageImportModel()));
                // Ordinal, case-sensitive ordering can place names differently from the
                // case-insensitive order of the displayed list; for example, a name starting with
                // uppercase "Z" sorts before one starting with lowercase "a".
                _importModels.Sort((a, b) => string.CompareOrdinal(a.DisplayName, b.DisplayName));
            }
            
            return _importModels;
        }
        
        public static List<ImportModel> GetDisplayedImportModels()
        {
            if (_visibleImportModels == null)
            {
                _visibleImportModels = new List<ImportModel>
                {
                    new UIImportModels.PellenixImportModel(),
                    new UIImportModels.AutoCADImportModel(),
                    new UIImportModels.ACISImportModel(),
                    new UIImportModels.InventorImportModel(),
                    new UIImportModels.CATIAV4ImportModel(),
                    new UIImportModels.CATIAV5ImportModel(),
                    new UIImportModels.CATIAV6ImportModel(),
                    new UIImportModels.CGMImportModel(),
                    new UIImportModels.COLLADAImportModel(),
                    new UIImportModels.FBXImportModel(),
                    new UIImportModels.GlTFImportModel(),
                    new UIImportModels.HPGLImportModel(),
                    new UIImportModels.IDEASImportModel(),
                    new UIImportModels.IFCImportModel(),
                    new UIImportModels.IGESImportModel(),
                    new UIImportModels.JTImportModel(),
                    new UIImportModels.NavisworksImportModel(),
                    new UIImportModels.NXImportModel(),
                    new UIImportModels.OBJImportModel(),
                    new UIImportModels.ParasolidImportModel(),
                    new UIImportModels.PDFImportModel(),
                    new UIImportModels.PRCImportModel(),
                    new UIImportModels.ProEngineerCreoImportModel(),
                    new UIImportModels.RevitImportModel(),
                    new UIImportModels.RhinoImportModel(),
                    new UIImportModels.SolidEdgeImportModel(),
                    new UIImportModels.SolidWorksImportModel(),
                    new UIImportModels.STEPImportModel(),
                    new UIImportModels.STEPXMLImportModel(),
                    new UIImportModels.STLImportModel(),
                    new UIImportModels.ThreeDSImportModel(),
                    new UIImportModels.ThreeMFImportModel(),
                    new UIImportModels.TIFFImportModel(),
                    new UIImportModels.U3DImportModel(),
                    new UIImportModels.VDAFSImportModel(),
                    new UIImportModels.VRMLImportModel(),
                };

                // Case-insensitive comparison orders formats alphabetically regardless of
                // capitalisation.
                _visibleImportModels.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.OrdinalIgnoreCase));
            }

            return _visibleImportModels;
        }

        /// <summary>
        /// Hands matching and licence checking to ImportManager over the full list, which includes
        /// the EMF and image importers.
        /// </summary>
        public static bool GetLicensedImportModel(string filePath, out ImportModel importModel, out string errorMessage)
        {
            return ImportManager.GetLicensedModel(filePath, GetImportModels(), out importModel, out errorMessage);
        }

        /// <summary>
        /// Presets never apply to the listed importer types, nor to a file whose name matches the
        /// importer's drawing-extension pattern.
        /// </summary>
        public static bool IsAffectedByPresets(ImportModel importModel, string filePath)
        {
            if (importModel is PellenixImportModel ||
                importModel is CGMImportModel ||
                importModel is HPGLImportModel ||
                importModel is ImageImportModel ||
                importModel is SpinFireProImportModel  ||
                importModel is TIFFImportModel)
            {
                return false;
            }

            var hasDrawingExtensionImportModel = importModel as IHasDrawingExtension;
            // Only the file name is tested, case-insensitively, so directory names cannot trigger
            // a match; importers without IHasDrawingExtension skip this check.
            if (hasDrawingExtensionImportModel != null && Regex.IsMatch(ZlpPathHelper.GetFileNameFromFilePath(filePath), hasDrawingExtensionImportModel.DrawingExtensionRegexPattern, RegexOptions.IgnoreCase))
            {
                return false;
            }
            
            return true;
        }
        
        /// <summary>
        /// Re-creates the option model of the first displayed importer whose settings have the same
        /// runtime type as the given settings object, then stops; if none match, nothing happens.
        /// </summary>
        public static void RefreshSettings(ApplicationSettingsBase applicationSettingsBase)
        {
            foreach (var importModel in GetDisplayedImportModels())
            {
                if (importModel.Settings.GetApplicationSettingsBase().GetType() == applicationSettingsBase.GetType())
                {
                    importModel.UpdateOptionModel(null);
                    return;
                }
            }
        }
    }
}
