/*
 * Adds PMI import options to ExchangeImportWithBRepOptionsModel: one top-level PMI switch in the
 * filter group and nine advanced settings in PMIAdvancedGroupName. The advanced settings cover
 * color, units, font, precision, overrides and display switches. InitializeOptions builds the nine
 * advanced models first and gives them to a PMIAdvancedOptionModel, which becomes the PMI switch.
 * It then points each advanced model's ParentOption at that switch and finally calls the base
 * initializer. GetOptions adds all ten models to the base list once, sorts them and caches the
 * result. Every property forwards to an option model's Value, so nothing here may be used before
 * InitializeOptions.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ExchangeImportWithBRepAndPMIOptionsModel :
        ExchangeImportWithBRepOptionsModel
    {
        #region Memeber Variables
        /// <summary>
        /// Declared as a BoolOptionModel but assigned a PMIAdvancedOptionModel that receives the
        /// nine advanced options. ImportPMI reads and writes it through its bool Value.
        /// </summary>
        private SpinFire.Graphics.Models.Options.BoolOptionModel _importPMI;
        private SpinFire.Graphics.Models.Options.IntegerOptionModel _pMIPrecision;
        private ColorOptionModel _pmiColor;
        private DefaultUnitsOptionModel _pmiUnits;
        private FontOptionModel _pmiFont;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _pmiOverrideColor;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _pmiOverrideFont;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _frontFacingPMI;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _frontRenderedPMI;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _hidePMIOnLoad;
        #endregion

        #region Properties
        public bool ImportPMI
        {
            get => _importPMI.Value;
            set => _importPMI.Value = value;
        }

        public int PMIPrecision
        {
            get => _pMIPrecision.Value;
            set => _pMIPrecision.Value = value;
        }

        public System.Windows.Media.Color PMIColor
        {
            get => _pmiColor.Value;
            set => _pmiColor.Value = value;
        }

        public DefaultUnits PMIUnits
        {
            get => _pmiUnits.Value;
            set => _pmiUnits.Value = value;
        }

        /// <summary>
        /// Exposed as object, so callers must cast to whatever FontOptionModel stores. Nothing here
        /// converts it.
        /// </summary>
        public object PMIFont
        {
            get => _pmiFont.Value;
            set => _pmiFont.Value = value;
        }

        public bool PMIOverrideColor
        {
            get => _pmiOverrideColor.Value;
            set => _pmiOverrideColor.Value = value;
        }

        public bool PMIOverrideFont
        {
            get => _pmiOverrideFont.Value;
            set => _pmiOverrideFont.Value = value;
        }

        public bool FrontFacingPMI
        {
            get => _frontFacingPMI.Value;
            set => _frontFacingPMI.Value = value;
        }

        public bool FrontRenderedPMI
        {
            get => _frontRenderedPMI.Value;
            set => _frontRenderedPMI.Value = value;
        }

        public bool HidePMIOnLoad
        {
            get => _hidePMIOnLoad.Value;
            set => _hidePMIOnLoad.Value = value;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Ten models are appended: _importPMI plus the nine advanced ones. The Add order, with
        /// front-rendered before front-facing, is only SortOptions' input; once OptionModels is
        /// set, later calls return the cache.
        /// </summary>
        public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
        {
            if (this.OptionModels == null)
            {
                List<SpinFire.Graphics.Models.Options.OptionModel> options = base.GetOptions();
                options.Add(_importPMI);
                options.Add(_pMIPrecision);
                options.Add(_pmiColor);
                options.Add(_pmiUnits);
                options.Add(_pmiFont);
                options.Add(_pmiOverrideColor);
                options.Add(_pmiOverrideFont);
                options.Add(_frontRenderedPMI);
                options.Add(_frontFacingPMI);
                options.Add(_hidePMIOnLoad);
                this.OptionModels = SortOptions(options);
            }

            return OptionModels;
        }

        public override void InitializeOptions()
        {
            // The guard keeps the PMI switch and its children from being rebuilt, which would
            // leave the properties and the cached list pointing at different objects.
            if (!this.AreOptionsInitialized)
            {
                // The advanced models are created before _importPMI because its constructor
                // receives them through the array below.
                _pmiColor = new ColorOptionModel(ImportExportModel,
                                   "PMIColor",
                                   true,
                                   null,
                                   PMIAdvancedGroupName);
                // This is an explicit cast. ImportExportModel must be an ExchangeImportModel, or
                // initialization throws InvalidCastException here.
                _pmiUnits = new DefaultUnitsOptionModel((ExchangeImportModel)ImportExportModel,
                                    "PMIUnits",
                                    PMIAdvancedGroupName
                                    );
                _pmiFont = new FontOptionModel(ImportExportModel,
                                    "PMIFont",
                                    true,
                                    null,
                                    PMIAdvancedGroupName
                                    );
                // The leading positional arguments configure the integer option itself. The named
                // arguments place it in PMIAdvancedGroupName with group number and order 0.
                _pMIPrecision = new SpinFire.Graphics.Models.Options.IntegerOptionModel(ImportExportModel,
                                    "PMIPrecision",
                                    true,
                                    "G",
                                    0,
                                    10,
                                    1,
                                    true,
                                    false,
                                    true,
                                    TextAlignment.Right,
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName,
                                    false);
                _pmiOverrideColor = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "PMIOverrideColor",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName);
                _pmiOverrideFont = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "PMIOverrideFont",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName);
                _frontFacingPMI = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "FrontFacingPMI",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName);
                _frontRenderedPMI = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "FrontRenderedPMI",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName);
                _hidePMIOnLoad = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    "HidePMIOnLoad",
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: PMIAdvancedGroupName);

                // The array holds nine entries; the trailing comma adds none. This order goes to
                // PMIAdvancedOptionModel and differs from the Add order in GetOptions.
                SpinFire.Graphics.Models.Options.OptionModel[] pmiAdvancedOptions = new SpinFire.Graphics.Models.Options.OptionModel[]
                {
                    _pmiColor,
                    _pmiOverrideColor,
                    _pmiUnits,
                    _pmiFont,
                    _pmiOverrideFont,
                    _pMIPrecision,
                    _frontFacingPMI,
                    _frontRenderedPMI,
                    _hidePMIOnLoad,

                };
                // The PMI switch lives in FilterGroupName beside the plain import filters, while
                // its nine children stay in PMIAdvancedGroupName.
                _importPMI = new PMIAdvancedOptionModel(ImportExportModel,
                                        pmiAdvancedOptions,
                                        "PMI",
                                        true,
                                        null,
                                        groupNumber: 0,
                                        orderNumberInsideGroup: 0,
                                        groupName: FilterGroupName);
                // Caliburn.Micro's Apply runs the lambda on each of the nine entries, linking each
                // one back to _importPMI. This must follow the assignment above, or every
                // ParentOption would be set to null.
                pmiAdvancedOptions.Apply((pmiAdvanced) => pmiAdvanced.ParentOption = _importPMI);
                // Base initialization runs last, once the PMI switch and its children are linked.
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// The body is empty. The model, the caller's name and the settings go to the base
        /// unchanged.
        /// </summary>
        public ExchangeImportWithBRepAndPMIOptionsModel(ExchangeImportWithBRepAndPMIModel exchangeImportWithBRepAndPMIModel, string name, ISettingsWrapper settings) :
            base(exchangeImportWithBRepAndPMIModel, name, settings)
        {
        }
        #endregion
    }
}
