/*
 * Builds the list of exchange-format export models and passes it to the shared exporter so a 3D
 * model can be written out in a chosen format. GetExportModels creates a new list of new model
 * instances on every call, each constructed with an empty string, and orders them by display name.
 * ExportFile forwards its arguments and that freshly built list to SharedFileExporter.ExportFile,
 * then returns its result and out values unchanged.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Managers;
using ExchangeExportModel = SpinFire.Graphics.Models.Export.ExchangeExportModel;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Utilities
{
    public static class ExportUtilities
    {
        public static List<ExchangeExportModel> GetExportModels()
        {
            // Fourteen formats are listed; the order written here does not matter because the list
            // is sorted before it is returned.
            var exchangeExportModels = new List<ExchangeExportModel>
            {
                new ThreeMFExportModel(string.Empty),
                new ACISExportModel(string.Empty),
                new FBXExportModel(string.Empty),
                new GlTFExportModel(string.Empty),
                new HTMLExportModel(string.Empty),
                new IGESExportModel(string.Empty),
                new JTExportModel(string.Empty),
                new OBJExportModel(string.Empty),
                new ParasolidExportModel(string.Empty),
                new PRCExportModel(string.Empty),
                new STEPExportModel(string.Empty),
                new STLExportModel(string.Empty),
                new U3DExportModel(string.Empty),
                new VRMLExportModel(string.Empty)
            };

            // The ordinal, case-insensitive comparison keeps the order the same under any UI
            // culture; List.Sort is not stable, so two models with equal display names may come
            // out in either order.
            exchangeExportModels.Sort(delegate (ExchangeExportModel a, ExchangeExportModel b)
            {
                return string.Compare(a.DisplayName, b.DisplayName, StringComparison.OrdinalIgnoreCase);
            });

            return exchangeExportModels;
        }

        public static bool ExportFile(IEventAggregator events, Graphics3DModel graphics3DModel, string exchangeExportModelName, string saveFilePath,
                                      out string errorMessage, out bool isCancelled)
        {
            // Every export call rebuilds and re-sorts the whole model list.
            return SharedFileExporter.ExportFile(events, graphics3DModel, exchangeExportModelName, saveFilePath, out errorMessage, out isCancelled,
                                                                            ExportUtilities.GetExportModels());
        }
    }
}
