/*
 * Registers the OBJ import format with the exchange-import base. One OBJOptions object is passed
 * to the base, read by GetSettings for the option model, and stored in options. UpdateOptionModel
 * lets the base apply the change, then hands that object to UpdateOptions.
 */
using System.Collections.Generic;
using SpinFire.IO;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import
{
    public class OBJImportModel : ExchangeImportModel
    {
        private readonly OBJOptions options;

        public OBJOptions Options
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
            // The base Copy is given a new instance built with default OBJOptions.
            return Copy(new OBJImportModel());
        }

        public OBJImportModel(OBJOptions objOptions)
            : base("OBJ", objOptions, new ImportExportOptionsModel("OBJ", GetSettings(objOptions)))
        {
            DisplayName = "Wavefront OBJ";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.OBJ };
            Extensions = ".obj";
            // The pattern is anchored at the end, so "mesh.obj" matches but "mesh.obj.bak" does
            // not.
            ExtensionRegexPattern = "\\.(obj)$";

            options = objOptions;
        }

        public OBJImportModel()
            : this(new OBJOptions())
        {
        }
    }
}
