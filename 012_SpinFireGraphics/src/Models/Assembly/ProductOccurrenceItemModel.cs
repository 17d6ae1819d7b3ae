/*
 * Assembly node for a product occurrence that may point to an exchange partition definition; the
 * lookup runs once and is cached until InvalidatePrototypeValue clears it. HasPrototype and the
 * partition reference both trigger that lookup. Create uses the lookup to give the node a fresh
 * GUID id when its id equals the partition's exchange key, and writes that id back to the exchange
 * entity. The class also caches the file name and external metadata, and records itself in
 * Graphics3DModel's map of assemblies with unloaded subassemblies. It takes its colours from its
 * first SubassemblyItemModel child when one exists.
 */
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Exchange;
using SpinFire.Graphics.Models.Assembly.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Assembly
{
    public partial class ProductOccurrenceItemModel : RootItemModel
    {
        /// <summary>
        /// Reading the property can run the lookup; afterwards the value is null when no definition
        /// was found.
        /// </summary>
        internal override Reference<ExchangePartitionDefinition> ExchangePartitionDefinitionReference
        {
            get
            {
                UpdateExchangePartitionReference();
                return _exchangePartitionDefinitionReference;
            }
        }

        protected internal override bool GetMaterialMapping(out MaterialMappingKit materialMappingKit)
        {
            var exchangePartDefinitions = GetExchangePartDefinitions();
            // Only the first exchange part definition child is consulted; with none, the base
            // mapping is used.
            if (exchangePartDefinitions.Count >= 1) // we only want to get a valid material mapping to avoid conflicts
                return exchangePartDefinitions[0].GetMaterialMapping(out materialMappingKit);
            return base. GetMaterialMapping(out materialMappingKit);
        }

        public bool HasPrototype
        {
            get
            {
                UpdateExchangePartitionReference();
                // The lookup always leaves the flag set, so this returns whether a partition
                // definition was found.
                return _hasExchangePartitionReference != null && (bool)_hasExchangePartitionReference;
            }
        }

        public List<AssemblyItemModel> GetExchangePartDefinitions()
        {
            // Returns, in child order, the Part children that have a component of type
            // ExchangePartDefinition.
            return Children.Where(a => a.Type == AssemblyItemType.Part && a.HasComponent &&
                                       a.Component.GetComponentType() == Component.ComponentType.ExchangePartDefinition).ToList();
        }

        /// <summary>
        /// True when every child is a part, view, PMI or subassembly item, or has an
        /// AnyMultipleSurfaces bit set; with no children All returns true.
        /// </summary>
        public override bool ContainsSolidsOnly =>
            Children.All(item =>
                item.Type == AssemblyItemType.Part ||
                item.Type == AssemblyItemType.View ||
                item.Type == AssemblyItemType.PMI ||
                item.Type == AssemblyItemType.SubassemblyItem ||
                (item.Type & AssemblyItemType.AnyMultipleSurfaces) != 0);

        public override ExternalMetadataAssemblyData ExternalMetadataAssemblyData
        {
            // Built once with both flags true and kept until ClearMetadata resets it.
            get { return _externalMetadataAssemblyData ?? (_externalMetadataAssemblyData = GetExternalMetadataAssemblyData(true, true)); }
        }

        private void UpdateExchangePartitionReference()
        {
            // Null means not yet looked up; true or false is a cached result, and a failed lookup
            // is cached as false.
            if (_hasExchangePartitionReference != null)
                return;

            if (TryGetExchangePartitionDefinitionReference(out var uuid, out var key))
            {
                _exchangePartitionDefinitionReference = new Reference<ExchangePartitionDefinition>(
                    new ExchangePartitionDefinition(uuid, key));
                _hasExchangePartitionReference = true;
            }
            else
            {
                _exchangePartitionDefinitionReference = null;
                _hasExchangePartitionReference = false;
            }
        }

        private void UpdateId()
        {
            UpdateExchangePartitionReference();

            if (_hasExchangePartitionReference != null && (bool)_hasExchangePartitionReference)
            {
                // A new GUID is generated only when the id equals the partition's exchange key.
                // The persistent key keeps its secondary key and takes the new id.
                if (_exchangePartitionDefinitionReference.Value.ExchangeKey == Id)
                {
                    Id = System.Guid.NewGuid().ToString();
                    PersistentKey = new AssemblyPersistentKey(Id, PersistentKey.SecondaryKey);
                    var exchangeEntity = GetExchangeEntity();
                    ExchangeUtility.SetStringProperty(exchangeEntity, "__PRC_EXTERNAL_ATTRIBUTE_Pellenix_GUID", Id, false, out var error);
                }
            }
        }

        protected override void GetColors(out Color? backColor, out Color? frontColor, bool getBackColor, bool getFrontColor)
        {
            // The first SubassemblyItemModel child, if any, supplies both colours; each colour is
            // null when it is not requested.
            var subassemblyItemModel = Children.OfType<SubassemblyItemModel>().FirstOrDefault();
            if (subassemblyItemModel == null)
                base.GetColors(out backColor, out frontColor, getBackColor, getFrontColor);
            else
            {
                frontColor = getFrontColor ? subassemblyItemModel.FrontColor : null;
                backColor = getBackColor ? subassemblyItemModel.BackColor : null;
            }
        }

        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            var productOccurrenceItemModel = new ProductOccurrenceItemModel(newParent.CADModelItemModel, this, newParent);
            productOccurrenceItemModel.CreateChildrenCopy(this);
            // Adds the copy, like a newly built occurrence, to the map of assemblies with unloaded
            // subassemblies when it has one.
            productOccurrenceItemModel.CheckForUnloadedSubassemblies();
            return productOccurrenceItemModel;
        }

        internal bool TryGetExchangePartitionDefinitionReference(out string uuid, out string key)
        {
            uuid = null;
            key = null;

            // No component, or a component of type None, means there is no exchange entity to
            // query.
            if (Component == null || Component.Type() == HPS.Type.None)
                return false;

            ExchangePartitionDefinition exchangePartitionDefinition = default(ExchangePartitionDefinition);
            string message = null;

            var exchangeEntity = GetExchangeEntity();

            // On success the partition's Uuid and ExchangeKey are returned; the message text is
            // not used.
            if (ExchangePartitionUtility.TryGetPartitionDefinition(exchangeEntity, ref exchangePartitionDefinition, ref message))
            {
                uuid = exchangePartitionDefinition.Uuid;
                key = exchangePartitionDefinition.ExchangeKey;
                return true;
            }
            else
                return false;
        }

        public void CheckForUnloadedSubassemblies()
        {
            if (HasUnloadedSubassembly)
            {
                // The map is created on first need and groups occurrences by subassembly file
                // name; the HashSet ignores adding the same occurrence twice.
                if (Graphics3DModel.AssembliesContainingSubassembliesByFilePath == null)
                    Graphics3DModel.AssembliesContainingSubassembliesByFilePath = new Dictionary<string, HashSet<AssemblyItemModel>>();

                var fileName = GetFileName();
                if (Graphics3DModel.AssembliesContainingSubassembliesByFilePath.ContainsKey(fileName))
                    Graphics3DModel.AssembliesContainingSubassembliesByFilePath[fileName].Add(this);
                else
                    Graphics3DModel.AssembliesContainingSubassembliesByFilePath.Add(fileName, new HashSet<AssemblyItemModel> { this });
            }
        }

        public void ClearMetadata()
        {
            _externalMetadataAssemblyData = null;
        }

        public override string GetFileName()
        {
            // Read from the metadata once. A null result is not cached, so it is read again on the
            // next call.
            return _fileName ?? (_fileName = GetFileNameFromMetadata());
        }

        public void InvalidatePrototypeValue()
        {
            _hasExchangePartitionReference = null;
        }

        public override bool IsSubassemblyCADModelLoaded() 
        {
            // Only a positive result is cached; while the flag is false, each call checks
            // LoadedSubassembliesByFilePath again, and a null map counts as not loaded.
            if (!_isSubassemblyCADModelLoaded && GetFileName() != null)
                _isSubassemblyCADModelLoaded = Graphics3DModel.LoadedSubassembliesByFilePath?.ContainsKey(GetFileName()) == true;
            return _isSubassemblyCADModelLoaded;
        }

        public static ProductOccurrenceItemModel Create(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent)
        {
            var productOccurrenceItemModel = new ProductOccurrenceItemModel(graphics3DModel, cadModelItemModel, name, component, parent);
            // Construction goes through Create so that UpdateId runs on every new occurrence; the
            // private constructor alone would skip it.
            productOccurrenceItemModel.UpdateId();
            return productOccurrenceItemModel;
        }

        protected ProductOccurrenceItemModel(CADModelItemModel cadModelItemModel,
            ProductOccurrenceItemModel productOccurrenceItemModel, AssemblyBranchItemModel parent) 
            : base(cadModelItemModel, productOccurrenceItemModel, parent)
        {
            
        }

        private ProductOccurrenceItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name,
            Component component, AssemblyBranchItemModel parent) : base(AssemblyItemType.ProductOccurrence,
            graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }

        private string _fileName;

        private ExternalMetadataAssemblyData _externalMetadataAssemblyData;

        private bool _isSubassemblyCADModelLoaded;

        private bool? _hasExchangePartitionReference;

        private Reference<ExchangePartitionDefinition> _exchangePartitionDefinitionReference;
    }
}
