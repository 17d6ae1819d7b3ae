/*
 * An import configuration that also carries an options object and a settings object.
 */
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Models.Import
{
    internal class AlternateImportConfigurationModel : ImportConfigurationModel
    {
        public global::l Options { get; }

        public global::n Settings { get; }

        /// <summary>
        /// options.k is read before anything is assigned, so a null options throws here. options
        /// and settings are then stored unchanged.
        /// </summary>
        public AlternateImportConfigurationModel(ImportConfigurationsModel configurations, DocumentType documentType, string[] extensions, int index, global::l options, global::n settings) : base(configurations, documentType, extensions, options.k, index)
        {
            this.Options = options;
            this.Settings = settings;
        }
    }
}
