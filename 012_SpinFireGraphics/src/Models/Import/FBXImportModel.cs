/*
 * Registers the FBX import format with the exchange-import base, in the same way as the other
 * format models. One FBXOptions object is shared by the base, by the option model built through
 * GetSettings, and by the options field. UpdateOptionModel lets the base apply a change first and
 * then calls UpdateOptions with that same object.
 */
using System.Collections.Generic;
using SpinFire.IO;
using SpinFire.IO.Options.Import;

namespace SpinFire.Graphics.Models.Import
{
    public class FBXImportModel : ExchangeImportModel
    {
        private readonly FBXOptions options;

        public FBXOptions Options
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
            // The base Copy is given a new instance built with default FBXOptions.
            return Copy(new FBXImportModel());
        }

        public FBXImportModel(FBXOptions fbxOptions)
            : base("FBX", fbxOptions, new ImportExportOptionsModel("FBX", GetSettings(fbxOptions)))
        {
            DisplayName = FBXName;
            ContentTypes = new List<ZetaLongPaths.ZlpContentType> { ZetaLongPaths.ZlpContentType.FBX };
            Extensions = ".fbx";
            // The pattern is anchored at the end, so "rig.fbx" matches but "rig.fbx.old" does not.
            ExtensionRegexPattern = "\\.(fbx)$";

            options = fbxOptions;
        }

        public FBXImportModel()
            : this(new FBXOptions())
        {
        }
    }
}
