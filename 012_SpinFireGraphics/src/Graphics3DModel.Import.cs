using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Models.Assembly.Serialization;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Visualization;
using ZetaLongPaths;

namespace SpinFire.Graphics
{
    public partial class Graphics3DModel
    {
        /// <summary>What the reader reported while reading the model (empty when it reported nothing).</summary>
        public ErrorData errorData;

        /// <summary>
        /// A 3D graphics model around the loaded CAD model, named displayName or else after the file
        /// (as the Exchange import builds it).
        /// </summary>
        public static void CreateGraphicsModel(IEventAggregator events, HPS.Exchange.CADModel cadModel, ImportModel importModel, string filePath,
            bool isLoadedPartially, Visualization3DOptions visualization3DOptions, out Graphics3DModel graphicsModel,
            Dictionary<string, ExternalMetadataAssemblyData> externalMetadataAssemblyDataByID = null, string displayName = null)
        {
            string fileName = ZlpPathHelper.GetFileNameFromFilePath(filePath);
            graphicsModel = new Graphics3DModel(events, cadModel, displayName ?? fileName, fileName, ZlpPathHelper.GetDirectoryPathNameFromFilePath(filePath),
                importModel, visualization3DOptions, isLoadedPartially, false, externalMetadataAssemblyDataByID);
        }
    }
}
