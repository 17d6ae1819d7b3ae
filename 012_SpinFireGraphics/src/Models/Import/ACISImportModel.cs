/*
 * Describes the ACIS import format (.sat and .sab files) on top of the shared B-rep Exchange
 * import model. An ACISOptions object stores the values behind the random-color and
 * construction-and-references properties. When an option model changes, the base update runs first
 * and then the ACIS options are refreshed. The options kit built by the base class is extended
 * with the construction-and-references flag.
 */
using SpinFire.Common.Models;
using SpinFire.Enums;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models.Import
{
    public class ACISImportModel : ExchangeImportWithBRepModel, IRandomColors
    {
        private readonly ACISOptions _acisOptions;

        public virtual bool RandomColors { get => Options.RandomColors; set => Options.RandomColors = value; }

        public override ConstructionAndReferences ImportConstructionAndReferences { get => Options.ConstructionAndReferences; set => Options.ConstructionAndReferences = value; }

        public ACISOptions Options => _acisOptions;

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(_acisOptions);
        }

        public override HPS.Exchange.ImportOptionsKit GetImportOptionsKit()
        {
            // Any ImportConstructionAndReferences value other than the enum's zero value switches
            // construction and reference import on, so the kit receives only on or off, not which
            // non-zero value was chosen.
            return base.GetImportOptionsKit()
                .SetConstructionAndReferences(ImportConstructionAndReferences != 0);

        }

        public override ImportModel Copy() => Copy(new ACISImportModel());

        /// <summary>
        /// The options object goes to the base constructor, and its settings seed a new options
        /// model. The assignments below run after every base constructor, so AlwaysSafe replaces
        /// ImportModel's Unsafe default.
        /// </summary>
        public ACISImportModel(ACISOptions acisOptions) : base("ACIS", acisOptions, new ImportExportOptionsModel("ACIS", GetSettings(acisOptions)))
        {
            DisplayName = ACISName;
            ThreadSafety = new List<ThreadSafetyMode>() { ThreadSafetyMode.AlwaysSafe };
            Extensions = ".sat, .sab";
            // The $ anchor means the extension must be at the very end of the name.
            ExtensionRegexPattern = "\\.(sat|sab)$";
            _acisOptions = acisOptions;
        }

        /// <summary>
        /// Copy uses this form, so a copy starts from a fresh ACISOptions whose values Copy then
        /// overwrites.
        /// </summary>
        public ACISImportModel() : 
            this(new ACISOptions())
        {

        }
    }
}
