/*
 * Passes a list of import configurations toward a dialog and gives back the dialog's outcome in a
 * settable nullable result.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.Graphics.Messages
{
    public class ImportMultipleModelsDialogMessage
    {
        private readonly List<ImportConfigurationModel> _importConfigurationModels;

        /// <summary>
        /// Starts null, so a receiver can tell a result that was never set apart from true or
        /// false.
        /// </summary>
        public bool? DialogResult { get; set; }
        /// <summary>
        /// Exposes the caller's own list, so edits to it are shared.
        /// </summary>
        public List<ImportConfigurationModel> ImportConfigurationModels => _importConfigurationModels;

        public ImportMultipleModelsDialogMessage(List<ImportConfigurationModel> importConfigurationModels)
        {
            this._importConfigurationModels = importConfigurationModels;
        }
    }
}
