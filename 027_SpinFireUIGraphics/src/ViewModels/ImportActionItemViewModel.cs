/*
 * Wraps one ImportConfigurationModel for display, passing name, document type and import action
 * straight through to the model. Setting ImportAction writes it to the model and then raises
 * ImportActionChaged, even when the value is unchanged, so listeners can react to the new choice.
 */
using System;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class ImportActionItemViewModel
    {
        private ImportConfigurationModel _importConfigurationModel;

        public string Name
        {
            get { return _importConfigurationModel.ConfigurationDisplayName; }
        }

        public DocumentType DocumentType
        {
            get { return _importConfigurationModel.DocumentType; }
        }

        public event EventHandler ImportActionChaged;

        public ImportAction ImportAction
        {
            get { return _importConfigurationModel.ImportAction; }
            set
            {
                _importConfigurationModel.ImportAction = value;
                ImportActionChaged?.Invoke(this, new EventArgs());
            }
        }

        public ImportActionItemViewModel(ImportConfigurationModel importConfigurationModel)
        {
            _importConfigurationModel = importConfigurationModel;
        }
    }
}
