using System.Collections.Generic;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.Graphics.Managers
{
    public static partial class ImportManager
    {
        /// <summary>The import models of this library (one of each), e.g. to find the one that reads a file.</summary>
        public static List<ImportModel> GetImportModels() => ImportModels;
    }
}
