/*
 * Declares a model class that has no members beyond a parameterless constructor and holds no
 * state.
 */
using SpinFire.Core.Diagnostics;

namespace SpinFire.IO.Models
{
    public class ImportExportModel
    {
        public ImportExportModel()
        {
        }
    }
}
