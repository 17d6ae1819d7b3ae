/*
 * Holds the parallel-import switches: whether parallel import is on, whether the CPU count is
 * chosen automatically, and a CPU percentage. It derives from OptionsModel rather than an
 * import-format model, so InitializeOptions takes the import/export model as an argument and has
 * no initialization guard. GetOptions returns a fresh, unsorted three-item list on every call.
 * Enabled states are wired once at initialization, and UpdateDependencies reports changes to the
 * first two options by publishing a ParallelProcessingUIUpdateMessage.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Messages;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ParallelImportOptionsModel : OptionsModel
    {
        /// <summary>
        /// Shared group name tagging all three options.
        /// </summary>
        private const string PARALLEL_IMPORT_GROUPNAME = "ParallelImport";

        #region private options

        private BoolOptionModel EnableParallelImportOption;
        private BoolOptionModel EnableAutoParallelImportCPUsOption;
        private IntegerOptionModel ParallelImportCPUPercentageOption;
        #endregion

        #region public properties
        public bool EnableParallelImport
        {
            get { return EnableParallelImportOption.Value; }
            set { EnableParallelImportOption.Value = value; }
        }

        /// <summary>
        /// Automatic-CPU flag; when it is true at initialization, the percentage option starts
        /// disabled.
        /// </summary>
        public bool ParallelImportAutoCPUs
        {
            get { return EnableAutoParallelImportCPUsOption.Value; }
            set { EnableAutoParallelImportCPUsOption.Value = value; }
        }

        public int ParallelImportCPUPercentage
        {
            get { return ParallelImportCPUPercentageOption.Value; }
            set { ParallelImportCPUPercentageOption.Value = value; }
        }

        /// <summary>
        /// No caching and no sorting: a new list is built on each call in this fixed order, and it
        /// holds nulls if InitializeOptions has not run.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            return new List<OptionModel>
            {
                EnableParallelImportOption,
                EnableAutoParallelImportCPUsOption,
                ParallelImportCPUPercentageOption
            };
        }
        #endregion

        #region public methods
        /// <summary>
        /// Each call replaces all three options and their dependency lists, since nothing checks
        /// whether they already exist.
        /// </summary>
        public void InitializeOptions(IImportExportModel importExportModel)
        {
            EnableParallelImportOption = new BoolOptionModel(importExportModel, "ParallelImportEnable", true, groupName: PARALLEL_IMPORT_GROUPNAME);
            EnableAutoParallelImportCPUsOption = new BoolOptionModel(importExportModel, "ParallelImportAutoCPUs", true, orderNumberInsideGroup: 1, groupName: PARALLEL_IMPORT_GROUPNAME);
            ParallelImportCPUPercentageOption = new IntegerOptionModel(importExportModel, "ParallelImportCPUPercentage", true, "G", 10, 100, 10, true, false, true, TextAlignment.Right, true, null, 0, 2, PARALLEL_IMPORT_GROUPNAME, false);

            // Dependency chain: the parallel-enable option governs both others, and the auto-CPU
            // option governs the percentage.
            EnableParallelImportOption.Dependencies = new List<OptionModel> { EnableAutoParallelImportCPUsOption, ParallelImportCPUPercentageOption };
            EnableAutoParallelImportCPUsOption.Dependencies = new List<OptionModel> { ParallelImportCPUPercentageOption };
            // Initial enabled states come from the Value getters. With parallel on and auto-CPU
            // on, auto-CPU is enabled but the percentage is disabled; with parallel off, both are
            // disabled whatever auto-CPU holds.
            EnableAutoParallelImportCPUsOption.IsEnabled = EnableParallelImport;
            ParallelImportCPUPercentageOption.IsEnabled = EnableParallelImport && !ParallelImportAutoCPUs;
        }

        /// <summary>
        /// Neither calls the base implementation nor changes IsEnabled; for the enable and auto-CPU
        /// options it publishes a ParallelProcessingUIUpdateMessage carrying the changed option's
        /// NewValue. The ?. operator means nothing is published while
        /// ParallelProcessingUIUpdateMessage.Events is null.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            if (changedOptionModel == EnableParallelImportOption)
            {
                // NewValue is cast to bool, so for these two options it must hold a bool.
                ParallelProcessingUIUpdateMessage.Events?.PublishOnUIThread(new ParallelProcessingUIUpdateMessage(ParallelProcessingUIUpdateMessage.ChangedOption.ParallelImportEnableOption, (bool)changedOptionModel.NewValue));
            }
            if (changedOptionModel == EnableAutoParallelImportCPUsOption)
            {
                ParallelProcessingUIUpdateMessage.Events?.PublishOnUIThread(new ParallelProcessingUIUpdateMessage(ParallelProcessingUIUpdateMessage.ChangedOption.ParallelImportAutoCPUsOption, (bool)changedOptionModel.NewValue));
            }
        }
        #endregion
    }
}
