/*
 * An import configuration that also keeps the options and settings it was built from.
 */
using HPS;

namespace SpinFire.Graphics.Models.Import
{
    internal class ExtendedImportConfigurationModel : ImportConfigurationModel
    {
        public h Options { get; }

        public j Settings { get; }

        /// <summary>
        /// options.e is read for the base call, so options must be non-null.
        /// </summary>
        public ExtendedImportConfigurationModel(ImportConfigurationsModel configurations, DocumentType documentType, string[] extensions, int index, h options, j settings) : base(configurations, documentType, extensions, options.e, index)
        {
            this.Options = options;
            this.Settings = settings;
        }
    }
}
