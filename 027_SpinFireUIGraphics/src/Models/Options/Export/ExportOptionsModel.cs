/*
 * Base class for export option sets: it owns the save-path and only-visible option models, exposes
 * their values as properties and lists them for display. Subclasses must assign the fields they
 * use in their constructors, because the properties read through them without checks.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class ExportOptionsModel : ImportExportOptionsModel
    {
        protected const string OnlyVisibleOptionName = "OnlyVisible";
        public const string SaveFilePathOptionName = "SaveFilePath";
        public const int WidthHeightGroupNumber = 1;

        protected SaveFilePathOptionModel _saveFilePathOptionModel;
        protected BoolOptionModel _onlyVisibleOptionModel;


        public string SaveFilePath
        {
            get { return _saveFilePathOptionModel.Value; }
            set { _saveFilePathOptionModel.Value = value; }
        }

        public bool OnlyVisible
        {
            get { return _onlyVisibleOptionModel.Value; }
            set { _onlyVisibleOptionModel.Value = value; }
        }

        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options =  new List<OptionModel>() { this._saveFilePathOptionModel };

            // The constructor sets OnlyVisibleEnabled to false, so this branch runs only if a
            // subclass or caller turns it on.
            if (OnlyVisibleEnabled)
            {
                options.Add(this._onlyVisibleOptionModel);
            }

            return options;
        }

        public ExportOptionsModel(string name, ISettingsWrapper settings) : base(name, settings)
        {
            OnlyVisibleEnabled = false;
            this.Prefix = "Export";
        }
    }
}
