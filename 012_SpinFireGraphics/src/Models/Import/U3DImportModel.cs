/*
 * Describes the Universal 3D import format (.u3d) on the plain Exchange import model, with
 * wireframe import as its only interface option. The wireframe flag and default units are read
 * from U3DOptions when the Exchange options kit is built. When an option model changes, the base
 * update runs first and the format options are refreshed afterwards.
 */
using SpinFire.Common.Models;
using SpinFire.Enums;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
    public class U3DImportModel : ExchangeImportModel, IImportWireframes
    {
        private readonly U3DOptions _u3dOptions;

        public U3DOptions Options => _u3dOptions;

        public bool ImportWireframes { get => Options.Wireframes; set => Options.Wireframes = value; }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Both values are read from Options at call time, since ImportWireframes reads the
            // same Options.Wireframes field.
            return base.GetImportOptionsKit()
                .SetDefaultUnits(Options.DefaultUnits)
                .SetWireframes(ImportWireframes);
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(_u3dOptions);
        }

        public override ImportModel Copy() => Copy(new U3DImportModel());

        public U3DImportModel(U3DOptions u3dOptions) : 
            base("U3D", u3dOptions, new ImportExportOptionsModel("U3D", GetSettings(u3dOptions)))
        {
            DisplayName = "Universal 3D (U3D)";
            // Safe replaces the Unsafe default that the ImportModel constructor sets, because this
            // assignment runs after the base constructors.
            ThreadSafety = new List<ThreadSafetyMode>() { ThreadSafetyMode.Safe };
            Extensions = ".u3d";
            ExtensionRegexPattern = "\\.(u3d)$";
            _u3dOptions = u3dOptions;
        }

        /// <summary>
        /// Copy uses this form, and the fresh U3DOptions is then overwritten with the source
        /// model's values.
        /// </summary>
        public U3DImportModel() : 
            this(new U3DOptions())
        {

        }
    }
}
