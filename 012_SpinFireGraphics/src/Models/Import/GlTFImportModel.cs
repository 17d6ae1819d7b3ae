/*
 * Registers the glTF import format, which takes both .gltf and .glb files. It is wired to the
 * exchange-import base like the other formats. One GlTFOptions object serves the base, the option
 * model built through GetSettings, and the options field. UpdateOptionModel runs the base update
 * before passing that object to UpdateOptions.
 */
using System.Collections.Generic;
using SpinFire.IO;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import
{
    public class GlTFImportModel : ExchangeImportModel
    {
        private readonly GlTFOptions options;

        public GlTFOptions Options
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
            return Copy(new GlTFImportModel());
        }

        public GlTFImportModel(GlTFOptions glTFOptions)
            : base("GlTF", glTFOptions, new ImportExportOptionsModel("GlTF", GetSettings(glTFOptions)))
        {
            DisplayName = "glTF";
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.GlTF };
            // This is the human-readable list; the regex below does the actual matching.
            Extensions = ".gltf, .glb";
            // The alternation accepts either extension: "scene.gltf" and "scene.glb" both match,
            // while "scene.gltfx" fails because the pattern is anchored at the end.
            ExtensionRegexPattern = "\\.(gltf|glb)$";

            options = glTFOptions;
        }

        public GlTFImportModel()
            : this(new GlTFOptions())
        {
        }
    }
}
