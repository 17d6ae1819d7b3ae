/*
 * Adds IGES drawing and filter settings on top of the B-rep, sewing and tessellation options
 * inherited from ExchangeImportWithBRepOptionsModel. Black and white, construction entities,
 * hidden entities and line thickness go to the Drawings group. Hidden objects, wireframes and
 * construction-and-references go to Filter, and document types go to General. InitializeOptions
 * creates these models and then calls the inherited initializer, which builds the tessellation
 * models. GetOptions appends them to the inherited, already sorted list, then sorts and caches the
 * result again.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;
using IGESImportModel = SpinFire.UI.Graphics.Models.Import.IGESImportModel;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class IGESOptionsModel : ExchangeImportWithBRepOptionsModel
    {
        #region Options

        /// <summary>
        /// Null until InitializeOptions runs, so every property below throws before that point.
        /// </summary>
        private BoolOptionModel blackAndWhite;

        private DocumentTypesOptionModel documentTypes;

        private BoolOptionModel importHiddenEntities;

        private ConstructionAndReferencesOptionModel importConstructionAndReferences;

        private BoolOptionModel importConstructionEntities;

        private BoolOptionModel importHiddenObjects;

        private BoolOptionModel importWireframes;

        private BoolOptionModel lineThickness;

        #endregion
        #region Properties

        public bool BlackAndWhite
        {
            get { return blackAndWhite.Value; }
            set { blackAndWhite.Value = value; }
        }

        public DocumentTypes DocumentTypes
        {
            get { return documentTypes.Value; }
            set { documentTypes.Value = value; }
        }

        /// <summary>
        /// This enum-valued option in Filter is a separate model from the bool
        /// construction-entities flag in Drawings.
        /// </summary>
        public ConstructionAndReferences ImportConstructionAndReferences
        {
            get { return importConstructionAndReferences.Value; }
            set { importConstructionAndReferences.Value = value; }
        }

        public bool ImportConstructionEntities
        {
            get { return importConstructionEntities.Value; }
            set { importConstructionEntities.Value = value; }
        }

        public bool ImportHiddenEntities
        {
            get { return importHiddenEntities.Value; }
            set { importHiddenEntities.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return importHiddenObjects.Value; }
            set { importHiddenObjects.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return importWireframes.Value; }
            set { importWireframes.Value = value; }
        }

        public bool LineThickness
        {
            get { return lineThickness.Value; }
            set { lineThickness.Value = value; }
        }

        #endregion
        #region Methods

        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // While the list is null, the inherited GetOptions builds and sorts the B-rep and
                // tessellation options and stores them in OptionModels. This class then adds its
                // own options to that list and sorts again.
                OptionModels = base.GetOptions();
                OptionModels.Add(blackAndWhite);
                OptionModels.Add(documentTypes);
                OptionModels.Add(importConstructionAndReferences);
                OptionModels.Add(importConstructionEntities);
                OptionModels.Add(importHiddenEntities);
                OptionModels.Add(importHiddenObjects);
                OptionModels.Add(importWireframes);
                OptionModels.Add(lineThickness);
                OptionModels = SortOptions(OptionModels);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                blackAndWhite = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, null, 0, 0, DrawingsGroupName);
                documentTypes = new DocumentTypesOptionModel(ImportExportModel, GeneralGroupName, GeneralGroupName);
                // The cast throws InvalidCastException if ImportExportModel is not an
                // ExchangeImportModel. The second group argument is null.
                importConstructionAndReferences = new ConstructionAndReferencesOptionModel((ExchangeImportModel)ImportExportModel, FilterGroupName, null);
                importConstructionEntities = new BoolOptionModel(ImportExportModel, ConstructionEntitiesOptionName, true, null, 0, 0, DrawingsGroupName);
                // HiddenEntities in Drawings and HiddenObjects in Filter are separate flags with
                // separate properties.
                importHiddenEntities = new BoolOptionModel(ImportExportModel, HiddenEntitiesOptionName, true, null, 0, 0, DrawingsGroupName);                
                importHiddenObjects = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, null, 0, 0, FilterGroupName);
                importWireframes = new BoolOptionModel(ImportExportModel, "Wireframes", true, null, 0, 0, FilterGroupName);
                lineThickness = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, null, 0, 0, DrawingsGroupName);

                // The inherited InitializeOptions checks AreOptionsInitialized again before
                // building the B-rep and tessellation models.
                base.InitializeOptions();
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// "IGES" is the name the base uses for resource lookups.
        /// </summary>
        public IGESOptionsModel(IGESImportModel igesImportModel, ISettingsWrapper settings) : base(igesImportModel, "IGES", settings)
        { }

        #endregion
    }
}
