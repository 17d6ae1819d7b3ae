/*
 * Registers the COLLADA import format with the exchange-import base. The same COLLADAOptions
 * object goes to the base, to the option model through GetSettings, and to the options field. The
 * format's name, content type and extension pattern are fixed when the object is built. When an
 * option changes, the base update runs first and then UpdateOptions is called with that same
 * options object.
 */
using System.Collections.Generic;
using SpinFire.IO;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import
{
    public class COLLADAImportModel : ExchangeImportModel
    {
        private readonly COLLADAOptions options;

        public COLLADAOptions Options
        {
            get { return options; }
        }

        public override void UpdateOptionModel(Options.OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }

        public override ImportModel Copy()
        {
            return Copy(new COLLADAImportModel());
        }

        /// <summary>
        /// The options object is read by GetSettings to build the option model before the
        /// constructor body runs. The same object is then also kept in options.
        /// </summary>
        public COLLADAImportModel(COLLADAOptions colladaOptions)
            : base("COLLADA", colladaOptions, new ImportExportOptionsModel("COLLADA", GetSettings(colladaOptions)))
        {
            DisplayName = COLLADAName;
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.COLLADA };
            Extensions = ".dae";
            // The pattern is anchored at the end, so "part.dae" matches but "part.dae.bak" does
            // not.
            ExtensionRegexPattern = "\\.(dae)$";

            options = colladaOptions;
        }

        public COLLADAImportModel()
            : this(new COLLADAOptions())
        {
        }
    }
}
