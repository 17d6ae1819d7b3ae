/*
 * Serves as the base for per-format import settings. It supplies shared group and option name
 * constants, and looks up a format's version, description and settings title in application
 * resources. It also drives the lazy option build: its GetOptions runs the overridable
 * InitializeOptions whenever no list is cached. That lets derived GetOptions overrides, which call
 * it first, add fields that have only just been created.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ImportOptionsModel : ImportExportOptionsModel
    {        
        #region Constants

        /// <summary>
        /// These strings are passed to option models as group and option names.
        /// </summary>
        protected const string AssembliesGroupName = "Assemblies";
        protected const string DrawingsGroupName = "Drawings";
        protected const string GeneralGroupName = "General";
        protected const string RenderingGroupName = "Rendering";
        protected const string PerformanceGroupName = "Performance";
        protected const string TreeManagementGroupName = "TreeManagement";
        protected const string PMIGroupName = "ImportPMIDisplayName";
        protected const string PMIAdvancedGroupName = "PMIAdvancedGroupName";
        protected const string FilterGroupName = "Filter";
        protected const string MiscGroupName = "Misc";
        protected const string TessellationGroupName = "TessellationGroupName";
        protected const string BlackAndWhiteOptionName = "BlackAndWhite";
        protected const string ShadedViewsOptionName = "ShadedViews";
        protected const string ConstructionEntitiesOptionName = "ConstructionEntities";
        protected const string FeatureTreesOptionName = "FeatureTrees";
        protected const string HiddenEntitiesOptionName = "HiddenEntities";
        protected const string LineThicknessOptionName = "LineThickness";

        #endregion
        #region Properties

        public override string ModelVersion
        {
            // The resource key is Name plus "Version", for example "IGESVersion" for the IGES
            // model. TryFindResource gives null for a missing key, and the as cast gives null for
            // a resource that is not a string.
            get { return Application.Current.TryFindResource(Name + "Version") as string; }
        }

        public override string ModelDescription
        {
            get { return Application.Current.TryFindResource(Name + "Description") as string; }
        }

        public override string SettingsDisplayName
        {
            // Prefix is "Import" from the constructor, so the key is "ImportSettingsDisplayName".
            // Its text is used as a format string, with the import model's DisplayName filling the
            // {0} slot.
            get { return string.Format(Application.Current.TryFindResource(Prefix + "SettingsDisplayName").ToString(), ImportExportModel.DisplayName); }
        }

        #endregion
        #region Methods

        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // InitializeOptions is virtual, so this runs the most-derived override. The base
                // call's return value is discarded, and the OptionModels field is returned
                // instead.
                InitializeOptions();
                base.GetOptions();                
            }
            return OptionModels;
        }

        #endregion 
        #region Constructors

        public ImportOptionsModel(ImportModel importModel, string name, ISettingsWrapper settings) : base(name, settings)
        {
            // Prefix feeds the resource key built in SettingsDisplayName.
            Prefix = "Import";
            ImportExportModel = importModel;
        }

        #endregion
    }
}
