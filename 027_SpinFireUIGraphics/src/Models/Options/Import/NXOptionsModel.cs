/*
 * Carries the NX import settings on top of the B-rep and PMI options of its base class: drawing
 * options, filters, assembly search paths, document types, camera fitting, feature trees and
 * reference-set selection. Each property forwards to the Value of an option object that
 * InitializeOptions creates once, under the AreOptionsInitialized guard, before the base setup
 * runs. GetOptions merges these with the base options, sorts them and caches the list in
 * OptionModels. ReferenceSets controls PreferredReferenceSet: it is registered as a dependency,
 * its enabled state is seeded at initialization, and UpdateDependencies keeps it in step when
 * ReferenceSets changes.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;
using SpinFire.IO.Options.Import;
using NXImportModel = SpinFire.UI.Graphics.Models.Import.NXImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class NXOptionsModel : ExchangeImportWithBRepAndPMIOptionsModel
    {
        #region Public Properties

        /// <summary>
        /// Boolean drawing option; like the other properties it forwards to its option's Value and
        /// needs InitializeOptions to have run first.
        /// </summary>
        public bool LineThickness
        {
            get { return LineThicknessOption.Value; }
            set { LineThicknessOption.Value = value; }
        }

        public bool BlackAndWhite
        {
            get { return BlackAndWhiteOption.Value; }
            set { BlackAndWhiteOption.Value = value; }
        }

        public bool ShadedViews
        {
            get { return ShadedViewsOption.Value; }
            set { ShadedViewsOption.Value = value; }
        }

        public bool ImportAttributes
        {
            get { return ImportAttributesOption.Value; }
            set { ImportAttributesOption.Value = value; }
        }

        /// <summary>
        /// Enum-valued filter setting backed by a ConstructionAndReferencesOptionModel.
        /// </summary>
        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return ImportConstructionAndReferencesOption.Value; }
            set { ImportConstructionAndReferencesOption.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return ImportHiddenObjectsOption.Value; }
            set { ImportHiddenObjectsOption.Value = value; }
        }

        public bool ImportActiveFilter
        {
            get { return ImportActiveFilterOption.Value; }
            set { ImportActiveFilterOption.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return ImportWireframesOption.Value; }
            set { ImportWireframesOption.Value = value; }
        }

        public bool CheckForMissingParts
        {
            get { return CheckForMissingPartsOption.Value; }
            set { CheckForMissingPartsOption.Value = value; }
        }

        /// <summary>
        /// DocumentTypes-typed value held by a DocumentTypesOptionModel.
        /// </summary>
        public DocumentTypes DocumentTypes
        {
            get { return DocumentTypesOption.Value; }
            set { DocumentTypesOption.Value = value; }
        }

        public bool FittedCamera
        {
            get { return FittedCameraOption.Value; }
            set { FittedCameraOption.Value = value; }
        }

        public bool ReferenceSets
        {
            get { return ReferenceSetsOption.Value; }
            set { ReferenceSetsOption.Value = value; }
        }

        /// <summary>
        /// Free-text name held by a PreferredReferenceSetOptionModel; its IsEnabled state follows
        /// ReferenceSets through UpdateDependencies.
        /// </summary>
        public string PreferredReferenceSet
        {
            get { return PreferredReferenceSetOption.Value; }
            set { PreferredReferenceSetOption.Value = value; }
        }

        /// <summary>
        /// Single string from a FolderPathOptionModel, paired with RecursiveDirectorySearch in the
        /// Assemblies group.
        /// </summary>
        public string SearchDirectories
        {
            get { return SearchDirectoriesOption.Value; }
            set { SearchDirectoriesOption.Value = value; }
        }
        public bool RecursiveDirectorySearch
        {
            get { return RecursiveDirectorySearchOption.Value; }
            set { RecursiveDirectorySearchOption.Value = value; }
        }

        /// <summary>
        /// Distinct from ImportHiddenObjects: this one is created in DrawingsGroupName with
        /// HiddenEntitiesOptionName, while ImportHiddenObjects uses "HiddenObjects" in
        /// FilterGroupName.
        /// </summary>
        public bool ImportHiddenEntities
        {
            get { return ImportHiddenEntitiesOption.Value; }
            set { ImportHiddenEntitiesOption.Value = value; }
        }

        public bool ImportConstructionEntities
        {
            get { return ImportConstructionEntitiesOption.Value; }
            set { ImportConstructionEntitiesOption.Value = value; }
        }

        public bool ImportFeatureTrees
        {
            get { return ImportFeatureTreesOption.Value; }
            set { ImportFeatureTreesOption.Value = value; }
        }
        #endregion

        #region Private Options

        private BoolOptionModel LineThicknessOption;
        private BoolOptionModel BlackAndWhiteOption;
        private BoolOptionModel ShadedViewsOption;
        private BoolOptionModel ImportAttributesOption;
        private BoolOptionModel CheckForMissingPartsOption;
        private ConstructionAndReferencesOptionModel ImportConstructionAndReferencesOption;
        private BoolOptionModel ImportHiddenObjectsOption;
        private BoolOptionModel ImportActiveFilterOption;
        private BoolOptionModel ImportWireframesOption;
        private DocumentTypesOptionModel DocumentTypesOption;
        private FolderPathOptionModel SearchDirectoriesOption;
        private BoolOptionModel RecursiveDirectorySearchOption;
        private BoolOptionModel FittedCameraOption;
        private BoolOptionModel ReferenceSetsOption;
        private PreferredReferenceSetOptionModel PreferredReferenceSetOption;
        private BoolOptionModel ImportHiddenEntitiesOption;
        private BoolOptionModel ImportConstructionEntitiesOption;
        private BoolOptionModel ImportFeatureTreesOption;
        #endregion

        #region Public Methods

        /// <summary>
        /// Eighteen derived options are appended to the base list on the first call only; later
        /// calls return the cached, sorted OptionModels.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                //gets the options from the base class then adds on top of them
                var options = base.GetOptions();
                options.Add(LineThicknessOption);
                options.Add(BlackAndWhiteOption);
                options.Add(ShadedViewsOption);
                options.Add(ImportActiveFilterOption);
                options.Add(ImportAttributesOption);
                options.Add(ImportConstructionAndReferencesOption);
                options.Add(ImportHiddenObjectsOption);
                options.Add(ImportWireframesOption);
                options.Add(CheckForMissingPartsOption);
                options.Add(DocumentTypesOption);
                options.Add(SearchDirectoriesOption);
                options.Add(RecursiveDirectorySearchOption);
                options.Add(FittedCameraOption);
                options.Add(ImportHiddenEntitiesOption);
                options.Add(ImportConstructionEntitiesOption);
                options.Add(ImportFeatureTreesOption);
                options.Add(ReferenceSetsOption);
                options.Add(PreferredReferenceSetOption);
                OptionModels = ImportExportOptionsModel.SortOptions(options);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // The five drawing options here all share DrawingsGroupName: line thickness, black
                // and white, shaded views, hidden entities and construction entities.
                LineThicknessOption = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, groupName: DrawingsGroupName);
                BlackAndWhiteOption = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, groupName: DrawingsGroupName);
                ShadedViewsOption = new BoolOptionModel(ImportExportModel, ShadedViewsOptionName, true, groupName: DrawingsGroupName);
                ImportHiddenEntitiesOption = new BoolOptionModel(ImportExportModel, HiddenEntitiesOptionName, true, groupName: DrawingsGroupName);
                ImportConstructionEntitiesOption = new BoolOptionModel(ImportExportModel, ConstructionEntitiesOptionName, true, groupName: DrawingsGroupName);
                // Tagged GeneralGroupName with MiscGroupName as its preset group, the same pairing
                // given to ImportActiveFilterOption.
                ImportFeatureTreesOption = new BoolOptionModel(ImportExportModel, FeatureTreesOptionName, true, groupName: GeneralGroupName, presetGroupName: MiscGroupName);
                ImportAttributesOption = new BoolOptionModel(ImportExportModel, "Attributes", true, groupName: FilterGroupName);
                ImportActiveFilterOption = new BoolOptionModel(ImportExportModel, ActiveFilterOptionName, true, groupName: GeneralGroupName, presetGroupName: MiscGroupName);
                // The cast throws InvalidCastException if ImportExportModel is not an
                // ExchangeImportModel.
                ImportConstructionAndReferencesOption = new ConstructionAndReferencesOptionModel((ExchangeImportModel)ImportExportModel, FilterGroupName);
                ImportHiddenObjectsOption = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, groupName: FilterGroupName);
                ImportWireframesOption = new BoolOptionModel(ImportExportModel, "Wireframes", true, groupName: FilterGroupName);
                CheckForMissingPartsOption = new BoolOptionModel(ImportExportModel, CheckForMissingPartsOptionName, true, groupName: AssembliesGroupName);
                // GeneralGroupName is passed for both of the DocumentTypesOptionModel's group
                // arguments.
                DocumentTypesOption = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName, GeneralGroupName);
                SearchDirectoriesOption = new FolderPathOptionModel(ImportExportModel, SearchDirectoriesOptionName, true, AssembliesGroupName, 1, true, false);
                RecursiveDirectorySearchOption = new BoolOptionModel(ImportExportModel, RecursiveDirectorySearchOptionName, true, groupName: AssembliesGroupName, orderNumberInsideGroup: 2);
                // FittedCamera, ReferenceSets and PreferredReferenceSet get no group name; the
                // latter two carry explicit ordering values of 1 and 2.
                FittedCameraOption = new BoolOptionModel(ImportExportModel, "FittedCamera", true);
                ReferenceSetsOption = new BoolOptionModel(ImportExportModel, "ReferenceSets", true, orderNumberInsideGroup: 1);
                PreferredReferenceSetOption = new PreferredReferenceSetOptionModel(ImportExportModel, "PreferredReferenceSet", groupIndex: 2);

                // Must come after both constructors so the list holds the new
                // PreferredReferenceSetOption rather than null.
                ReferenceSetsOption.Dependencies = new List<OptionModel>() { PreferredReferenceSetOption };
                // Seeds the enabled state from the NewValue of ReferenceSets; for example, a
                // NewValue of false leaves PreferredReferenceSet disabled from the start, and
                // UpdateDependencies keeps it in step afterwards.
                PreferredReferenceSetOption.IsEnabled = ReferenceSetsOption.NewValue;

                base.InitializeOptions();
            }
        }

        /// <summary>
        /// Runs the base dependency handling first, then handles the one NX-specific link. When the
        /// changed option is ReferenceSets, the IsEnabled of PreferredReferenceSet is set from the
        /// NewValue of ReferenceSets, so unticking ReferenceSets (NewValue false) disables it and
        /// ticking it enables it again. Any other changed option gets only the base handling.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            if (changedOptionModel == ReferenceSetsOption)
            {
                PreferredReferenceSetOption.IsEnabled = ReferenceSetsOption.NewValue;
            }
        }

        #endregion

        /// <summary>
        /// Registers under the format name "NX"; NXImportModel is aliased to the UI-layer import
        /// model type.
        /// </summary>
        public NXOptionsModel(NXImportModel nxImportModel, ISettingsWrapper settings)
            : base(nxImportModel, "NX", settings)
        {
        }
    }
}
