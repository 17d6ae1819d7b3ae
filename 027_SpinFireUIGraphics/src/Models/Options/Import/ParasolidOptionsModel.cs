/*
 * Adds attribute and wireframe import switches to the B-rep options of its base class.
 * InitializeOptions creates both as BoolOptionModels in FilterGroupName, once under the
 * AreOptionsInitialized guard, before running the base setup. GetOptions appends them to the base
 * list, sorts it and caches it in OptionModels. The two properties forward to each option's Value.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ParasolidOptionsModel : ExchangeImportWithBRepOptionsModel
    {
        #region Public Properties

        public bool ImportAttributes
        {
            get { return ImportAttributesOption.Value; }
            set { ImportAttributesOption.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return ImportWireframesOption.Value; }
            set { ImportWireframesOption.Value = value; }
        }
        #endregion

        #region Private Options

        private BoolOptionModel ImportAttributesOption;
        private BoolOptionModel ImportWireframesOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// After the first call, the cached OptionModels is returned unchanged.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(ImportAttributesOption);
                options.Add(ImportWireframesOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // The option names "Attributes" and "Wireframes" match those the other format
                // models use in FilterGroupName.
                ImportAttributesOption = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                ImportWireframesOption = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);

                base.InitializeOptions();
            }
        }

        #endregion

        /// <summary>
        /// Registers under the format name "Parasolid".
        /// </summary>
        public ParasolidOptionsModel(ParasolidImportModel parasolidImportModel, ISettingsWrapper settings)
            : base(parasolidImportModel, "Parasolid", settings)
        {
        }
    }
}
