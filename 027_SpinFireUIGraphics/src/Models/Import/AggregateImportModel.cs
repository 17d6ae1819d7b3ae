/*
 * Stands in for an "all options" entry that groups option models by option name; it never imports
 * a file itself. ResetSettings walks every AggregateOptionModel in the map, collects each distinct
 * ImportExportModel whose settings differ from their defaults, and then resets each collected
 * model once. GetConfigurations and ImportGraphicsModels only clear their out values and return
 * false, and Copy throws. The display name comes from the application resource "AllOptions".
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Graphics;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Import;

namespace SpinFire.UI.Graphics.Models.Import
{
    public class AggregateImportModel : ImportModel
    {
        /// <summary>
        /// The caller's dictionary is stored as given, and the property below returns that same
        /// reference.
        /// </summary>
        private readonly Dictionary<string, AggregateOptionModel> allSettingsByOptionName;

        public Dictionary<string, AggregateOptionModel> AllSettingsByOptionName
        {
            get
            {
                return allSettingsByOptionName;
            }
        }

        public void ResetSettings()
        {
            // A List checked with Contains keeps first-seen order and makes sure a model shared by
            // several options is reset only once. For example, one model listed under three option
            // names is added a single time.
            var distinctSettings = new List<ImportExportModel>();

            foreach (var options in allSettingsByOptionName.Values)
            {
                // OfType skips entries that are not ImportExportModel, and it also skips nulls.
                foreach (var importExportModel in options.ImportExportModels.OfType<ImportExportModel>())
                {
                    // Contains is tested first, so CheckSettingsDifferFromDefaults is not called
                    // again for a model already collected. Models that still match their defaults
                    // are left alone.
                    if (!distinctSettings.Contains(importExportModel) &&
                         importExportModel.CheckSettingsDifferFromDefaults(null, null))
                    {
                        distinctSettings.Add(importExportModel);
                    }
                }
            }

            // Resetting only starts after collection ends, so no reset runs while the dictionary's
            // values are being enumerated.
            foreach (var distinctSetting in distinctSettings)
            {
                distinctSetting.ResetSettings(null);
            }
        }

        public override bool GetConfigurations(string filePath, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out ImportConfigurationsModel importConfigurationsModel, out string errorMessage)
        {
            // Callers get false with a null configuration and a null message.
            importConfigurationsModel = null;
            errorMessage = null;

            return false;
        }

        public override bool ImportGraphicsModels(IEventAggregator events, string filePath, bool loadOnlyAssemblyTree, ProgressNotifierModel progressNotifierModel, Visualization2DOptions visualization2DOptions, Visualization3DOptions visualization3DOptions, out Dictionary<string, GraphicsModel> graphicsModelsByName, out string errorMessage, 
            ImportConfigurationsModel importConfigurationsModel = null, bool isIncrementalLoad = false, CancellationToken cancellationToken = default)
        {
            // Nothing is imported here: the result is false, with a null map and a null message.
            graphicsModelsByName = null;
            errorMessage = null;

            return false;
        }

        public override ImportModel Copy()
        {
            // An aggregate entry cannot be copied; any call throws.
            throw new System.NotSupportedException();
        }

        public AggregateImportModel(Dictionary<string, AggregateOptionModel> allSettingsByOptionName, ISettingsWrapper[] settingsWrappers)
            : base(Application.Current.TryFindResource("AllOptions").ToString(), null)
        {
            this.allSettingsByOptionName = allSettingsByOptionName;

            // The aggregate options model is backed by the PRC import settings, plus the settings
            // wrappers passed in by the caller.
            OptionsModel = new AggregateOptionsModel(this, new ApplicationSettingsWrapper(ImportPRCSettings.Default), settingsWrappers);
        }
    }
}
