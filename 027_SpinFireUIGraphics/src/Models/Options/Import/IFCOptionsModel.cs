/*
 * Adds six on/off IFC import settings: attribute, hidden-object and wireframe filters, plus edges,
 * face optimization and metadata. Metadata is tied to attributes and is enabled only while the
 * attributes option's NewValue is true. That rule is applied at initialization and again whenever
 * attributes changes. The models are built once in InitializeOptions and appended to the base
 * list, then sorted and cached, by GetOptions.
 */
using SpinFire.IO.Options;
using SpinFire.Graphics.Models.Options;
using System.Collections.Generic;




using SpinFire.Common.Interfaces;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class IFCOptionsModel : ExchangeImportOptionsModel
    {
        /// <summary>
        /// All option fields stay null until InitializeOptions runs.
        /// </summary>
        private BoolOptionModel importAttributes;

        private BoolOptionModel importHidden;

        private BoolOptionModel importWireframes;

        private BoolOptionModel edges;

        private BoolOptionModel faceOptimization;

        private BoolOptionModel metadata;
        
        public bool ImportAttributes
        {
            get { return importAttributes.Value; }
            set { importAttributes.Value = value; }
        }

        public bool ImportHiddenObjects
        {
            get { return importHidden.Value; }
            set { importHidden.Value = value; }
        }

        public bool ImportWireframes
        {
            get { return importWireframes.Value; }
            set { importWireframes.Value = value; }
        }

        public bool Edges
        {
            get { return edges.Value; }
            set { edges.Value = value; }
        }

        public bool FaceOptimization
        {
            get { return faceOptimization.Value; }
            set { faceOptimization.Value = value; }
        }

        public bool Metadata
        {
            get { return metadata.Value; }
            set { metadata.Value = value; }
        }

        /// <summary>
        /// The inherited rules run first, and only a change to the attributes option matters here.
        /// Clearing attributes disables metadata without changing metadata's own value.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);

            if (changedOptionModel == importAttributes)
            {
                metadata.IsEnabled = importAttributes.NewValue;
            }
        }

        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // Must precede the Adds, because the fields are null until InitializeOptions has
                // run.
                OptionModels = base.GetOptions();
                OptionModels.Add(importAttributes);
                OptionModels.Add(importHidden);
                OptionModels.Add(importWireframes);
                OptionModels.Add(edges);
                OptionModels.Add(faceOptimization);
                OptionModels.Add(metadata);
                OptionModels = SortOptions(OptionModels);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                importAttributes = new BoolOptionModel(ImportExportModel, "Attributes", true, null, 0, 0, FilterGroupName);
                importHidden = new BoolOptionModel(ImportExportModel, "HiddenObjects", true, null, 0, 0, FilterGroupName);
                importWireframes = new BoolOptionModel(ImportExportModel, "Wireframes", true, null, 0, 0, FilterGroupName);
                // These three use the shorter constructor, with no group or number arguments,
                // unlike the filter flags above.
                edges = new BoolOptionModel(ImportExportModel, "Edges", true);
                faceOptimization = new BoolOptionModel(ImportExportModel, "FaceOptimization", true);
                metadata = new BoolOptionModel(ImportExportModel, "Metadata", true);


                // Declares metadata as the dependent of attributes. The next line sets the
                // starting enabled state that UpdateDependencies then keeps up to date.
                importAttributes.Dependencies = new List<OptionModel> { metadata };
                metadata.IsEnabled = importAttributes.NewValue;

                base.InitializeOptions();
            }
        }

        /// <summary>
        /// "IFC" is the name the base uses for resource lookups.
        /// </summary>
        public IFCOptionsModel(IFCImportModel ifcImportModel, ISettingsWrapper settings) : base(ifcImportModel, "IFC", settings)
        { }
    }
}
