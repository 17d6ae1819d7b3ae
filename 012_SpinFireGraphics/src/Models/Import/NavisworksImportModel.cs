/*
 * Registers the Navisworks import format with the exchange-import base. A single NavisworksOptions
 * object is shared by the base, by the option model that GetSettings builds from it, and by the
 * options field. When an option changes, the base update runs before UpdateOptions, which is
 * called with this model's own options.
 */
using System.Collections.Generic;
using SpinFire.IO;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import
{
    public class NavisworksImportModel : ExchangeImportModel
    {
        private readonly NavisworksOptions options;

        public NavisworksOptions Options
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
            // The base Copy receives a new instance built with default NavisworksOptions.
            return Copy(new NavisworksImportModel());
        }

        public NavisworksImportModel(NavisworksOptions navisworksOptions)
            : base("Navisworks", navisworksOptions, new ImportExportOptionsModel("Navisworks", GetSettings(navisworksOptions)))
        {
            DisplayName = "Autodesk Navisworks";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.Navisworks };
            Extensions = ".nwd";
            // Only the .nwd extension is accepted; the anchor makes "site.nwd" match and
            // "site.nwd.tmp" fail.
            ExtensionRegexPattern = "\\.(nwd)$";

            options = navisworksOptions;
        }

        public NavisworksImportModel()
            : this(new NavisworksOptions())
        {
        }
    }
}
